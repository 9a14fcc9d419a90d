/*
 * Drives a boss monster through a per-frame state machine: Update calls Check_State, which
 * advances three timers and runs the handler for the current Monster_States_Demon value. The
 * handlers move the body, play clips and switch state, mostly through Attack_End, which resets the
 * shared per-attack flags, check_time and usually the target. Check_Players picks a target from
 * Player_Info.users_info, and Check_Multiple_Attack applies hits in a range and cone. Damage
 * lowers health, caps each hit, enables the flame attack at half health and ends in Death.
 */
using UnityEngine;
using System;

/// <summary>
/// Each value selects one handler in Check_State; Death has no handler, so a dead boss does nothing
/// per frame.
/// </summary>
public enum Monster_States_Demon
{
	Idle,
	Walking,
	Chasing,
	Attack,
	Death,
	Jump_Attack,
	Jump_Attack_End,
	Running_Attack_Ready,
	Running_Attack,
	Flame,
	End_Flame,
	Fireball
}

[Serializable]
public class Attack_Animals_Demon : MonoBehaviour
{
		public float 	health 					= 100;		// 현재 건강
		public float 	health_Max 				= 100;		// 최고 건강
		/// <summary>
		/// Per-hit damage cap set in Start; health_Max cancels out, so for any nonzero health_Max
		/// it is 10000/360, about 27.78.
		/// </summary>
		float damage_max;

		public float 	walk_speed 				= 1;				// 걷기 속도
		public float 	run_speed 				= 3;			// 달리기 속도
		public float  	attack_Distance 		= 0.8f;         // 공격 시 간격 조정
		
		public GameObject BloodEffect;				// 타격 시 이펙트
		public Transform blood_position;			// 혈흔 이펙트 위치
		public int blood_size = 5;					// 혈흔효과 크기
	
		Transform _transform;

		public bool     isControll                  = false;        // 간단한 조작 가능
		/// <summary>
		/// Seconds spent in the current state; each state change through Attack_End or the handlers
		/// sets it back to 0.
		/// </summary>
		public float    check_time                  = 0;            // 체크 타임
		
		public AnimationClip[]  idleAnimation;                      // 기본 에니메이션들
		public int              idleAnimation_type  = 0;            // 기본 에니메이션 종류
		public AnimationClip    walkAnimation;                      // 걷기 모션
		public AnimationClip    runAnimation;                       // 뛰기 모션
		public AnimationClip[]  attackAnimation;                    // 공격 모션(꾜물)
		public AnimationClip    deathAnimation;                     // 죽음 모션
		public AnimationClip    flameAnimation;                     // 불뿜기
        /// <summary>
        /// This flag and the two like it below make the start of their attack run on one frame
        /// only, until Attack_End clears them.
        /// </summary>
        bool flameAnimation_flag = false;

		public AnimationClip    idleflameAnimation;                 // 불뿜기 대기

		public AnimationClip    jump_AttackAnimation;               // 점프후 공격 모션
        bool jump_AttackAnimation_flag = false;

        public AnimationClip running_AttackAnimation;               // 돌진 모션
        public AnimationClip fireballAnimation;               // 불공 던지기
        bool fireballAnimation_flag = false;
        public float runAnimationSpeed = 1;			// 뛰기 모션 속도

		float 	idle_time                   = 3;            // 기본 동작 유지 시간 
		float 	walk_time 			        = 5;			// 걷기 유지시간
		float 	attack_time 		        = 1;			// 공격 유지 시간
		Vector3 freePosition;										// 걷기 목표 위치
		Transform target;											// 다음 목표 대상 

        /// <summary>
        /// Set on the first frame of Attack so the clip, sound and turn happen once per attack.
        /// </summary>
        private bool attack_flag = false;                            // 1회 공격 플래그
        public int attack_type            = 0;                      // 공격 종류(어느거 인지)
		/// <summary>
		/// Makes the mid-clip hit check of Attack and Flame fire once per attack.
		/// </summary>
		bool attack_Check_flag = false;								// 공격 판정 확인 플래그

