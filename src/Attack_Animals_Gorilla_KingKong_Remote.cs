/*
 * Keeps a networked gorilla in step between the Photon master client and other clients. Each
 * serialization tick the master streams time, pose, current animation, health, state and type
 * fields from the attached Attack_Animals_Gorilla_KingKong. Receivers apply these values, ease
 * their transform toward the received pose in Update, and start state sounds, a delayed camera
 * shake or the death coroutine when the streamed state changes. Start picks the server or client
 * setup, and Update applies the other one if this client's master status later differs.
 */
using UnityEngine;
using System.Collections;

public class Attack_Animals_Gorilla_KingKong_Remote : MonoBehaviour  
{
	public PhotonView _PhotonView;
	private bool first_flag = false;
	/// <summary>
	/// Last pose from the master: the first packet snaps to it and later frames ease toward it.
	/// </summary>
	private Vector3 correctPlayerPos = Vector3.zero;
	private Quaternion correctPlayerRot = Quaternion.identity;
	public Attack_Animals_Gorilla_KingKong attack_Animals;
	private bool isMaster;
	/// <summary>
	/// Health from the previous packet, compared with the next one to call Blood on a drop.
	/// </summary>
	private float health;

	public Effect_Sound effect_Sound;
	/// <summary>
	/// Set once the current state's sound has started, so repeated packets in the same state don't
	/// restart it.
	/// </summary>
	private bool effect_Sound_Flag = false;
	private bool effect_Sound_Flag_Temp = false;
	private Monster_States_Gorilla monster_States;
	private GameObject cameraShake;
	/// <summary>
	/// Cleared on a state change to cancel a pending Start_Shake.
	/// </summary>
	private bool Start_Shake_flag = false;

	public virtual void Start()
	{
		if (PhotonNetwork.isMasterClient)
		{
			Set_Server ();
		}
		else
		{
			Set_Client ();
		}

		effect_Sound = (Effect_Sound) gameObject.GetComponent(typeof(Effect_Sound));
		cameraShake = GameObject.FindWithTag("CameraShake");
	}
	/// <summary>
	/// The master drives the gorilla with a solid collider, and its animation runs even when no
	/// renderer is visible.
	/// </summary>
	public virtual void Set_Server()
	{
		isMaster = true;
		attack_Animals.isControll = true;
		GetComponent<Rigidbody>().useGravity = false;
		attack_Animals.body_collider.isTrigger = false;
		GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
	}

	/// <summary>
	/// Receivers give up control, use a trigger collider, and let animation be culled when nothing
	/// renders it.
	/// </summary>
	public virtual void Set_Client()
	{
		isMaster = false;
		attack_Animals.isControll = false;
		attack_Animals.body_collider.isTrigger = true;
		GetComponent<Rigidbody>().useGravity =false;
		GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;
	}

	public virtual  void Update () 
	{
		if (!PhotonNetwork.isMasterClient)
		{
			// Waits for the first packet so it doesn't ease toward the zero default pose. At 60
			// fps, deltaTime*5 is about 0.083, so position closes about 8% of the remaining gap
			// per frame and rotation about 17%.
			if (first_flag == true)
				if (!isMaster)
				{
					transform.position = Vector3.Lerp (transform.position, correctPlayerPos, Time.deltaTime * 5);
					transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
				}
				else if (isMaster == true)
					Set_Client ();
		}
		else
		{
			// Catches this client becoming master client after Start.
			if (!isMaster)
				Set_Server ();

			if (transform.position.y < -100)
				PhotonNetwork.Destroy (gameObject);
		}
	}

