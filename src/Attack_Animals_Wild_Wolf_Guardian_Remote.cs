/*
 * Keeps a networked Wild Wolf Guardian in step across Photon clients using the same owner/remote
 * split and pose easing as the Snow Wolf sync, with six streamed values. Instead of spawning
 * attack effects, it plays a sound once whenever the received status enters attack (3) or status
 * 5.
 */
using UnityEngine;

[System.Serializable]
public class Attack_Animals_Wild_Wolf_Guardian_Remote : MonoBehaviour
{
	//***************************************
	private PhotonView _PhotonView;

	/// <summary>
	/// False until the first packet is read. It holds off easing in `Update` and makes the first
	/// packet snap the pose.
	/// </summary>
	private bool first_flag;
	private Vector3 correctPlayerPos = Vector3.zero;
	private Quaternion correctPlayerRot = Quaternion.identity;
	private Attack_Animals_Wild_Wolf_Guardian attack_Animals;
	private bool isMaster;

	private float health;
	
	private Effect_Sound effect_Sound;
	private bool effect_Sound_Flag;
	private bool effect_Sound_Flag_Temp;

	/// <summary>
	/// Status from the previous packet, used to detect changes.
	/// </summary>
	private int status;

	public virtual void Start ()
	{
		_PhotonView = (PhotonView)gameObject.GetComponent(typeof(PhotonView));
		attack_Animals = (Attack_Animals_Wild_Wolf_Guardian)gameObject.GetComponent(typeof(Attack_Animals_Wild_Wolf_Guardian));

		// Only the owning copy runs the guardian's AI.
		if(_PhotonView.isMine)
		{
			isMaster = true;
			attack_Animals.isControll = true;
		}
		else
		{
			attack_Animals.isControll = false;
		}
		
		effect_Sound = (Effect_Sound)gameObject.gameObject.GetComponent(typeof(Effect_Sound));
	}

	public virtual void Update ()
	{
		if(!_PhotonView.isMine)
		{
			if(!first_flag) return;
			transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
			// Rotation eases twice as fast as position. Both scale with frame time.
			transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
		}
		else
		{
			if(!isMaster)
			{
				isMaster = true;
				attack_Animals.isControll = true;	
			}
		}
	}

	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{	
		// This order of six values must match the read order below exactly.
		if (stream.isWriting) 
		{
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(GetComponent<Animation>().clip.name);
			stream.SendNext(GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed);
			stream.SendNext(attack_Animals.health);
			stream.SendNext(attack_Animals.status);
		} 
		else 
		{
			if(attack_Animals == null) return;
			// Packets are ignored after death, so `Death` starts only once.
			if(attack_Animals.status == -99) return;
	
			correctPlayerPos = (Vector3) stream.ReceiveNext();
			correctPlayerRot = (Quaternion) stream.ReceiveNext();
			var animaion_clip_name = (string) stream.ReceiveNext();
			var animaion_clip_speed = (float) stream.ReceiveNext();
			GetComponent<Animation>()[animaion_clip_name].speed = animaion_clip_speed;
			GetComponent<Animation>().CrossFade(animaion_clip_name);

			var health_temp = (float) stream.ReceiveNext();
			// Only a health drop after the first packet spawns blood.
			if(first_flag && health > health_temp)
			attack_Animals.Blood();

			health = health_temp;
			attack_Animals.health = health;

			//===================================
			attack_Animals.status = (int) stream.ReceiveNext();
				
			if(!first_flag)
			{
				first_flag = true;

				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}
			
			//=========
			if(status != attack_Animals.status) 
			{
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;
			}
			
			status = attack_Animals.status;

			//==================================
			if(attack_Animals.status == -99)
			StartCoroutine( attack_Animals.Death() );	
			else if(attack_Animals.status == 2) // Chase
			{
				// Chase only sets the flag and plays no sound, which blocks any sound until the
				// status changes again.
				if(!effect_Sound_Flag) effect_Sound_Flag = true;
			}
			else if(attack_Animals.status == 3) // Attack
			{
				if(!effect_Sound_Flag) 
				{
					effect_Sound_Flag = true;
					// Uses sound index 1 for attack and 3 for status 5, each played once per entry
					// into that status.
					effect_Sound.Effect_Sound_Play(1, false);
				}
			}
			else if(attack_Animals.status == 5) // jump
			{
				if(!effect_Sound_Flag) 
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(3, false);
				}
			}
		} 
	}
}