        Effect_Sound effect_Sound;                                  // 소리 사운드 프래그먼트
        GameObject cameraShake;                                     // 카메라 흔들림 오브젝트

		public Monster_States_Demon monster_States = Monster_States_Demon.Idle;				// 보스 몬스터 상태

		public int  monster_pattern     = 0;                        // 보스 몬스터 패턴
        public CapsuleCollider  body_collider;                     // 몸체
		public ParticleSystem[] flame_ParticleSystems;				// 불뿜을때 사용하는 필드

		public int  running_attack_count    = 0;                    // 돌진 공격 횟수
		public int  running_attack_count_temp = 0;                  // 돌진 공격 횟수 체크 temp
		public bool running_attack_ready_flag   = false;            // 공격 준비
		/// <summary>
		/// Seconds of accumulated time before a chase turns into a charge sequence.
		/// </summary>
		public float running_attack_time    = 180f;                 // 돌진 공격 준비 시간
		public float running_attack_check_time = 0;                 // 돌진 이후 초기화 시간 체크용

		public GameObject fireball;                                 // 불공투척
		public Transform fireball_transform;                        // 불공투척 위치
		public float fireball_time              = 1;                // 불공투척 모션 판정 시간 체크용
		
		public float flame_check_time           = 0;                // 불꽃 체크 타임(다음 불꽃을 피우기 전까지)
		public float flame_time                 = 30;               // 불꽃 시간 체크용
		/// <summary>
		/// Set by Damage once health falls to half or below; after that the chase may open with a
		/// flame attack.
		/// </summary>
		public bool flame_flag                  = false;            // 불꽃 플래그        

	    public Attack_Animals_Demon()
	    {
	    health            = 100;
	    health_Max        = 100;
	    walk_speed        = 1f;
	    run_speed         = 3;
	    attack_Distance   = 0.8f;
	    blood_size        = 5;
	    runAnimationSpeed = 1;
	    idle_time         = 3;
	    walk_time         = 5;
	    attack_time       = 1;
	    running_attack_time = 180f;
	    fireball_time     = 1;
	    flame_time        = 30;
	    }

		public virtual void Start ()
		{	
			_transform 	= transform;
			cameraShake = GameObject.FindWithTag("CameraShake");
			effect_Sound  = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
			Set_flame_ParticleSystems(0);
			// With health_Max 100: 360*100/10000 = 3.6 and 100/3.6 gives about 27.78, so a
			// full-health boss needs at least 4 hits to die.
			damage_max = health_Max / (360*health_Max/10000);
			// Rotation is driven only by the Rotate calls below, so physics must not tip the body.
			GetComponent<Rigidbody>().freezeRotation = true;
		}

		public virtual void Update () 
		{	
			// Only acts while isControll is set.
			if(!isControll)
				return;

			Check_State ();	
		}

		public virtual void Check_State ()
		{
			// All three timers grow every controlled frame; check_time is reset on state changes,
			// the other two only when their attack starts.
			check_time          += Time.deltaTime;
            running_attack_check_time += Time.deltaTime;
            flame_check_time    += Time.deltaTime;

			if(monster_States == Monster_States_Demon.Idle)
				Idle ();
			else if(monster_States == Monster_States_Demon.Walking)
				Warking ();
			else if(monster_States == Monster_States_Demon.Chasing)
				Chase_Target();
			else if(monster_States == Monster_States_Demon.Attack)
				Attack();
			else if(monster_States == Monster_States_Demon.Flame)
				Flame();
			else if(monster_States == Monster_States_Demon.End_Flame)
				End_Flame();
			else if(monster_States == Monster_States_Demon.Jump_Attack)
				Jump_Attack();
			else if(monster_States == Monster_States_Demon.Jump_Attack_End)
				Jump_Attack_End();
            else if (monster_States == Monster_States_Demon.Running_Attack_Ready)
                Running_Attack_Ready();
            else if (monster_States == Monster_States_Demon.Running_Attack)
                Running_Attack();
            else if (monster_States == Monster_States_Demon.Fireball)
                Fireball();
		
			// Runs after the handler, so a walking boss that finds a player switches to Chasing
			// this frame.
			if(monster_States == Monster_States_Demon.Walking)
				Check_Players(); 
			else if(monster_States == Monster_States_Demon.Chasing && running_attack_check_time >= running_attack_time)
			{
				running_attack_check_time = 0;
				Attack_End (Monster_States_Demon.Running_Attack_Ready);
			}
		}


