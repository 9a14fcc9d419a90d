/*
 * Turns gameplay HUD elements on or off together. When turning on, it returns without changing
 * anything if a "Popup_Player_List" object exists or the player is on a ragdoll layer. Otherwise
 * it sets onOff_Flag on every CharacterHUD, enables or disables RadarArrows on this object, and
 * sends Set_Enabled and Set_GameUI_OnOff to this object. When turning on, it also resets the
 * joystick and asks the player to reload its data.
 */
using System;
using UnityEngine;

[Serializable]
public class aa : MonoBehaviour
{
	public virtual void CharacterHUD_SetOnOff ( bool flag){

		if(flag)
		{
			GameObject popup_list = GameObject.FindWithTag("Popup_Player_List");
			if(popup_list)
			{
				return;
			}
		}

		// Holds the player found by the ragdoll check so that the lookup near the end is repeated
		// only if it was null.
		GameObject tPlayer = null;

		if(flag)
		{
			tPlayer = GameObject.FindWithTag("Player");
			if(tPlayer)
			if(tPlayer.layer == LayerMask.NameToLayer("Ragdoll") ||
			tPlayer.layer == LayerMask.NameToLayer("Ragdoll_No_Eat") )
			{
				return;
			}

		}


		CharacterHUD_OnOff ( flag);
		RadarArrows ra = (RadarArrows)GetComponent(typeof(RadarArrows));
		
		if(ra)ra.enabled =flag;
		
		gameObject.SendMessage("Set_Enabled",flag,SendMessageOptions.DontRequireReceiver);
		gameObject.SendMessage("Set_GameUI_OnOff",flag, SendMessageOptions.DontRequireReceiver);
		
		if(flag)
		{
			GameObject tJoystick = GameObject.FindWithTag("NGUI_JOYSTICK");
			if(tJoystick)
				tJoystick.SendMessage("ResetJoystick", SendMessageOptions.DontRequireReceiver);
			
			if(tPlayer==null)tPlayer = GameObject.FindWithTag("Player");
			if(tPlayer)tPlayer.SendMessage("Load_Player_Data", SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void CharacterHUD_OnOff ( bool flag){
		// FindObjectsOfType returns only active objects, so HUDs on inactive objects keep their
		// previous flag.
		CharacterHUD[] characterHUD = GameObject.FindObjectsOfType(typeof(CharacterHUD)) as CharacterHUD[];

		for(int i=0;i<characterHUD.Length;i++)characterHUD[i].onOff_Flag = flag ;
	}
	public virtual void Main (){}
}
