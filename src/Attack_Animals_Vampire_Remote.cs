/*
 * Keeps a networked vampire monster in step over Photon. The master client runs the monster and
 * sends its pose, animation, health, state and attack and transparency fields on every
 * serialization tick. Other clients apply those values and glide toward the received pose. Start
 * picks the server or client setup, and Update checks the role again each frame so a change of
 * master switches collider, physics-layer and animation-culling settings. Changes in the received
 * state start one-shot sounds, camera shakes and blood effects, gated by effect_Sound_Flag.
 */
using UnityEngine;
using System.Collections;
using System;
[Serializable]
public class Attack_Animals_Vampire_Remote : MonoBehaviour
{
	public PhotonView _PhotonView;
	/// <summary>
	/// Set by the first received packet. Until then Update does not interpolate.
	/// </summary>
	bool first_flag;
	Vector3 correctPlayerPos = Vector3.zero;
	Quaternion correctPlayerRot = Quaternion.identity;
	public Attack_Animals_Vampire attack_Animals;
	bool isMaster;
	/// <summary>
	/// Health from the previous packet, compared with each new value to detect damage.
	/// </summary>
	float health;

	public Effect_Sound effect_Sound;
	/// <summary>
	/// True once the current state's sound has started, so later packets for the same state do not
	/// replay it.
	/// </summary>
	bool effect_Sound_Flag;
	bool effect_Sound_Flag_Temp;
	Monster_States_Vampire monster_States;

	GameObject cameraShake;
	bool Start_Shake_flag = false;

	/// <summary>
	/// Transparency state last applied here, so the shader is only switched when the value changes.
	/// </summary>
	int transparent_state;

