/*
 * Keeps the monster in step over Photon. The master client drives the AI and writes its state each
 * serialization tick. Other clients disable the AI, lerp toward the received pose and apply the
 * received animation, health and state, playing a sound once per state. Update checks the master
 * role every frame so control moves when the master changes, and the writer's SendNext order must
 * match the reader's ReceiveNext order.
 */
using UnityEngine;

[System.Serializable]
public class Attack_Animals_Barghest_Remote : MonoBehaviour 
{
	public PhotonView _PhotonView;
	/// <summary>
	/// Set by the first received packet, which snaps the pose instead of lerping.
	/// </summary>
	bool first_flag = false;

	Vector3 correctPlayerPos = Vector3.zero; // We lerp towards this
	Quaternion correctPlayerRot = Quaternion.identity; // We lerp towards this

	public Attack_Animals_Barghest attack_Animals;

	bool isMaster;
	/// <summary>
	/// Last received health, kept to detect drops.
	/// </summary>
	float health;
	public Effect_Sound effect_Sound;
	/// <summary>
	/// Stops the state sound from restarting on every packet; rearmed on a state change.
	/// </summary>
	bool effect_Sound_Flag = false;
	bool effect_Sound_Flag_Temp = false;

	/// <summary>
	/// State from the previous packet, compared to detect changes.
	/// </summary>
	Monster_States_Barghest monster_States;

	GameObject cameraShake;
	bool Start_Shake_flag = false;
	
	public virtual void Start () {	
		if (PhotonNetwork.isMasterClient) Set_Server();
		else Set_Client();
		effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
		cameraShake = GameObject.FindWithTag("CameraShake");	
	}

	public virtual void Set_Server(){
		isMaster = true;
		attack_Animals.isControll = true;
		GetComponent<Rigidbody>().useGravity = false;
		attack_Animals.body_collider.isTrigger = false;
		// The AI reads clip time and IsPlaying, so the master keeps animating even off screen.
		GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
	}

	public virtual void Set_Client(){
		isMaster = false;
		attack_Animals.isControll = false;
		// On clients the body becomes a trigger and does not collide physically.
		attack_Animals.body_collider.isTrigger = true;
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;
	}

	public virtual void Update () {			

		if (!PhotonNetwork.isMasterClient) {
			//Update remote player (smooth this, this looks good, at the cost of some accuracy)
			if (first_flag)
			if(!isMaster){
				transform.position = Vector3.Lerp (transform.position, correctPlayerPos, Time.deltaTime * 5);
				transform.rotation = Quaternion.Lerp (transform.rotation, correctPlayerRot, Time.deltaTime * 10);
			}else if(isMaster){
				Set_Client();
			}
			 
		} else {
			if(!isMaster) Set_Server();
			// Removes a monster that has fallen far below the world, for all clients.
			if(transform.position.y < -100) PhotonNetwork.Destroy(gameObject);
		}
	
	}
	
	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){

		// Fields must be written in the same order the reading branch reads them.
		if (stream.isWriting) {
			//We own this player: send the others our data
			stream.SendNext(attack_Animals.check_time);

			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);

			stream.SendNext(GetComponent<Animation>().clip.name);
			stream.SendNext(GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed);

			stream.SendNext(attack_Animals.health);
			stream.SendNext(attack_Animals.monster_States);

			stream.SendNext(attack_Animals.attack_type);
			stream.SendNext(attack_Animals.idleAnimation_type);
			stream.SendNext(attack_Animals.sound_attack);

		} else {
			// Returns before reading, so a client drops every packet after it sees Death.
			if(attack_Animals == null || effect_Sound == null) return;
			if(attack_Animals.monster_States == Monster_States_Barghest.Death) return;

			attack_Animals.check_time = (float)stream.ReceiveNext();

			//Network player, receive data
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
			string anim_name = (string)stream.ReceiveNext();
			float anim_speed = (float)stream.ReceiveNext();
			attack_Animals.Set_Animation(anim_name, anim_speed);
 
			float health_t;
			health_t = (float)stream.ReceiveNext();
			// A drop in health after the first packet shows blood on this client.
			if(first_flag && health > health_t){
				attack_Animals.Blood();
			}
			health = health_t;
			attack_Animals.health =  health;
			 
			attack_Animals.monster_States = (Monster_States_Barghest)stream.ReceiveNext();
			

			attack_Animals.attack_type = (int)stream.ReceiveNext();
			attack_Animals.idleAnimation_type = (int)stream.ReceiveNext();
			attack_Animals.sound_attack = (int)stream.ReceiveNext();

		
		
			if(!first_flag){
				first_flag = true;
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}
			// A new state stops the old sound and allows the next one to play.
			if(monster_States != attack_Animals.monster_States){
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;
			}
			monster_States = attack_Animals.monster_States;

			if(attack_Animals.monster_States == Monster_States_Barghest.Death){
				// Runs once, since later packets are dropped at the Death check above.
				attack_Animals.Death();

			}else if(attack_Animals.monster_States == Monster_States_Barghest.Idle){
					if(!effect_Sound_Flag) { 
						effect_Sound_Flag = true;				
						// Same rule as Attack_End: pose 0 uses sound 0, others sound 1.
						if(attack_Animals.idleAnimation_type == 0) effect_Sound.Effect_Sound_Play(0, false);	
						else effect_Sound.Effect_Sound_Play(1, false);	
					}
	
			}else if(attack_Animals.monster_States == Monster_States_Barghest.Attack || attack_Animals.monster_States == Monster_States_Barghest.Jump_Attack){
				if(!effect_Sound_Flag){
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(attack_Animals.sound_attack, false);
				}
			}
		}
	}


}
