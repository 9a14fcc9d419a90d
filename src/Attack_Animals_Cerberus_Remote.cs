/*
 * Keeps one networked Cerberus in step across Photon clients. The master client drives the
 * behaviour component (isControll true) with a solid collider, while other clients get a trigger
 * collider and only copy what arrives. OnPhotonSerializeView is the one channel between them: the
 * master writes twelve values, and each receiver reads them back in the same order, applies them
 * to attack_Animals, eases its transform toward the sent pose in Update, and plays sounds and
 * effects when the state changes. Update re-runs Set_Server or Set_Client if the master role moves
 * to another client.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class Attack_Animals_Cerberus_Remote : MonoBehaviour
{
	public PhotonView _PhotonView;
	private bool first_flag;
	private Vector3 correctPlayerPos = Vector3.zero;
	private Quaternion correctPlayerRot = Quaternion.identity;
	public Attack_Animals_Cerberus attack_Animals;
	private bool isMaster;
	private float health;
	public Effect_Sound effect_Sound;
	private bool effect_Sound_Flag;
	private bool effect_Sound_Flag_Temp;
	private Monster_States_Cerberus monster_States;
	private GameObject cameraShake;
	
	public Attack_Animals_Cerberus_Remote()
	{
	}
	
	public virtual void Start()
	{
		if (PhotonNetwork.isMasterClient)
		{
			Set_Server();
		}
		else
		{
			Set_Client();
		}
		effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
		cameraShake = GameObject.FindWithTag("CameraShake");
	}
	
	public virtual void Set_Server()
	{
		isMaster = true;
		attack_Animals.isControll = true;
		GetComponent<Rigidbody> ().useGravity = false;
		attack_Animals.body_collider.isTrigger = false;
		// While a running attack is in progress on the master, collisions between this object's
		// layer and the four player layers are switched off globally for those layer pairs.
		if (attack_Animals.monster_States == Monster_States_Cerberus.Running_Attack_Ready || attack_Animals.monster_States == Monster_States_Cerberus.Running_Attack)
		{
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), true);
		}
		// The master animates even when off-screen, because its animation clip and speed are what
		// get sent to the other clients.
		GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
	}
	
	public virtual void Set_Client()
	{
		isMaster = false;
		attack_Animals.isControll = false;
		attack_Animals.body_collider.isTrigger = true;
		GetComponent<Rigidbody> ().useGravity = false;
		GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;
	}
	
	public virtual void Update()
	{
		// Pose smoothing waits for the first packet (first_flag), so the object never eases toward
		// the zero position and identity rotation it starts with.
		if (PhotonNetwork.isMasterClient == false) 
		{	
				if (first_flag) {
					if (isMaster == false) {
						// At Time.deltaTime 0.02 each frame covers 10% of the remaining distance
						// to the sent position and 20% of the remaining rotation.
						transform.position = Vector3.Lerp (transform.position, this.correctPlayerPos, Time.deltaTime * 5);
						transform.rotation = Quaternion.Lerp (transform.rotation, this.correctPlayerRot, Time.deltaTime * 10);
				}
				else if (isMaster)
					{
					Set_Client ();
				}
			}
		} 
		else
		{
			if (isMaster == false)
			{
				Set_Server();
			}
		    // Only the master removes an object that has fallen below y = -100, so it disappears
		    // on every client at once.
		    if (transform.position.y < -100)
			{
				PhotonNetwork.Destroy(gameObject);
			}
		}
	}
	
	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// The order of the SendNext calls must match the order of the ReceiveNext calls below
		// exactly; adding, removing or reordering one value shifts every value after it.
		if (stream.isWriting)
		{
			stream.SendNext(attack_Animals.check_time);
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(GetComponent<Animation>().clip.name);
			stream.SendNext(GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed);
			stream.SendNext(attack_Animals.health);
			stream.SendNext(attack_Animals.monster_States);
			stream.SendNext(attack_Animals.idleAnimation_type);
			stream.SendNext(attack_Animals.running_attack_count);
			stream.SendNext(attack_Animals.running_attack_count_temp);
			stream.SendNext(attack_Animals.running_attack_ready_flag);
			stream.SendNext(attack_Animals.running_attack_check_time);
		}
		else
		{
			if (attack_Animals == null || effect_Sound == null)
			{
				return;
			}
			// Once the local copy is in Death, later packets are no longer applied.
			if (attack_Animals.monster_States == Monster_States_Cerberus.Death)
			{
				return;
			}
			attack_Animals.check_time = (float)stream.ReceiveNext();
			this.correctPlayerPos = (Vector3)stream.ReceiveNext();
			this.correctPlayerRot = (Quaternion)stream.ReceiveNext();
			string animation_clip = (string)RuntimeServices.Coerce(stream.ReceiveNext(), typeof(string));
			float animation_speed = (float)stream.ReceiveNext();
			attack_Animals.Set_Animation(animation_clip, animation_speed);
			float temp_health = (float)stream.ReceiveNext();
			// Blood is shown only when health drops between two packets; the first packet only
			// sets the starting value.
			if (first_flag)
			{
				if (health > temp_health)
				{
					attack_Animals.Blood();
				}
			}
			health = temp_health;
			attack_Animals.health = health;
			attack_Animals.monster_States = (Monster_States_Cerberus)stream.ReceiveNext();
			attack_Animals.idleAnimation_type = (int)stream.ReceiveNext();
			attack_Animals.running_attack_count = (int)stream.ReceiveNext();
			attack_Animals.running_attack_count_temp = (int)stream.ReceiveNext();
			attack_Animals.running_attack_ready_flag = (bool)stream.ReceiveNext();
			attack_Animals.running_attack_check_time = (float)stream.ReceiveNext();
			if (first_flag == false)
			{
				first_flag = true;
				transform.position = this.correctPlayerPos;
				transform.rotation = this.correctPlayerRot;
			}			
			// monster_States holds the state from the previous packet, so this block runs once per
			// change: it stops the current sound, re-arms the one-shot sound flag, clears flame
			// particles after End_Flame and turns off the camera shake.
			if (monster_States != attack_Animals.monster_States)
			{
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;
				if (monster_States == Monster_States_Cerberus.End_Flame)
				{
					attack_Animals.Set_flame_ParticleSystems(0f);
				}
				cameraShake.SendMessage("Set_Shake", false, SendMessageOptions.DontRequireReceiver);
			}
			monster_States = attack_Animals.monster_States;
			if (attack_Animals.monster_States == Monster_States_Cerberus.Death)
			{
				attack_Animals.Death();
			}
			else if (attack_Animals.monster_States == Monster_States_Cerberus.Attack)
			{
				if (effect_Sound_Flag == false)
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(0, false);
				}
			}
			else if (attack_Animals.monster_States == Monster_States_Cerberus.Running_Attack)
			{
				if (effect_Sound_Flag == false)
				{
					effect_Sound_Flag = true;
				}
			}
			else if (attack_Animals.monster_States == Monster_States_Cerberus.Jump_Attack)
			{		
				if (effect_Sound_Flag == false)
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(1, false);
				}
			}
			else if (attack_Animals.monster_States == Monster_States_Cerberus.Flame)
			{
				attack_Animals.Set_flame_ParticleSystems(GetComponent<Animation>()[attack_Animals.flameAnimation.name].length);
				if (effect_Sound_Flag == false)
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(2, false);
				}
			}	
			else if (attack_Animals.monster_States == Monster_States_Cerberus.End_Flame)
			{
				// Time left in the flame clip, from the master's clock: with a 3 s clip and
				// check_time 1.2, 1.8 is passed on; once the clip time has passed, 0 is passed.
				float check_time = GetComponent<Animation>()[attack_Animals.flameAnimation.name].length - attack_Animals.check_time;
				if (check_time > 0)
				{
					attack_Animals.Set_flame_ParticleSystems(check_time);
				}
				else
				{
					attack_Animals.Set_flame_ParticleSystems(0f);
				}
			}
			else if (attack_Animals.monster_States == Monster_States_Cerberus.Idle)
			{
				if (effect_Sound_Flag == false)
				{
					effect_Sound_Flag = true;
					if (attack_Animals.idleAnimation_type == 0)
					{
						effect_Sound.Effect_Sound_Play(3, false);
					}
					else
					{
						effect_Sound.Effect_Sound_Play(4, false);
					}
				}
			}
			else if (attack_Animals.monster_States == Monster_States_Cerberus.Chasing)
			{
				if (effect_Sound_Flag == false)
				{
					effect_Sound_Flag = true;
				}
			}
		}
	}
}
