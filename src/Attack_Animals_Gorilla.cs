using UnityEngine;
using System.Collections;

public enum Monster_States_Gorilla
{
	Idle,
	Walking,
	Chasing,
	Attack,
	Death,
	Ready,
	Eat_Chasing,
	Eating
}

[System.Serializable]
public class Attack_Animals_Gorilla : MonoBehaviour
{
	
	public float health=100;			// 체력
	public float health_Max=100;		// 전체 체력
	private float damage_max;			// 강제 죽음 방지를위한 최대 데미지 제한값
	public float walk_speed=1;		// 걷는 속도
	public float run_speed=3;		// 뛰는 속도
	public float attack_Distance=0.8f;// 공격 사정거리
	
	public GameObject BloodEffect;	// 피 튀김 효과
	public GameObject BloodEffect2;	// 피 뿜는 효과
	public Transform blood_position;// 피 튀김 효과의 생성 위치
	
	private Transform _transform;	// transfrom 컴포넌트 최적화를 위한 캐쉬
	
	public bool isControll;			// 객체 활성화 여부
	
	public float check_time;			// 일정 딜레이(지연) 및 타이밍 체크용
	
		
	//렉돌 몬스터가 이동 또는 멈춰있는 상태에서임을 
	//알려주는 'Standing'애니메이션 정보가 들어 있는 'AnimationClip' 변수
	public AnimationClip readyAnimation;	
	
	//렉돌 몬스터가 idle 상태에서임을 	알려주는 'Idle'애니메이션 정보가 들어 있는 'AnimationClip' 변수   : 2개로해서 랜덤으로 실행
	public AnimationClip[] idleAnimation;
	public int idleAnimation_type;		// idleAnimation의 배열을 지정해주는 변수
	
	//렉돌 몬스터가 걷고 있는 중임을 	알려주는 'Walk'애니메이션 정보가 들어 있는 'AnimationClip' 변수
	public AnimationClip walkAnimation;
	
	//렉돌 몬스터가 달리고 있는 중임을 알려주는 'Run'애니메이션 정보가 들어 있는 'AnimationClip' 변수
	public AnimationClip runAnimation;
	
	//렉돌 몬스터가 공격하고 있는 중임을	알려주는 'Attack'애니메이션 정보가 들어 있는 'AnimationClip' 변수   :  2개로해서 랜덤으로 실행
	public AnimationClip[] attackAnimation;
	
	//렉돌 몬스터가 죽은 상태에서임을 알려주는 'Death'애니메이션 정보가 들어 있는 'AnimationClip' 변수
	public AnimationClip deathAnimation;
	
	//렉돌 몬스터가 물에 들어갈때 'jump_to_water'애니메이션 정보가 들어 있는 'AnimationClip' 변수
	public AnimationClip jump_to_water_Animation;
	bool jump_to_water_Animation_flag;// jump_to_water_Animation의 사운드 조절 변수
	
	//렉돌 몬스터가 물에 나올때 'water_Get_Out'애니메이션 정보가 들어 있는 'AnimationClip' 변수
	public AnimationClip water_Get_Out_Animation;
	bool water_Get_Out_Animation_flag;// water_Get_Out_Animation의 사운드 조절 변수
	
	//렉돌 몬스터가 물에서 떠있을때 'Float'애니메이션 정보가 들어 있는 'AnimationClip' 변수
	public AnimationClip flying_Animation;
	
	//렉돌 몬스터가 잡아 먹을때 'eating'애니메이션 정보가 들어 있는 'AnimationClip' 변수
	public AnimationClip eatingAnimation;
	
	//렉돌 몬스터가 달리기(Run)를 했을때 걷기(Walk) 애니메이션 속도의 배율을 나타내는 'runAnimationSpeed' 애니메이션 정보가 들어 있는 'float' 변수
	public float runAnimationSpeed=1;
	
	private float idle_time=3;			// Idle 상태 유지시간
	private float walk_time=5;		// Walk 상태 유지시간
	
	private float attack_time=1;// 공격 대기시간  Unity Editor 참조
	private Vector3 freePosition;	// 렉돌 몬스터가 활동하는 범위
	
	private Transform target;		// Player의 위치
	
	private bool attack_flag;		// 공격 모션을 실행
	public int attack_type;			// 몬스터의 Attack 애니메니션을 배열에서 선택 
	
	private bool attack_Check_flag;	// 공격 판정 계산 On/Off
	
	private Effect_Sound effect_Sound;	// 몬스터 사운드 재생 컴포넌트의 참조 변수
	
