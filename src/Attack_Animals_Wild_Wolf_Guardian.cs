/*
 * Runs the Wild Wolf Guardian's AI on the client that controls it. `Check_State` drives a
 * timer-based state machine keyed on `status`: 0 idle, 1 wander, 2 chase, 3 attack, -99 dead.
 * `check_time` is the shared per-state timer and is reset on every transition. While wandering,
 * the wolf scans players, picks a target, and chooses a head butt (type 0) for targets under 30
 * units away or a jump (type 1) otherwise. Hits are applied by sending `Send_Damage` for every
 * player in range and arc. Incoming damage is capped. At zero health the wolf plays its death,
 * dissolves, and destroys itself over the network, telling `Respawn_Animals` it may respawn.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Attack_Animals_Wild_Wolf_Guardian : MonoBehaviour
{
	//***************************************
	public bool debugGizmo = true;
	public float debugGizmo_value = 30.0f;

	public float health = 100;
	public float health_Max = 100;
	/// <summary>
	/// With the formula in `Start`, this works out to 10000/360 ≈ 27.78 for any nonzero
	/// `health_Max`. For example, 100/3.6 ≈ 27.78.
	/// </summary>
	private float damage_max;
	public int status;
	
	public float walk_speed = 1.0f;
	public float run_speed = 3.0f;
	public float attack_Distance = 0.8f;
	public float attack_range = 45;

	// 출혈표시
	public GameObject BloodEffect;
	public Transform blood_position;
	public int blood_size = 5;

	private Transform _transform;
	public _ExtraShaders_Dissolve dissolve;
	/// <summary>
	/// Set by the remote sync component. When false, `Update` does nothing and the wolf is driven
	/// by network data.
	/// </summary>
	public bool isControll;
	
	/// <summary>
	/// Per-state timer in seconds. It is public so the value can be read by other components.
	/// </summary>
	public float check_time = 0;
	public AnimationClip idleAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip[] attackAnimation;
	public AnimationClip deathAnimation;
	public float runAnimationSpeed = 1;
	private float idle_time=  3;
	private float walk_time= 5;
	private float attack_time = 1;

	private Vector3 freePosition;
	private Transform target;
	private bool attack_flag;
	public int attack_type;
	private bool attack_Check_flag;
	
	private Effect_Sound effect_Sound;

	private Vector3 init_position;
	public virtual void Start ()
	{
		GameObject respawnPlayer = GameObject.FindWithTag("Respawn_Guardian");
		// If no object has this tag, `init_position` stays at zero and is used both as the reset
		// point and as the gizmo centre.
		if(respawnPlayer) init_position = respawnPlayer.transform.position;

		damage_max = health_Max / ((360 * health_Max) / 10000);
		_transform = transform;
		dissolve.enabled = false;
		
		effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
		
		//=================================
		GameObject Respawn_Animal = GameObject.Find("Respawn_Animals");
		// Sends `Set_Respawn_Animals` false on spawn here, and true just before the network
		// destroy on death.
		if(Respawn_Animal) Respawn_Animal.SendMessage("Set_Respawn_Animals", false, SendMessageOptions.DontRequireReceiver);
		
		//============
		GetComponent<Rigidbody>().freezeRotation = true;
	}

	// Update is called once per frame
	public virtual void Update ()
	{
		if(!isControll) return;


		//==============================
		if(_transform.position.y < -100 || _transform.position.y > 100 || _transform.position == Vector3.zero) 
		_transform.position = init_position;	
		
		Check_State();
	}

	public virtual void Check_State ()
	{	
		check_time += Time.deltaTime;

		if(status == 0) // idle
		{
			if(check_time >= idle_time)
			{
				status = 1;
				// Integer `Random.Range` excludes its maximum, so each offset is between -10 and
				// 9. This sets the wander goal.
				freePosition = new Vector3(_transform.position.x + Random.Range(-10, 10), _transform.position.y, _transform.position.z + Random.Range(-10, 10));
				check_time = 0;

				//======================
				target = null;
				attack_flag = false;
				attack_type = 0;
				attack_Check_flag = false;
			}
			else
			{
				Set_Animation(idleAnimation, 1);
				// Moving to the current position holds the rigidbody in place while idling.
				GetComponent<Rigidbody>().MovePosition(_transform.position);
			}
		}
		else if(status == 1) // walk
		{
			if(check_time >= walk_time)
			{
				status = 0;
				check_time = 0;
			}
			else
			{
				Set_Animation(walkAnimation, 1);
			
				// The wolf turns toward the goal at up to 180°/s and always walks along its own
				// forward axis, so it arcs toward the point.
				float angle = RotateTowardsPosition(freePosition, 180);
				int increaseValue = -10;
					
				GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
			}
		}
		else if(status == 2) // chase
		{
			Chase_Target();
		}
		else if(status == 3) // Attack ready
		{
			Attack();
		}
		else if(status == -99) // Death
		{
			// The wolf is removed once the dissolve is 90% done. The 60 s `check_time` limit is a
			// fallback if the dissolve never gets there.
			if(dissolve.m_fTime >= 0.9f || check_time >= 60.0f)
			{
				GameObject Respawn_Animal = GameObject.Find("Respawn_Animals");
				if(Respawn_Animal) Respawn_Animal.SendMessage("Set_Respawn_Animals", true, SendMessageOptions.DontRequireReceiver);
				PhotonNetwork.Destroy(this.gameObject);
			}
		}
		
		// Players are scanned only while wandering, so an idle or attacking wolf does not pick up
		// new targets here.
		if(status == 1)
		Check_Players();
	}

	public virtual void Chase_Target ()
	{
		if(target == null) // target이 없을 경우
		{
			Attack_End(0);	
		}
		else
		{
			Set_Animation(runAnimation, runAnimationSpeed);
			// run

			float angle = 0;
			Vector3 velocity;
			
			angle = Mathf.Abs(RotateTowardsPosition(target.position, 360));
			// The speed factor falls as the target moves off-axis. At 0° it is 1, at 45° it is
			// 0.5, and at 90° or more it is 0, so the wolf turns before running.
			float motionPower = Mathf.Clamp01((90 - angle) / 90);
			
			velocity = _transform.TransformDirection(Vector3.forward * motionPower);
			int increaseValue = -10;
			
			GetComponent<Rigidbody>().MovePosition(_transform.position + velocity * run_speed * Time.deltaTime);
			
			Vector3 distance = _transform.position - target.position;
			
			//==========
			int value = 0;
			// The jump attack starts from farther out. With `attack_Distance` 0.8 the trigger
			// range is 10.8.
			if(attack_type == 1) value = 10;
			
			if(distance.magnitude <= attack_Distance + value) // charge and attack
			{
				effect_Sound.Effect_Sound_Stop();
				
				status = 3;
				check_time = 0;	
			}
			else // chase
			{
				// `check_time` is reset every chase frame, so chasing has no timeout. It ends only
				// on reaching range or losing the target.
				status = 2;
				check_time = 0;	
			}
		}
	}

	public virtual void Attack ()
	{
		// attack_type
		if(target == null) // target이 없을 경우
		{
			Attack_End(0);	
		}
		else
		{
			if(attack_type == 0) // Head_Butting
			{
				Attack_Head_Butting();
			}
			else if(attack_type == 1) // jump
			{
				Attack_Jump();
			}
		
		}
	}

	public virtual void Attack_Jump ()
	{
		Debug.Log("Attack_Jump: " + attack_flag );
		// The jump ends when the timer exceeds the clip length or the clip stops playing, and it
		// returns to status 1. That status rescans players at once.
		if(check_time >= GetComponent<Animation>()[attackAnimation[1].name].length)
		{
			Attack_End(1);
		}
		else
		{
			// The first frame of the jump starts the clip and the sound. Later frames steer, move,
			// and test for a hit.
			if(attack_flag == false)
			{
				Set_Animation(attackAnimation[1], 1);
				attack_flag = true;
				//======
				effect_Sound.Effect_Sound_Play_isPlaying(1, false);
			}
			else
			{
				if(!GetComponent<Animation>().IsPlaying(attackAnimation[1].name))
				{
					Attack_End(1);
				}
				else
				{
					// Movement happens during the first length/1.2 of the clip, for example the
					// first 1.0 s of a 1.2 s clip. The single hit test comes at that same point.
					if(GetComponent<Animation>()[attackAnimation[1].name].time <= GetComponent<Animation>()[attackAnimation[1].name].length / 1.2f)
					{			
						float angle = 180.0f;
						Vector3 velocity = new Vector3(0, 0, 0);
						
						if(target != null)
						angle = Mathf.Abs(RotateTowardsPosition(target.position, 120));	

						float motionPower = Mathf.Clamp01((90 - angle) / 90);
						
						velocity = _transform.TransformDirection(Vector3.forward * motionPower);
			
						int increaseValue = -10;
					
						GetComponent<Rigidbody>().MovePosition(_transform.position + velocity * run_speed * Time.deltaTime);
					}
					
					//========== attack point
					if(attack_Check_flag == false)
					{
						if(GetComponent<Animation>()[attackAnimation[1].name].time >= GetComponent<Animation>()[attackAnimation[1].name].length / 1.2f)
						{
							Debug.Log("Attack_Jump==============================");
							attack_Check_flag = true;
		
							//=======
							
							Check_Multiple_Attack();
						}
					}
				}
			}
		}
	}

	public virtual void Attack_Head_Butting ()
	{
		// The head butt snaps the facing fully onto the target each frame instead of turning
		// gradually.
		Vector3 localTarget = _transform.InverseTransformPoint(target.position);
		float angle = Mathf.Atan2(localTarget.x, localTarget.z) * Mathf.Rad2Deg;
		_transform.Rotate(0, angle, 0);
		//======
		
		
		if(check_time <= attack_time )
		{
			Set_Animation(attackAnimation[0], 1);
			if(attack_flag == false) 
			effect_Sound.Effect_Sound_Play_isPlaying(1, false);
			
			attack_flag = true;
			
			if(attack_Check_flag == false)
			{
				// attack_point	
				if(GetComponent<Animation>()[attackAnimation[0].name].time >= GetComponent<Animation>()[attackAnimation[0].name].length / 2)
				{	
					//=========			
					attack_Check_flag = true;

					Check_Multiple_Attack();
				}
			}
		}
		else
		{
			Attack_End(0);
		}	
	}

	public virtual void Attack_End (int _status)
	{
		// Resets every attack field, so the next target and attack type must come from a fresh
		// `Check_Players` scan.
		status = _status;
		check_time = 0;
		
		target = null;
		attack_flag = false;
		attack_type = 0;
		attack_Check_flag = false;

		effect_Sound.Effect_Sound_Stop();
	}
	// 주변 다른 사람에게도 데미지 처리
	public virtual void Check_Multiple_Attack ()
	{
		// Each player within `attack_Distance` and within ±`attack_range` degrees of the wolf's
		// facing gets a `Send_Damage` message on this object. The jump's longer trigger range is
		// not used in this test.
		foreach (GameObject player in Player_Info.users_info)
		{
			if(player == null) continue;
			// Entries are skipped by matching object name, which excludes the wolf itself.
			if(player.gameObject.name == this.gameObject.name) continue;

			Vector3 distance = _transform.position - player.gameObject.transform.position;
			Vector3 localPlayer = _transform.InverseTransformPoint(player.transform.position);
			float angle = Mathf.Atan2(localPlayer.x, localPlayer.z) * Mathf.Rad2Deg;
			Debug.Log("distance============== " + distance.magnitude);
			Debug.Log(" Mathf.Abs( Angle() )============== " + Mathf.Abs( Angle() ) );

			if( distance.magnitude <= attack_Distance && Mathf.Abs( angle ) <= attack_range)
			{
				this.gameObject.SendMessage("Send_Damage", player.gameObject);
			}
		}
	}
	
	public virtual bool Check_Player_Exception (Vector3 _target) 
	{
		// Returns false for points within `debugGizmo_value` of the spawn point, and true outside
		// it.
		if((_target - init_position).magnitude <= debugGizmo_value)
		return false;

		return true;
	}

	public virtual void Check_Players ()
	{
		// 현재 상태가 공격중일때는 타겟이 지정되어 있다. 방지용
		if(attack_type == 1 && target != null) return;
		
		// 주위 플레이어 체크
		int find_player_num = 0;
		foreach (GameObject player in Player_Info.users_info)
		{
			if(player == null) continue;
			if(player.gameObject.name == this.gameObject.name) continue;

			if(find_player_num > 0)
			{
				// After the first player, each new player is compared with the current target, and
				// the nearer one is kept.
				target = Swap_Target(target.gameObject, player.gameObject);
			}
			else
			{
				target = player.gameObject.transform;
			}
			
			find_player_num ++;
			
			// 플레이어가 많을때 첫번째 것만 타겟으로 잡지말고 임의로 5명정도 체크하고 그 중 가까운 플레이어 타겟으로 잡기
			if(Random.Range(0, 11) > 5)
			{
				break;	
			}
		}
		
		if(find_player_num > 0 && target != null)
		{
			status = 2;
			check_time = 0;
			
			var distance = _transform.position - target.position;

			distance = _transform.position - target.position;
			Debug.Log("===========distance: "+ distance.magnitude);
			Debug.Log("===========target: "+ target);
			// jump or Head_Butting
			if(distance.magnitude < 30)
			attack_type = 0;
			else
			attack_type = 1;
		}
	}

	public virtual void Damage (int _damage)
	{
		// Damage after death is ignored, so `Death` is not started twice.
		if(status == -99) return;
	
		// Caps a single hit at `damage_max`, truncated to an int (27 with the default values).
		if( _damage > damage_max) // 데미지 제한
		_damage = (int)damage_max;
		
		health -= _damage;
		Blood();

		if(health <= 0)
		{						
			// Sends `Death_Boss` before the death state is set, and does not require a receiver.
			gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);	
			
			status = -99;
			check_time = 0;	
			health = 0;
			
			StartCoroutine( Death() );

		}
	}
	
	public virtual void Blood ()
	{
		if(BloodEffect)
		{
			if(blood_position == null) blood_position = gameObject.transform;

			// The effect spawns one unit below `blood_position`, which falls back to the wolf's
			// own transform.
			var instance_Blood = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
			instance_Blood.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual IEnumerator Death ()
	{
		Debug.Log("Death======================");
		// Changes the layer and tag on death, so code that filters by these treats the body as a
		// ragdoll.
		this.gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		this.gameObject.tag = "Ragdoll";
		
		
		// 사운드
		effect_Sound.Effect_Sound_Play(2, false);
		
		Set_Animation(deathAnimation, 0.3f);
		
		// Waits for the clip length plus 3 s, then freezes physics and enables the dissolve.
		// `Check_State` polls that dissolve to remove the wolf.
		yield return new WaitForSeconds (GetComponent<Animation>()[deathAnimation.name].length + 3.0f);
		GetComponent<Rigidbody>().isKinematic = true;
		dissolve.enabled = true;
	}
	
	public virtual Transform Swap_Target (GameObject taget_0, GameObject taget_1)
	{
		Vector3 distance_0 = _transform.position - taget_0.gameObject.transform.position;
		Vector3 distance_1 = _transform.position - taget_1.gameObject.transform.position;
		
		// When both distances are equal, the first argument is kept.
		GameObject target = distance_0.magnitude <= distance_1.magnitude ? taget_0 : taget_1;

		return target.transform;
	}	
	
	public virtual float RotateTowardsPosition (Vector3 targetPos, float rotateSpeed)
	{
		// Computes the signed yaw to the point (positive is to the right) and turns by at most
		// `rotateSpeed`×`deltaTime`, for example 3° per frame at 180°/s and 60 fps. It returns the
		// full unclamped angle.
		Vector3 localTarget = transform.InverseTransformPoint(targetPos);
		float angle = Mathf.Atan2(localTarget.x, localTarget.z) * Mathf.Rad2Deg;
			
		var angleA = angle;
		
		var eulerAngleVelocity = rotateSpeed;
		var rotationAngle = eulerAngleVelocity * Time.deltaTime;
		float rotationAngle_0 = Mathf.Clamp(angleA, -rotationAngle, rotationAngle);
			
		transform.Rotate(0, rotationAngle_0, 0);
			
		return angle;
	}

	public virtual float Angle ()
	{
		Vector3 localTarget = transform.InverseTransformPoint(target.position);
		return Mathf.Atan2(localTarget.x, localTarget.z) * Mathf.Rad2Deg;
	}

	public virtual void Set_Animation (AnimationClip animation_clip, float animation_speed)
	{
		// set animation speed	
		GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
		
		// animation play
		GetComponent<Animation>().clip = animation_clip;	
		// Storing the clip in `Animation.clip` matters because the remote sync component sends
		// that clip's name and speed.
		GetComponent<Animation>().CrossFade(animation_clip.name);
	}

	public virtual void OnDrawGizmosSelected() 
	{
		if(debugGizmo)
		{
			Gizmos.color = Color.red;
		    // Draws the radius used by `Check_Player_Exception` around the spawn point.
		    Gizmos.DrawWireSphere (this.init_position, debugGizmo_value);
		}
	}
}