        public virtual void Fireball()
        {
            if (target == null)
            {
                Attack_End (Monster_States_Demon.Idle);
            }
            else
            {
                // The clip plays once per frame, but the throw itself waits until the clip reaches
                // fireball_time seconds.
                Set_Animation (fireballAnimation, 1);
    
                // check_time was reset on entry, so this ends the state once the clip's full
                // length has passed.
                if (check_time >= this.GetComponent<Animation>()[fireballAnimation.name].length)
                {
                    
                    Attack_End (Monster_States_Demon.Idle);
                }   
                else if (!fireballAnimation_flag)
                {
                    if (this.GetComponent<Animation>()[fireballAnimation.name].time >= fireball_time)
                    {
                        float angle = transform.position.y;
        
                        if (target != null)
                            angle = Angle (target);
                        
                        // Turns the full signed yaw to the target at once, so the throw leaves
                        // facing the player.
                        _transform.Rotate (0, angle, 0);

                        fireballAnimation_flag = true;
            
                        // Aims three units above the target's position.
                        Fire_Air_Ball(target.position + (Vector3.up * 3));
                    }
                }
            }
        }


        public virtual void Fire_Air_Ball (Vector3 target)
        {
            // A zero target point is taken as no target and spawns nothing.
            if(target == Vector3.zero)
                return;
    
            // The projectile is a Photon network instance loaded by the prefab's name from the
            // Particles resource path, placed at fireball_transform.
            GameObject fire_ball = PhotonNetwork.Instantiate("Particles/" + fireball.name, fireball_transform.position, Quaternion.identity, 0) as GameObject;
    
            fire_ball.SendMessage("Set_Target", target, SendMessageOptions.DontRequireReceiver);
    
            // Random.Range with ints excludes the maximum, so this picks sound 2 or 3.
            effect_Sound.Effect_Sound_Play(UnityEngine.Random.Range(2,4), false);
        }



         public virtual void Idle()
        {
            // After idle_time seconds, picks a wander point and clears every per-attack field
            // before walking.
            if(check_time >= idle_time)
            {
                monster_States      = Monster_States_Demon.Walking;
                // Integer Random.Range(-10,10) yields -10 to 9, so the point lies up to 10 units
                // off on x and z at the current height.
                freePosition        =  new Vector3(_transform.position.x + UnityEngine.Random.Range(-10,10), _transform.position.y, _transform.position.z + UnityEngine.Random.Range(-10,10));
                check_time          = 0;
                target              = null;
                attack_flag         = false;
                attack_type         = 0;
                attack_Check_flag   = false;
                GetComponent<Rigidbody>().isKinematic = false;
                idleAnimation_type  = 0;
            }
            else
            {
                Set_Animation(idleAnimation[idleAnimation_type], 1);
                // Kinematic while idle so the body stays put; the walking branch and Attack_End
                // turn physics back on.
                GetComponent<Rigidbody>().isKinematic = true;
            }
        }

		public virtual void Warking ()
        {
            // Walks for walk_time seconds, then idles again; Check_State searches for players on
            // each walking frame.
            if(check_time >= walk_time)
            {
                monster_States    = Monster_States_Demon.Idle;
                check_time                                  = 0;
            }
            else
            {
                Set_Animation(walkAnimation, 1);

                // Turns at most 180 degrees per second toward the wander point.
                RotateTowardsPosition (freePosition, 180);
                int gravity_Power       = -5;
                // A fixed downward velocity keeps the body pressed to the ground while
                // MovePosition handles the horizontal step.
                GetComponent<Rigidbody>().velocity      = new Vector3(0,gravity_Power,0);
                GetComponent<Rigidbody>().MovePosition (_transform.position + (_transform.TransformDirection (Vector3.forward) * walk_speed* Time.deltaTime));
       
            }
        }

