/*
 * Runs enemy waves on the master client only: it waits until the room holds enough players, then
 * activates pre-placed animals one per create_time interval by retagging them as EnemyWolf. Once a
 * second it counts EnemyWolf objects, and when none are left it queues the next wave by
 * create_state: nothing, 3, 6, a broadcast spawn plus 10 with no delay, and finally a boss, after
 * which state 99 ends the loop. state, check_time, create_state and create_count are streamed to
 * other clients through OnPhotonSerializeView.
 */
using UnityEngine;

[System.Serializable]
public class Hell_Controller : MonoBehaviour {
	
	public int state;
	public float check_time;
	private float create_time = 1.0f;
	public int play_player_count = 5;

	public int create_state;
	public int create_count;
	
	float hellhound_check_time;
	
	public GameObject respawn_hellhound;
	
	public virtual void  Start (){
		
	}
	
	public virtual void  Update (){
		// Other clients neither tick timers nor spawn; their values arrive through the serialized
		// stream instead.
		if(!PhotonNetwork.isMasterClient) return;
		check_time += Time.deltaTime;
		hellhound_check_time += Time.deltaTime;

		if (state == 0) {
			// State 0 waits for play_player_count players, 5 by default; check_time is reset so
			// the first spawn waits a full interval.
			if (PhotonNetwork.room.playerCount >= play_player_count) {
				check_time = 0;
				state = 1;
			}
		} else if (state == 1) {
			if (create_count > 0 && check_time >= create_time) {
				check_time = 0;
				Create_Hellhound ();
				// create_count is decremented even when Create_Hellhound finds no waiting animal.
				create_count--;
			}
			
			// Called every frame in state 1, but it only acts once per second of
			// hellhound_check_time.
			Check_Hellhound ();
		}
		
	}
	
	public virtual void  Create_Hellhound_Boss (){
		// The boss comes from objects tagged Fantasy_AttackAnimal; after retagging it counts as a
		// live enemy, and FindWithTag on the old tag no longer returns it.
		GameObject _object = GameObject.FindWithTag("Fantasy_AttackAnimal");
		if (_object) {
			_object.tag = "EnemyWolf";
			Attack_Animals_Hellhound_Boss _Attack_Animals_Hellhound_Boss = (Attack_Animals_Hellhound_Boss)
			_object.GetComponent(typeof(Attack_Animals_Hellhound_Boss));
			_Attack_Animals_Hellhound_Boss.status = 0;
		}
	}
	
	public virtual void  Create_Hellhound (){
		// Each call activates at most one waiting animal; if none is tagged AttackAnimal, nothing
		// happens.
		GameObject _object = GameObject.FindWithTag("AttackAnimal");
		if (_object) {
			_object.tag = "EnemyWolf";
			Attack_Animals_Hellhound _Attack_Animals_Hellhound = (Attack_Animals_Hellhound) _object.GetComponent(typeof(Attack_Animals_Hellhound));
			if(_Attack_Animals_Hellhound) _Attack_Animals_Hellhound.start_flag = true;
		}
	}

	public virtual void  Create_Hellhound_All (){
		respawn_hellhound.BroadcastMessage("Create_SceneObject",SendMessageOptions.DontRequireReceiver );
	}
	
	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		
		// Writes and reads must keep the same order: state, check_time, create_state,
		// create_count.
		if (stream.isWriting) {
			
			stream.SendNext(state);
			stream.SendNext(check_time);
			
			stream.SendNext(create_state);
			stream.SendNext(create_count);
			
		}
		else {
			
			state = (int)stream.ReceiveNext();
			check_time = (float)stream.ReceiveNext();
			
			create_state = (int)stream.ReceiveNext();
			create_count = (int)stream.ReceiveNext();
			
		}
		
	}
	
	public virtual Attack_Animals_Hellhound Get_Animal(string _tag){
		return (Attack_Animals_Hellhound) GameObject.FindWithTag(_tag).GetComponent(typeof(Attack_Animals_Hellhound));
	}

	public virtual int Get_Animals_Count(string _tag){
		GameObject[] enemy=GameObject.FindGameObjectsWithTag(_tag);

		return enemy.Length;
	}
	
	public virtual void Check_Hellhound(){
		if (hellhound_check_time >= 1) {
			hellhound_check_time = 0;
			int enemy_count=0;
			enemy_count=Get_Animals_Count ("EnemyWolf");
			// A wave advances only after every EnemyWolf is gone; the first empty check, with
			// create_state 0, queues nothing and only moves create_state to 1.
			if(enemy_count <= 0){
				
				if(create_state==0){
					
				}
				else if(create_state==1){
					create_count = 3;
				}
				else if(create_state==2){
					create_count = 6;	
				}
				else if(create_state==3){
					Create_Hellhound_All();
					create_count = 10;
					// create_time 0 lets the last ten activate on consecutive master frames.
					create_time = 0;
				}
				else if(create_state==4){
					Create_Hellhound_Boss();
					// State 99 matches no branch in Update, so spawning and wave checks stop.
					state = 99;
				}

				create_state++;
			}
		}
	}
	
}
