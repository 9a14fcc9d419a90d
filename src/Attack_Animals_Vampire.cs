using UnityEngine;
using System.Collections;

public enum Monster_States_Vampire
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
public class Attack_Animals_Vampire : MonoBehaviour
{
	public float  	health = 100 ;								// 체력 
	public float	health_Max = 100 ;									// 체력 MAX
	private float 	damage_max ;
	public float	walk_speed = 1f ;
	public float	run_speed = 3f ;
	public float	attack_Distance = 0.8f ;
	
	public GameObject 	BloodEffect ;
	public Transform	blood_position ;
	public int 			blood_size = 5 ;
	
	
	// 변수
	private Transform   _transform;

	public bool			isControll ;								// 몬스터를 컨트롤 할수 있느냐 판단 하는 변수
	public float 		check_time ;

	// 모션 변수
	public AnimationClip[]	idleAnimation ;
	public int				idleAnimation_type ;
	public AnimationClip	walkAnimation ;
	public AnimationClip	runAnimation ;
	public AnimationClip[]	attackAnimation ;
	public float[]			attackAnimation_speed ;
	public AnimationClip 	deathAnimation ;
	public AnimationClip	running_AttackAnimation ;
	public float			runAnimationSpeed = 1f ;
	
	public AnimationClip	stomp_Attack_ReadyAnimation ;
	public AnimationClip	stomp_AttackAnimation ;
	private bool			stomp_Attack_ReadyAnimation_flag ;		// 애니메이션 관리 변수
	private bool			stomp_AttackAnimation_flag ;			// True 일때 실행
	
	
	private float		idle_time = 3 ;
	private float		walk_time = 5 ;
	private float		attack_time = 1 ;
	private Vector3		freePosition ;
	private Transform	target ;
	private bool 		attack_flag ;							// 어택 시에 한번만 실행 하기 위한 변수
	public int 			attack_type ;
	private bool 		attack_Check_flag ;						// 어택 체크시 한번 실행 하기 위한 변수
	
	// 사운드
	private Effect_Sound effect_Sound ;
	
	// 흔들림 카메라
	private GameObject cameraShake ;
	
	/// <summary>
	/// AI 상태
	/// </summary>
	public Monster_States_Vampire monster_States ;
	public int  monster_pattern ;
	
	public SphereCollider body_collider ;
	
	// 돌진 어택 변수
	public int				running_attack_count ;
	public int				running_attack_count_temp ;
	public bool 			running_attack_ready_flag ;
	public float			running_attack_time = 180f ;
	public float			running_attack_check_time ;
	
	// 어택 타입
	int 		attack_min ;
	int 		attack_max ;
	int 		attack_cur ;
	
	// 투명화
	public bool				transparent_flag ;
	public int				transparent_state ;
	private float			transparent_time = 10f ;
	public float			transparent_check_time ;
	private float			transparent_delay_time = 70f ;
	
	public Change_Shader 	change_shader ;
	
	public virtual void Start()
	{
		_transform = transform;
		
		cameraShake = GameObject.FindWithTag("CameraShake");
		
		// Sound
		effect_Sound = gameObject.GetComponent(typeof(Effect_Sound)) as Effect_Sound;
		
		change_shader = gameObject.GetComponentInChildren(typeof(Change_Shader)) as Change_Shader;
		
		// Caps a single hit at health_Max / (360 * health_Max / 10000), which cancels to 10000 /
		// 360, about 27.7, whatever health_Max is. For example, health_Max 100 gives 100 / 3.6 =
		// 27.7, so at least four capped hits are needed to kill from full health. A health_Max of
		// zero makes the divisor zero.
		damage_max = health_Max / (360 * health_Max / 10000) ;
		
		// 혹시 몰라서 추가 했어요.
		GetComponent<Rigidbody>().freezeRotation = true ;
	}
	

	public virtual void Update()
	{
		if(isControll == false)
			return ;
		
		// 투명화
		if(transparent_flag == true){
		
			// The timer counts time within the current invisibility phase. It is reset on each
			// phase change, so each phase starts from zero.
			transparent_check_time += Time.deltaTime ;
		
			// 투명화 상태
			if(transparent_state == 0)
			{
				change_shader.Set_Shader(1) ;
				transparent_state = 1 ;
			}
			else if(transparent_state == 1)
			{
				// 투명화 시간 지나면 재 등장
				if(transparent_check_time >= transparent_time)
				{
					transparent_check_time = 0 ;
					transparent_state = 2 ;
					change_shader.Set_Shader(0) ;
				}
			}
			else if(transparent_state == 2)
			{
				if(transparent_check_time >= transparent_delay_time)
				{
					transparent_check_time = 0 ;
					transparent_state = 0 ;
				}
			}
			
		}
		
		
		// Runs after the invisibility step and only while isControll is true, so a boss that is
		// not under control freezes entirely.
		Check_State() ;
	}