		public virtual void Running_Attack_Ready ()
		{
			// The setup runs once per charge sequence; the flag stays set across charges and is
			// cleared only when Attack_End enters Idle or Flame.
			if(!running_attack_ready_flag)
			{
				running_attack_ready_flag = true;
				// Allows one charge per entry in the player list, for example 3 charges with 3
				// entries.
				running_attack_count = Player_Info.users_info.Count;
				running_attack_count_temp = 0;
				// Collisions with the four player layers are ignored during charges so the body
				// runs through players; Attack_End to Idle restores them.
				Physics.IgnoreLayerCollision (this.gameObject.layer, LayerMask.NameToLayer ("Player"), true);
				Physics.IgnoreLayerCollision (this.gameObject.layer, LayerMask.NameToLayer ("Player_1"), true);
				Physics.IgnoreLayerCollision (this.gameObject.layer, LayerMask.NameToLayer ("Player_2"), true);
				Physics.IgnoreLayerCollision (this.gameObject.layer, LayerMask.NameToLayer ("Player_3"), true);
			}

			// Check_Players returns before setting Chasing in this state, so it only refreshes the
			// target here.
			Check_Players ();

			if(target == null)
			{
				Attack_End (Monster_States_Demon.Idle);
			}
			else
			{
				running_attack_count_temp ++;
				Debug.Log ("running_attack_count_temp: " + running_attack_count_temp);
				Debug.Log ("running_attack_count: " + running_attack_count);

				// Counted on each entry; with 3 players, entries 1 to 3 charge and the fourth ends
				// the sequence in Idle.
				if(running_attack_count_temp > running_attack_count)
				{
					Attack_End (Monster_States_Demon.Idle);
				}
				else
				{
					monster_States = Monster_States_Demon.Running_Attack;
					// Starts the charge sound and camera shake; Attack_End stops both.
					effect_Sound.Effect_Sound_Play (0,true);
					cameraShake.SendMessage ("Set_Shake", true, SendMessageOptions.DontRequireReceiver);
				}
			}
		}


		public virtual void Running_Attack()
		{
			if(target == null)
			{
				Attack_End (Monster_States_Demon.Idle);
			}
			else
			{

				// The charge clip plays at double speed, matching the doubled run speed below.
				Set_Animation(running_AttackAnimation, 2);
				float angle;
				Vector3 forward_speed;

				angle = Mathf.Abs(RotateTowardsPosition (target.position, 360));
				// Forward speed shrinks as the target moves off-axis: 0 degrees gives 1, 30 gives
				// about 0.67, 90 or more gives 0, so the boss turns in place.
				float speed = Mathf.Clamp01((90 - angle) / 90);
	  
				forward_speed = _transform.TransformDirection (Vector3.forward * speed);

				int gravity_Power       = -5;
				GetComponent<Rigidbody>().velocity      = new Vector3(0,gravity_Power,0);
				GetComponent<Rigidbody>().MovePosition (_transform.position + forward_speed * run_speed * 2 * Time.deltaTime);

				Vector3 distance = _transform.position - target.position;
				if(attack_Distance >= distance.magnitude)
				{
					// On contact it hits players within 45 degrees either side, then returns to
					// Ready for the next charge.
					Check_Multiple_Attack (45);
					Attack_End (Monster_States_Demon.Running_Attack_Ready);
				}	
			}
		}


