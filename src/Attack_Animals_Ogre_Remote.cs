/*
 * Keeps a networked ogre monster in step between the Photon master client and the other clients.
 * The master gives control to the attack component and, in OnPhotonSerializeView, writes pose,
 * current animation clip and speed, health, state and running-attack fields. Other clients read
 * them back in the same order, apply the animation, ease toward the received pose in Update, and
 * play sounds and camera shakes when the state changes. effect_Sound_Flag lets each state's sound
 * start once, and the coroutines clear it so Attack and Running_Attack sounds can repeat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class Attack_Animals_Ogre_Remote : MonoBehaviour 
{

	public PhotonView
	_PhotonView;
	
	/// <summary>
	/// Set by the first received packet; until then Update does not interpolate and a health drop
	/// does not trigger Blood.
	/// </summary>
	private bool
	first_flag;
	
	private Vector3
	correctPlayerPos = Vector3.zero;
	
	private Quaternion
	correctPlayerRot = Quaternion.identity;

	public Attack_Animals_Ogre attack_Animals;		// 몬스터 공격 	



	private bool isMaster;
	/// <summary>
	/// Health from the previous packet, compared with the next one to detect damage.
	/// </summary>
	private float health;

	public Effect_Sound effect_Sound;
	private bool effect_Sound_Flag = false;
	private bool effect_Sound_Flag_Temp = false;


	/// <summary>
	/// State from the previous packet, used to notice a state change.
	/// </summary>
	private Monster_States_Ogre monster_States;

	private GameObject cameraShake;

	private bool Start_Shake_flag =false;

	public void Start()
	{
		
		
	if(PhotonNetwork.isMasterClient)
		Set_Server();
	else
		Set_Client();


	effect_Sound = gameObject.GetComponent(typeof(Effect_Sound)) as Effect_Sound;

		cameraShake = GameObject.FindWithTag("CameraShake");
	}

	
	/// <summary>
	/// Master setup: this client drives the monster and its body collider is solid.
	/// </summary>
	public	void Set_Server()
	{
		

		isMaster = true;
		attack_Animals.isControll = true;

		GetComponent<Rigidbody>().useGravity = false;
		attack_Animals.body_collider.isTrigger = false;



		// Player layers are ignored only if the monster is in a running-attack state at this
		// moment; nothing in this class turns the ignoring back off.
		if(attack_Animals.monster_States == Monster_States_Ogre.Running_Attack_Ready || attack_Animals.monster_States == Monster_States_Ogre.Running_Attack)
		{
			
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), true);
		
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), true);
			
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), true);
			
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), true);
			
		}

		// The master's clip name and speed are what gets sent, so its animation keeps playing even
		// when off-screen.
		GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
		
	}
	
	
	public	void Set_Client()
	{
		
		isMaster = false;
		attack_Animals.isControll = false;

		// On clients the body collider is a trigger, so it reports overlaps without a physical
		// collision response.
		attack_Animals.body_collider.isTrigger=true;

		GetComponent<Rigidbody>().useGravity = false;
		
		GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;
		
	}
	

	public void Update()
	{	

		
		if(!PhotonNetwork.isMasterClient)
		{


			if(first_flag)
			if(!isMaster)
			{
				// Moves a fixed share of the remaining gap each frame: at 60 fps, 5/60 ≈ 8% for
				// position and 10/60 ≈ 17% for rotation.
				transform.position = Vector3.Lerp (transform.position, correctPlayerPos, Time.deltaTime*5);
				transform.rotation  = Quaternion.Lerp (transform.rotation, correctPlayerRot, Time.deltaTime*10);
			}
			else if(isMaster)
			{
			
				Set_Client();
				
			}	
			
		}
		else
		{

			// A client that has just become master switches to server setup once.
			if(!isMaster) Set_Server();

			// Only the master removes the monster, for everyone, once it falls below y = -100.
			if(transform.position.y<-100)	
				PhotonNetwork.Destroy(gameObject);

		}
		
	}


	
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) 
	{

		// The reading branch below takes these twelve values in exactly this order, so both lists
		// must change together.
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

			stream.SendNext(attack_Animals.running_attack_count);

			stream.SendNext(attack_Animals.running_attack_count_temp);

			stream.SendNext(attack_Animals.running_attack_ready_flag);

			stream.SendNext(attack_Animals.running_attack_check_time);
			
	
			
		}
	
		else
		{
		



			// Returning here skips the whole packet, so once Death is applied, later updates are
			// ignored.
			if(attack_Animals == null || effect_Sound == null)	return;

			if(attack_Animals.monster_States == Monster_States_Ogre.Death) return;


				attack_Animals.check_time = (float)stream.ReceiveNext();
	
				correctPlayerPos = (Vector3)stream.ReceiveNext();
				correctPlayerRot = (Quaternion)stream.ReceiveNext();
			
				string Temp = (string)stream.ReceiveNext();
				float Temp_speed = (float)stream.ReceiveNext();

				attack_Animals.Set_Animation(Temp, Temp_speed);


				float health_Temp = (float)stream.ReceiveNext();

				// For example, health going from 100 to 80 calls Blood; the first packet never
				// does, because first_flag is still false.
				if(first_flag == true && health > health_Temp){
				
					attack_Animals.Blood();
				}

				health = health_Temp;

				
				attack_Animals.health = health;
		

				attack_Animals.monster_States = (Monster_States_Ogre)stream.ReceiveNext();

				attack_Animals.attack_type = (int)stream.ReceiveNext();

				attack_Animals.running_attack_count = (int)stream.ReceiveNext();

				attack_Animals.running_attack_count_temp = (int)stream.ReceiveNext();

				attack_Animals.running_attack_ready_flag = (bool)stream.ReceiveNext();
				
				attack_Animals.running_attack_check_time = (float)stream.ReceiveNext();

				// The first packet snaps the pose instead of easing in from the spawn point.
				if(!first_flag)
				{
					
					first_flag = true;
					
					transform.position = correctPlayerPos;
					transform.rotation = correctPlayerRot;


				}

			// A state change stops the current sound and re-arms the flag so the new state's sound
			// can start.
			if(monster_States != attack_Animals.monster_States)
			{
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;
			}
			monster_States = attack_Animals.monster_States;



			if(attack_Animals.monster_States == Monster_States_Ogre.Death)
			{
				attack_Animals.Death();
			}
			else if(attack_Animals.monster_States == Monster_States_Ogre.Attack)
			{
				
				if(effect_Sound_Flag == false)
				
				{
					
					effect_Sound_Flag = true;

					// Attack types 2 and 5 play no sound 0; they shake the camera and play sound 2
					// after 0.6 seconds.
					if(attack_Animals.attack_type == 2 || attack_Animals.attack_type == 5){

						StartCoroutine(
						Start_Shake(0.6f));

					}else{
						effect_Sound.Effect_Sound_Play(0,false);
						
						// Re-arms after one length of the current attack clip, so a repeated
						// attack plays its sound again.
						StartCoroutine(
						sound_delay(GetComponent<Animation>()[attack_Animals.attackAnimation[attack_Animals.attack_type].name].length));
					}

				}
				
			}

			else if(attack_Animals.monster_States == Monster_States_Ogre.Running_Attack){



				if(effect_Sound_Flag == false)
				
				{
					
					effect_Sound_Flag = true;

					effect_Sound.Effect_Sound_Play(0,false);


					// Re-arms every second while the state stays Running_Attack, so sound 0
					// repeats during the run.
					StartCoroutine(
						Running_Attack(1));

				}



			}
			else if(attack_Animals.monster_States == Monster_States_Ogre.Stomp_Attack_Ready){

			



				if(effect_Sound_Flag == false)
				
				{
					
					effect_Sound_Flag = true;
					
					
					effect_Sound.Effect_Sound_Play(1,false);
					
				}
				
				
			}
			else if(attack_Animals.monster_States == Monster_States_Ogre.Stomp_Attack){

				if(effect_Sound_Flag == false)
				
				{

				effect_Sound_Flag = true;

				StartCoroutine(
					Start_Shake(1));

				}

				
			}
			else if(attack_Animals.monster_States == Monster_States_Ogre.Idle)
			{
					
				if(effect_Sound_Flag == false)
				
				{
					
					effect_Sound_Flag = true;
					
					
					
					
					effect_Sound.Effect_Sound_Play(4,false);
					
				}
				
				
			}


		}

	}

	/// <summary>
	/// Waits for the delay, then asks the CameraShake-tagged object to shake (a missing handler is
	/// not an error) and plays sound 2.
	/// </summary>
	public IEnumerator Start_Shake(float delay)
	{
		Start_Shake_flag = true;

		yield return new WaitForSeconds(delay);


		cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
		
		
		
		
		effect_Sound.Effect_Sound_Play(2,false);
	}


	public IEnumerator Running_Attack(float delay)
	{
	
		yield return new WaitForSeconds(delay);

		if(attack_Animals.monster_States == Monster_States_Ogre.Running_Attack)
		effect_Sound_Flag = false;

	}

	/// <summary>
	/// Clears the flag only if the monster is still attacking, so a state that has changed keeps
	/// its own flag.
	/// </summary>
	public IEnumerator sound_delay(float delay)
	{

		yield return new WaitForSeconds(delay);

		if(attack_Animals.monster_States == Monster_States_Ogre.Attack)
			effect_Sound_Flag = false;

	}
	
	
}
