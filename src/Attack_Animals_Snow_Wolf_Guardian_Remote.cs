/*
 * Keeps a networked Snow Wolf Guardian in step across Photon clients. The owning client runs the
 * local `Attack_Animals_Snow_Wolf_Guardian` (its `isControll` is set true) and streams nine values
 * each serialization tick. Every other client reads those values in the same order, copies them
 * into its own guardian, eases the transform toward the received pose in `Update`, and replays the
 * received animation clip. Non-owners also call `Blood` on a health drop and fire each attack's
 * effect once per status, timed by how far the attack clip has played. If ownership passes to this
 * client later, `Update` hands AI control to the local guardian.
 */
using UnityEngine;

[System.Serializable]
public class Attack_Animals_Snow_Wolf_Guardian_Remote : MonoBehaviour
{
	//***************************************
	private PhotonView _PhotonView;

	/// <summary>
	/// False until the first packet is read. `Update` does no smoothing before that, and the first
	/// packet snaps the pose instead of easing from the default zero position.
	/// </summary>
	private bool first_flag;
	private Vector3 correctPlayerPos = Vector3.zero;
	private Quaternion correctPlayerRot = Quaternion.identity;
	private Attack_Animals_Snow_Wolf_Guardian attack_Animals;
	private bool isMaster;

	private float health;

	private Effect_Sound effect_Sound;
	private bool effect_Sound_Flag;
	private bool effect_Sound_Flag_Temp;

	/// <summary>
	/// Status and attack type from the previous packet, compared with the new values to detect
	/// changes.
	/// </summary>
	private int status;
	private int attack_type;

	private GameObject cameraShake;

	/// <summary>
	/// One-shot guards so each attack effect fires once per status. All of them are cleared
	/// whenever the received status changes.
	/// </summary>
	private bool Start_Shake_flag;
	private bool jumpAnimation_flag;
	private bool FrostWave_Flag;
	private bool FrostStakes_Flag;

	public virtual void Start ()
	{
		_PhotonView = (PhotonView)gameObject.GetComponent(typeof(PhotonView));
		attack_Animals = (Attack_Animals_Snow_Wolf_Guardian)gameObject.GetComponent(typeof(Attack_Animals_Snow_Wolf_Guardian));

		// Only the owning copy runs the guardian's AI. Remote copies are driven entirely by
		// `OnPhotonSerializeView`.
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

		//=====================================
		cameraShake = GameObject.FindWithTag("CameraShake");
	}

	public virtual void Update ()
	{
		if(!_PhotonView.isMine)
		{
			if(!first_flag) return;
			// The lerp factor scales with frame time. At 60 fps, position closes about 8% of the
			// remaining gap per frame, and rotation about twice that.
			transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
			transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
		}
		else
		{
			// Covers ownership moving to this client after `Start`, so the local AI takes over
			// without a respawn.
			if(!isMaster)
			{
				isMaster = true;
				attack_Animals.isControll = true;	
			}
		}
	}

	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{	
		// The receive branch reads values by position, so the `SendNext` order here must match the
		// `ReceiveNext` order exactly.
		if (stream.isWriting) 
		{
			stream.SendNext(attack_Animals.check_time);			
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(GetComponent<Animation>().clip.name);
			stream.SendNext(GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed);
			stream.SendNext(attack_Animals.health);
			stream.SendNext(attack_Animals.status);
			stream.SendNext(attack_Animals.attack_type);
			stream.SendNext(attack_Animals.other_self_flag);
		} 
		else 
		{
			// Once the status is -99, later packets are ignored, so `Death` is started only once.
			if(attack_Animals == null) return;
			if(attack_Animals.status == -99) return;

			attack_Animals.check_time = (float) stream.ReceiveNext();
			correctPlayerPos = (Vector3) stream.ReceiveNext();
			correctPlayerRot = (Quaternion) stream.ReceiveNext();
			var animaion_clip_name = (string) stream.ReceiveNext();
			var animaion_clip_speed = (float) stream.ReceiveNext();
			GetComponent<Animation>()[animaion_clip_name].speed = animaion_clip_speed;
			GetComponent<Animation>().CrossFade(animaion_clip_name);

			var health_temp = (float) stream.ReceiveNext();

			// Blood is spawned only for a real drop after the first packet. The first packet just
			// sets the baseline.
			if(first_flag && health > health_temp)
			attack_Animals.Blood();
			health = health_temp;
			attack_Animals.health = health;

			attack_Animals.status = (int) stream.ReceiveNext();
			attack_Animals.attack_type = (int) stream.ReceiveNext();
			attack_Animals.other_self_flag = (bool) stream.ReceiveNext();

			// A change of attack type from 3 to 4 clears `first_flag`, so the pose snaps to the
			// received values instead of easing.
			if(attack_type == 3 && attack_Animals.attack_type == 4)
			first_flag = false;
				
			if(!first_flag)
			{
				first_flag = true;

				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}
			//=========
	
			if(status != attack_Animals.status)
			{	
				Start_Shake_flag = false;
				FrostWave_Flag = false;
				FrostStakes_Flag = false;
			}
			
			status = attack_Animals.status;
			attack_type = attack_Animals.attack_type;

			//==================================
			if(attack_Animals.status == -99)
			StartCoroutine( attack_Animals.Death() );	
			else if(attack_Animals.status == 3) // attack
			{
				if(attack_Animals.attack_type == 1) // jump
				{		
					// The frost wave fires at half the clip length, for example at 1.0 s of a 2 s
					// clip. Because this runs only when a packet arrives, it fires on the first
					// packet at or after that point.
					if(!FrostWave_Flag)
					{
						var animation_time = GetComponent<Animation>()[animaion_clip_name].time;
						if(animation_time >= GetComponent<Animation>()[animaion_clip_name].length / 2)
						{
							FrostWave_Flag = true;
							attack_Animals.Create_FrostWave();
						}
					}	
				}
				else if(attack_Animals.attack_type == 2) // Bite
				{	
					if(!FrostStakes_Flag)
					{
						var animation_time = GetComponent<Animation>()[animaion_clip_name].time;
						// Frost stakes fire at length/1.6, for example at 1.25 s of a 2 s clip.
						if(animation_time >= GetComponent<Animation>()[animaion_clip_name].length / 1.6f)
						{
							FrostStakes_Flag = true;
							attack_Animals.Create_FrostStakes();
						}
					}	
				}
				else if(attack_Animals.attack_type == 5) // jumpAnimation
				{	
					// Attack type 5 spawns its effect right away, once per status.
					if(!Start_Shake_flag)
					{
						Start_Shake_flag = true;		
						attack_Animals.Create_SnowBoomEffect();
					}	
				}

			}
		} 
	}
}
