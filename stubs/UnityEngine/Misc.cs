// Stand-in for the rest of the Unity engine that the game's scripts call: sound, particles, camera, GUI,
// input, screen, prefs, scenes, resources and ping, each kept as plain state that a run can read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		float started;
		bool playing;

		public AudioClip clip;
		public bool loop, playOnAwake = true;
		public float pitch = 1, volume = 1, spatialBlend, minDistance = 1;

		/// <summary>True from Play until Stop, or until a clip that does not loop has run its length.</summary>
		public bool isPlaying => playing && (loop || clip == null || Time.time - started < clip.length / System.Math.Max(pitch, 0.01f));

		public void Play()
		{
			playing = true;
			started = Time.time;
		}

		public void Stop() => playing = false;
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
	}

	public class Camera : Behaviour
	{
		const float fieldOfView = 60;

		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c);

		/// <summary>Pixels from the bottom left, z the depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float f = Screen.height / 2f / (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return new Vector3(Screen.width / 2f + p.x / p.z * f, Screen.height / 2f + p.y / p.z * f, p.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float f = Screen.height / 2f / (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			var local = new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, f);
			return new Ray(transform.position, transform.rotation * local);
		}
	}

	public static class Screen
	{
		public static int width = 960, height = 640;
	}

	public static class GUI
	{
		internal static Vector3 offset;

		public static Color color = Color.white;
		public static int depth;

		public static void DrawTexture(Rect position, Texture image)
		{
			Engine.draws.Add((new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height), image));
		}

		public static void BeginGroup(Rect position) => offset = new Vector3(offset.x + position.x, offset.y + position.y, 0);
		public static void EndGroup() => offset = Vector3.zero;
	}

	public class Shader : Object { }

	public class Material : Object
	{
		public Shader shader;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class Input
	{
		static bool[] down = new bool[3];

		public static Vector3 mousePosition;

		/// <summary>The host presses a mouse button at a screen point for the next frame.</summary>
		public static void Press(int button, Vector3 position)
		{
			down[button] = true;
			mousePosition = position;
		}

		internal static void Reset() => down = new bool[3];

		public static bool GetMouseButtonDown(int button) => down[button];
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		internal static void DeleteAll() => values.Clear();
		public static void SetInt(string key, int value) => values[key] = value;
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static void SetFloat(string key, float value) => values[key] = value;
		public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static void SetString(string key, string value) => values[key] = value;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
	}

	public class AsyncOperation
	{
		internal int frame;

		public bool isDone => Engine.frame > frame;
	}

	public static class Application
	{
		public static string loadedLevelName = "";

		/// <summary>The scene counts as loaded from the next frame on.</summary>
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			loadedLevelName = levelName;
			return new AsyncOperation { frame = Engine.frame };
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

		/// <summary>The host registers a prefab under its path, as the project's Resources folder holds it.</summary>
		public static void Add(string path, Object prefab) => prefabs[path] = prefab;

		internal static Object Load(string path) => prefabs.TryGetValue(path, out var o) ? o : null;
	}

	/// <summary>Pings the address for real through .NET; time is -1 until the answer, or when none came.</summary>
	public sealed class Ping
	{
		readonly System.Threading.Tasks.Task<System.Net.NetworkInformation.PingReply> reply;

		public Ping(string address)
		{
			reply = new System.Net.NetworkInformation.Ping().SendPingAsync(address, 2000);
		}

		public bool isDone => reply.IsCompleted;

		public int time => reply.IsCompletedSuccessfully && reply.Result.Status == System.Net.NetworkInformation.IPStatus.Success ? (int)reply.Result.RoundtripTime : -1;
	}
}
