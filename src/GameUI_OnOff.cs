/*
 * Shows or hides the scene object named GameUI, looked up once in Awake.
 */
using UnityEngine;

[System.Serializable]
public class GameUI_OnOff : MonoBehaviour {
	private GameObject gameUI;

	public virtual void Awake () {
		gameUI = GameObject.Find("GameUI");
	}

	public virtual void Set_GameUI_OnOff (bool flag) {
		gameUI.SetActive(flag);
	}
}
