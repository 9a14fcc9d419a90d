/*
 * Keeps a networked Evil Watcher monster in step across Photon clients. The master client drives
 * and physically simulates it, while other clients make its collider a trigger and ease toward the
 * pose it sends. Start picks the role, and Update checks it again every frame, so a client that
 * becomes master (or stops being one) switches over. OnPhotonSerializeView sends eight values and
 * reads them back in the same order. Flags stop one-shot sounds from replaying on every packet.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Attack_Animals_Evil_Watcher_Remote : MonoBehaviour
{
	public PhotonView _PhotonView;

	/// <summary>
	/// Set after the first received packet; until then there is no smoothing and no blood effect.
	/// </summary>
	private bool first_flag;

	private Vector3 correctPlayerPos = Vector3.zero;

	private Quaternion correctPlayerRot = Quaternion.identity;

	public Attack_Animals_Evil_Watcher attack_Animals;

	private bool isMaster;

	/// <summary>
	/// Last received health, kept to detect damage between packets.
	/// </summary>
	private float health;

	public Effect_Sound effect_Sound;

	private bool effect_Sound_Flag;

	private bool effect_Sound_Flag_Temp;

	private Monster_States_Evil_Watcher monster_States;

	private GameObject cameraShake;

	private bool Start_Shake_flag;

	private float Start_Shake_time;

	private float check_time;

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
		cameraShake = GameObject.FindWithTag("CameraShake");
	}

	public virtual void Set_Server()
	{
		isMaster = true;
		attack_Animals.isControll = true;
		gameObject.GetComponent<Rigidbody>().useGravity = false;
		// On the master the body collider is solid because this instance is the one that is
		// simulated.
		attack_Animals.body_collider.isTrigger = false;
		gameObject.GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
	}

	public virtual void Set_Client()
	{
		isMaster = false;
		attack_Animals.isControll = false;
		// Remote copies use a trigger collider so local collisions do not push them away from the
		// synced pose.
		attack_Animals.body_collider.isTrigger = true;
		gameObject.GetComponent<Rigidbody>().useGravity = false;
		gameObject.GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;
	}

	public virtual void Update()
	{
		check_time += Time.deltaTime;
		if (!PhotonNetwork.isMasterClient)
		{
			if (first_flag && !isMaster)
			{
				// A factor of deltaTime*5 at 60 fps closes about 5/60 ≈ 8% of the remaining gap
				// each frame.
				transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
				transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
			}
			else if (isMaster)
			{
				Set_Client();
			}
		}
		else
		{
			if (!isMaster)
			{
				Set_Server();
			}
			// The negated comparison is also true for a NaN height, not only for falling below
			// -100.
			if (!(transform.position.y >= -100))
			{
				PhotonNetwork.Destroy(gameObject);
			}
		}
	}

	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// The write order must match the read order below; any change must be made on both sides.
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
		}
		else
		{
			if (!attack_Animals || !effect_Sound)
			{
				return;
			}
			// Once the monster is dead locally, further updates are ignored.
			if (attack_Animals.monster_States == Monster_States_Evil_Watcher.Death)
			{
				return;
			}
			attack_Animals.check_time = RuntimeServices.UnboxSingle(stream.ReceiveNext());
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
			string animationName = (string)RuntimeServices.Coerce(stream.ReceiveNext(), typeof(string));
			float animationSpeed = RuntimeServices.UnboxSingle(stream.ReceiveNext());
			attack_Animals.Set_Animation(animationName, animationSpeed);
			float receivedHealth = RuntimeServices.UnboxSingle(stream.ReceiveNext());
			// A drop such as 100 to 80 shows blood; the first packet only sets the baseline.
			if (first_flag && receivedHealth < health)
			{
				attack_Animals.Blood();
			}
			health = receivedHealth;
			attack_Animals.health = health;
			attack_Animals.monster_States = (Monster_States_Evil_Watcher)stream.ReceiveNext();
			attack_Animals.attack_type = RuntimeServices.UnboxInt32(stream.ReceiveNext());
			if (!first_flag)
			{
				first_flag = true;
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}
			// A state change stops the current sound and resets the flags and timers so the new
			// state's sound can play.
			if (monster_States != attack_Animals.monster_States)
			{
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;
				check_time = 0;
				Start_Shake_time = 0;
				Start_Shake_flag = false;
			}
			monster_States = attack_Animals.monster_States;
			if (attack_Animals.monster_States == Monster_States_Evil_Watcher.Death)
			{
				attack_Animals.Death();
				return;
			}
			if (attack_Animals.monster_States == Monster_States_Evil_Watcher.Attack)
			{
				if (!effect_Sound_Flag)
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(attack_Animals.attack_type, false);
					// Re-arms the attack sound after one attack clip's length.
					StartCoroutine(sound_delay(GetComponent<Animation>()[attack_Animals.attackAnimation[attack_Animals.attack_type].name].length));
				}
				return;
			}
			// Idle sound 2 plays once per entry into Idle.
			if (attack_Animals.monster_States == Monster_States_Evil_Watcher.Idle && !effect_Sound_Flag)
			{
				effect_Sound_Flag = true;
				effect_Sound.Effect_Sound_Play(2, false);
			}
		}
	}

	public virtual System.Collections.IEnumerator sound_delay(float delay)
	{
		yield return new WaitForSeconds(delay);
		// When the state has already changed, the state-change reset has cleared the flag.
		if (attack_Animals.monster_States == Monster_States_Evil_Watcher.Attack)
		{
			effect_Sound_Flag = false;
		}
	}
}