	private GameObject cameraShake;	// 몬스터 죽었을때 작동 되는 카메라 흔들림 효과에 참조 변수
	
	public Monster_States_Gorilla  monster_States;	// 몬스터 상태 값을 참조하는 변수
	
	private Monster_States_Gorilla  monster_States_next;	// 몬스터 상태 값을 참조하는 변수
	
	
	public CapsuleCollider body_collider;	// 몸통 컬라이더의 cash	
	
	public float eat_time=120;		// 몬스터의 식욕을 체크 하는 시간
	public float eat_time_check;	// 배고픔 체크 시간 체크용
	public float eat_time_delay=10;	// 렉돌 몬스터가 잡아 먹는동안의 시간
	public virtual void Start () 
	{
		_transform = transform;
		
		cameraShake = GameObject.FindWithTag("CameraShake");
	
		// 각 몬스터 효과음 재생을 컨트롤 하는 캐쉴값
		effect_Sound = this.gameObject.GetComponent(typeof(Effect_Sound)) as Effect_Sound;
		
		if(BloodEffect2) BloodEffect2.SetActive(false);
	
		// For the default health_Max of 100 this is 100/(360*100/10000) = 100/3.6, about 27.8; the
		// product reduces to 10000/360 for any nonzero health_Max, so one hit never takes more
		// than about 27 points. A health_Max of zero makes this 0/0.
		damage_max  = health_Max/(360*health_Max/10000); 	
		print("damage_max: " + damage_max);
		
		// 같은 몬스터 끼리의 충돌을  false 상태로 만듬
		Physics.IgnoreLayerCollision(
			this.gameObject.layer,
			LayerMask.NameToLayer("Ragdoll"), true);	
			
		Physics.IgnoreLayerCollision(
			this.gameObject.layer,
			LayerMask.NameToLayer("Ragdoll_No_Eat"), true);	
		
		// 이동 속도 랜덤화
		walk_speed += Random.Range(0.0f,0.5f);
		// Each ape gets its own speeds once at start: walk up to 0.5 and run up to 1 above the set
		// values.
		run_speed += Random.Range(0.0f,1.0f);
		 
		// Rotation is driven only by Rotate calls, so physics must not spin the body.
		GetComponent<Rigidbody>().freezeRotation = true;
		
	}
	

	public virtual void Update()
	{
		if(!isControll) return;
		
		Check_State();
	}
	

	/************************ Monster 상태 체크 및 실행 함수들 ****************************/
	
	// 몬스터 상태 체크
	public virtual void Check_State()
	{
		
		check_time +=Time.deltaTime;
		eat_time_check +=Time.deltaTime;
		
		if  	 (monster_States == Monster_States_Gorilla.Ready)			Ready();               //대기
		else if(monster_States == Monster_States_Gorilla.Idle)			Idle();                //아이들 
		else if(monster_States == Monster_States_Gorilla.Walking)	Warking();              //이동
		else if(monster_States == Monster_States_Gorilla.Chasing)		Chase_Target();         //추적
		else if(monster_States == Monster_States_Gorilla.Attack)		Attack();              //공격
		else if(monster_States == Monster_States_Gorilla.Eat_Chasing)Eat_Chasing();          //렉돌 Player 추적
		else if(monster_States == Monster_States_Gorilla.Eating)		Eating();              //잡아먹는 상태
	
	
	
		if(monster_States ==Monster_States_Gorilla.Walking)			Check_Players();
		else if(monster_States == Monster_States_Gorilla.Idle)		
		{
			// Hunger is only tested while idle; the counter is reset before the search, so a
			// failed search waits another full eat_time.
			if(eat_time_check >= eat_time)
			{
				eat_time_check = 0;
				target =Check_Ragdoll();
				if(target != null) monster_States = Monster_States_Gorilla.Eat_Chasing;
			}
		}
	}
	
	
		
