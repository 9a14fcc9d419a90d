/*
 * Runs one Evil Watcher monster as a timed state machine, but only while isControll is set. Each
 * frame Check_State adds to check_time and acts on the current state. Idle waits, then picks a
 * random point to walk toward. Walking scans for players and can switch to Chasing. Chasing runs
 * at the target until it is in range, then Attack plays a random run of attack clips and checks
 * for hits halfway through each one. Damage is capped per hit, lowers health and triggers Death at
 * zero. Hits on players are sent out as a Send_Damage message.
 */
using UnityEngine;

/// <summary>
/// Check_State has no branch for Death, so a dead monster takes no further action.
/// </summary>
public enum Monster_States_Evil_Watcher
{
	Idle,
	Walking,
	Chasing,
	Attack,
	Death
}


[System.Serializable]
public class Attack_Animals_Evil_Watcher : MonoBehaviour
{
	public float health = 100f;				// 몬스터 체력
	public float health_Max = 100f;			// 몬스터 최대 체력
	/// <summary>
	/// The formula reduces to 10000 / 360, about 27.78, whatever health_Max is, so each hit is
	/// capped at 27 after the int cast.
	/// </summary>
	private float damage_max;					// 몬스터 최대 저항력 (데미지) = health_Max / (360 * health_Max / 10000);

	public float walk_speed = 1f;			// 걷는 속도
	public float run_speed = 3f;				// 뛰는 속도
	public float attack_Distance = 0.8f;		// 공격 거리

	public GameObject BloodEffect;		// 몬스터 혈흔 프리팹 (몬스터 체력 최대의 10%)
	public Transform blood_position;	// 혈흔 위치 (기본은 몬스터 위치)
	public int blood_size = 5;			// 혈흔 크기

	private Transform _transform;			// 몬스터 위치 정보

	/// <summary>
	/// Update runs the state machine only while this is true.
	/// </summary>
	public bool isControll;					// 자신의 컨트롤 유무
	/// <summary>
	/// Seconds spent in the current state; each state change resets it to zero.
	/// </summary>
	public float check_time;				// 상태 체크 시간

	public AnimationClip[] idleAnimation;		// 대기 모션
	public int idleAnimation_type;		// 대기 모션 Type
	public AnimationClip walkAnimation;			// 걷는 모션
	public AnimationClip runAnimation;			// 달리기 모션
	public AnimationClip[] attackAnimation;		// 공격 모션
	public float[] attackAnimation_speed;		// 공격 모선 속도
	public AnimationClip deathAnimation;		// 죽음 모션
	public float runAnimationSpeed = 1f;			// 달리기 공격 모션 속도

	private float idle_time = 3;				// 대기 시간
	private float walk_time = 5;					// 걷기 시간
	private float attack_time = 1;				// 공격상태 유지 시간

	private Vector3 freePosition;				// 랜덤 위치
	private Transform target;					// 공격 대상자
	private bool attack_flag;						// 공격 flag
	public int attack_type;					// 공격 Type
	private bool attack_Check_flag;					// 공격 체크 flag
	private Effect_Sound effect_Sound;				// Effect 사운드

	private GameObject cameraShake;

	public Monster_States_Evil_Watcher monster_States;		// 몬스터 상태 정보
	public int monster_pattern;				// 몬스터 패턴

	public CapsuleCollider body_collider;				// 몸통

	/// <summary>
	/// The attack run covers clip indices attack_min to attack_max. attack_cur is the offset into
	/// that run, and attack_type = attack_min + attack_cur.
	/// </summary>
	private int attack_min;
	private int attack_max;
	private int attack_cur;

	public virtual void Start ()
	{
		_transform = transform;
		cameraShake = GameObject.FindWithTag("CameraShake");
		effect_Sound = gameObject.GetComponent (typeof(Effect_Sound)) as Effect_Sound;
		damage_max = health_Max/(360 * health_Max / 10000);

		// 물리 목 회전 방지
		GetComponent<Rigidbody>().freezeRotation = true;
	}

	public virtual void Update ()
	{
		if (!(isControll)) return;
		Check_State();
	}

