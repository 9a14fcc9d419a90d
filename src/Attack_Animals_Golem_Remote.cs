/*
 * Syncs a networked golem between the master client and the others. The master takes control of
 * the Attack_Animals_Golem, makes its body collider solid and destroys the object if it falls
 * below y -100. Other clients make the collider a trigger and ease toward the received pose.
 * Update re-runs the setup when this client gains or loses master status, and serialization sends
 * pose, animation and fight fields; receivers copy them in, show blood when health drops, and play
 * each state's sound or camera shake once per state change, with coroutines re-arming the flag for
 * repeated attacks.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Attack_Animals_Golem_Remote : MonoBehaviour
{
	public PhotonView			_PhotonView;

	/// <summary>
	/// Set by the first received update; until then Update does no smoothing and Blood is not
	/// shown.
	/// </summary>
	private bool				first_flag				= false;

	private Vector3				correctPlayerPos		= Vector3.zero;

	private Quaternion			correctPlayerRot		= Quaternion.identity;

	public Attack_Animals_Golem			attack_Animals;

	private bool				isMaster				= false;

	/// <summary>
	/// Health from the previous update, used to detect damage.
	/// </summary>
	private float				health;

	public Effect_Sound			effect_Sound;

	private bool				effect_Sound_Flag;
	
	private bool				effect_Sound_Flag_Temp;

		/// <summary>
		/// State from the previous update, used to detect a state change.
		/// </summary>
		private	Monster_States_Golem		monster_States;

	private GameObject			cameraShake;

	public virtual void Start ()
	{
		if(PhotonNetwork.isMasterClient)
			Set_Server();
		else
			Set_Client();

		// Replaces any inspector value with the Effect_Sound on this object.
		effect_Sound 		= (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));

		cameraShake		= GameObject.FindWithTag("CameraShake");
	}

	public virtual void Set_Server (){
		isMaster												= true;
		attack_Animals.isControll								= true;
		GetComponent<Rigidbody>().useGravity 					= false;

		attack_Animals.body_collider.isTrigger					= false;

		// Collision with the player layers is ignored only if Set_Server runs during a running
		// attack, and the setting applies to whole layers, not just this object.
		if(attack_Animals.monster_States == Monster_States_Golem.Running_Attack_Ready || 
			attack_Animals.monster_States == Monster_States_Golem.Running_Attack)
		{
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), true);
		}

		// The master animates even off screen; clients animate only while rendered.
		GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
	}

	public virtual void Set_Client (){

		isMaster												= false;
		attack_Animals.isControll								= false;
		attack_Animals.body_collider.isTrigger					= true;
		GetComponent<Rigidbody>().useGravity 					= false;

		GetComponent<Animation>().cullingType		= AnimationCullingType.BasedOnRenderers;
	}

	
	public virtual void Update (){

		if (!PhotonNetwork.isMasterClient) {
			if(first_flag)
				if(!isMaster){
					// Moves Time.deltaTime*5 of the remaining gap each frame; at 60 fps that is
					// about 8 percent.
					transform.position = Vector3.Lerp(transform.position, this.correctPlayerPos, Time.deltaTime * 5);
					transform.rotation = Quaternion.Lerp(transform.rotation, this.correctPlayerRot, Time.deltaTime * 10);
				}else{
					// Reached only after a first update while still set up as master, once this
					// client has lost master status.
					if(isMaster)
						Set_Client();
				}
		}else{
			if(!isMaster)
				Set_Server();
			if(transform.position.y < -100)
				PhotonNetwork.Destroy	(gameObject);
		}
	}


	//서버

	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		if (stream.isWriting) {
			stream.SendNext(attack_Animals.check_time);
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext( GetComponent<Animation>().clip.name );
			stream.SendNext( GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed );
			stream.SendNext( attack_Animals.health );
			stream.SendNext( attack_Animals.monster_States );
			stream.SendNext( attack_Animals.attack_type );
			stream.SendNext( attack_Animals.running_attack_count );
			stream.SendNext( attack_Animals.running_attack_count_temp );
			stream.SendNext( attack_Animals.running_attack_ready_flag );
			stream.SendNext( attack_Animals.running_attack_check_time );
		} else {
			if(attack_Animals == null || effect_Sound == null)
				return;

			// Once the local copy is dead, further updates are ignored.
			if(attack_Animals.monster_States == Monster_States_Golem.Death)
				return;

			attack_Animals.check_time			= (float)stream.ReceiveNext();
			correctPlayerPos					= (Vector3)stream.ReceiveNext();
			correctPlayerRot					= (Quaternion)stream.ReceiveNext();
			string Animation_clip				= (string)stream.ReceiveNext();
			float Animation_speed				= (float)stream.ReceiveNext();
			
			attack_Animals.Set_Animation(Animation_clip, Animation_speed);
			
			float health						= (float)stream.ReceiveNext();
			
			// Blood shows only when health fell, e.g. 500 then 480, and not on the first update.
			if(first_flag)
				if(this.health>health)
					attack_Animals.Blood();
			
			this.health = health;
			
			attack_Animals.health				= this.health;
			attack_Animals.monster_States		= (Monster_States_Golem)stream.ReceiveNext();
			attack_Animals.attack_type			= (int)stream.ReceiveNext();
			attack_Animals.running_attack_count	= (int)stream.ReceiveNext();
			attack_Animals.running_attack_count_temp	= (int)stream.ReceiveNext();
			attack_Animals.running_attack_ready_flag	= (bool)stream.ReceiveNext();
			attack_Animals.running_attack_check_time	= (float)stream.ReceiveNext();
			
			if(!first_flag){
				first_flag					= true;
				transform.position			= correctPlayerPos;
				transform.rotation			= correctPlayerRot;
			}
			
			// A state change stops the current sound and re-arms the flag so the new state's
			// effect can play.
			if( monster_States != attack_Animals.monster_States ){
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;
			}

			monster_States = attack_Animals.monster_States;
			
			if(attack_Animals.monster_States == Monster_States_Golem.Death){
				return;
			}
			else if(attack_Animals.monster_States == Monster_States_Golem.Attack){


				if(!effect_Sound_Flag){
					effect_Sound_Flag = true;

					// Attack type 3 shakes the camera and plays sound 1 after one second instead
					// of a random sound.
					if(attack_Animals.attack_type == 3){
						StartCoroutine(Start_Shake(1));
						// After the attack clip's length, sound_delay re-arms the flag if still
						// attacking, so a repeated attack replays its sound.
						StartCoroutine(sound_delay
						(GetComponent<Animation>()[attack_Animals.attackAnimation[attack_Animals.attack_type].name].length));
					}else{
						// The integer Random.Range excludes the upper bound, so this picks sounds
						// 2 to 6.
						effect_Sound.Effect_Sound_Play( Random.Range(2,7), false );

						StartCoroutine(sound_delay
						(GetComponent<Animation>()[attack_Animals.attackAnimation[attack_Animals.attack_type].name].length));
					}
				}
				
			}
			else if(attack_Animals.monster_States == Monster_States_Golem.Running_Attack){

				if(!effect_Sound_Flag){

					effect_Sound_Flag = true;

					effect_Sound.Effect_Sound_Play( Random.Range(2,7), false );
					
					// Re-arms after 0.8 seconds while still running, so the sound can repeat
					// during a long charge.
					StartCoroutine(Running_Attack(0.8f));
				}
				
			}
			else if(attack_Animals.monster_States == Monster_States_Golem.Stomp_Attack_Ready){

				if(!effect_Sound_Flag){
					effect_Sound_Flag = true;

					effect_Sound.Effect_Sound_Play(0, false);
				}
			}
			else if(attack_Animals.monster_States == Monster_States_Golem.Stomp_Attack){

				if(!effect_Sound_Flag){
					effect_Sound_Flag = true;

					StartCoroutine(Start_Shake(1));
				}
			}
			else if(attack_Animals.monster_States == Monster_States_Golem.Idle){

				if(!effect_Sound_Flag){
					effect_Sound_Flag = true;
					
					effect_Sound.Effect_Sound_Play(7, false);

				}
			}
		}
	}

	/// <summary>
	/// Waits, then asks the CameraShake-tagged object to shake and plays sound 1.
	/// </summary>
	public virtual IEnumerator Start_Shake (float delay) {
		yield return new WaitForSeconds(delay);

		cameraShake.SendMessage("Start_Shake",SendMessageOptions.DontRequireReceiver);

		effect_Sound.Effect_Sound_Play(1, false);
	}

	public virtual IEnumerator Running_Attack (float	delay) {
		yield return new WaitForSeconds(delay);

		if(attack_Animals.monster_States == Monster_States_Golem.Running_Attack){
			effect_Sound_Flag	= false;
		}
	}

	public virtual IEnumerator sound_delay (float	delay) {
		yield return new WaitForSeconds(delay);

		if(attack_Animals.monster_States == Monster_States_Golem.Attack){
			effect_Sound_Flag	= false;
		}
	}
}