	public virtual  void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// The ten values are read back below in the same order and with the same types, so both
		// sides must change together.
		if (stream.isWriting)
		{
			stream.SendNext(attack_Animals.check_time);
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(GetComponent<Animation>().clip.name);
			stream.SendNext(GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed);	
			stream.SendNext(attack_Animals.health);
			stream.SendNext(attack_Animals.monster_States);
			stream.SendNext(attack_Animals.attack_type);
			stream.SendNext(attack_Animals.idleAnimation_type);
			stream.SendNext(attack_Animals.eat_time_check);
		}
		else
		{
			// Returns before reading anything, so once a packet has set Death, later packets are
			// ignored and Death() starts only once.
			if (attack_Animals == null || effect_Sound == null)
				return;
			if (attack_Animals.monster_States == Monster_States_Gorilla.Death)
				return;
			
			attack_Animals.check_time = (float) stream.ReceiveNext();
			correctPlayerPos = (Vector3) stream.ReceiveNext();
			correctPlayerRot = (Quaternion) stream.ReceiveNext();
			
			string animation_name = (string) stream.ReceiveNext ();
			float animation_speed = (float) stream.ReceiveNext ();
			attack_Animals.Set_Animation (animation_name, animation_speed);		
			
			var tempHealth = (float) stream.ReceiveNext();
			// Skipped on the first packet, while the stored health is still zero.
			if(first_flag == true && tempHealth < health)
				attack_Animals.Blood();
			health = tempHealth;
			attack_Animals.health = health;
			attack_Animals.monster_States = (Monster_States_Gorilla) stream.ReceiveNext();
			attack_Animals.attack_type = (int) stream.ReceiveNext();
			attack_Animals.idleAnimation_type = (int) stream.ReceiveNext();
			attack_Animals.eat_time_check = (float) stream.ReceiveNext();
			
			
			if (first_flag == false)
			{
				first_flag = true;
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}
			
			// A new state stops the playing sound and clears both flags, so the new state's
			// effects can start.
			if(monster_States != attack_Animals.monster_States){
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;						
				Start_Shake_flag = false;
			}

			monster_States = attack_Animals.monster_States;
			
			if (attack_Animals.monster_States == Monster_States_Gorilla.Death) {
				StartCoroutine(attack_Animals.Death());
			}
			else if (attack_Animals.monster_States == Monster_States_Gorilla.Idle) { 
				if (!effect_Sound_Flag)
					StartCoroutine(idle_sound());
			} 
			else if (attack_Animals.monster_States == Monster_States_Gorilla.Attack) { 
				if (!effect_Sound_Flag)
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(5, false);
					StartCoroutine(Start_Shake(1.3f));
				}
			} 
			else if (attack_Animals.monster_States == Monster_States_Gorilla.Eating) { 
				if (!effect_Sound_Flag)
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(4, true);
				}
			}
		}
	}
	/// <summary>
	/// Marks the sound as started at once. Idle type 0 plays clip 1 after one second unless the
	/// state has left Idle; other types play clip 2 immediately.
	/// </summary>
	public virtual  IEnumerator idle_sound()
	{
		effect_Sound_Flag = true;
		if(attack_Animals.idleAnimation_type == 0){
			yield return new WaitForSeconds (1);
			if (attack_Animals.monster_States != Monster_States_Gorilla.Idle) yield break;
		 	effect_Sound.Effect_Sound_Play(1, false);
		}else{
			effect_Sound.Effect_Sound_Play(2, false);
		}
	}

	public virtual  IEnumerator Start_Shake(float delay)
	{
		Start_Shake_flag = true;
		// A state change clears the flag, which drops this shake even if a new attack has begun.
		for (float wait = 0; wait < delay; wait += Time.deltaTime)
		{
			// Checking the flag every frame lets a state change cancel the shake. With a delay of
			// 1.3 at 60 fps, that is about 78 frames.
			yield return null;
			if (!Start_Shake_flag) yield break;
		}
		// DontRequireReceiver means no error is raised if the tagged object has no Start_Shake
		// method.
		if (attack_Animals.monster_States != Monster_States_Gorilla.Attack) yield break;
		cameraShake.SendMessage ("Start_Shake", SendMessageOptions.DontRequireReceiver);
		effect_Sound.Effect_Sound_Play(0, false);
	}
}
