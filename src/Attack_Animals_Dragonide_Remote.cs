/*
 * Keeps one networked Dragonide monster in step across Photon clients. The master client takes
 * control: Set_Server lets the monster's own logic run and gives it a solid body. Every other
 * client runs Set_Client, which turns control off and makes the body a trigger. Update checks the
 * master role each frame, so roles swap if the master changes. The master writes pose, animation
 * and combat state in OnPhotonSerializeView, and other clients read it back in the same order.
 * Followers then ease toward the received pose and replay sounds, camera shakes and blood locally
 * when the state changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class Attack_Animals_Dragonide_Remote : MonoBehaviour
{
	public PhotonView _PhotonView;		// 포톤

	/// <summary>
	/// Stays false until the first packet arrives, so Update does not ease toward a zero pose; that
	/// first packet snaps the pose directly.
	/// </summary>
	bool first_flag;				// 한번만 실행 flag
	Vector3 correctPlayerPos = Vector3.zero; 			// 이동 Position 값
	Quaternion correctPlayerRot = Quaternion.identity; // 회전 Vector4- quaternion 값

	public Attack_Animals_Dragonide attack_Animals;		// 몬스터 정보
	/// <summary>
	/// Records which role was last applied, so Update can see when the master client has changed
	/// and switch roles once.
	/// </summary>
	bool isMaster;

	/// <summary>
	/// The health from the previous packet; a drop between packets is what triggers Blood on this
	/// client.
	/// </summary>
	float health;

	public Effect_Sound effect_Sound;
	/// <summary>
	/// One-shot guard so each state's sound starts once; it is cleared when the received state
	/// changes, or by the Straight_Attack coroutine.
	/// </summary>
	bool effect_Sound_Flag;
	bool effect_Sound_Flag_Temp;

	/// <summary>
	/// The previously received state, compared with each new packet to detect a state change.
	/// </summary>
	Monster_States_Dragonide monster_States;

	GameObject cameraShake;
	bool Start_Shake_flag;

	public virtual void Start ()
	{
		if (PhotonNetwork.isMasterClient)
			Set_Server ();
		else 
			Set_Client ();

		effect_Sound = gameObject.GetComponent (typeof(Effect_Sound)) as Effect_Sound;
		cameraShake = GameObject.FindWithTag("CameraShake");
	}

	public virtual void Set_Server ()
	{
		isMaster = true;
		attack_Animals.isControll = true;

		GetComponent<Rigidbody>().useGravity = false;
		attack_Animals.body_collider.isTrigger = false;

		// IgnoreLayerCollision works on whole layer pairs, so every object on this layer stops
		// colliding with all four player layers, not just this monster.
		if(attack_Animals.monster_States == Monster_States_Dragonide.Straight_Attack)
		{
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), true);
		}

		// AlwaysAnimate keeps the master's animation running while off-screen; followers may skip
		// animating when not rendered.
		GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
	}

	public virtual void Set_Client ()
	{
		isMaster = false;
		attack_Animals.isControll = false;

		attack_Animals.body_collider.isTrigger = true;
		GetComponent<Rigidbody>().useGravity = false; 

		GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;
	}


	public virtual void Update ()
	{
		if (!PhotonNetwork.isMasterClient)
		{
			if (first_flag && !(isMaster))
			{
				// Moves a fixed share of the remaining gap each frame: at 60 fps that is about 8%
				// for position and 16% for rotation.
				transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5 );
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

			if (!(transform.position.y >= -100))
			{
				// PhotonNetwork.Destroy removes the object on every client, so a monster that
				// falls below y = -100 disappears everywhere.
				PhotonNetwork.Destroy(gameObject);
			}
		}
	}


	public virtual void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			// The nine values must be read in exactly this order and with these types in the else
			// branch, or every cast after the mismatch fails.
			stream.SendNext(attack_Animals.check_time);

			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);

			stream.SendNext(GetComponent<Animation> ().clip.name);
			stream.SendNext (GetComponent<Animation> () [GetComponent<Animation>().clip.name].speed);

			stream.SendNext(attack_Animals.health);
			stream.SendNext(attack_Animals.monster_States);
			stream.SendNext(attack_Animals.attack_type);
			stream.SendNext(attack_Animals.straight_attack_check_time);
		}
		else
		{
			if (attack_Animals == null || effect_Sound == null) return;
			// Once the local copy is in Death, later packets are not read, so the death animation
			// is left alone.
			if (attack_Animals.monster_States == Monster_States_Dragonide.Death)return;

			attack_Animals.check_time =  (float)stream.ReceiveNext();

			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();

			string animation_clip = (string)stream.ReceiveNext();
			float animation_speed = (float)stream.ReceiveNext();
			attack_Animals.Set_Animation(animation_clip, animation_speed);

			float h = (float)stream.ReceiveNext();
			// A hit shows as a health drop between packets; for example, 80 followed by 65 spawns
			// blood. The first packet never does.
			if (first_flag == true && health > h)
			{
				attack_Animals.Blood();
			}

			health = h;
			attack_Animals.health = health;
			attack_Animals.monster_States = (Monster_States_Dragonide)stream.ReceiveNext();
			attack_Animals.attack_type = (int)stream.ReceiveNext();

			attack_Animals.straight_attack_check_time = (float)stream.ReceiveNext();

			if (!(first_flag))
			{
				first_flag = true;				
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}


			// A new state stops the current sound and re-arms the guard, so the new state's sound
			// can play.
			if (monster_States != attack_Animals.monster_States)
			{
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;
			}

			monster_States = attack_Animals.monster_States;

			if (attack_Animals.monster_States == Monster_States_Dragonide.Death)
			{
				attack_Animals.Death();
			}
			else if (attack_Animals.monster_States == Monster_States_Dragonide.Attack)
			{
				if (!(effect_Sound_Flag))
				{
					effect_Sound_Flag = true;
					// attack_type picks the sound clip. Types 0, 2 and 4 also shake the camera
					// after 1.2, 1.4 or 2.1 seconds.
					if (attack_Animals.attack_type == 0)
					{
						effect_Sound.Effect_Sound_Play(1, false);
						StartCoroutine(Set_Start_Shake(1.2f));

					}
					else if (attack_Animals.attack_type == 1)
					{
						effect_Sound.Effect_Sound_Play(2, false);
					}
					else if (attack_Animals.attack_type == 2)
					{
						effect_Sound.Effect_Sound_Play(2, false);
						StartCoroutine(Set_Start_Shake(1.4f));
					}
					else if (attack_Animals.attack_type == 3)
					{
						effect_Sound.Effect_Sound_Play(3, false);
					}
					else if (attack_Animals.attack_type == 4)
					{
						effect_Sound.Effect_Sound_Play(3, false);
						StartCoroutine(Set_Start_Shake(2.1f));
					}

				}			
			}
			else if (attack_Animals.monster_States == Monster_States_Dragonide.Straight_Attack)
			{
				if (!(effect_Sound_Flag))
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play_isPlaying(5, false);	
					// Re-arms the guard after 0.8 s if the monster is still in Straight_Attack, so
					// the sound can repeat during a long charge.
					StartCoroutine(Straight_Attack(0.8f));			
				}	
			}
			else if (attack_Animals.monster_States == Monster_States_Dragonide.Idle)
			{
				if (!(effect_Sound_Flag))
				{
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(4, false);
				}			
			}

		}
	}

	/// <summary>
	/// Waits, then asks the CameraShake-tagged object to shake; no error is raised if nothing
	/// handles the message. It then plays sound 0.
	/// </summary>
	public virtual IEnumerator Set_Start_Shake(float delay)
	{
		Start_Shake_flag = true;
		yield return new WaitForSeconds (delay);
		cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
	
		effect_Sound.Effect_Sound_Play(0, false);
	}

	public virtual IEnumerator Straight_Attack(float delay)
	{
		yield return new WaitForSeconds (delay);
		if (attack_Animals.monster_States == Monster_States_Dragonide.Straight_Attack)
			effect_Sound_Flag = false;
	}

}
