/*
 * Leaves the current scene through a coroutine. key_flag makes it run once per component. It
 * starts a fade, records where to return to in protected prefs, disconnects from Photon,
 * optionally waits and shows a loading prefab, then loads the target scene asynchronously.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class MoveScene : MonoBehaviour {
	public GameObject loading_process;
	private bool key_flag;
	
	public virtual IEnumerator Move_Scene (string scene) {
		if(key_flag)
			yield break;
		key_flag = true;

		GameObject loading = GameObject.FindWithTag("FadeInOut");
		if(loading)
			loading.SendMessage("fadeOut");


		
		ObscuredPrefs.SetInt("MOVE_SCENE_FLAG", 1);

		int MOVE_SCENE_PREV_FLAG = ObscuredPrefs.GetInt("MOVE_SCENE_PREV_FLAG");
		// With the previous-scene flag at 0, the current scene is recorded unless it is one of
		// four listed online menu scenes; otherwise a fixed start scene is recorded.
		if(MOVE_SCENE_PREV_FLAG == 0)
		{
			if(Application.loadedLevelName != "4Force Online Boss Heart" && Application.loadedLevelName != "4Force Online Select Boss" && Application.loadedLevelName != "4Force Online Friend List" && Application.loadedLevelName != "4Force Online Raid List")
				ObscuredPrefs.SetString("MOVE_SCENE_PREV", Application.loadedLevelName);	
		}
		else
			ObscuredPrefs.SetString("MOVE_SCENE_PREV", "4Force Online Start Game");	
		
		if(PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
		}

		// The 2 second wait happens only when a loading prefab is set, and it gives the fade-out
		// time to play.
		if(loading_process)
			yield return new WaitForSeconds(2);

		if(loading_process)
		{
			GameObject _loading_process = Instantiate(loading_process, Vector3.zero, transform.rotation) as GameObject;		
		}

		yield return Application.LoadLevelAsync(scene);
	}
}
