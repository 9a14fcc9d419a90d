/*
 * Applies a one-time knockback to a player ragdoll on the owning client. The force value is the
 * one left in ObscuredPrefs under DAMAGE_FORCE.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;
using CodeStage.AntiCheat.ObscuredTypes;
[System.Serializable]
public class Ragdoll_AddForce_Player : MonoBehaviour{
	
	
	public PhotonView _PhotonView;
	
	public Ragdoll_AddForce_Player(){
	}
	void  Start (){
		_PhotonView = gameObject.GetComponent(typeof(PhotonView))as PhotonView;
		
		if(_PhotonView.isMine) Set_AddForce();
			
	}
	public virtual void  Set_AddForce (){
		int DAMAGE_FORCE = ObscuredPrefs.GetInt("DAMAGE_FORCE");
		
		Debug.Log(("Set_AddForce: " + DAMAGE_FORCE)+( ("======================")));
		// A stored value of zero or less means there was no hit to replay.
		if( DAMAGE_FORCE > 0 ){
			AddForce(DAMAGE_FORCE);
			// Clearing the stored value keeps a later ragdoll from reusing the same hit.
			ObscuredPrefs.SetInt("DAMAGE_FORCE",0);
		}
	}
	public virtual void  AddForce ( int  DAMAGE_FORCE  ){
		Debug.Log(("AddForce: " + DAMAGE_FORCE)+( ("======================")));
		// Both parts are scaled by five in opposite senses, up and backward. DAMAGE_FORCE 1000
		// gives 5000 up and 5000 back.
		Vector3 force = transform.TransformDirection(Vector3.up) * DAMAGE_FORCE * 5 + transform.TransformDirection(Vector3.forward) * -DAMAGE_FORCE * 5;
		GetComponent<Rigidbody>().AddForce(force);
	}
	public virtual void  AddForce_Tonado (){
		Debug.Log("AddForce_Tonado============================================");
		
		// A fixed upward push of 5000, whatever damage is stored.
		Vector3 force = transform.TransformDirection(Vector3.up) * 5000;
		GetComponent<Rigidbody>().AddForce(force);
	}
}
