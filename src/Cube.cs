/*
 * When an object whose root is tagged "Player" leaves this trigger, sets PLAY_MISSION and then
 * OPEN_MISSION for GAME_TYPE 1 or MISSION for GAME_TYPE 0. It then asks the main camera to move to
 * the snow scene.
 */
using System;
using UnityEngine;

[Serializable]
public class Cube : MonoBehaviour
{
	public virtual void OnTriggerExit ( Collider other  ){
		if( other.transform.root.tag=="Player")
		{
			PlayerPrefs.SetInt("PLAY_MISSION",1);
			if(PlayerPrefs.GetInt("GAME_TYPE")== 1)
			{
				PlayerPrefs.SetInt("OPEN_MISSION",1);

			}else if(PlayerPrefs.GetInt("GAME_TYPE")== 0)
			{
				PlayerPrefs.SetInt("MISSION",1);
			}
			Camera.main.SendMessage("Move_Scene","Life Of Black Tiger Scene Snow", SendMessageOptions.DontRequireReceiver);
		}
	}
	public virtual void Main (){}
}