	public virtual void Start()
	{
		if(PhotonNetwork.isMasterClient)
			Set_Server();
		else
			Set_Client();

		effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));

		cameraShake = GameObject.FindWithTag("CameraShake");
	}

	public virtual void Set_Server()
	{
		isMaster = true;
		attack_Animals.isControll = true;
		GetComponent<Rigidbody>().useGravity = false;
		attack_Animals.body_collider.isTrigger = false;

		// Only a monster that is in a running attack when this runs stops colliding with the four
		// player layers. The setting applies per layer pair and is not undone here.
		if(attack_Animals.monster_States == Monster_States_Vampire.Running_Attack_Ready || attack_Animals.monster_States == Monster_States_Vampire.Running_Attack)
		{
			Physics.IgnoreLayerCollision(   this.gameObject.layer,
			                            LayerMask.NameToLayer("Player")  ,
			                            true) ;

			Physics.IgnoreLayerCollision(   this.gameObject.layer,
			                             LayerMask.NameToLayer("Player_1")  ,
			                             true) ;

			Physics.IgnoreLayerCollision(   this.gameObject.layer,
			                             LayerMask.NameToLayer("Player_2")  ,
			                             true) ;

			Physics.IgnoreLayerCollision(   this.gameObject.layer,
			                             LayerMask.NameToLayer("Player_3")  ,
			                             true) ;
		}

		GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
	}

	public virtual void Set_Client()
	{
		isMaster = false;
		attack_Animals.isControll = false;
		// Remote copies use a trigger collider, so local physics gives them no collision response
		// and only network data moves them.
		attack_Animals.body_collider.isTrigger = true;
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;
	}

	public virtual void Main(){}
	// Update is called once per frame
	public virtual void Update()
	{
		if(PhotonNetwork.isMasterClient == false)
		{
			if(first_flag == true)
			{
				if(isMaster == false)
				{
					// At 60 fps the factor is about 5/60 ≈ 0.083, so each frame closes about 8% of
					// the remaining gap. Rotation uses twice that rate.
					transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
					transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
				}
				else if(isMaster == true)
				{
					// isMaster is still true on a client that is no longer master, so the client
					// setup is restored.
					Set_Client();
				}
			}
		}
		else
		{
			if(isMaster == false)
				Set_Server();

			// Written as a negation so that a NaN height is also destroyed. Any object below y =
			// -100 is removed for all clients.
			if(!(transform.position.y >= -100))
				PhotonNetwork.Destroy(gameObject);
		}
	}
	
	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// The reading branch receives these 15 values in exactly this order. Adding, removing or
		// reordering one on either side shifts every later cast.
		if(stream.isWriting)
		{
			stream.SendNext(attack_Animals.check_time);
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);

			stream.SendNext(GetComponent<Animation>().clip.name);
			stream.SendNext(GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed);
			
			stream.SendNext(attack_Animals.health);
			stream.SendNext(attack_Animals.monster_States);

			stream.SendNext(attack_Animals.attack_type);
			stream.SendNext(attack_Animals.running_attack_count);
			stream.SendNext(attack_Animals.running_attack_count_temp);
			stream.SendNext(attack_Animals.running_attack_ready_flag);
			stream.SendNext(attack_Animals.running_attack_check_time);

			stream.SendNext(attack_Animals.transparent_flag);
			stream.SendNext(attack_Animals.transparent_state);
			stream.SendNext(attack_Animals.transparent_check_time);



		}
		else
		{
			// These returns leave the packet unread. Once the local copy is dead, no further
			// updates are applied.
			if(attack_Animals == null || effect_Sound == null)
				return;
			
			if(attack_Animals.monster_States == Monster_States_Vampire.Death)
				return;

			attack_Animals.check_time	 		= (float)stream.ReceiveNext();
			
			correctPlayerPos						= (Vector3)stream.ReceiveNext();
			correctPlayerRot						= (Quaternion)stream.ReceiveNext();

			string animationName			   		= (string)stream.ReceiveNext();
			float animationSpeed					= (float)stream.ReceiveNext();

			attack_Animals.Set_Animation(animationName, animationSpeed);

			// A drop against the previous packet plays blood. On the first packet first_flag is
			// still false, so no blood plays.
			float temp_Health					= (float)stream.ReceiveNext();

			//Blood Effect
			if(first_flag && health > temp_Health)
			{
				attack_Animals.Blood();
			}


			health = temp_Health;
			attack_Animals.health = health;

			attack_Animals.monster_States		= (Monster_States_Vampire)stream.ReceiveNext();

			attack_Animals.attack_type 			= (int)stream.ReceiveNext();
			attack_Animals.running_attack_count	= (int)stream.ReceiveNext();
			attack_Animals.running_attack_count_temp		= (int)stream.ReceiveNext();
			attack_Animals.running_attack_ready_flag		= (bool)stream.ReceiveNext();
			attack_Animals.running_attack_check_time		= (float)stream.ReceiveNext();


			attack_Animals.transparent_flag		= (bool)stream.ReceiveNext();
			attack_Animals.transparent_state	= (int)stream.ReceiveNext();

			// While transparency is active, state 1 selects shader 1 and state 2 selects shader 0.
			// Other values leave the shader unchanged.
			if(attack_Animals.transparent_flag && transparent_state != attack_Animals.transparent_state)

			{
				if(attack_Animals.transparent_state == 1)
				{
					attack_Animals.change_shader.Set_Shader(1);
				}
				else if(attack_Animals.transparent_state == 2)
				{
					attack_Animals.change_shader.Set_Shader(0);
				}
			}
			transparent_state = attack_Animals.transparent_state;

			// Read after the shader step but still in send order.
			attack_Animals.transparent_check_time	= (float)stream.ReceiveNext();

			// On the first packet the transform jumps straight to the received pose instead of
			// sliding from its spawn point.
			if(first_flag == false)
			{
				first_flag = true;
				transform.position	 	= correctPlayerPos;
				transform.rotation 		= correctPlayerRot;
			}

			// A new state stops the old sound and re-arms the flag, so the new state's sound plays
			// once.
			if(monster_States != attack_Animals.monster_States)
			{
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;

			}
			

			monster_States = attack_Animals.monster_States;

			if(attack_Animals.monster_States == Monster_States_Vampire.Death)
			{
				attack_Animals.Death();
			}
			else if(attack_Animals.monster_States == Monster_States_Vampire.Attack)
			{
				if(effect_Sound_Flag == false)
				{
					effect_Sound_Flag = true;
					// Attack type 2 gets a delayed shake, which plays sound 2. Other types play a
					// random clip from 0 to 4, since the integer maximum is exclusive.
					if(attack_Animals.attack_type == 2)
					{
						StartCoroutine(Start_Shake(0.6f));
					}
					else
					{
						effect_Sound.Effect_Sound_Play(UnityEngine.Random.Range(0,5), false);
					}
				}
			}
			else if(attack_Animals.monster_States == Monster_States_Vampire.Running_Attack)
			{
				if(effect_Sound_Flag == false)
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play_isPlaying(UnityEngine.Random.Range(0,5), false);
					// Re-arms the flag after half a second if the running attack continues, so the
					// sound repeats on the next packet after each delay.
					StartCoroutine(Running_Attack(0.5f));
				}
			}
			else if(attack_Animals.monster_States == Monster_States_Vampire.Stomp_Attack_Ready)
			{
				if(effect_Sound_Flag == false)
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(7, false);
				}
			}
			else if(attack_Animals.monster_States == Monster_States_Vampire.Stomp_Attack)
			{
				if(effect_Sound_Flag == false)
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(UnityEngine.Random.Range(0,5), false);
					StartCoroutine(Start_Shake(1));
				}	
			}
			else if(attack_Animals.monster_States == Monster_States_Vampire.Idle)
			{
				if(effect_Sound_Flag == false)
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(8, false);


				}
			}
		}
	}

	/// <summary>
	/// Waits for the delay, then messages the object found by tag in Start, with no error if
	/// nothing receives it, and plays sound 2.
	/// </summary>
	public virtual IEnumerator Start_Shake(float delay)
	{
		Start_Shake_flag = true;
		yield return new WaitForSeconds(delay);
		
		cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);

		effect_Sound.Effect_Sound_Play(2, false);
	}

	public virtual IEnumerator Running_Attack(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		// The flag is cleared only if the state is unchanged. A state change has already reset it
		// in the serialize handler.
		if(attack_Animals.monster_States == Monster_States_Vampire.Running_Attack)
			effect_Sound_Flag = false;

	}
}
