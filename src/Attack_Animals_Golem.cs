/*
 * Drives a networked golem enemy as a frame-by-frame state machine that only runs while isControll
 * is true. Update calls Check_State, which advances the shared check_time and
 * running_attack_check_time timers, runs the handler for the current Monster_States_Golem value
 * and then tests for transitions. Idle and Walking alternate until Check_Players picks a target,
 * then chasing leads to a melee combo, and the combo can lead to a stomp. Every few minutes of
 * chasing, a charge attack starts that ignores player collisions. Nearly every exit goes through
 * Attack_End, which clears the target, the flags, the combo range and the timer before the next
 * state runs. Damage is capped per hit, and at zero health the object is removed through the
 * controller and PhotonNetwork.
 */
using UnityEngine;
using System.Collections;

public enum Monster_States_Golem
{
	Idle,
	Walking,
	Chasing,
	Attack,
	Death,
	Stomp_Attack_Ready,
	Stomp_Attack,
	Running_Attack_Ready,
	Running_Attack
}

[System.Serializable]
public class Attack_Animals_Golem : MonoBehaviour
{
	public float health = 100;						// 체력
	public float health_Max = 100;					// 최대 체력
	/// <summary>
	/// Set in Start to health_Max/(360*health_Max/10000), which reduces to 10000/360 ≈ 27.8 for any
	/// nonzero health_Max, so a hit can never remove more than 27 health.
	/// </summary>
	private float damage_max;						// 최대 부딪힘 데미지
	
	public float walk_speed = 1;					// 걷기 속도
	public float run_speed = 3;					// 달리기 속도
	
	public float attack_Distance = 0.8f;			// 공격가능 거리
	
	public GameObject BloodEffect;				// 피 이펙트
	public Transform blood_position;				// 피 생성 위치
	public int blood_size = 5;					// 피 이펙트 크기			
	private Transform _transform;					// Transform Component
	
	
	public bool isControll = false;				// 유저가 조종중인지 체크 
	/// <summary>
	/// Seconds spent in the current state; each transition resets it to 0, and the handlers compare
	/// it against clip lengths and the idle and walk durations.
	/// </summary>
	public float check_time;						// 시간 체크
	
	// Idle
	public AnimationClip[] idleAnimation;			// 기본 에니메이션
	/// <summary>
	/// Index into idleAnimation; Idle resets it to 0 when it leaves the state.
	/// </summary>
	public int idleAnimation_type;
	
	// Walk
	public AnimationClip walkAnimation;			// 걷기 애니매이션
	// Run
	public AnimationClip runAnimation;			// 뛰기 에니매이션
	
	// Attack
	public AnimationClip[] attackAnimation;		// 공격시 재생하는 애니매이션
	public float[] attackAnimation_speed;			// 공격시 재생속도[회당]
	public Attack_Animals_Golem_Controller attack_Animals_Golem_Controller;
	
	// Running Attack
	public AnimationClip running_AttackAnimation;	// 뛰기 공격 애니매이션
	public float runAnimationSpeed = 1;			// 뛰기 에니매이션 재생속도
	
	// Stop_Attack_Ready
	public AnimationClip stomp_Attack_ReadyAnimation;								// 제자리에서 망설일때 애니메이션
	private bool stomp_Attack_ReadyAnimation_flag = false;
	// Stop_Attack
	public AnimationClip stomp_AttackAnimation;									// 제자리에서 재자리에서 때리는 애니메이션
	private bool stomp_AttackAnimation_flag = false;
	
	private float idle_time = 3;										// 대기시간
	private float walk_time = 5;										// 걷기 시간
	private float attack_time = 1;										// 공격 시간
	private Vector3 freePosition;										// 타겟지정 포지션
	private Transform target;											// 타겟
	private bool attack_flag = false;									// 공격
	public int attack_type = 0;										// 공격타입
	private bool attack_Check_flag = false;
	private Effect_Sound effect_Sound;									// 사운드
	private GameObject cameraShake;
	public Monster_States_Golem monster_States;							// 상태
	public int monster_pattern;											// 몬스터의 패턴 
	
