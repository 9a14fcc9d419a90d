// Stand-in for the anti-cheat prefs library (CodeStage.AntiCheat.ObscuredTypes): ObscuredPrefs keeps its
// values through PlayerPrefs, unobscured.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public static int GetInt(string key) => PlayerPrefs.GetInt(key);
		public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
		public static float GetFloat(string key) => PlayerPrefs.GetFloat(key);
		public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
		public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
	}
}