		public virtual void Jump_Attack ()
		{
			if(target == null)
			{
				Attack_End (Monster_States_Demon.Idle);
			}
			else if(check_time >= this.GetComponent<Animation>()[jump_AttackAnimation.name].length)
			{
				check_time = 0;
				monster_States = Monster_States_Demon.Jump_Attack_End;
				Check_Multiple_Attack(45);				
			}
			else if(!jump_AttackAnimation_flag)
			{
				jump_AttackAnimation_flag = true;
				Set_Animation(jump_AttackAnimation,1);

				if(target != null)
				if(target != null)
					_transform.Rotate (0, Angle(target), 0);
					
				// A one-off forward push of 800 along the body's facing makes the leap.
				GetComponent<Rigidbody>().AddRelativeForce (Vector3.forward * 800);
				effect_Sound.Effect_Sound_Play(4, false);
			}
			else if(!this.GetComponent<Animation>().IsPlaying(jump_AttackAnimation.name))
			{
				Attack_End (Monster_States_Demon.Idle);	
			}		
		}


		
		public virtual void Jump_Attack_End()
		{
			Set_Animation(idleflameAnimation,1);
			// A short pause before chasing again; Attack_End keeps the target for Chasing.
			if (check_time > 0.1f)
			{
				Attack_End (Monster_States_Demon.Chasing);
			}
		}