	public virtual void Check_State()
	{
		check_time += Time.deltaTime ;
		running_attack_check_time += Time.deltaTime ;			// 돌진 시작 후 일정 시간 지나면 다시 쉬기 위한 변수
		

		// 공통
		if(monster_States == Monster_States_Vampire.Idle)
			Idle() ;
		else if(monster_States == Monster_States_Vampire.Walking)
			Warking() ;
		else if(monster_States == Monster_States_Vampire.Chasing)
			Chase_Target() ;
		else if(monster_States == Monster_States_Vampire.Attack)
			StartCoroutine(Attack()) ;
		else if(monster_States == Monster_States_Vampire.Running_Attack_Ready)
			Running_Attack_Ready() ;
		else if(monster_States == Monster_States_Vampire.Running_Attack)
			Running_Attack() ;
		else if(monster_States == Monster_States_Vampire.Stomp_Attack_Ready)
			Stomp_Attack_Ready() ;
		else if(monster_States == Monster_States_Vampire.Stomp_Attack)
			StartCoroutine(Stomp_Attack()) ;
			
		
		// 걸어 다닐때만 플레이어 찾기
		if(monster_States == Monster_States_Vampire.Walking)
		{
			Check_Players() ;
		}
		
		// 일정 시간 지나면 돌진 대기 상황으로
		else if(monster_States == Monster_States_Vampire.Chasing)
		{
			// running_attack_check_time keeps counting in every state but is only checked while
			// chasing. Once 180 seconds have built up, the next chase frame switches straight to
			// the charge.
			if(running_attack_check_time >= running_attack_time)
			{
				running_attack_check_time = 0 ;
				Attack_End(Monster_States_Vampire.Running_Attack_Ready) ;
			}
		}
	}
	
	public virtual void Idle()
	{	
		if(check_time >= idle_time)
		{
			monster_States					= Monster_States_Vampire.Walking ;
			// The wander point lies up to 10 units away on x and z. The integer Random.Range
			// excludes 10, so the offset runs from -10 to 9.
			freePosition 					= new Vector3(_transform.position.x + Random.Range(-10, 10), _transform.position.y, _transform.position.z + Random.Range(-10, 10)) ;
			check_time						= 0 ;
			target							= null ;
			attack_flag						= false ;
			attack_type						= 0 ;
			attack_Check_flag 				= false ;
			GetComponent<Rigidbody>().isKinematic 	= false ;
			idleAnimation_type 				= 0 ;
		}
		else
		{
			Set_Animation(idleAnimation[idleAnimation_type],1) ;
			// Kinematic while idling so that players cannot push the boss. Every exit path sets it
			// back to false.
			GetComponent<Rigidbody>().isKinematic 	= true ;
		}
	}
	
