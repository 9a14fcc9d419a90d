/*
 * Keeps a networked copy of the mountain wolf guardian in step with its owner over Photon. Each
 * time the view is serialized, the owning side writes check time, pose, clip name and speed,
 * health, status and attack type. Other peers read these back in the same order, cross-fade the
 * clip, pass any health drop to Blood, and play sounds or camera shakes when the status changes.
 * Update eases non-owned copies toward the last received pose, and hands control to the local
 * controller once the view becomes owned.
 */
using UnityEngine;

[System.Serializable]
public class Attack_Animals_Mountain_Wolf_Guardian_Remote : MonoBehaviour
{
	//	玩家动画相关
	PhotonView _PhotonView;
	/// <summary>
	/// Stays false until the first packet is read, so Update does not ease toward the default zero
	/// pose and the first health value does not trigger Blood.
	/// </summary>
	bool first_flag = false;

	//	玩家移动相关
	Vector3 correctPlayerPos = Vector3.zero;
	Quaternion correctPlayerRot = Quaternion.identity;

	Attack_Animals_Mountain_Wolf_Guardian attack_Animals;
	bool isMaster = false;

	float health = 0f;

	//	声效相关
	Effect_Sound effect_Sound;
	/// <summary>
	/// Marks that the sound for the current status has started; it is cleared whenever the status
	/// changes, so each status plays its sound once.
	/// </summary>
	bool effect_Sound_Flag = false;
	bool effect_Sound_Flag_Temp = false;

	/// <summary>
	/// The last status read from the stream, compared with each new one to detect a change.
	/// </summary>
	int status;
	
	GameObject cameraShake;

	/// <summary>
	/// In status 6, set once the shake fires during a pass of the attack clip, and cleared when the
	/// clip time is back at 0, so there is one shake per pass.
	/// </summary>
	bool Start_Shake_flag = false;

	/// <summary>
	/// Ensures the jump start clip is cross-faded only once per status, so repeated packets do not
	/// restart it.
	/// </summary>
	bool jumpAnimation_flag;

	void Start()
	{
		_PhotonView = GetComponent<PhotonView> ();
		attack_Animals = GetComponent<Attack_Animals_Mountain_Wolf_Guardian>();

		// Ownership decides which peer runs the controller; Update rechecks this in case ownership
		// arrives later.
		if (_PhotonView.isMine)
		{
			isMaster = true;
			attack_Animals.isControll = true;
		}
		else attack_Animals.isControll = false;

		effect_Sound = gameObject.GetComponent<Effect_Sound> ();

		cameraShake = GameObject.FindWithTag("CameraShake");
	}
	