		public virtual void Attack ()
		{

			if(target == null)
			{
				Attack_End (Monster_States_Demon.Idle);
			}
			else if(check_time >= this.GetComponent<Animation>()[attackAnimation[attack_type].name].length)
			{
				Attack_End (Monster_States_Demon.Idle);	
			}
			else if(!attack_flag)
			{
				attack_flag = true;

				this.GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;

				Set_Animation(attackAnimation[attack_type],1);
				// Each attack type has its own sound, offset by 2.
				effect_Sound.Effect_Sound_Play(attack_type + 2, false);
				// The clamped turn is followed by a full turn by the remaining yaw from Angle(),
				// leaving the body facing the target.
				RotateTowardsPosition (target.position, 360);
				_transform.Rotate (0, Angle(), 0);
			}
			else if(!this.GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name))
			{
				Attack_End (Monster_States_Demon.Idle);	
			}
			else if(!attack_Check_flag)
			{
				// The hit lands once, when the clip passes half its length, within 45 degrees
				// either side of facing.
				if(this.GetComponent<Animation>()[attackAnimation[attack_type].name].time >= (this.GetComponent<Animation>()[attackAnimation[attack_type].name].length / 2))
				{
					Debug.Log ("Attack_Normal==============================");
					attack_Check_flag = true;
					Check_Multiple_Attack (45);

				}						
			}
		}

		public virtual void Flame()
		{
			// Holds the flame emission rate at the clip length every frame; End_Flame then lowers
			// it to zero.
			Set_flame_ParticleSystems(this.GetComponent<Animation>()[flameAnimation.name].length);
			if(check_time >= this.GetComponent<Animation>()[flameAnimation.name].length)
			{
				Attack_End (Monster_States_Demon.End_Flame);	
			}
			else if(!flameAnimation_flag)
			{
				flameAnimation_flag = true;

				Set_Animation(flameAnimation,1);
				effect_Sound.Effect_Sound_Play(1, false);
			}
			else if(!this.GetComponent<Animation>().IsPlaying(flameAnimation.name))
			{
				Attack_End (Monster_States_Demon.End_Flame);	
			}
			else if(!attack_Check_flag)
			{
				if(this.GetComponent<Animation>()[flameAnimation.name].time >= (this.GetComponent<Animation>()[flameAnimation.name].length / 2))
				{
					Debug.Log ("Attack Flame==============================");
					attack_Check_flag = true;
					// The flame hit covers 90 degrees either side, and Check_Multiple_Attack adds
					// 10 units of reach in this state.
					Check_Multiple_Attack (90);
				}
			}
		}

		public virtual void End_Flame()
		{
			Set_Animation(idleflameAnimation,1);
			// check_time restarted on entry, so the emission fades linearly: with a 4-second clip
			// it is 3 after one second and 0 after four.
			float flame_time_temp = this.GetComponent<Animation>()[flameAnimation.name].length - check_time;

			if(flame_time_temp <= 0)
			{
				flame_time_temp = 0;
				// Once the fade reaches zero the boss walks again, toward the last wander point it
				// picked.
				Attack_End (Monster_States_Demon.Walking);
			}
			Set_flame_ParticleSystems(flame_time_temp);

		
		}


		/// <summary>
		/// Sets every flame particle system to the same emission rate; 0 turns the flame off.
		/// </summary>
		public virtual void Set_flame_ParticleSystems(float _emissionRate)
		{
			foreach (ParticleSystem c in flame_ParticleSystems)
			{
				c.emissionRate = _emissionRate;
			}
		}

		public virtual void Damage (int _damage)
		{	
			// Hits after death are ignored.
			if(monster_States == Monster_States_Demon.Death)
				return;

			// Each hit is capped at damage_max, truncated to an int, so a 50-point hit counts as
			// 27.
			if(_damage > damage_max)
				_damage = (int)(damage_max);
			
			// 데미지 소모
			health -= _damage;
			
			// 혈흔 효과
			Blood();	
	
			// 죽음
			if (health <= 0)
			{
				// Lets other components on the object react to the boss's death before the state
				// changes.
				gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);
				monster_States    = Monster_States_Demon.Death;
				check_time                                  = 0;
				health = 0;
				Death();
			}
			else if(health <= health_Max/2)
			{
				// Crossing half health only arms the flame; Chase_Target also waits for flame_time
				// seconds since the last flame.
				flame_flag = true;
			}
		}
		

    	public virtual void Death ()
		{		
			Debug.Log ("Death======================");	
			// 레이어 교체
			gameObject.layer = LayerMask.NameToLayer ("Ragdoll_No_Eat");

			// 태그 교체
			gameObject.tag = "Ragdoll";
			
			effect_Sound.Effect_Sound_Play(6, false);
			
			GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
			// The death clip plays once at half speed.
			Set_Animation(deathAnimation, 0.5f);
		}


		 public virtual void Blood ()
       	 {
	        // With no effect prefab assigned, no blood is spawned.
	        if (BloodEffect)
	        {
		        // Falls back to the object's own transform and caches it for later hits.
		        if (blood_position == null)
		            blood_position = gameObject.transform;
		        
		        // Spawned one unit below the blood position, then sized through Set_Blood.
		        GameObject blood_instance = Instantiate(BloodEffect, (blood_position.position + Vector3.down), Quaternion.identity) as GameObject;
		        blood_instance.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);   
	        }
        }


		public virtual void Chase_Target()
        {

            if(target == null)
            {
				Attack_End (Monster_States_Demon.Idle);
            }
            else
            {
                // The run clip speed comes from runAnimationSpeed.
                Set_Animation(runAnimation,runAnimationSpeed);
				float angle;
				Vector3 forward_speed;

				angle = Mathf.Abs(RotateTowardsPosition (target.position, 360));
				// Same off-axis slowing as the charge, at normal run speed.
				float speed = Mathf.Clamp01((90 - angle) / 90);
				
				forward_speed = _transform.TransformDirection (Vector3.forward * speed);
				

	
				int gravity_Power       = -5;
				GetComponent<Rigidbody>().velocity      = new Vector3(0,gravity_Power,0);
				GetComponent<Rigidbody>().MovePosition (_transform.position + forward_speed * run_speed * Time.deltaTime);

				Vector3 distance = _transform.position - target.position;

                // In reach: a flame attack if it is armed and its cooldown has passed, otherwise a
                // random normal attack.
                if(attack_Distance >= distance.magnitude)                   // 일반공격
                {

					if(flame_flag && flame_check_time >= flame_time)
					{
						flame_check_time = 0;
						Attack_End (Monster_States_Demon.Flame);
					}
					else
					{
                    	monster_States = Monster_States_Demon.Attack;
                    	// Integer Range excludes the maximum, so any index of attackAnimation can
                    	// be chosen.
                    	attack_type  = UnityEngine.Random.Range(0,attackAnimation.Length);
					}
                    check_time      = 0;
                }
                else if(attack_Distance * 3 >= distance.magnitude && distance.magnitude >= attack_Distance * 2)                  // 점포상태로 다가갔을경우, 포박
                {
                    monster_States  = Monster_States_Demon.Jump_Attack;
                    check_time = 0;
                }

                // Five seconds of chasing with none of the branches above resetting check_time
                // turns into a fireball throw.
                if(check_time >= 5)
                {
                    check_time      = 0;
                    monster_States    = Monster_States_Demon.Fireball;
                }

                // Turns by the remaining yaw to face the target; Attack_End to Flame clears the
                // target, so this is skipped then.
                if(target != null)
                    _transform.Rotate(0,Angle(target),0);
            }
        }
		/// <summary>
		/// Walks the player list in order, skipping empty entries and any object with the boss's
		/// own name.
		/// </summary>
		public virtual void Check_Players ()
       	{
	        int i=0;
	        foreach (GameObject player in Player_Info.users_info)
	        {
				if (player == null)
					continue;

		        if(player.gameObject.name == gameObject.name)
		        {
					continue;
		        }
		        
		        // Random.Range(0,11) gives 0 to 10, so from the second player on, 8 times in 11
		        // the nearer of the current and new player is kept; otherwise the new player
		        // becomes the target.
		        if(i > 0 && UnityEngine.Random.Range(0,11) < 8)
		            target = Swap_Target(target.gameObject, player.gameObject);
		        else
		            target = player.gameObject.transform;

		        i++;
					
		        // After each accepted player the loop stops 5 times in 11 (values 6 to 10), so
		        // later players are less often considered.
		        if(UnityEngine.Random.Range(0,11)>5)
		        {
						break;
		        }
	        }

			if(monster_States == Monster_States_Demon.Running_Attack_Ready)
				return;

	        // Starts a chase only if a player was found; with none, the current state goes on.
	        if(i > 0 && target != null)
	        {
	           monster_States    = Monster_States_Demon.Chasing;
	           check_time                                  = 0;
	        }
        }

        /// <summary>
        /// Every handler leaves its state through here, so the flags and timers it resets are
        /// shared by all attacks.
        /// </summary>
        public virtual void Attack_End(Monster_States_Demon _status)
        {

			// Every state change through here clears the per-attack flags, and the target but for
			// the chase that goes on after a pounce, and stops the sound and the camera shake.
			monster_States      = _status;
			check_time 					= 0;
			// A pounce hands its target to the chase that follows; every other new state starts
			// with no target.
			if (_status != Monster_States_Demon.Chasing)
				target 					= null;
			attack_flag       = false;
			attack_type       = 0;
			attack_Check_flag = false;

			// Undoes the kinematic setting made while idle.
			GetComponent<Rigidbody>().isKinematic = false;

			flameAnimation_flag = false;
			jump_AttackAnimation_flag = false;
			fireballAnimation_flag = false;
			effect_Sound.Effect_Sound_Stop();

			// Charges stay in their sequence between runs; entering Idle or Flame lets the next
			// Running_Attack_Ready set up a fresh sequence.
			if(monster_States == Monster_States_Demon.Idle || monster_States == Monster_States_Demon.Flame)
				running_attack_ready_flag = false;
			
			if(monster_States == Monster_States_Demon.Idle)
			{
				Physics.IgnoreLayerCollision (this.gameObject.layer, LayerMask.NameToLayer ("Player"), false);
				Physics.IgnoreLayerCollision (this.gameObject.layer, LayerMask.NameToLayer ("Player_1"), false);
				Physics.IgnoreLayerCollision (this.gameObject.layer, LayerMask.NameToLayer ("Player_2"), false);
				Physics.IgnoreLayerCollision (this.gameObject.layer, LayerMask.NameToLayer ("Player_3"), false);

 				// Sound 5 plays each time the boss returns to Idle.
 				effect_Sound.Effect_Sound_Play(5, false);
			}

			cameraShake.SendMessage ("Set_Shake", false, SendMessageOptions.DontRequireReceiver);
        }


		public virtual void Check_Multiple_Attack (int _attack_range)
		{
			// Extra reach added only while the boss is in the Flame state.
			float flame_distance = 0;
            foreach (GameObject player in Player_Info.users_info)
            {
				if (player == null)
					continue;

                if(player.gameObject.name == gameObject.name)
                {
		            continue;
                }

				Vector3 distance = _transform.position - player.gameObject.transform.position;
				Debug.Log("distance============== "+distance.magnitude);
				Debug.Log(" Mathf.Abs( Angle() )============== "+ Mathf.Abs( Angle() ));
				if(monster_States == Monster_States_Demon.Flame)
					flame_distance = 10;

				// A player is hit when within attack_Distance + 3 units, 3.8 with the default 0.8,
				// or 13.8 during a flame, and within the given degrees either side of facing.
				if(distance.magnitude <= attack_Distance + 3 + flame_distance  && Mathf.Abs( Angle(player.transform))<= _attack_range)
				{
					// The damage is dealt by whatever component on this object handles
					// Send_Damage, with the hit player as its argument.
					gameObject.SendMessage("Send_Damage", player.gameObject);
				}
            }
        }

	
		// 교체된 target을 출력합니다
		public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1)
        {
            // 기존 타겟과의 거리
            Vector3 distance_0  = _transform.position - taget_0.gameObject.transform.position;

            // swap할 타겟과의 거리
            Vector3 distance_1  = _transform.position - taget_1.gameObject.transform.position;

            // The first argument must not be null; Check_Players only calls this after a target
            // was set in the same loop.
            GameObject return_data;

			// 기존 타겟이 더 가깝거나 같다면 유지
            if (distance_0.magnitude <= distance_1.magnitude)
                return_data     = taget_0;
            else
                return_data     = taget_1;

            return return_data.transform;
        }
	
		public virtual float RotateTowardsPosition (Vector3 targetPos, float rotateSpeed)
		{
			// 대상 포지션의 바라보는 방향
			Vector3 relative = transform.InverseTransformPoint(targetPos);
			// Signed yaw to the point in local space: positive when it lies to the right, from
			// -180 to 180 degrees.
			float angle      = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
			
			
			// rotateSpeed의 속도를 돌발적인 회전이 아니라, 지속적인 회잔으로 변경하기 위한 연산
			float maxRotation           = rotateSpeed * Time.deltaTime;
			// With rotateSpeed 360 at 60 frames per second, the turn is at most 6 degrees this
			// frame.
			float clampedAngle          = Mathf.Clamp(angle, -maxRotation, maxRotation);
			transform.Rotate(0, clampedAngle, 0);
			// Returns the full angle before the turn, which the chase and charge use to slow down
			// when off-axis.
			return angle;
		}


		/// <summary>
		/// Signed yaw to the current target, or 0 when there is none, so a turn by the result does
		/// nothing.
		/// </summary>
		public virtual float Angle ()
        {
			float angle = 0;

			if (target == null)
				angle = 0;
			else
			{
                // 목표몹과의 각도 계산
                Vector3 relative    = transform.InverseTransformPoint( target.position );
                angle               = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
			}

			return angle;
        }

		/// <summary>
		/// Same as Angle() but for any given transform, which Check_Multiple_Attack uses for each
		/// player.
		/// </summary>
		public virtual float Angle (Transform _target)
        {
			float angle = 0;

			if (_target == null)
				angle = 0;
			else
			{
                // 목표몹과의 각도 계산
                Vector3 relative    = transform.InverseTransformPoint( _target.position );
                angle               = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
			}

			return angle;
        }

		/// <summary>
		/// Sets the clip's speed, makes it the component's default clip and cross-fades to it;
		/// calling this every frame with the same clip keeps it playing.
		/// </summary>
		public virtual void Set_Animation (AnimationClip animation_clip, float animation_speed)
        {
			this.GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
			this.GetComponent<Animation>().clip = animation_clip;
			this.GetComponent<Animation>().CrossFade(animation_clip.name);
		}
    	
		/// <summary>
		/// Looks up the clip by name and does not change the default clip.
		/// </summary>
		public virtual void Set_Animation (String animation_clip, float animation_speed)
        {
			this.GetComponent<Animation>()[animation_clip].speed = animation_speed;
			this.GetComponent<Animation>().CrossFade(animation_clip);
		}

    }
