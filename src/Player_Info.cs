/*
 * On the master client, or always when test_flag is set, rebuilds a shared static list every
 * search_time seconds. The list holds each object tagged Player, OurWolf or EnemyWolf that is not
 * on the Ragdoll layer. Outside test mode, scanning waits until Photon's detailed connection state
 * reads Joined.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
[System.Serializable]
public class Player_Info : MonoBehaviour{
	[System.NonSerialized]
	static public List<GameObject> users_info = new List<GameObject>();
	public bool test_flag;
	public float search_time;
	private float check_time;
	private bool start_flag;
	
	public Player_Info(){
		search_time = 1f;
	}
	void  Start (){
		
	}
	void  FixedUpdate () {
		if(!test_flag){
			if(!PhotonNetwork.isMasterClient) return;
			
			if(!start_flag){
				Check_Start_Flag();
				return;
			}
		}
		
		check_time += Time.deltaTime;
		if(check_time >= search_time){
			check_time = 0;
			// A fresh list replaces the old one, so any code holding the previous reference keeps
			// a stale copy.
			users_info = new List<GameObject>();
			
			Set_Player("Player");
			Set_Player("OurWolf");
			Set_Player("EnemyWolf");
		}
	}
	public virtual void  Set_Player ( string  tag_name  ){
		GameObject[] ARRAY = GameObject.FindGameObjectsWithTag(tag_name);
		foreach(GameObject go in ARRAY ){
			
			// Dead bodies moved to the Ragdoll layer are left out of the list.
			if(go.layer == LayerMask.NameToLayer("Ragdoll")) continue;
			else{
				if(!users_info.Contains(go)) users_info.Add(go);
			}
		}
	}
	public virtual void  Check_Start_Flag (){
		if(PhotonNetwork.connectionStateDetailed.ToString() == "Joined"){
			start_flag = true;
			// Setting the timer to search_time makes the first scan run on the next FixedUpdate
			// instead of a full interval later.
			check_time = search_time;
		}
	}
}