	void Update()
	{
		if (!_PhotonView.isMine)
		{
			if (!first_flag) return;
			// At 60 fps the factor is about 5/60 ≈ 0.083, so each frame closes roughly 8% of the
			// position gap and 17% of the rotation gap.
			transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
			transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
		} 
		else if (!isMaster)
		{
			// isMaster is flipped here so that control is handed over only once.
			isMaster = true;
			attack_Animals.isControll = true;
		}
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		//	用于发送
		if (stream.isWriting)
		{
			// The reading branch below consumes these values in exactly this order, so both sides
			// must change together.
			stream.SendNext (attack_Animals.check_time);

			stream.SendNext (transform.position);
			stream.SendNext (transform.rotation);
			stream.SendNext (GetComponent<Animation>().clip.name);
			stream.SendNext (GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed);

			stream.SendNext (attack_Animals.health);

			stream.SendNext (attack_Animals.status);

			stream.SendNext (attack_Animals.attack_type);
			return;
		}

		//	用于获取
		if (attack_Animals == null) return;

		// Once status -99 has been stored, later packets are ignored, so the death handling below
		// runs only once.
		if (attack_Animals.status == -99) return;

		attack_Animals.check_time = (float)stream.ReceiveNext ();

		correctPlayerPos = (Vector3)stream.ReceiveNext ();
		correctPlayerRot = (Quaternion)stream.ReceiveNext ();
		string animationClipName = (string)(stream.ReceiveNext ());
		GetComponent<Animation> ()[animationClipName].speed = (float)stream.ReceiveNext();

		if (animationClipName == attack_Animals.jump_Start_Animation.name)
		{
			if (!jumpAnimation_flag)
			{
				jumpAnimation_flag = true;
				GetComponent<Animation> ().CrossFade (animationClipName);
			}

		} 
		else 
		{
			GetComponent<Animation> ().CrossFade (animationClipName);
		}

		float tempHealth = (float)stream.ReceiveNext ();
		// Blood fires only on a drop after the first packet, e.g. 100 then 80 triggers it, while
		// 80 then 80 does not.
		if (first_flag && health > tempHealth)
			attack_Animals.Blood ();

		health = tempHealth;
		attack_Animals.health = health;

		attack_Animals.status = (int)stream.ReceiveNext ();

		attack_Animals.attack_type = (int)stream.ReceiveNext ();

		// The first packet snaps the pose directly instead of easing from where the object
		// spawned.
		if (!first_flag)
		{
			first_flag = true;
			transform.position = correctPlayerPos;
			transform.rotation = correctPlayerRot;
		}

		// A new status resets the sound, shake and jump flags so the new state can play its own
		// effects.
		if (status != attack_Animals.status)
		{
			effect_Sound.Effect_Sound_Stop();
			effect_Sound_Flag = false;

			Start_Shake_flag = false;
			
			jumpAnimation_flag = false;
		}

		status = attack_Animals.status;

		if(attack_Animals.status == -99)
		{
			StartCoroutine(attack_Animals.Death());
		}
		else if(attack_Animals.status == 1)
		{
			if(!effect_Sound_Flag)
			{
				effect_Sound_Flag = true;
				effect_Sound.Effect_Sound_Play(0,false);

				cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
			}
		}
		else if(attack_Animals.status == 2 || attack_Animals.status == 7)
		{
			if(!effect_Sound_Flag)
			{
				effect_Sound_Flag = true;
				effect_Sound.Effect_Sound_Play(1,false);
			}
		}
		else if(attack_Animals.status == 3)
		{
			if(!effect_Sound_Flag)
			{
				effect_Sound_Flag = true;
				effect_Sound.Effect_Sound_Play(5,false);
			}
		}
		else if(attack_Animals.status == 5)
		{
			if(!effect_Sound_Flag)
			{
				effect_Sound_Flag = true;
				effect_Sound.Effect_Sound_Play(2,true);
			}
		}
		else if(attack_Animals.status == 6)
		{
			if(!effect_Sound_Flag)
			{
				effect_Sound_Flag = true;
				effect_Sound.Effect_Sound_Play(3,false);
			}

			if(Start_Shake_flag)
			{
				if(attack_Animals.attack_type == 1)
				{
					// A clip time of 0 means the attack clip has restarted, which re-arms the
					// shake.
					if(GetComponent<Animation>()[animationClipName].time == 0) Start_Shake_flag = false;
				}
				else if(attack_Animals.attack_type == 5)
				{
					if(GetComponent<Animation>()[animationClipName].time == 0) Start_Shake_flag = false;
				}
			}
			
			if(!Start_Shake_flag)
			{
				if(attack_Animals.attack_type == 1)
				{
					float time = GetComponent<Animation>()[animationClipName].time;
					// Attack type 1 shakes at half the clip, e.g. 1 s into a 2 s clip; type 5
					// shakes at one fifth, i.e. 0.4 s into the same clip.
					if(time >= GetComponent<Animation>()[animationClipName].length / 2)
					{
						Start_Shake_flag = true;
						cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
						effect_Sound.Effect_Sound_Play(0,false);
					}
				}
				else if(attack_Animals.attack_type == 5)
				{
					float time = GetComponent<Animation>()[animationClipName].time;
					if(time >= GetComponent<Animation>()[animationClipName].length / 5)
					{
						Start_Shake_flag = true;
						cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
						effect_Sound.Effect_Sound_Play(0,false);
					}
				}
			}
		}
	}
}