	// 렉돌 2키를 추적
	public virtual void Eat_Chasing()
	{
		if (target == null)
		{	
			StartCoroutine(Attack_End(Monster_States_Gorilla.Idle));
			return;	
		}
	
		Set_Animation(walkAnimation, 1);
		
		float Angle;
		
		Vector3 _direction= transform.TransformDirection(Vector3.forward * 1);
		
		Angle =Mathf.Abs(RotateTowardsPosition(target.position, 360));		
	
		// Forward speed scales with how far the target is off the facing: 0 degrees gives full
		// speed, 45 gives half, 90 or more gives zero, so the ape turns in place before moving
		// away from its heading.
		float move_speed_sc = Mathf.Clamp01( (90-Angle )/90);
		_direction= transform.TransformDirection(Vector3.forward*(1*move_speed_sc));

		int rodot_y=-5;//rodot_Y의 Y의 값으로 중력중에 'Ragdoll'에 영향을 미치는 바람,와류 중력Y의 속도( 지속적으로 -5 setting )

		Vector3 velocity =transform.TransformDirection(Vector3.forward )+ new Vector3(0,rodot_y,0);
		// Horizontal velocity is zeroed each frame and only a steady downward speed of 5 is kept;
		// horizontal motion comes solely from MovePosition.
		GetComponent<Rigidbody>().velocity = new Vector3(0,rodot_y,0);//가속도영향

		GetComponent<Rigidbody>().MovePosition(_transform.position+ _direction*walk_speed*Time.deltaTime);
		
		// 타깃이 몬스터에 객체에 일정 범위안에 들어 왔는지 체크  
		Vector3  distance = _transform.position -target.position ;

			// Eat_Chasing grabs within 8 units, far wider than attack_Distance used for players.
			if(distance.magnitude  <=8 )
			{
				CatchPoint  catch_Point  = target.gameObject.GetComponentInChildren(typeof(CatchPoint)) as CatchPoint;
				
				print( "catch_point: " + catch_Point + "    _target: " + target);				
				
				if( catch_Point )
				{
					Component[]  componets = target.gameObject.GetComponentsInChildren(typeof(Rigidbody));
		
					// 모든 컴포넌트 감소를 'Ragdoll_No_Eat'으로 변경
					foreach(Rigidbody _componet in componets)  _componet.gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		
					HingeJoint hingeJoint =  this.gameObject.GetComponentInChildren(typeof(HingeJoint)) as HingeJoint;
					Rigidbody rigidbody_ =  catch_Point.gameObject.GetComponent(typeof(Rigidbody)) as Rigidbody;
					// The ape's own hinge joint is attached to the catch point's rigidbody, which
					// holds the body while eating.
					if(hingeJoint) hingeJoint.connectedBody = rigidbody_; 
					
					target.SendMessage("Set_Hunter",this.gameObject,SendMessageOptions.DontRequireReceiver);				
				
					monster_States = Monster_States_Gorilla.Eating;
							
					//몬스터의 포효 사운드 실행 함수
					effect_Sound.Effect_Sound_Play(4 ,true);				
				}
			}
	}
	
	
	// 렉돌 몬스터가  잡아 먹을때
	public virtual void Eating()
	{	
		if (target == null)
		{	
			StartCoroutine(Attack_End(Monster_States_Gorilla.Walking));
			return;	
		}
		
		Set_Animation(eatingAnimation, 1);
		if(BloodEffect2) BloodEffect2.SetActive(true);
		
		if(eat_time_check >= eat_time_delay)
		{
			eat_time_check = 0 ;
			
			if(BloodEffect2) BloodEffect2.SetActive(false);
			if(target!=null)  target.SendMessage("Set_Destroy",SendMessageOptions.DontRequireReceiver);	
		
			StartCoroutine(Attack_End(Monster_States_Gorilla.Idle));	
		}
	}
	
	
	
	// 렉돌 Player를 찾음
	public virtual Transform  Check_Ragdoll()
	{
		 	Ragdoll_Player player =  (Ragdoll_Player)GameObject.FindObjectOfType(typeof(Ragdoll_Player));
			
			if(player)
					return player.gameObject.transform;
			else
				return null;
	}
	
	// 렉돌 몬스터가 대기 상태
	public virtual void Ready()
	{
		//현재 실행되는 애니메이션의 정보를 변수(readyAnimation)을 통해 실행 제어
		Set_Animation(readyAnimation, 1);

	}
	

	// 렉돌 몬스터가 Idle 상태
	public virtual IEnumerator  Set_Idle()
	{
		check_time = 0;
		
		idleAnimation_type = 0;
		
		monster_States = Monster_States_Gorilla.Idle;
		
		
		yield return new WaitForSeconds(1);
		
		effect_Sound.Effect_Sound_Play(1 ,false);		
	}

