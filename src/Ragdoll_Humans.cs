/*
 * A corpse that runs only locally. After time_destroy_max seconds it starts to dissolve, unless
 * dontDestroy is set or the Player-tagged controller is eating or holding it. Once any dissolve
 * reaches 0.9 it destroys its whole root. Start_Destroy does the same but also heals the player by
 * heal, and Set_Time_Destroy restarts the countdown.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
[System.Serializable]
public class Ragdoll_Humans : MonoBehaviour{
	
	public float heal = 10;
	
	
	public float time_destroy_max = 30;
	private float time_destroy_start;
	public float distance_destroy = 30;
	private Transform player;
	public _ExtraShaders_Dissolve[] dissolve;
	
	private bool destroy_flag;
	public bool dontDestroy;
	private ThirdPersonController player_controller;
	
	public Ragdoll_Humans(){
	}
	void  Start (){
		Set_ExtraShaders_Dissolve(false);
		
		time_destroy_start = Time.time;
		
		// An object tagged Player must exist when Start runs, or the component lookup fails.
		player = GameObject.FindWithTag("Player").GetComponent(typeof(Transform))as Transform;
		player_controller = player.GetComponent(typeof(ThirdPersonController))as ThirdPersonController;
		
		
		
		
	}
	void  Update (){
		if(destroy_flag){
			if(Get_ExtraShaders_Dissolve()){
				
				// This removes the root of the hierarchy, not just this object.
				Destroy(transform.root.gameObject);
			}
		}else{
			if(dontDestroy) return;
			
			// For example, if the corpse spawned at 10 s with a maximum of 30, dissolving can
			// begin from 40 s, but only while the player is not eating and is not holding this
			// object.
			if(Time.time >= time_destroy_start + time_destroy_max && player_controller._characterState != CharacterState.Eating && player_controller.catch_animal != gameObject){
				Init_Start_Destroy();
			}
		}
	}
	public virtual void  Init_Start_Destroy (){
		gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		Set_ExtraShaders_Dissolve(true);
		destroy_flag = true;
	}
	public virtual void  Start_Destroy (){
		Init_Start_Destroy();
		// DontRequireReceiver means there is no error if nothing on the player handles Set_HP.
		GameObject.FindWithTag("Player").SendMessage("Set_HP", heal, SendMessageOptions.DontRequireReceiver);
	}
	public virtual void  Set_ExtraShaders_Dissolve ( bool  flag  ){
		for(int a=0;a<dissolve.Length;a++){
			dissolve[a].enabled = flag;
		}
	}
	public virtual bool  Get_ExtraShaders_Dissolve (){
		// With no dissolve components the corpse counts as finished at once, so the root is
		// destroyed on the next Update.
		if(dissolve.Length == 0){
			return true;
		}else{
			for(int a=0;a<dissolve.Length;a++){
				if(dissolve[a].m_fTime >= 0.9f){
					return true;
				}
			}
		}
		return false;
	}
	public virtual void  Set_Time_Destroy (){
		time_destroy_start = Time.time;
	}
}
