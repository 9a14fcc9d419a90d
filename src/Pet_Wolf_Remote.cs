/*
 * Splits a networked pet between its owner and other clients: the owner runs the Pet_Wolf AI with
 * a solid collider, while remote copies use a trigger collider and follow streamed data. The owner
 * streams position, rotation, current clip name and speed, state, grade and fire flag. Remote
 * copies move smoothly toward the received pose in Update and mirror the animation, state, grade
 * and attack sound.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Pet_Wolf_Remote : MonoBehaviour {
	
	public PhotonView _PhotonView ;
	bool first_flag; 
	Vector3 correctPlayerPos = Vector3.zero; // We lerp towards this
	Quaternion correctPlayerRot = Quaternion.identity; // We lerp towards this
	
	public Pet_Wolf pet_wolf;
	float health;
	bool effect_Sound_Flag;
	bool effect_Sound_Flag_Temp;
	PET_WOLF pet_state;

		public virtual void  Start (){
		if (_PhotonView.isMine) {
			pet_wolf.isControll=true;
			
			
			
			pet_wolf.body_collider.isTrigger = false;
			
			GetComponent<Rigidbody>().useGravity=false;
			
			GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
		}
		else{


			pet_wolf.isControll=false;
			
			pet_wolf.body_collider.isTrigger = true;
			
			GetComponent<Rigidbody>().useGravity=false;
			GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;

		}
	}
	
	public virtual void  Update (){
		// Until the first packet arrives first_flag stays false, so the copy stays where it
		// spawned.
		if(!_PhotonView.isMine&&first_flag){
			
			// Lerping by deltaTime * 5 closes part of the gap each frame instead of jumping to the
			// target.
			transform.position = Vector3.Lerp(transform.position, this.correctPlayerPos, Time.deltaTime * 5);
			transform.rotation = Quaternion.Lerp(transform.rotation, this.correctPlayerRot, Time.deltaTime * 10);
			
		}
	}

	
	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		
		// Send and receive order must match exactly.
		if (stream.isWriting) {
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(GetComponent<Animation>().clip.name);
			stream.SendNext(GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed);

			stream.SendNext(pet_wolf.pet_state);
			stream.SendNext(pet_wolf.grade);
			stream.SendNext(pet_wolf.fire_flag);
			
			
			
		}
		else {
			if(pet_wolf==null)return;
			// Once the local copy is in Death, received updates are no longer applied.
			if(pet_wolf.pet_state==PET_WOLF.Death)return;
			
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion) stream.ReceiveNext();
			
			string animation_clip = (string)stream.ReceiveNext();
			
			float animation_speed = (float)stream.ReceiveNext();
			
			pet_wolf.Set_Animation(animation_clip, animation_speed);
			
			pet_wolf.pet_state = (PET_WOLF)stream.ReceiveNext();
			
			
			// Grade is applied after fire_flag is read, so Set_Init, which runs when the grade
			// changes, sees the new fire flag.
			object grade  = stream.ReceiveNext();
			pet_wolf.fire_flag = (int)stream.ReceiveNext();
			
			pet_wolf.Set_Grade_Data((int)grade);
			
			
			
			if (!first_flag)
			{
				first_flag = true;
				
				
				// The first packet snaps the copy to the received pose instead of lerping from the
				// spawn point.
				transform.position=correctPlayerPos;
				transform.rotation=correctPlayerRot;
			}
			// A state change stops the sound; entering Attack plays it once, and it does not play
			// again until the state changes.
			if(pet_state!=pet_wolf.pet_state){
				GetComponent<AudioSource>().Stop();
				effect_Sound_Flag=false;
			}
			pet_state=pet_wolf.pet_state;
			
			if(pet_wolf.pet_state==PET_WOLF.Attack&&!effect_Sound_Flag){
				effect_Sound_Flag=true;
				GetComponent<AudioSource>().Play();
			}
		}
		
	}

}
