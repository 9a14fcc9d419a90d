/*
 * Stops this object colliding with Ragdoll-layer bodies. Whenever it enters a trigger named
 * WaterBlue, it spawns the particle prefab at its own x and z at height 0.8.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
[System.Serializable]
public class Ragdoll_Fish : MonoBehaviour{
	public GameObject particle;
	
	public Ragdoll_Fish(){
	}
	void  Start (){
		Physics.IgnoreLayerCollision(gameObject.layer,LayerMask.NameToLayer("Ragdoll")); 
	}
	void  Update (){
		
	}
	void OnTriggerEnter ( Collider other  ){
		if(other.gameObject.name == "WaterBlue"){
			Vector3 POSITION = transform.position;
			POSITION.y = 0.8f;
			Instantiate(particle,POSITION,Quaternion.identity);
		}
	}
}