	public virtual void Idle()
	{
		if(check_time >= idle_time )
		{
			print("Idle===============");
			monster_States = Monster_States_Gorilla.Walking;
			// Wander target is up to 10 units off on x and z at the current height; Random.Range
			// with ints excludes 10, giving -10..9.
			freePosition = new Vector3(_transform.position.x + Random.Range(-10,10),_transform.position.y,_transform.position.z + Random.Range(-10,10));
			check_time = 0;
			
			target = null;
		
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;
			
			// The next idle clip is chosen now, on leaving Idle, and used the next time Idle runs.
			idleAnimation_type = Random.Range(0, idleAnimation.Length);
		}
		else
		{
			// Requires idleAnimation to hold at least one clip, otherwise indexing throws.
			Set_Animation(idleAnimation[idleAnimation_type],1);
		}
		
	}
	

	// 렉돌 몬스터가  이동
	public virtual void Warking()
	{
		if(check_time >= walk_time)
		{
			monster_States = Monster_States_Gorilla.Idle;
			check_time = 0;
		}
		else
		{	
			Set_Animation(walkAnimation,1);		
			
			RotateTowardsPosition(freePosition,180);
			
			int rodot_y=-5;//rodot_Y의 Y의 값으로 중력중에 'Ragdoll'에 영향을 미치는 바람,와류 중력Y의 속도( 지속적으로 -5 setting )

			Vector3 velocity =transform.TransformDirection(Vector3.forward )+ new Vector3(0,rodot_y,0);
			GetComponent<Rigidbody>().velocity = new Vector3(0,rodot_y,0);//가속도영향
		
			GetComponent<Rigidbody>().MovePosition(_transform.position+ _transform.TransformDirection(Vector3.forward )*walk_speed*Time.deltaTime);
		}	
	}

	// 렉돌 몬스터가  공격
	public virtual void Attack()
	{
		if (target == null)
		{	
			StartCoroutine(Attack_End(Monster_States_Gorilla.Idle));
			return;	
		}
		
		// The attack ends once check_time passes the clip length, even if the clip has not
		// reported stopping.
		if(check_time >= this.gameObject.GetComponent<Animation>()[attackAnimation[attack_type].name].length)		
		{
			StartCoroutine(Attack_End(Monster_States_Gorilla.Idle));	
		}	
		else if(attack_flag == false	)
		{		
			//애니메이션 종류별로 Wrap Mode를 변경
			this.gameObject.GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
			
			// attackAnimation의  attack_type  이름으로 실행
			Set_Animation(attackAnimation[attack_type], 1);
		

			attack_flag = true;
			
			//몬스터의 포효 사운드 실행 함수
	 		effect_Sound.Effect_Sound_Play(5 ,false);
			
			//몬스터가 의도치 않게 타깃을 돌아서 따라 가는 것에 대한 보정
			RotateTowardsPosition(target.position, 360);
			_transform.Rotate (0,Angle(),0);
		}
		else if(GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name )==false)
		{		
			StartCoroutine(Attack_End(Monster_States_Gorilla.Idle));
		}
			