	public CapsuleCollider body_collider;
	
	
	[System.NonSerialized]
	public int running_attack_count = 0;
	[System.NonSerialized]
	public int running_attack_count_temp = 0;
	[System.NonSerialized]
	public bool running_attack_ready_flag = false;
	/// <summary>
	/// Seconds of accumulated running_attack_check_time after which a chasing golem switches to
	/// Running_Attack_Ready; 180 gives three minutes.
	/// </summary>
	public float running_attack_time = 180;
	public float running_attack_check_time = 0;
		
	/// <summary>
	/// The melee combo plays clips from index attack_min up to attack_max, and attack_cur is the
	/// offset from attack_min; Chase_Target sets them and Attack_End zeroes them.
	/// </summary>
	private int attack_min = 0;
	private int attack_max = 0;
	private int attack_cur = 0;

	
	// Use this for initialization
	public virtual void  Start ()
	{
		_transform = transform;
				
		cameraShake = GameObject.FindWithTag("CameraShake");
		effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
		
		damage_max = health_Max/(360*health_Max/10000);
		
		GetComponent<Rigidbody>().freezeRotation = true;
	}
	
	
	
	// Update is called once per frame
	public virtual void  Update ()
	{
		if(isControll != true) return;
		
		Check_State();	
	}
	
	
	public virtual void  Check_State ()
	{		
		// Both timers advance before dispatch, so a handler that resets check_time this frame
		// starts the next state from 0.
		check_time += Time.deltaTime;
		running_attack_check_time += Time.deltaTime;
		
		// The Attack and Stomp_Attack coroutines are started again every frame. Each one runs
		// synchronously up to its first yield, so the flag checks inside them keep the one-time
		// setup from repeating.
		if(monster_States == Monster_States_Golem.Idle)
			Idle();
		else if(monster_States == Monster_States_Golem.Walking)
			Warking();
		else if(monster_States == Monster_States_Golem.Chasing)
			Chase_Target();
		else if(monster_States == Monster_States_Golem.Attack)
			StartCoroutine(Attack());
		else if(monster_States == Monster_States_Golem.Running_Attack_Ready)
			Running_Attack_Ready();
		else if(monster_States == Monster_States_Golem.Running_Attack)
			Running_Attack();		
		else if(monster_States == Monster_States_Golem.Stomp_Attack_Ready)
			Stomp_Attack_Ready();
		else if(monster_States == Monster_States_Golem.Stomp_Attack)
			StartCoroutine(Stomp_Attack());
		
		// Transitions are tested after the handler has run. In Walking the golem looks for
		// players. In Chasing the periodic charge takes over once running_attack_check_time
		// reaches running_attack_time.
		if(monster_States == Monster_States_Golem.Walking)
			Check_Players();
		else if(monster_States == Monster_States_Golem.Chasing && running_attack_check_time >= running_attack_time)
		{
			running_attack_check_time = 0;
			Attack_End(Monster_States_Golem.Running_Attack_Ready);
		}
	}
  
 	
	//========== 대기 시작 
	public virtual void  Idle ()
	{
		// After idle_time (3 s) the golem picks a random walk point up to 10 units away on x and z
		// and clears the combat state. Until then the Rigidbody stays kinematic so nothing pushes
		// it.
		if(check_time >= idle_time)
		{
			monster_States = Monster_States_Golem.Walking;
			freePosition = new Vector3(_transform.position.x + Random.Range(-10, 10), 
										_transform.position.y, 
										_transform.position.z + Random.Range(-10, 10));
			check_time = 0;
			target = null;
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;
			GetComponent<Rigidbody>().isKinematic = false;
			
			idleAnimation_type = 0;
		}
		else
		{
			Set_Animation(idleAnimation[idleAnimation_type], 1.0f);
			GetComponent<Rigidbody>().isKinematic = true;
		}
	}
	//========== 대기 끝

	
	
	//========== 걷기 시작 
	public virtual void  Warking ()
	{
		// Walking lasts walk_time (5 s) and then returns to Idle. This state is left for Chasing
		// only through the Check_Players call in Check_State.
		if(check_time >= walk_time)
		{
			monster_States = Monster_States_Golem.Idle;
			check_time = 0;
		}
		else
		{
			Set_Animation(walkAnimation, 1.0f);
			// Turns at up to 180°/s, so the golem curves toward freePosition instead of snapping
			// to it.
			RotateTowardsPosition(freePosition, 180);
			
			int gravityForce = -5;
			
			Vector3 velocity = _transform.TransformDirection(Vector3.forward) + new Vector3(0, gravityForce, 0);
			// The velocity is set to a constant downward pull while MovePosition does the
			// horizontal motion, which keeps the body on the ground.
			GetComponent<Rigidbody>().velocity = new Vector3(0, gravityForce, 0);
			GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
		}
	}
	//========== 걷기 끝
	
	
	