	public virtual void Check_State ()
	{
		check_time += Time.deltaTime;			

		if (monster_States == Monster_States_Evil_Watcher.Idle)
			Idle();
		else if (monster_States == Monster_States_Evil_Watcher.Walking)
			Warking();	
		else if (monster_States == Monster_States_Evil_Watcher.Chasing)
			Chase_Target();
		else if (monster_States == Monster_States_Evil_Watcher.Attack)
			Attack();
		
		// Only a walking monster looks for players, so an idle one notices nobody until it starts
		// walking.
		if (monster_States == Monster_States_Evil_Watcher.Walking)				// 걷는 상태이면 항시 주변 det 체크
			Check_Players();
	}

	// 대기
	public virtual void Idle ()
	{
		if (check_time >= idle_time)
		{
			monster_States = Monster_States_Evil_Watcher.Walking;
			// Integer Random.Range excludes the upper bound, so the point is offset by -10 to 9
			// units on x and z.
			freePosition = new Vector3(_transform.position.x + Random.Range(-10, 10), _transform.position.y, _transform.position.z + Random.Range(-10, 10));
			check_time = 0;

			target = null;
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;
			// The body is kinematic while idle so it holds still; it becomes non-kinematic again
			// before walking.
			GetComponent<Rigidbody>().isKinematic = false;
			idleAnimation_type = 0;
		}
		else
		{
			Set_Animation(idleAnimation[idleAnimation_type], 1f);
			GetComponent<Rigidbody>().isKinematic = true;
		}
	}

	// 걷기
	public virtual void Warking ()
	{
		if (check_time >= walk_time)
		{
			monster_States = Monster_States_Evil_Watcher.Idle;
			check_time = 0;
		}
		else
		{
			Set_Animation(walkAnimation, 1f);
			// 현재 방향 회전
			RotateTowardsPosition(freePosition, 180);
			// 이동
			int gravitity = -5;
			// A constant downward velocity of 5 holds the monster to the ground, while
			// MovePosition moves it forward. It turns at most 180 degrees per second.
			GetComponent<Rigidbody>().velocity = new Vector3(0, gravitity, 0);
			GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
		}
	}