	/// <summary>
	/// Warking 상태일때 실행 함수
	/// </summary>
	public virtual void Warking()
	{
		if(check_time >= walk_time)
		{
			monster_States = Monster_States_Vampire.Idle ;
			check_time	= 0 ;
		}
		else
		{
			Set_Animation(walkAnimation,1) ;
			
			RotateTowardsPosition(freePosition, 180) ;
			
			int gravity_y = -5 ;
			// The vertical velocity is forced to -5 each frame to keep the body grounded, while
			// MovePosition does the horizontal movement.
			GetComponent<Rigidbody>().velocity = new Vector3(0, gravity_y, 0) ;
			
			GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Running_Attack_Ready
	/// </summary>
	public virtual void Running_Attack_Ready()
	{
		if(running_attack_ready_flag == false)
		{
			running_attack_ready_flag = true ;
			
			// 돌진 번수 설정
			running_attack_count = Player_Info.users_info.Count ;
			running_attack_count_temp = 0 ;
			
			// 몬스터 캡슐은 무조건 한 레이어로 통일
			Physics.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Player"), true);
			Physics.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Player_1"), true);
			Physics.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Player_2"), true);
			Physics.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Player_3"), true);
		}
		
		
		
		// 플레이어 인식 (용도: 타겟 찾기, 랜덤으로 포효 포기)
		Check_Players() ;
		
		// 타겟이 없으면 상태 변경
		if(target == null)
			Attack_End(Monster_States_Vampire.Idle) ;
		
		else
		{	
			running_attack_count_temp ++ ;
			
			// Each pass first calls Check_Players, which may pick a new target. If no target is
			// found, the run ends early.
			if(running_attack_count_temp > running_attack_count)
				Attack_End(Monster_States_Vampire.Idle) ;
			else
				monster_States = Monster_States_Vampire.Running_Attack ;
		}
	}
	
	/// <summary>
	/// 돌진과 함께 알려주는 사운드가 강함.
	/// </summary>
	public virtual void Stomp_Attack_Ready()
	{
		// check_time was reset by Attack_End on entry. Once the ready clip has run its full
		// length, the boss moves on to the stomp itself.
		if(check_time >= GetComponent<Animation>()[stomp_Attack_ReadyAnimation.name].length)
		{
			Attack_End(Monster_States_Vampire.Stomp_Attack) ;
		}
		else if(stomp_Attack_ReadyAnimation_flag == false)
		{
			stomp_Attack_ReadyAnimation_flag = true ;

			Set_Animation(stomp_Attack_ReadyAnimation, 1) ;
			
			effect_Sound.Effect_Sound_Play(7, false) ;
		}
		else if(GetComponent<Animation>().IsPlaying(stomp_Attack_ReadyAnimation.name) == false)
		{	
			Attack_End(Monster_States_Vampire.Idle) ;
		}
	}
	
	public virtual IEnumerator Stomp_Attack()
	{	
		if(check_time >= GetComponent<Animation>()[stomp_AttackAnimation.name].length)
		{
			Attack_End(Monster_States_Vampire.Idle) ;
			yield break ;
		}
		
		else if(attack_flag == false)
		{
			attack_flag = true ;
			
			Set_Animation(stomp_AttackAnimation, 1) ;
			
			effect_Sound.Effect_Sound_Play(Random.Range(0, 5), false) ;
			
			// The camera shake lands one second after the stomp starts. During that wait, further
			// coroutines are already running the else branch.
			yield return new WaitForSeconds(1) ;
			cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver) ;

		}
		
		else
		{
			if(GetComponent<Animation>().IsPlaying(stomp_AttackAnimation.name) == false)
			{	
				Attack_End(Monster_States_Vampire.Idle) ;
				yield break ;
			}
			
			// 어택 체크
			else if(attack_Check_flag == false)
			{
				// Damage is applied once, when the clip reaches its halfway point.
				if(GetComponent<Animation>()[stomp_AttackAnimation.name].time >= GetComponent<Animation>()[stomp_AttackAnimation.name].length / 2)
				{
					attack_Check_flag = true ;

					// 딜 체크
					Check_Multiple_Attack(45) ;
				}
			}
		}
	}
	
	public virtual void Running_Attack()
	{
		if(target == null)
			Attack_End(Monster_States_Vampire.Idle) ;
			
		else
		{
			Set_Animation(running_AttackAnimation,2) ;
			
			
			// 회전 범위는 90도
			float angle = 0 ;
			Vector3 direction = new Vector3() ;
			
			
			// 현재 각도
			angle = Mathf.Abs(RotateTowardsPosition(target.position, 360)) ;

			// -90도 ~ 0도
			float Num = Mathf.Clamp01((90 - angle) / 90) ;

			// 만약에 보고 있는게 90보다 크면 순간적으로 덜컹! 거리니까 그걸 없애려면
			direction = _transform.TransformDirection(Vector3.forward * Num) ;
			
			// 중력
			int gravity_y = -5 ;
			GetComponent<Rigidbody>().velocity = new Vector3(0, gravity_y, 0) ;
		
			// The charge moves at twice run_speed.
			GetComponent<Rigidbody>().MovePosition(_transform.position + direction * run_speed * 2 * Time.deltaTime);
			
			
			// 딜 체크
			Vector3 distance = (_transform.position - target.position) ;
			
			// 딜하는 순간 한번만 실행
			if(!(attack_Distance < distance.magnitude))
			{
				Check_Multiple_Attack(45) ;
				
				// 딜이 끝나면 다시 돌진
				Attack_End(Monster_States_Vampire.Running_Attack_Ready) ;
			} 
			
			else if(check_time >= 0.5f)
			{
				check_time = 0 ;
				// 공격 체크에 들어오는 순간 딜을 준다
				Check_Multiple_Attack(45) ;
				
				// 사운드
				effect_Sound.Effect_Sound_Play_isPlaying(Random.Range(0, 5), false) ;
			}
		}
		
		
	}
	
	public virtual IEnumerator Attack()
	{
		// 적이 없으면 종료
		if(target == null)
		{
			Attack_End(Monster_States_Vampire.Idle) ;
			yield break ;
		}
		
		// 어택 모션중에 하나 즉 2개가 한사이클
		else if(check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length)
		{	
			attack_cur ++ ;
			// 공격이 다 끝나면 즉, attack 에 지정한 범위만큼의 모션이 끝나면
			if(attack_min + attack_cur > attack_max)
			{
				Debug.Log("Attack ================================== " + attack_max) ;
				
				if(attack_cur <= 1)
					Attack_End(Monster_States_Vampire.Stomp_Attack_Ready) ;
				else
					Attack_End(Monster_States_Vampire.Idle) ;
				yield break ;
			}
				
		
			check_time = 0 ;
			attack_type = attack_min + attack_cur ;
			attack_flag = false ;
			attack_Check_flag = false ;
		} 
		
		// 한번만 어택
		if(attack_flag == false)
		{
			attack_flag = true ;
			
			// 애니메이션 마지막 프레임 유지
			GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever ;
			
			Set_Animation(attackAnimation[attack_type], attackAnimation_speed[attack_type]) ;
			
			
			// 플레이어 쳐다 보기
			RotateTowardsPosition(target.position, 360) ;
			_transform.Rotate(0, Angle(), 0) ;

			
			// 사운드
			// 울부짖기 타입일때만 사운드.
			if(attack_type == 2)
			{
				// Only attack type 2 is the roar. It adds a delayed shake and its own sound.
				yield return new WaitForSeconds(0.6f) ;
				cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver) ;
				effect_Sound.Effect_Sound_Play(5, false) ;
			}
			else
				effect_Sound.Effect_Sound_Play(Random.Range(0, 5), false) ;
		}
		
		else
		{
			if(GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name) == false)
			{	
				Attack_End(Monster_States_Vampire.Idle) ;
				yield break ;
			}
			
			// 어택 체크
			else if(attack_Check_flag == false)
			{
				// 절반 즉 한방 지난 후에 딜
				if(GetComponent<Animation>()[attackAnimation[attack_type].name].time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length / 2)
				{
					Debug.Log("Attack_Normal==============================") ;
					attack_Check_flag = true ;

					// 딜 체크
					Check_Multiple_Attack(45) ;
				}
			}
		}
	}
	

	public virtual void Damage(int _damage)
	{
		// Dead bosses and bosses in invisible state 1 take no damage.
		if(monster_States == Monster_States_Vampire.Death || transparent_state == 1)
			return ;
		
		
		// 데미지 최대
		if(_damage > damage_max)
			_damage = (int)damage_max ;
			
		health -= _damage ;


		// Reaching half of health_Max or less starts the invisibility cycle. The flag is only
		// cleared in Death, so the cycle keeps repeating after that.
		if(!(health_Max / 2 < health))
			transparent_flag = true ;
		
        // 혈흔
        Blood() ;

		// 사망
		if(health<=0)
		{
            // The message is sent before the state changes, so any receivers still see the
            // previous state.
            gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver) ;
			monster_States = Monster_States_Vampire.Death ;
			
			check_time = 0 ;
			health = 0 ;
			
			// 죽음 처리
			Death() ;
		}
	}
	
		
	public virtual void Death ()
	{
    	Debug.Log("Death======================") ;
		
		transparent_flag = false ;
		change_shader.Set_Shader(0) ;
	
		// A charge's collision ignores are undone on the old layer before the layer changes.
		Physics.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Player"), false);
		Physics.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Player_1"), false);
		Physics.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Player_2"), false);
		Physics.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Player_3"), false);
		gameObject.layer			= LayerMask.NameToLayer("Ragdoll_No_Eat") ;
		gameObject.tag				= "Ragdoll" ;
		
		effect_Sound.Effect_Sound_Play(6, false) ;
		
		GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once ;
		
		Set_Animation(deathAnimation,0.5f) ;
	}
    
	/// <summary>
	/// 혈흔
	/// </summary>
    public virtual void Blood()
	{
		if(BloodEffect)
		{
			if(blood_position == null)
				blood_position = gameObject.transform ;
		
			GameObject blood = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
			blood.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver) ;
		}
	}
	
	/// <summary>
	/// 타겟 추격 함수. 
	/// </summary>
	public virtual void Chase_Target()
    {	if(target == null)
			Attack_End(Monster_States_Vampire.Idle) ;
			
		else
		{
			// 뛰는 모션
			Set_Animation(runAnimation, runAnimationSpeed) ;
			
			// 회전 범위는 90도
			float angle = 0 ;
			Vector3 direction = new Vector3() ;
			
			
			// 현재 각도
			angle = Mathf.Abs(RotateTowardsPosition(target.position, 360)) ;

			// -90도 ~ 0도
			float Num = Mathf.Clamp01((90 - angle) / 90) ;

			// 만약에 보고 있는게 90보다 크면 순간적으로 덜컹! 거리니까 그걸 없애려면
			direction = _transform.TransformDirection(Vector3.forward * Num) ;
			
			// 중력
			int gravity_y = -5 ;
			GetComponent<Rigidbody>().velocity = new Vector3(0, gravity_y, 0) ;
		
			GetComponent<Rigidbody>().MovePosition(_transform.position + direction * run_speed * Time.deltaTime);
			
			
			// 딜 체크
			Vector3 distance = (_transform.position - target.position) ;



			// 공격 사정 거리
			if(!(attack_Distance * 2 < distance.magnitude))
			{	
				monster_States = Monster_States_Vampire.Attack ;
				
				// attack_max is never below attack_min, and both stay within the attackAnimation
				// bounds.
				attack_min = Random.Range(0, attackAnimation.Length) ;
				attack_max = Random.Range(attack_min, attackAnimation.Length) ;
				attack_cur = 0 ;
				attack_type = attack_min ;
				check_time = 0 ;
				
				// 딜 준비 자세 잡기
				_transform.Rotate(0, Angle(), 0) ;
			} 
		}
    }
	
	/// <summary>
	/// 플레이어 셋팅
	/// </summary>
	public virtual void Check_Players()
	{
		int count = 0 ;
		
		foreach(GameObject player_obj in Player_Info.users_info)
		{
			if(player_obj==null)
				continue ;

			// Skips an entry that shares this object's name.
			if(player_obj.gameObject.name == gameObject.name) 	// 플레이어 1명
				continue ;
			
			// After the first player, there is a 0.7 chance the closer of the current and next
			// player is kept, otherwise the next player is taken. After each pick, the loop stops
			// with chance 5/11.
			if(count > 0 && Random.Range(0, 11) < 8)
				target = Swap_Target(target.gameObject, player_obj.gameObject) ;
			else
				target = player_obj.gameObject.transform ;
			
			count ++ ;
			
			// 랜덤 타겟
			if(Random.Range(0, 11) > 5)
			{
				break ;
			}
		}
		
		
		// 돌진 준비 중에는 패스
		if(monster_States == Monster_States_Vampire.Running_Attack_Ready)
			return ;
			
		
		if(count > 0 && target != null)
		{
			monster_States = Monster_States_Vampire.Chasing ;
			check_time = 0 ;
		}
		
	}
	
	/// <summary>
	/// Attack_End
	/// </summary>
	public virtual void Attack_End(Monster_States_Vampire _status)
	{
		monster_States			= _status ;
		check_time				= 0 ;
		// Clearing the target forces every next state to choose again.
		target 					= null ;
		attack_flag				= false ;
		attack_type				= 0 ;
		attack_Check_flag 		= false ;
		GetComponent<Rigidbody>().isKinematic 	= false ;
		
		effect_Sound.Effect_Sound_Stop() ;
		
		attack_min = 0;
		attack_max = 0;
		attack_cur = 0 ;
		
		stomp_Attack_ReadyAnimation_flag    = false ;
		stomp_AttackAnimation_flag 			= false ;
		
		
		// Resetting the ready flag here means the next charge starts with a fresh pass count.
		if(monster_States == Monster_States_Vampire.Idle)
			running_attack_ready_flag = false ;
		
		
		
		
		// 몬스터가 업어찔러 하면 무조건 레이 쏴서 방해 가능하게 해줘야할듯 하다. 심지어 계속 돌진 하면 쏜 뒤로 돌아서 튕길수가 있음
		if(monster_States == Monster_States_Vampire.Idle)
		{				
			// 몬스터 캡슐은 무조건 한 레이어로 통일
			Physics.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Player"), false);
			Physics.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Player_1"), false);
			Physics.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Player_2"), false);
			Physics.IgnoreLayerCollision (gameObject.layer, LayerMask.NameToLayer ("Player_3"), false);
			
			effect_Sound.Effect_Sound_Play(8, false) ;
		}
	}
	
	/// <summary>
	/// _attack_range 는 사정 거리
	/// </summary>
	/// <param name="_attack_range">_attack_range</param>
	public virtual void Check_Multiple_Attack(int _attack_range)
	{
		foreach(GameObject player_obj in Player_Info.users_info)
		{
			if(player_obj == null)
				continue ;

			if(player_obj.gameObject.name == gameObject.name) 	// 플레이어 1명
				continue ;
			
			Vector3 distance = (_transform.position - player_obj.gameObject.transform.position) ;

			// 딜하는 순간 한번만 실행
			if(attack_Distance + 5 < distance.magnitude)
			{
				;
			}
			
			// 플레이어 시야 체크
			else if(Mathf.Abs(Angle(player_obj.transform)) <= _attack_range)
			{
				gameObject.SendMessage("Send_Damage", player_obj.gameObject) ;
			}
		}
	}
	
	/// <summary>
	/// Swap_Target
	/// 랜덤 타겟인 경우에만 사용
	/// </summary>
	/// <param name="taget_0">First target.</param>
	/// <param name="taget_1">Taget 1.</param>
	public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1)
	{		 
		Vector3 distance_0 	= (_transform.position - taget_0.gameObject.transform.position) ;
		Vector3 distance_1 	= (_transform.position - taget_1.gameObject.transform.position) ;
		
		// distance_0 이 가까우면 taget_0 을 넘겨준다.
		return (distance_0.magnitude <= distance_1.magnitude)? taget_0.transform : taget_1.transform ;
	}
	
	/// <summary>
	/// 위는 바라보는 함수
	/// </summary>
	/// <returns>The towards position.</returns>
	/// <param name="targetPos">Target position.</param>
	/// <param name="rotateSpeed">Rotate speed.</param>
	public virtual float RotateTowardsPosition (Vector3 targetPos, float rotateSpeed)
	{
     	 Vector3 relative = this.transform.InverseTransformPoint(targetPos);
    	 // A signed yaw to the target, with positive values to the right. The turn is limited to
    	 // rotateSpeed degrees per second, but the unlimited angle is returned.
    	 float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
    	 float maxAngle = rotateSpeed * Time.deltaTime;
    	 float clampedAngle = Mathf.Clamp(angle, -maxAngle, maxAngle);
    	 this.transform.Rotate(0, clampedAngle, 0);
		 
        return angle;
	}
	
	/// <summary>
	/// 몬스터가 바라보는 방향에서 타겟의 각도
	/// </summary>
	/// <returns>The angle.</returns>
	public virtual float Angle()
	{  
		if(target == null)
			return 0 ;
		
 		Vector3 relative = this.transform.InverseTransformPoint(target.position);
    	float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
    	return angle ;
	}
	
	/// <summary>
	/// 몬스터가 바라보는 방향에서 타겟의 각도
	/// </summary>
	/// <returns>The angle.</returns>
	public virtual float Angle(Transform _target)
	{  
		if(_target == null)
			return 0 ;
		
 		Vector3 relative = this.transform.InverseTransformPoint(_target.position);
    	float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
    	return angle ;
	}
	
	/// <summary>
	/// 애니메이션
	/// </summary>
	/// <param name="animation_clip">Animation_clip.</param>
	/// <param name="animation_speed">Animation_speed.</param>
	public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
	{
		GetComponent<Animation>()[animation_clip.name].speed 	= animation_speed ;
		GetComponent<Animation>().clip = animation_clip ;
		// CrossFade restarts nothing when the clip is already playing, so calling this every frame
		// is harmless.
		GetComponent<Animation>().CrossFade(animation_clip.name) ;
	}
	
	public virtual void Set_Animation(string animation_clip, float animation_speed)
	{
		GetComponent<Animation>()[animation_clip].speed 	= animation_speed ;
		GetComponent<Animation>().CrossFade(animation_clip) ;
	}
}