	// Running_Attack_Ready
	public virtual void  Running_Attack_Ready ()
	{
		// Collisions with all four player layers are switched off for the charge. Only Attack_End
		// with Idle switches them back on.
		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), true);
        Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), true);
        Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), true);
        Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), true);
		
		
		// Check_Players returns early in this state, so it only sets target here without moving to
		// Chasing.
		Check_Players();
		
		if(target == null)
			Attack_End(Monster_States_Golem.Idle);
		else
			monster_States = Monster_States_Golem.Running_Attack;
	}
	

	
	// Stomp_Attack_Ready
	public virtual void  Stomp_Attack_Ready ()
	{
		// The length check comes first, so once check_time passes the ready clip's length the
		// golem always moves on to Stomp_Attack, even if the clip is still playing.
		if(check_time >= GetComponent<Animation>()[stomp_Attack_ReadyAnimation.name].length)
		{
			Attack_End(Monster_States_Golem.Stomp_Attack);
			return;
		}
			
		if(stomp_Attack_ReadyAnimation_flag == false)
		{
			stomp_Attack_ReadyAnimation_flag = true;
			Set_Animation(stomp_Attack_ReadyAnimation, 1.0f);
			effect_Sound.Effect_Sound_Play(0, false);
		}
		else if(GetComponent<Animation>().IsPlaying(stomp_Attack_ReadyAnimation.name) != true)
			Attack_End(Monster_States_Golem.Idle);
	}
	
	// Stomp_Attack
	public virtual IEnumerator Stomp_Attack ()
	{
		if(check_time >= GetComponent<Animation>()[stomp_AttackAnimation.name].length)
		{
			Attack_End(Monster_States_Golem.Idle);
			yield break;
		}
		
		if(attack_flag == false)
		{
			attack_flag = true;
			Set_Animation(stomp_AttackAnimation, 1.0f);
			
			// The camera shake and stomp sound are delayed one second to match the clip.
			// attack_flag is already true, so later frames skip this block.
			yield return new WaitForSeconds(1f);
			
			cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
			effect_Sound.Effect_Sound_Play(1, false);
		}
		else
		{	
			if(GetComponent<Animation>().IsPlaying(stomp_AttackAnimation.name) != true)
			{
				Attack_End(Monster_States_Golem.Idle);
				yield break;
			}

			
			// The hit test fires once, halfway through the clip, and covers a 90° cone in front
			// (±45°).
			if(attack_Check_flag == false && GetComponent<Animation>()[stomp_AttackAnimation.name].time >= GetComponent<Animation>()[stomp_AttackAnimation.name].length/2)
			{
				attack_Check_flag = true;
												
				Check_Multiple_Attack(45);					// 공격 충돌 판정 Function
			}
		}
	}
	
	
	
	// Running_Attack
	public virtual void  Running_Attack ()
	{
		if(target == null)
		{
			Attack_End(Monster_States_Golem.Idle);
			return;
		}
		
		// The charge plays the run-attack clip at 1.5× and moves at twice run_speed.
		Set_Animation(running_AttackAnimation, 1.5f);
		
		float angle = 0;
		Vector3 forward;
		
		angle = Mathf.Abs(RotateTowardsPosition(target.position, 360));
				
	   	// Forward speed scales with how directly the golem faces the target. At 0° it gets full
	   	// speed, at 45° half speed, and at 90° or more it turns in place.
	   	float angleMod = Mathf.Clamp01((90 - angle)/90);
	   	forward = _transform.TransformDirection(Vector3.forward * angleMod);
		
		int gravityForce = -5;

		Vector3 velocity = _transform.TransformDirection(Vector3.forward) + new Vector3(0, gravityForce, 0);
		
		GetComponent<Rigidbody>().velocity = new Vector3(0, gravityForce, 0);
		GetComponent<Rigidbody>().MovePosition(_transform.position + forward * run_speed * 2 * Time.deltaTime);

		
		Vector3 distance = _transform.position - target.position;
		
		// Reaching attack_Distance lands a final hit and moves on to the stomp sequence. Otherwise
		// a hit test and a random sound (clips 2–6) repeat every 0.8 s while charging.
		if(distance.magnitude <= attack_Distance)
		{
			Check_Multiple_Attack(45);				// 공격 충돌 판정 Function
			Attack_End(Monster_States_Golem.Stomp_Attack_Ready);
		}
		else if(check_time >= 0.8f)
		{
			check_time = 0;
			Check_Multiple_Attack(45);				// 공격 충돌 판정 Function
			
			effect_Sound.Effect_Sound_Play(Random.Range(2, 7), false);
		}
	}
	
	
	
	//========== 공격 시작 
	public virtual IEnumerator Attack ()
	{
		if(target == null)
		{
			Attack_End(Monster_States_Golem.Idle);
			yield break;
		}
		
		// When the current clip's length has elapsed, the combo advances. For example, with 4
		// clips, min=1 and max=2: clip 1 plays, then cur=1 gives clip 2, then cur=2 gives 3 > 2,
		// which ends the combo in Idle. If min equals max, the combo ends with cur=1 and goes on
		// to Stomp_Attack_Ready.
		if(check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length)
		{
			attack_cur++;
			if(attack_min + attack_cur > attack_max)
			{
				Debug.Log("Attack ================================== " + attack_max);
				if(attack_cur <= 1)
					Attack_End(Monster_States_Golem.Stomp_Attack_Ready);
				else
					Attack_End(Monster_States_Golem.Idle);
				yield break;
			}
			
			check_time = 0;
			
			attack_type = attack_min + attack_cur;
		
			attack_flag = false;
			attack_Check_flag = false;
		}
			
		if(attack_flag == false)
		{
			attack_flag = true;
			
			// ClampForever holds the clip on its last frame instead of looping, so the halfway
			// test below cannot trigger twice.
			GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
			Set_Animation(attackAnimation[attack_type], attackAnimation_speed[attack_type]);
			
			RotateTowardsPosition(target.position, 360);
			// RotateTowardsPosition only turns a few degrees per frame, so the remaining angle
			// from Angle() is applied at once to face the target squarely when the swing starts.
			_transform.Rotate(0, Angle(), 0);
			 
			// Clip index 3 gets the same delayed shake and stomp sound as Stomp_Attack. The other
			// clips play a random sound from 2–6.
			if(attack_type == 3)
			{
				yield return new WaitForSeconds(1f);
				
				cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
				effect_Sound.Effect_Sound_Play(1, false);
			}
			else
				effect_Sound.Effect_Sound_Play(Random.Range(2, 7), false);
		}
		else
		{	
			if(GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name) != true)
			{
				Attack_End(Monster_States_Golem.Idle);
				yield break;
			}
			
			if(attack_Check_flag == false && GetComponent<Animation>()[attackAnimation[attack_type].name].time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length/2)
			{
				Debug.Log("Attack_Normal==============================");
				attack_Check_flag = true;
												
				Check_Multiple_Attack(45);					// 공격 충돌 판정 Function
			}
		}
	}
	//========== 공격 끝
	
	
	
	
	//========== 피해함수 시작
	public virtual void  Damage( int _damage)
	{
		if(monster_States == Monster_States_Golem.Death)					// 몬스터가 죽은 상태라면 함수 종료
			return;
		
		// Damage above the cap is cut to (int)damage_max. For example, with the cap at 27.8, a hit
		// of 50 becomes 27 and takes health from 100 to 73.
		if(_damage <= damage_max)
		{
			
		}
		else
			_damage = (int)damage_max;	
		
		
		
		health -= _damage;													// 피해를 입었을 경우 데미지 값만큼 빼줌 
		
		Blood();															// 피
		
		if(health <= 0)														// 체력이 0보다 낮을 경우 
		{
			// The message is sent before the state changes to Death, so any receivers still see
			// the previous state.
			gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver); 
			monster_States = Monster_States_Golem.Death;
			check_time = 0;
			health = 0;
			
			Death();														// 실제 함수 실행
		}
	}
	//========== 피해함수 끝
	
	
	
	
	//=========== 죽을 때 시작
	public virtual void  Death ()										// 몬스터가 체력 0 이하 일 때 
	{
		Debug.Log("Death======================");
		
		// The controller is looked up at death time. If none exists, the object is not destroyed.
		Search_Attack_Animals_Golem_Controller();

		if(attack_Animals_Golem_Controller != null)
		{
			attack_Animals_Golem_Controller.Destroy_Golem(transform);
			PhotonNetwork.Destroy(gameObject);
		}
	}
	//=========== 죽을 때 끝 
	
	
	
	//==========  피 흘리기 시작
	public virtual void  Blood ()
	{
		if(BloodEffect)
		{
			// Without an assigned position, the golem's own transform is stored and used. The
			// effect spawns one unit below that point.
			if(blood_position == null)
				blood_position = gameObject.transform;
		
			var blood = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
			blood.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
		}
	}
	//==========  피 흘리기 끝
	
	
	
	#region ----- 몬스터의 타겟 찾기 및 이동, 공격 함수  -----
	// 목표 쫒기
	public virtual void  Chase_Target ()
	{
		if(target == null)
		{
			Attack_End(Monster_States_Golem.Idle);
			return;
		}
			
			Set_Animation(runAnimation, runAnimationSpeed);
			
			float angle = 0;
			Vector3 forward;
			
			angle = Mathf.Abs(RotateTowardsPosition(target.position, 360));
					
		   	// Uses the same angle-based speed scaling as Running_Attack, but at the normal
		   	// run_speed.
		   	float angleMod = Mathf.Clamp01((90 - angle)/90);
		   	forward = _transform.TransformDirection(Vector3.forward * angleMod);
		
				int gravityForce = -5;

				Vector3 velocity = _transform.TransformDirection(Vector3.forward) + new Vector3(0, gravityForce, 0);
			
			
				GetComponent<Rigidbody>().velocity = new Vector3(0, gravityForce, 0);
				GetComponent<Rigidbody>().MovePosition(_transform.position + forward * run_speed * Time.deltaTime);
			
			Vector3 distance = _transform.position - target.position;
			
			
			
			
			// Melee starts at twice attack_Distance. attack_min is drawn from 0..Length-1 and
			// attack_max from attack_min..Length-1 (the int Range excludes its max), so the combo
			// always holds at least one valid clip.
			if(distance.magnitude <= attack_Distance*2)
			{		
				monster_States = Monster_States_Golem.Attack;
				
				attack_min = UnityEngine.Random.Range(0, attackAnimation.Length);
				attack_max = UnityEngine.Random.Range(attack_min, attackAnimation.Length);
				attack_cur = 0;
				
				attack_type = attack_min;
				check_time = 0;
			
				_transform.Rotate(0, Angle(), 0);
			}
	}
	
	
	
	// 주변 플레이어 확인 
	public virtual void  Check_Players()
	{
		var target_check = 0;
		
		
		
		// The first valid player becomes the target. Each later player has an 8-in-11 chance that
		// the nearer of the two is kept, and otherwise simply replaces the target. After each
		// player the loop stops with a 5-in-11 chance, so the pick is not always the nearest
		// player.
		foreach(GameObject users in Player_Info.users_info)
		{
			if(users == null)
				continue;
			else if(users.gameObject.name == this.gameObject.name)
				continue;
			
			
			if(target_check > 0 && Random.Range(0, 11) < 8)
				target = Swap_Target(target.gameObject, users.gameObject);  
			else
				target = users.gameObject.transform;

			target_check++;
			
			if(Random.Range(0, 11) > 5)
				break;
		}
		
		
		if(monster_States == Monster_States_Golem.Running_Attack_Ready)
			return;
		
		
		// If no player was found, the state stays as it was, so a walking golem keeps walking.
		if(target_check > 0 && target != null)
		{
			monster_States = Monster_States_Golem.Chasing;
			check_time = 0;
		}
	}
	
	
	// 목표 리셋 
	public virtual void  Attack_End (Monster_States_Golem _status)
	{
		// The timer and target reset here before the new state runs. Chase and attack handlers
		// therefore see target == null and drop to Idle unless a later call sets a target again.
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
		
		stomp_Attack_ReadyAnimation_flag = false;
		stomp_AttackAnimation_flag = false;
		
		// Only a return to Idle clears the charge flag, restores player collisions and plays sound
		// 7. Moving into the stomp states leaves the charge's collision setting in place.
		if(monster_States == Monster_States_Golem.Idle)
			running_attack_ready_flag = false;
		
		if(monster_States == Monster_States_Golem.Idle)
		{ 
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), false);
	        Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), false);
	        Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), false);
	        Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), false);
			
			effect_Sound.Effect_Sound_Play(7, false);
		}
	}
	
	
	
	// 공격 충돌 판정 Function
	public virtual void  Check_Multiple_Attack (int _attack_range)
	{
		foreach(GameObject users in Player_Info.users_info)
		{
			if(users == null)
				continue;
			else if(users.gameObject.name == this.gameObject.name)
				continue;
				
			var forward_me = _transform.position - users.gameObject.transform.position;
			
			// The hit reaches 5 units beyond attack_Distance. _attack_range is a half-angle, so 45
			// covers a 90° arc.
			if(forward_me.magnitude <= attack_Distance + 5f && Mathf.Abs(Angle(users.transform)) <= _attack_range)
			{
				// Damage is routed through a Send_Damage handler on this same object, which
				// receives the player object as its argument.
				gameObject.SendMessage("Send_Damage", users.gameObject);
			}
		}		
	}
	
	
	// 둘중 가까운 물체 반환
	public virtual Transform  Swap_Target (GameObject taget_0, GameObject taget_1)
	{	
		Vector3 forward_me_0 = _transform.position - taget_0.gameObject.transform.position;
		Vector3 forward_me_1 = _transform.position - taget_1.gameObject.transform.position;
		
		// Ties go to the first argument, which in Check_Players is the current target.
		GameObject the_target = forward_me_0.magnitude <= forward_me_1.magnitude ? taget_0 : taget_1;
		
		return the_target.transform;
	}
	#endregion
	#region ----- 목표 회전 & 각도 계산  -----
	//=============== 목표로 회전하기
	public virtual float  RotateTowardsPosition (Vector3 targetPos, float rotateSpeed)
	{
		Vector3 relative = transform.InverseTransformPoint(targetPos);
		// The result is signed, positive to the right, 0 straight ahead and ±180 behind.
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		// Rotation per frame is capped at rotateSpeed·deltaTime, for example 360°/s at 0.02 s
		// gives 7.2° per frame. The returned angle is the full unclamped offset, which the callers
		// use for speed scaling.
		float maxRotation = rotateSpeed * Time.deltaTime;
		float clampedAngle = Mathf.Clamp(angle, -maxRotation, maxRotation);

		transform.Rotate(0, clampedAngle, 0);
		return angle;
	}
	
	
	//============== 목표의 각도 계산
	public virtual float  Angle ()
	{
		// Returns 0 without a target, so the immediate turn in Attack and Chase_Target does
		// nothing in that case.
		if(target == null)
			return 0;

		Vector3 relative = transform.InverseTransformPoint(target.position);

		return Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
	}
	
	public virtual float  Angle (Transform _target)
	{
		if(_target == null)
			return 0;

		Vector3 relative = transform.InverseTransformPoint(_target.position);

		return Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
	}

	#endregion
	
    #region ----- Animation Code -----
    //======= 애니메이션 컨트롤 Function
    public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
    {
		// Speed is set on the clip's state before CrossFade, so the blend already runs at the new
		// speed. This overload also makes the clip the component's default.
		GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
		GetComponent<Animation>().clip = animation_clip;
		GetComponent<Animation>().CrossFade(animation_clip.name);
    }
	
	public virtual void Set_Animation(string animation_clip, float animation_speed)
    {
		GetComponent<Animation>()[animation_clip].speed = animation_speed;
		GetComponent<Animation>().CrossFade(animation_clip);
    }
    #endregion	
	
	
	public virtual void  Search_Attack_Animals_Golem_Controller ()
	{
		// Finds the first active controller in the scene, or null if there is none.
		attack_Animals_Golem_Controller = (Attack_Animals_Golem_Controller)FindObjectOfType(typeof(Attack_Animals_Golem_Controller));
	}
}
