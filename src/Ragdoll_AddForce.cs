/*
 * When the local client owns the PhotonView, gives the first child Rigidbody one push at spawn to
 * throw the ragdoll.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;
using CodeStage.AntiCheat.ObscuredTypes;
[System.Serializable]
public class Ragdoll_AddForce : MonoBehaviour{
	private PhotonView _PhotonView;
	public bool fish_flag;
	public Ragdoll_AddForce(){
	}
	void  Start (){
		_PhotonView = GetComponent(typeof(PhotonView))as PhotonView;
		if(_PhotonView.isMine) AddForce();
	}
	public virtual void  AddForce (){
		Vector3 DIRECTION = Vector3.zero;
		int direction_type = Random.Range(0,3);
		if(fish_flag) direction_type = 3;
		direction_type = 1;
		if(direction_type == 0) DIRECTION = transform.TransformDirection(Vector3.forward) * -8000;
		else if(direction_type == 1) DIRECTION = transform.TransformDirection(Vector3.up) * 5000 + transform.TransformDirection(Vector3.forward) * 5000;
		else DIRECTION = transform.TransformDirection(Vector3.up) * 5000;
		
		
		Rigidbody rb = GetComponentInChildren(typeof(Rigidbody))as Rigidbody;
		// If no Rigidbody is found in the children, no force is applied.
		if(rb) rb.AddForce(DIRECTION);
			
	}
}