		else if( attack_Check_flag == false && this.gameObject.GetComponent<Animation>()[attackAnimation[attack_type].name].time >= this.gameObject.GetComponent<Animation>()[attackAnimation[attack_type].name].length*1/2  )
		{
			print("Attack_Normal==============================");
			attack_Check_flag = true;
		
			//공격 범위 지정 및 데미지 입히기
			Check_Multiple_Attack(45);		
		}
	}
	
	
		

	// Monster의 데미지 파트
	public virtual void  Damage (int _damage)	
	{	
		// Once dead, further hits are ignored so Death() is not started twice.
		if(monster_States == Monster_States_Gorilla.Death) return;
		
		// The cap is applied after the cast to int, so a cap of about 27.8 truncates to 27.
		if(_damage > damage_max)_damage = (int)damage_max;
		
		health -=_damage;
		
		Blood();
		
		// Checked before the death test so that a hit landing while eating leaves the ape at 1
		// health instead of killing it.
		if(health <= 0 && monster_States ==Monster_States_Gorilla.Eating )  health = 1;
		
		if(health <= 0)
		{				
			this.gameObject.SendMessage("Last_Damage",SendMessageOptions.DontRequireReceiver);
			
			monster_States = Monster_States_Gorilla.Death;
			
			check_time = 0;
			
			health = 0;
	
			StartCoroutine(Death());
		}
	}
	
	
	// 몬스터 죽었을때의 행동 지정 함수
	public virtual IEnumerator Death()
	{	
		print("Death======================");
		
		effect_Sound.Effect_Sound_Stop();
		
		
		// Putting the corpse on Ragdoll_No_Eat and tagging it Ragdoll keeps it from being treated
		// as a fresh meal.
		this.gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		this.gameObject.tag = "Ragdoll";

		//애니메이션 종류별로 Wrap Mode를 변경
		this.gameObject.GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
		
		Set_Animation(deathAnimation, 1);
		
		//몬스터의 포효 사운드 실행 함수
		
		 effect_Sound.Effect_Sound_Play(3 ,false);
		
		
		// The shake and last sound are delayed 2.3 seconds, after the death animation has started.
		yield return new WaitForSeconds(2.3f);
		
		
		cameraShake.SendMessage("Start_Shake",SendMessageOptions.DontRequireReceiver);		

		effect_Sound.Effect_Sound_Play(0 ,false);
	}
	
	
	
	// 피 튀김 이펙트 생성 함수
	public virtual void Blood()
	{			
		if(BloodEffect){
			if(_transform == null)	 return;
			
			// Spawned one unit below blood_position; the value 3 is passed to Set_Blood on the new
			// object.
			GameObject _object  = Instantiate(BloodEffect, blood_position.position + Vector3.down ,Quaternion.identity) as GameObject;
			_object.SendMessage("Set_Blood",3,SendMessageOptions.DontRequireReceiver);
				
		}	
	}
	
	
	
	// 렉돌 몬스터가 추적
	public virtual void Chase_Target()
	{	
		if (target == null)
		{	
			StartCoroutine(Attack_End(Monster_States_Gorilla.Idle));
			return;	
		}
	
		Set_Animation(runAnimation, runAnimationSpeed);
		
		float Angle;
		
		Vector3 _direction= transform.TransformDirection(Vector3.forward * 1);
		
		Angle =Mathf.Abs(RotateTowardsPosition(target.position, 360));		
	
		float move_speed_sc = Mathf.Clamp01( (90-Angle )/90);
		_direction= transform.TransformDirection(Vector3.forward*(1*move_speed_sc));

		int rodot_y=-5;//rodot_Y의 Y의 값으로 중력중에 'Ragdoll'에 영향을 미치는 바람,와류 중력Y의 속도( 지속적으로 -5 setting )

		Vector3 velocity =transform.TransformDirection(Vector3.forward )+ new Vector3(0,rodot_y,0);
		GetComponent<Rigidbody>().velocity = new Vector3(0,rodot_y,0);//가속도영향

		GetComponent<Rigidbody>().MovePosition(_transform.position+ _direction*run_speed*Time.deltaTime);

		
		// 타깃이 몬스터에 객체에 일정 범위안에 들어 왔는지 체크  
		Vector3  distance = _transform.position -target.position ;

			if(distance.magnitude  <= attack_Distance  )
			{
				monster_States = Monster_States_Gorilla.Attack;

				check_time = 0;			
				
				transform.Rotate (0,this.Angle(),0);
				
				attack_type = 0;
			}
	}		
	
	
	
	
	// 플레이어를 찾아서 이동 시킴
	public virtual void  Check_Players ()
	{
		
		int faund_counter = 0;
		
		foreach(GameObject _object  in Player_Info.users_info)
		{
			if(_object==null)continue;
		
			// 같은 몬스터가 아닌경우를 체크
			if(_object.gameObject.name == this.gameObject.name ) continue;
			
			// Range(0,11) gives 0..10, so a later player replaces the current target with the
			// nearer of the two 8 times in 11; otherwise it simply overwrites it.
			if(faund_counter > 0 && Random.Range(0,11) <8) // 한번 찾았는데 또 찾은 경우에 몬스터가 찾은 Player를 바꾸고 90% 체킹 루틴 작동
			{	
				target = Swap_Target(target.gameObject, _object.gameObject);
			}
			else
				target = _object.gameObject.transform;
					
			faund_counter ++;
	
			// Values 6..10 stop the scan, so each player checked ends the search with chance 5 in
			// 11.
			if(Random.Range(0,11) >5 )
				break;
		}
		

		if(faund_counter > 0 && target != null)
		{		
			monster_States = Monster_States_Gorilla.Chasing;

			check_time = 0;
		}
	}
	
	// 몬스터의 애니메이션을 끝냄
	public virtual IEnumerator  Attack_End(Monster_States_Gorilla _status)
	{		
		// Clearing target and the attack flags here lets every state exit go through one place.
		monster_States = _status;
		
		check_time = 0;	
		
		target = null;
		
		attack_flag = false;
		attack_type = 0;
		attack_Check_flag = false;
	
		jump_to_water_Animation_flag = false; 
		water_Get_Out_Animation_flag = false;
		
		effect_Sound.Effect_Sound_Stop();
		
		// Idle type 0 delays the sound by a second, other idle types play sound 2 at once.
		if(monster_States == Monster_States_Gorilla.Idle)
		{
			if(idleAnimation_type == 0)
			{
				yield return new WaitForSeconds(1);
				
				// The one-second wait can be overtaken by another state change; the sound only
				// plays if still idle.
				if(monster_States != Monster_States_Gorilla.Idle)	yield break;
			
				effect_Sound.Effect_Sound_Play(1 ,false);
			}	
			else
			{
				effect_Sound.Effect_Sound_Play(2 ,false);
			}	
		}
	}
		
	
	// 몬스터의 여러명의 타깃을 동시에 공격
	public virtual void Check_Multiple_Attack(	int  _attack_range)
	{				
		foreach(GameObject _object  in  Player_Info.users_info )
		{
			if(_object==null)continue;
			
			if(_object.gameObject.name == this.gameObject.name ) continue;
			
			Vector3  distance = _transform.position -_object.gameObject.transform.position ;
			print("distance============== " + distance.magnitude );
			print(" Mathf.Abs( Angle() )============== " + Mathf.Abs(Angle()) );
			 // Hits players within attack_Distance plus 3 units and within the given half-angle in
			 // degrees of the facing, so 45 means a 90 degree cone.
			 if(distance.magnitude<= attack_Distance +3 && Mathf.Abs(Angle(_object.transform))<=_attack_range ) 
			{
			this.gameObject.SendMessage("Send_Damage",_object.gameObject);
			}
		}	
	}	
	
	
	
	
	// 2개의 렉돌 타깃 중 몬스터가와 더 가까운 타깃을 선택한다
	public virtual Transform  Swap_Target(GameObject taget_0 , GameObject taget_1)
	{
		Vector3 taget_0_Distance = (_transform.position - taget_0.gameObject.transform.position) ;
		Vector3 taget_1_Distance = (_transform.position - taget_1.gameObject.transform.position) ;
	
		GameObject _object;
		
		_object = (taget_0_Distance.magnitude <= taget_1_Distance.magnitude) ? taget_0 : taget_1;	
		
		return _object.transform;
	}	
	
	// Position의 방향 Transform 파악
	public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
	{
		Vector3 relative = transform.InverseTransformPoint(targetPos);
		// atan2(x, z) in local space gives 0 straight ahead, positive to the right.
		float angle = Mathf.Atan2 (relative.x, relative.z) * Mathf.Rad2Deg;
		// A rotateSpeed of 360 turns at most 360 degrees per second; the returned angle is the
		// unclamped remaining error.
		float maxRotation = rotateSpeed * Time.deltaTime;
		float clampedAngle = Mathf.Clamp(angle, -maxRotation, maxRotation);
		transform.Rotate (0, clampedAngle, 0);
		
		return angle;
	}

		
	// 몬스터의 방향과 타겟과의 방향의 값
	public virtual float Angle()
	{ 
		if(!target) return 0; 						
		Vector3 relative = transform.InverseTransformPoint(target.position);
		float angle = Mathf.Atan2 (relative.x, relative.z) * Mathf.Rad2Deg;
		return angle;
	}
	
	// 몬스터의 방향과 타겟과의 방향의 값
	public virtual float Angle(Transform _target)
	{ 
		if(!_target) return 0; 						
		Vector3 relative = transform.InverseTransformPoint(_target.position);
		float angle = Mathf.Atan2 (relative.x, relative.z) * Mathf.Rad2Deg;
		return angle;
	}
	
	
	 // 애니메이션을 실행한다 animation speed
	public virtual void Set_Animation(AnimationClip animation_clip ,float animation_speed)
	{
		// The clip must already be in the Animation component under its name, or the lookup
		// returns null and this throws.
		this.gameObject.GetComponent<Animation>()[animation_clip.name].speed = animation_speed ;	
				
		// 인수에서 받은 AnimationClip 정보로 
		this.gameObject.GetComponent<Animation>().clip =  animation_clip;
	
		// 지정된 애니메이션 실행
		this.gameObject.GetComponent<Animation>().CrossFade(animation_clip.name);
	}
	
	
	public virtual void Set_Animation(string animation_clip ,float animation_speed)
	{
		this.gameObject.GetComponent<Animation>()[animation_clip] .speed = animation_speed ;		
				
		// 지정된 애니메이션 실행
		this.gameObject.GetComponent<Animation>().CrossFade(animation_clip);
	}
}
