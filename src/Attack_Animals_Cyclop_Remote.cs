/*
 * Keeps a networked Cyclop monster in step across Photon clients. Start picks a role from master
 * status: the master client drives the attack_Animals logic with a solid collider, while other
 * clients get a trigger collider and only follow. Update checks the role again every frame, so a
 * change of master flips the object between roles. In OnPhotonSerializeView the master writes
 * eight values in a fixed order and other clients read them in that order, easing toward the
 * received pose and playing sounds, blood and camera shake on state changes.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class Attack_Animals_Cyclop_Remote : MonoBehaviour {

	public PhotonView _PhotonView;
	/// <summary>
	/// Set by the first received packet; until then remote clients do not interpolate, and that
	/// first packet snaps the pose directly.
	/// </summary>
	private bool first_flag=false;	
	private Vector3 correctPlayerPos = Vector3.zero;
	private Quaternion correctPlayerRot = Quaternion.identity;

	public Attack_Animals_Cyclop attack_Animals;

	private bool isMaster=false;
	private float health;

	public Effect_Sound effect_Sound;
	private bool effect_Sound_Flag=false;
	private bool effect_Sound_Flag_Temp=false;
	private Monster_States_Cyclop monster_States;
	private GameObject cameraShake;
	
	// Use this for initialization
	public virtual void Start () {
		if(PhotonNetwork.isMasterClient)
			Set_Server();
		else
			Set_Client();
		cameraShake = GameObject.FindWithTag("CameraShake");
	}
	
	public virtual void Set_Server ()
	{
		isMaster=true;
		attack_Animals.isControll=true;
		GetComponent<Rigidbody>().useGravity=false;		
		attack_Animals.body_collider.isTrigger=false;
		// AlwaysAnimate keeps the master's animation running off-screen, since its clip name and
		// speed are sent to other clients.
		GetComponent<Animation>().cullingType=AnimationCullingType.AlwaysAnimate;
	}
	
	public virtual void Set_Client ()
	{
		isMaster=false;
		attack_Animals.isControll=false;
		attack_Animals.body_collider.isTrigger=true;
		GetComponent<Rigidbody>().useGravity=false;		
		GetComponent<Animation>().cullingType=AnimationCullingType.BasedOnRenderers;
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
		if(!PhotonNetwork.isMasterClient)
		{
			if(first_flag && !isMaster)
			{
				// Eases toward the last received pose; with factor 5 at 60 fps, each frame covers
				// about 8% of the remaining distance.
				transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
				transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
			}
			else if(isMaster)
				Set_Client();		
		}
		else
		{
			if(!isMaster)
				Set_Server();
				
			// The negated comparison also treats a NaN height as fallen, so the object is
			// destroyed in that case too.
			if(!(transform.position.y>=-100))
				PhotonNetwork.Destroy (this.gameObject);
			
		}
	}
	
	public virtual void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			// The read branch below must take values in exactly this order, since the stream is
			// positional.
			stream.SendNext (attack_Animals.check_time);

			stream.SendNext (transform.position); 
			stream.SendNext (transform.rotation); 
			
			stream.SendNext (GetComponent<Animation>().clip.name);
			stream.SendNext (GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed);
			stream.SendNext (attack_Animals.health);
			stream.SendNext (attack_Animals.monster_States);
			stream.SendNext (attack_Animals.attack_type);
		}
		else
		{
			if(attack_Animals==null || effect_Sound==null)
				return;
				
			// Once the monster is dead locally, later updates are ignored.
			if(attack_Animals.monster_States==Monster_States_Cyclop.Death)
			   return;
			
			attack_Animals.check_time = (float)stream.ReceiveNext ();
			
			correctPlayerPos = (Vector3) stream.ReceiveNext (); 
			correctPlayerRot = (Quaternion) stream.ReceiveNext ();
			
			string anim = (string)	stream.ReceiveNext ();
			float play_speed = (float)	stream.ReceiveNext ();
			attack_Animals.Set_Animation(anim,play_speed);
			float new_health = (float)	stream.ReceiveNext ();
			
			// Blood plays only when health dropped, for example from 80 to 65. It is skipped on
			// the first packet, where the stored health is still its default of zero.
			if(first_flag && !(health<=new_health))
				attack_Animals.Blood();
			
			health = new_health;
			attack_Animals.health = health;
			attack_Animals.monster_States = (Monster_States_Cyclop)stream.ReceiveNext();
			attack_Animals.attack_type = (int)stream.ReceiveNext();
			
			if(!first_flag)
			{
				first_flag=true;
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}

			// A new state stops the current sound and clears the flag, so each state plays its
			// sound once on entry.
			if(monster_States!=attack_Animals.monster_States)
			{
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;			
			}
			monster_States = attack_Animals.monster_States;

			if(attack_Animals.monster_States==Monster_States_Cyclop.Death)
				attack_Animals.Death();
			else if(attack_Animals.monster_States==Monster_States_Cyclop.Attack)
			{
				if(!effect_Sound_Flag)
				{
					effect_Sound_Flag = true;
					// The integer Random.Range excludes its upper bound, so clip indices 1 to 5
					// are chosen.
					effect_Sound.Effect_Sound_Play(UnityEngine.Random.Range(1,6),false);
					// Clearing the flag after the attack clip's length lets an ongoing Attack
					// state play a sound again for the next swing.
					StartCoroutine(sound_delay(GetComponent<Animation>() [attack_Animals.attackAnimation[attack_Animals.attack_type].name].length));
					
					if(attack_Animals.attack_type==2)
					{
						// Attack type 2 shakes the camera 0.8 seconds in, and Start_Shake also
						// plays sound 0.
						StartCoroutine(Start_Shake(0.8f));
					}					
				} 
			}
			else if(attack_Animals.monster_States==Monster_States_Cyclop.Stomp_Attack_Ready)
			{
				if(!effect_Sound_Flag)
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(1,false);
				}
			}
			else if(attack_Animals.monster_States==Monster_States_Cyclop.Stomp_Attack)
			{
				if(!effect_Sound_Flag)
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(2,false);
				}
			}
			else if(attack_Animals.monster_States==Monster_States_Cyclop.Idle)
			{
				if(!effect_Sound_Flag)
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(7,false);
				}
			}
			
		}
	}
	
	public virtual IEnumerator Start_Shake (float delay)
	{
		yield return new WaitForSeconds (delay);
		cameraShake.SendMessage("Start_Shake",SendMessageOptions.DontRequireReceiver);
		effect_Sound.Effect_Sound_Play(0,false);
	}
	
	public virtual IEnumerator sound_delay (float delay)
	{
		yield return new WaitForSeconds (delay);
		// The flag is cleared only while still attacking; a state change has already cleared it
		// otherwise.
		if(attack_Animals.monster_States==Monster_States_Cyclop.Attack)
		effect_Sound_Flag = false;
	}

}
