/*
 * Mirrors an Attack_Animals_Mammoth across a Photon room. On the master client it turns on the AI
 * and streams the state, and on other clients it turns off the AI and applies what arrives. Update
 * switches between the two roles when master status changes. OnPhotonSerializeView writes and
 * reads the same ten values in the same order, so both sides of it must be changed together.
 * Clients smooth toward the received pose and play the sounds and camera shake for state changes
 * locally.
 */
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using System.Collections;

[System.Serializable]
public class Attack_Animals_Mammoth_Remote : MonoBehaviour {

	public PhotonView _PhotonView;
	
	/// <summary>
	/// Set by the first packet received; until then clients neither smooth their pose nor report
	/// blood.
	/// </summary>
	private bool first_flag = false;
	private Vector3 correctPlayerPos = Vector3.zero; // We lerp towards this
	private Quaternion correctPlayerRot = Quaternion.identity; // We lerp towards this

	public Attack_Animals_Mammoth attack_Animals;
	
	/// <summary>
	/// Records which role was last applied, so Update reapplies a role only when it has changed.
	/// </summary>
	private bool isMaster = false;

	private float health;

	public Effect_Sound effect_Sound;
	private bool effect_Sound_Flag = false;
	private bool effect_Sound_Flag_Temp = false;
	
	/// <summary>
	/// State from the previous packet, used to detect changes.
	/// </summary>
	private Monster_States_Mammoth monster_States;
	
	private GameObject cameraShake;
	/// <summary>
	/// Cleared on each state change to cancel a pending Start_Shake.
	/// </summary>
	private bool Start_Shake_flag = false;
	
	
	void  Start (){
		if(PhotonNetwork.isMasterClient)
			Set_Server();
		else
			Set_Client();
		
		effect_Sound = (Effect_Sound)this.gameObject.GetComponent(typeof(Effect_Sound));
		
		cameraShake = GameObject.FindWithTag("CameraShake");
	}
	
	public virtual void  Set_Server (){
		isMaster = true;
		//*** ControllMonster.cs에서 몬스터 생성해서 변수 못 찾음
		attack_Animals.isControll = true;
		GetComponent<Rigidbody>().useGravity = false;
		// The master's collider is solid so its physics moves the body.
		attack_Animals.body_collider.isTrigger = false;
		GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
	}
	
	public virtual void  Set_Client (){
		isMaster = false;
		//*** ControllMonster.cs에서 몬스터 생성해서 변수 못 찾음
		attack_Animals.isControll = false;
		// Clients use a trigger because their position comes from the network.
		attack_Animals.body_collider.isTrigger = true;
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;
	}
	
	
	void  Update (){
		if (!PhotonNetwork.isMasterClient)
		{
			if(first_flag)
			if(!isMaster)
			{
				// Covers a fraction of the gap each frame, about 5 × 0.016 = 8% at 60 frames per
				// second, so the pose eases in.
				transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
			    transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
			}else if(isMaster)
			    Set_Client();
		}else{
			
			if(isMaster == false)
				Set_Server();
			
			// Only the master destroys a body that has fallen far, so the removal reaches all
			// clients.
			if(transform.position.y < -100)
				PhotonNetwork.Destroy(this.gameObject);
		}
	}
	
	public virtual void  OnPhotonSerializeView ( PhotonStream stream   , PhotonMessageInfo info   ){
        if (stream.isWriting)
		{
			// This order must match the order of the reads below.
			stream.SendNext(attack_Animals.check_time);
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
			
			// Reads the clip stored by Set_Animation.
			stream.SendNext(GetComponent<Animation>().clip.name);
			stream.SendNext(GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed);
			
			stream.SendNext(attack_Animals.health);
			
			stream.SendNext(attack_Animals.monster_States);
			stream.SendNext(attack_Animals.attack_type);
			stream.SendNext(attack_Animals.idleAnimation_type);
		}else{
			
			// Returns before reading any values, so nothing from this packet is applied.
			if(attack_Animals == null || effect_Sound == null)
				return;
			
			// Once Death has been applied, later packets are ignored, so the Death coroutine
			// starts only once.
			if(attack_Animals.monster_States == Monster_States_Mammoth.Death)
				return;
			
			attack_Animals.check_time = RuntimeServices.UnboxSingle(stream.ReceiveNext());
			
		    correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();

			var temp_clipname = (string)stream.ReceiveNext();
			var temp_speed = RuntimeServices.UnboxSingle(stream.ReceiveNext());
			attack_Animals.Set_Animation(temp_clipname, temp_speed);
			
			var health_temp = RuntimeServices.UnboxSingle(stream.ReceiveNext());
			 // Health that drops after the first packet shows blood here too.
			 if(first_flag == true && health > health_temp)
			 attack_Animals.Blood();
			health = health_temp;
			attack_Animals.health = health;
			
			//*** ControllMonster.cs에서 몬스터 생성해서 변수 못 찾음
			attack_Animals.monster_States = (Monster_States_Mammoth)stream.ReceiveNext();
			attack_Animals.attack_type = RuntimeServices.UnboxInt32(stream.ReceiveNext());
			attack_Animals.idleAnimation_type = RuntimeServices.UnboxInt32(stream.ReceiveNext());
			
			if(first_flag == false)
			{
				first_flag = true;
				// The first packet places the body at once instead of easing it in from where it
				// spawned.
				transform.position = correctPlayerPos;
		        transform.rotation = correctPlayerRot;
			}
			
			if(monster_States != attack_Animals.monster_States)
			{
				// A state change stops the current sound and resets the flags, so the new state's
				// sound can play.
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;
				Start_Shake_flag = false;
			}
			monster_States = attack_Animals.monster_States;
			
			if(attack_Animals.monster_States == Monster_States_Mammoth.Death)
			 	StartCoroutine(attack_Animals.Death());
			else if(attack_Animals.monster_States == Monster_States_Mammoth.WakeUp)
			{
				// The wake sound plays once per entry into WakeUp.
				if(effect_Sound_Flag == false )
				{
					effect_Sound_Flag = true;
			        effect_Sound.Effect_Sound_Play(3, false);
				}
			}else if(attack_Animals.monster_States == Monster_States_Mammoth.Idle)
			{
			}else if(attack_Animals.monster_States == Monster_States_Mammoth.Attack && effect_Sound_Flag == false )
			{
				effect_Sound_Flag = true;
				
				if(attack_Animals.attack_type == 0)
					effect_Sound.Effect_Sound_Play(2, false);
				else
					effect_Sound.Effect_Sound_Play(1, false);
				
				// Same delay as the master's attack wait, so the shake matches.
				StartCoroutine(Start_Shake(1.3f));
			}
		}
	}
	
	public virtual IEnumerator  Start_Shake ( float delay   ){
		Start_Shake_flag = true;
		// A state change clears the flag, which drops this shake even if a new attack has begun.
		for (float wait = 0; wait < delay; wait += Time.deltaTime)
		{
			yield return null;
			// Checked each frame; a state change cancels the shake during the wait.
			if (!Start_Shake_flag) yield break;
		}
		// The shake and sound run only if the state is still Attack when the delay ends.
		if(attack_Animals.monster_States != Monster_States_Mammoth.Attack )
			yield break;
		
		cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
		effect_Sound.Effect_Sound_Play(0, false);
	}

	public virtual void  Main (){}
}