	// 공격
	public virtual void Attack ()
	{
		if (target == null)				// 타겟이 없을경우
		{
			Attack_End(Monster_States_Evil_Watcher.Idle);
			return;
		}


		// When the clip time has run out, the next clip in the run starts. For example, with min 1
		// and max 2, clip 1 plays, then clip 2, then the count reaches 3 and the run ends.
		if (check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length)
		{
			attack_cur ++;
			if (attack_min + attack_cur > attack_max)
			{
				Attack_End(Monster_States_Evil_Watcher.Idle);
				return;
			}

			check_time = 0;
			attack_type = attack_min + attack_cur;
			attack_flag = false;
			attack_Check_flag = false;
		}
	
		if (!(attack_flag))
		{
			attack_flag = true;
			// ClampForever holds the clip on its last frame, so the check_time test above decides
			// when to move on.
			GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;

			Set_Animation(attackAnimation[attack_type], attackAnimation_speed[attack_type]);
			// The sound index is the same as the attack clip index.
			effect_Sound.Effect_Sound_Play(attack_type, false);

			RotateTowardsPosition(target.position, 360);
			// After a partial turn, rotating by the remaining angle makes the monster face the
			// target exactly.
			_transform.Rotate(0, Angle(), 0);
		}
		else
		{
			if (!(GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name)))
				Attack_End(Monster_States_Evil_Watcher.Idle);
			else if (!(attack_Check_flag) && GetComponent<Animation>()[attackAnimation[attack_type].name].time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length / 2)
			{	
				Debug.Log ("Attack_Normal==============================");
				attack_Check_flag = true;
				Check_Multiple_Attack(20);
			}
		}
	}

	// 데미지
	public virtual void Damage (int _damage)
	{
		if (monster_States == Monster_States_Evil_Watcher.Death) return;

		if (_damage > damage_max)
		{
			// 회피속도가 넘을 경우 데미지 재조정.
			_damage = (int)damage_max;
		}

		health -= _damage;
		Blood();
		if (health <= 0)
		{
			// Gives other components on this object a chance to react to the death; nothing fails
			// if none do.
			gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);

			monster_States = Monster_States_Evil_Watcher.Death;
			check_time = 0;
			health = 0;
			Death();
		}
	}

	// 죽음
	public virtual void Death ()
	{
		Debug.Log ("Death======================");
		gameObject.layer = (LayerMask.NameToLayer("Ragdoll_No_Eat"));
		gameObject.tag = "Ragdoll";
		effect_Sound.Effect_Sound_Play(3, false);

		GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
		Set_Animation(deathAnimation, 0.5f);
	}

	// 혈흔
	public virtual void Blood ()
	{
		if (BloodEffect)
		{
			// If no blood position is set, the monster's own transform is used and kept for later
			// calls.
			if (blood_position == null)
				blood_position = gameObject.transform;
			
			// Blood spawns one unit below the blood position, and its size is passed through the
			// Set_Blood message.
			GameObject blood = Instantiate (BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
			blood.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
		}
	}

	// 타겟을 추적
	public virtual void Chase_Target ()
	{
		if (target == null)				// 타겟이 없을경우
		{
			Attack_End(Monster_States_Evil_Watcher.Idle);
			return;
		}
		
		Set_Animation(runAnimation, runAnimationSpeed);
		float angle = Mathf.Abs(RotateTowardsPosition(target.position, 360));

		// Slows the monster as the target moves off to the side: 0 degrees gives full speed, 45
		// gives half, and 90 or more stops it so it turns in place first.
		float speed = Mathf.Clamp01((90 - angle) / (90));
		Vector3 myforward = _transform.TransformDirection(Vector3.forward * speed);

		int gravitity = -5;
		GetComponent<Rigidbody>().velocity = new Vector3(0, gravitity, 0);
		GetComponent<Rigidbody>().MovePosition(_transform.position + myforward * run_speed * Time.deltaTime);

		Vector3 RelativePos = _transform.position - target.position; 
		float _group_distance = 0;
		if (attack_Distance + _group_distance >= RelativePos.magnitude)
		{
			monster_States = Monster_States_Evil_Watcher.Attack;
			// Because the upper bound is excluded, both values stay valid indices and attack_max
			// is never below attack_min.
			attack_min = Random.Range(0, attackAnimation.Length);
			attack_max = Random.Range(attack_min, attackAnimation.Length);
			attack_cur = 0;
			attack_type = attack_min;
			check_time = 0;
			_transform.Rotate(0, Angle(), 0);
		}
	}

	// Check_Players 캐릭터 체크
	public virtual void Check_Players ()
	{
		int cnt = 0;
		// The first player found becomes the target. Each later one has an 8 in 11 chance of going
		// through Swap_Target, which keeps the nearer of the two, and otherwise simply replaces
		// the target. After each player there is a 5 in 11 chance to stop looking.
		foreach (GameObject take in Player_Info.users_info)
		{
			if (take == null)continue;
			if (take.gameObject.name == gameObject.name)
			{
				continue;
			}

			if (cnt > 0 && Random.Range(0, 11) < 8)	// 그룹거리 범위내 추가 공격자가 있는지 확인
			{
				target = Swap_Target(target.gameObject, take.gameObject);			// 공격 대상 변경 (끝에 있는 것이 먼저 이동하도록)
			}
			else																		// 첫번째 리턴 타켓.
			{
				target = take.gameObject.transform;
			}
			cnt ++;
			
			if (Random.Range(0, 11) > 5)
			{
				break;
			}
		}
		
		if (cnt > 0 && target != null)
		{
			monster_States = Monster_States_Evil_Watcher.Chasing;
			check_time = 0;
		}
	}


	// 공격 끝
	public virtual void Attack_End (Monster_States_Evil_Watcher _status)
	{
		// Clears all attack bookkeeping. Returning to Idle also plays sound 2.
		monster_States = _status;
		check_time = 0;
		target = null;
		attack_flag = false;
		attack_type = 0;
		attack_Check_flag = false;

		GetComponent<Rigidbody>().isKinematic = false;

		effect_Sound.Effect_Sound_Stop();
		attack_min = 0;
		attack_max = 0;
		attack_cur = 0;

		if (monster_States == Monster_States_Evil_Watcher.Idle)
			effect_Sound.Effect_Sound_Play(2, false);
	}

	// 모든 캐릭터 타겟에 따른 공격 체크
	public virtual void Check_Multiple_Attack (int _attack_range)
	{
		float damage_distace = 0;
		// From the fourth clip of a run on, reach grows by attack_Distance. With 0.8, the hit
		// range goes from 5.8 to 6.6 units.
		if (attack_cur >= 3) damage_distace = attack_Distance;
		foreach (GameObject take in Player_Info.users_info)
		{
			if (take == null)continue;
			
			if (take.gameObject.name == gameObject.name)
			{
				continue;
			}

			Vector3 RelativePos = _transform.position - take.gameObject.transform.position;

			if ((RelativePos.magnitude <= attack_Distance + 5 + damage_distace ) && Mathf.Abs(Angle(take.transform)) <= _attack_range)
			{
				// Without DontRequireReceiver, Unity logs an error if nothing on this object
				// handles Send_Damage.
				gameObject.SendMessage("Send_Damage", take.gameObject);
			}
		}
	}

	// 두 객체 중 가까운 객체로 리턴.
	public virtual Transform Swap_Target (GameObject taget_0, GameObject taget_1)
	{
		Vector3 RelativePos_0 = _transform.position - taget_0.gameObject.transform.position;
		Vector3 RelativePos_1 = _transform.position - taget_1.gameObject.transform.position;
		// On a tie, the first object is kept.
		GameObject taget = (RelativePos_0.magnitude <= RelativePos_1.magnitude)?taget_0:taget_1;

		return taget.transform;
	}

	// 타겟과 자신의 앞방향과의 각도를 체크하여 회전.
	public virtual float RotateTowardsPosition (Vector3 targetPos, float rotateSpeed)
	{
		//타겟의 로컬좌표로 변환하여 targetDir에 대입
		Vector3 targetDir = transform.InverseTransformPoint(targetPos);
		//아크탄젠트로 각을 구한뒤 디그리값으로 변환해 angle에 대입
		float angle =  Mathf.Atan2(targetDir.x, targetDir.z) * Mathf.Rad2Deg;
		
		//속도값에 Time.deltaTime적용 후 angle을 clamping
		float step = rotateSpeed * Time.deltaTime;
		// Only a step is taken, but the full angle is returned. For example, at 180 degrees per
		// second and a 0.02 s frame, it turns 3.6 degrees toward a target 50 degrees away and
		// returns 50.
		float turningAngle = Mathf.Clamp(angle, -step, step);
		
		//여기서 실제로 회전을 시킴
		transform.Rotate(0,turningAngle,0);
		
		return angle;
	}

	/// <summary>
	/// Signed yaw to the target in degrees, positive to the right; it returns 0 when there is no
	/// target.
	/// </summary>
	public virtual float Angle ()
	{
		if (target == null)
		{
		}
		else
		{
			Vector3 targetDir = transform.InverseTransformPoint(target.position);
			return Mathf.Atan2(targetDir.x, targetDir.z) * Mathf.Rad2Deg;
		}
		return 0;
	}

	public virtual float Angle (Transform _target)
	{
		if (_target == null)
		{
		}
		else
		{
			Vector3 targetDir = transform.InverseTransformPoint(_target.position);
			return Mathf.Atan2(targetDir.x, targetDir.z) * Mathf.Rad2Deg;
		}
		return 0;
	}



	// 모션 변경 합수
	public virtual void Set_Animation (AnimationClip animation_clip, float animation_speed)
	{
		GetComponent<Animation> () [animation_clip.name].speed = animation_speed;
		// Makes this the default clip; the string overload below leaves the default clip
		// unchanged.
		GetComponent<Animation> ().clip = animation_clip;
		GetComponent<Animation> ().CrossFade (animation_clip.name);
	}

	public virtual void Set_Animation (string animation_clip, float animation_speed)
	{
		GetComponent<Animation> ()[animation_clip].speed = animation_speed;
		GetComponent<Animation> ().CrossFade (animation_clip);
	}
}
