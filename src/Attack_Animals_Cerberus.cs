/*
 * A boss enemy driven by a per-frame state machine: while isControll is set, Update calls
 * Check_State, which advances two timers and hands control to one handler per value of
 * monster_States. Idle and Walking alternate on timers until Check_Players picks someone from
 * Player_Info.users_info; the boss then chases and picks a melee attack or a jump attack by
 * distance, or, once running_attack_check_time reaches running_attack_time, a chain of charges
 * that ends in a flame attack. Handlers leave a state through Attack_End, which resets the shared
 * per-attack flags, check_time and usually target. Check_Multiple_Attack applies hits by distance
 * and facing angle, and Damage caps each hit and enters Death when health runs out.
 */
using UnityEngine;

/// <summary>
/// Check_State has no branch for Death, so once Damage sets it, no handler runs and the boss stays
/// in that state.
/// </summary>
public enum Monster_States_Cerberus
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
	End_Flame
}


[System.Serializable]

public class Attack_Animals_Cerberus : MonoBehaviour
{
	public float health = 100;
	public float health_Max = 100;
	/// <summary>
	/// Set in Start to health_Max / (360 * health_Max / 10000), which comes to 10000 / 360, about
	/// 27.78, for any nonzero health_Max. If health_Max is 0 the result is NaN, and the comparison
	/// in Damage is then false, so hits are not capped.
	/// </summary>
	private float damage_max;

	public float walk_speed = 1;
	public float run_speed = 3;
	public float attack_Distance = 0.8f;

	public GameObject BloodEffect;
	public Transform blood_position;
	public int blood_size = 5;

	private Transform _transform;

	/// <summary>
	/// When false, Update returns at once, so neither the state machine nor the fall reset runs.
	/// </summary>
	public bool isControll = false;
	/// <summary>
	/// Elapsed seconds in the current state; every state change resets it to 0.
	/// </summary>
	public float check_time = 0;

	public AnimationClip[] idleAnimation;
	public int idleAnimation_type = 0;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip[] attackAnimation;
	public AnimationClip deathAnimation;
	public AnimationClip  flameAnimation;
	bool flameAnimation_flag = false;
	public AnimationClip idleflameAnimation;
	public AnimationClip jump_AttackAnimation;
	bool jump_AttackAnimation_flag = false;
	public AnimationClip running_AttackAnimation;

	public float runAnimationSpeed = 1;
	float idle_time = 3;
	float walk_time = 5;
	float attack_time = 1;

	/// <summary>
	/// Wander target picked in Idle, up to 10 units from the current position on x and z.
	/// </summary>
	Vector3 freePosition;			

	Transform target;							// 타겟 부분.
	bool attack_flag = false;
	public int attack_type = 0;
	bool attack_Check_flag = false;

	private Effect_Sound effect_Sound;

	private GameObject cameraShake;

	public Monster_States_Cerberus monster_States;

	public int monster_pattern = 0;

	public SphereCollider body_collider;

	public ParticleSystem[] flame_ParticleSystems;

	/// <summary>
	/// Number of charges in one sequence, taken from the player list size;
	/// running_attack_count_temp counts the charges done so far.
	/// </summary>
	public int running_attack_count = 0;
	public int running_attack_count_temp = 0;
	public bool running_attack_ready_flag = false;

	/// <summary>
	/// Seconds of controlled time before a chase turns into a charge sequence; the timer advances
	/// in every state but is only checked while Chasing.
	/// </summary>
	public float running_attack_time = 180;
	public float running_attack_check_time = 0;
	private Vector3 init_position;
	public virtual void Start()
	{
		{
			_transform = transform;
			// One unit above the spawn point; Update moves the boss back here if it falls below y
			// = -1000.
			init_position = transform.position + Vector3.up;
			cameraShake = GameObject.FindWithTag("CameraShake");
			effect_Sound = gameObject.GetComponent(typeof(Effect_Sound)) as Effect_Sound;
			// Flame emission starts at 0 and is only raised by Flame and End_Flame.
			Set_flame_ParticleSystems(0);

			damage_max = health_Max / (360 * health_Max / 10000);

			GetComponent<Rigidbody>().freezeRotation = true;
		}
	}

	public virtual void Update()
	{
		if (isControll == false)
			return;

		{
			Check_State();

			if (transform.position.y <= -1000)
				transform.position = init_position;
		}
	}

	public virtual void Check_State()
	{
		check_time = check_time + Time.deltaTime;
		running_attack_check_time = running_attack_check_time + Time.deltaTime;

	


		if (monster_States == Monster_States_Cerberus.Idle)
			Idle();
		else if (monster_States == Monster_States_Cerberus.Walking)
			Warking();
		else if (monster_States == Monster_States_Cerberus.Chasing)
			Chase_Target();
		else if (monster_States == Monster_States_Cerberus.Attack)
			Attack();
		else if (monster_States == Monster_States_Cerberus.Flame)
			Flame();
		else if (monster_States == Monster_States_Cerberus.End_Flame)
			End_Flame();
		else if (monster_States == Monster_States_Cerberus.Jump_Attack)
			Jump_Attack();
		else if (monster_States == Monster_States_Cerberus.Jump_Attack_End)
			Jump_Attack_End();
		else if (monster_States == Monster_States_Cerberus.Running_Attack_Ready)
			Running_Attack_Ready();
		else if (monster_States == Monster_States_Cerberus.Running_Attack)
			Running_Attack();
		


		// This check runs after the handler, so it sees any state the handler just set; Idle
		// switching to Walking searches for players on that same frame.
		if (monster_States == Monster_States_Cerberus.Walking)
			Check_Players();
		else if (monster_States == Monster_States_Cerberus.Chasing && running_attack_check_time >= running_attack_time)
		{
			running_attack_check_time = 0;
			Attack_End(Monster_States_Cerberus.Running_Attack_Ready);
		}
	}

	public virtual void Idle()
	{
		if (check_time >= idle_time)
		{
			monster_States = Monster_States_Cerberus.Walking;
			// The int overload of Random.Range excludes its maximum, so each offset falls between
			// -10 and 9.
			freePosition = new Vector3(_transform.position.x + Random.Range(-10, 10), _transform.position.y, _transform.position.z + Random.Range(-10, 10));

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
			Set_Animation(idleAnimation[idleAnimation_type], 1);
			// The body is kinematic only while idling; leaving Idle, or any call to Attack_End,
			// makes it dynamic again.
			GetComponent<Rigidbody>().isKinematic = true;
		}

	}

	public virtual void Warking()
	{
		if (check_time >= walk_time)
		{
			monster_States = Monster_States_Cerberus.Idle;
			check_time = 0;
		}
		else
		{
			Set_Animation(walkAnimation, 1);
			RotateTowardsPosition(freePosition, 180);

			int down_speed = -5;
			// A constant downward velocity keeps the boss pressed to the ground, while
			// MovePosition supplies the forward motion.
			GetComponent<Rigidbody>().velocity = new Vector3(0, down_speed, 0);

			GetComponent<Rigidbody>().MovePosition(_transform.position + (_transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime));
		}
	}

	public virtual void Running_Attack_Ready()
	{
		if (running_attack_ready_flag == false)
		{
			running_attack_ready_flag = true;
			// Every entry counts, including nulls. With 3 entries, passes 1 to 3 start a charge,
			// and the 4th pass (temp 4 > 3) ends in Flame.
			running_attack_count = Player_Info.users_info.Count;
			running_attack_count_temp = 0;

			// The boss passes through the four player layers while it charges. Attack_End with
			// Idle or Flame, where every charge sequence ends, turns these collisions back on.
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), true);
		}

		
		// Picks a new target for each charge; Check_Players returns before changing state because
		// the state is still Running_Attack_Ready.
		Check_Players();
		if (target == null)
			Attack_End(Monster_States_Cerberus.Idle);
		else
		{

			running_attack_count_temp++;
			if (running_attack_count_temp > running_attack_count)
				Attack_End(Monster_States_Cerberus.Flame);
			else
				monster_States = Monster_States_Cerberus.Running_Attack;


		}
	}

	public virtual void Running_Attack()
	{
		if (target == null)
			Attack_End(Monster_States_Cerberus.Idle);
		else
		{	

			Set_Animation(running_AttackAnimation,2);
			float angle;
			Vector3 temp_move_Vector3;
		
			angle = Mathf.Abs(RotateTowardsPosition(target.position, 360));


			// Forward speed scales with how far the target is off the nose: 0° gives 1, 45° gives
			// 0.5, and 90° or more gives 0, so the boss turns in place at up to 360° per second.
			float movescale = Mathf.Clamp01((90 - angle) / 90);

			temp_move_Vector3 = _transform.TransformDirection(Vector3.forward) * movescale;


			int down_speed = -5;
			GetComponent<Rigidbody>().velocity = new Vector3(0, down_speed, 0);

			// Charges move at twice run_speed.
			GetComponent<Rigidbody>().MovePosition(_transform.position + (temp_move_Vector3 * run_speed * 2 * Time.deltaTime));
			
		

			Vector3 distance = _transform.position - target.position;
			// Within 3 units a 45° hit is tried and the boss goes back to Ready for the next
			// charge. Attack_End clears target there, but the ready flag stays set, so the count
			// is kept.
			if (distance.magnitude <= 3)
			{
				Check_Multiple_Attack(45);
				Attack_End(Monster_States_Cerberus.Running_Attack_Ready);

			}
		}
	}

	public virtual void Jump_Attack()
	{
		if (target == null)
			Attack_End(Monster_States_Cerberus.Idle);
		else if (check_time >= GetComponent<Animation>()[jump_AttackAnimation.name].length)
		{
			// Index 2 into idleAnimation, shown once the boss returns to Idle; Attack_End also
			// plays sound 4 rather than 3 while this value is nonzero.
			idleAnimation_type = 2;
			check_time = 0;
			monster_States = Monster_States_Cerberus.Jump_Attack_End;
			Check_Multiple_Attack(45);
		}
		else if (jump_AttackAnimation_flag == false)
		{
			jump_AttackAnimation_flag = true;
			Set_Animation(jump_AttackAnimation, 1);


			if (target != null)
			{
				RotateTowardsPosition(target.position, 360);
				// RotateTowardsPosition turns at most 360 × deltaTime, and Angle() then returns
				// what is left, so the two calls together face the target exactly before the
				// lunge.
				_transform.Rotate(0, Angle(), 0);
			}


			// The lunge is a physics force, which only moves the body because Attack_End and Idle
			// leave it non-kinematic.
			GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 800);

			effect_Sound.Effect_Sound_Play(1, false);

		}
		else if (GetComponent<Animation>().IsPlaying(jump_AttackAnimation.name) == false)
		{
			Attack_End(Monster_States_Cerberus.Idle);
		}
	}

	public virtual void Jump_Attack_End()
	{

		Set_Animation(idleflameAnimation, 1);
		

	

		// Attack_End with Chasing keeps target, so the chase resumes 0.1 s later on the same
		// player.
		if (check_time > 0.1f)
			Attack_End(Monster_States_Cerberus.Chasing);	
	}


	public virtual void Attack()
	{
		if (target == null)
			Attack_End(Monster_States_Cerberus.Idle);
		else if (check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length)
		{

			Attack_End(Monster_States_Cerberus.Idle);
		}
		else if (attack_flag == false)
		{
			attack_flag = true;
			// ClampForever holds the last frame, so the attack ends on the time check above rather
			// than by the clip stopping.
			GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
			Set_Animation(attackAnimation[attack_type], 1);

			effect_Sound.Effect_Sound_Play(0, false);

			RotateTowardsPosition(target.position, 360);
			_transform.Rotate(0, Angle(), 0);


		}
		else if (GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name) == false)
		{
			Attack_End(Monster_States_Cerberus.Idle);
		}
		else if (attack_Check_flag == false && GetComponent<Animation>()[attackAnimation[attack_type].name].time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length / 2)
		{
			Debug.Log("Attack_Normal==============================");
			
			attack_Check_flag = true;
			Check_Multiple_Attack(45);
		}

	}


	public virtual void Flame()
	{

	
		// The emission rate equals the clip length in seconds while flaming; End_Flame then runs
		// it down. With a 2 s clip the rate is 2 here, then falls from 2 to 0 over the next 2 s.
		Set_flame_ParticleSystems(GetComponent<Animation>()[flameAnimation.name].length);

		if (check_time >= GetComponent<Animation>()[flameAnimation.name].length)
		{
			Attack_End(Monster_States_Cerberus.End_Flame);
		}
		else if (flameAnimation_flag == false)
		{
			flameAnimation_flag = true;
			Set_Animation(flameAnimation, 1);

			effect_Sound.Effect_Sound_Play(2, false);

		}
		else if (GetComponent<Animation>().IsPlaying(flameAnimation.name) == false)
		{
			Attack_End(Monster_States_Cerberus.End_Flame);
		}
		else if(attack_Check_flag == false && GetComponent<Animation>()[flameAnimation.name].time >= GetComponent<Animation>()[flameAnimation.name].length / 2)
		{
			Debug.Log("Attack Flame==============================");
			attack_Check_flag = true;
			// Flame hits a 90° cone, and Check_Multiple_Attack adds 10 units of range in this
			// state.
			Check_Multiple_Attack(90);
		}
		
	}

	public virtual void End_Flame()
	{
		Set_Animation(idleflameAnimation, 1);
		float temp = GetComponent<Animation>()[flameAnimation.name].length - check_time;
		if (temp <= 0)
		{
			temp = 0;
			// The next Idle shows idleAnimation[1]; Idle resets the index to 0 when it ends.
			idleAnimation_type = 1;
			Attack_End(Monster_States_Cerberus.Walking);

		}



		
		Set_flame_ParticleSystems(temp);
	}

	public virtual void Set_flame_ParticleSystems(float _emissionRate)
	{
		foreach (ParticleSystem flame_particle in flame_ParticleSystems)
		{
			flame_particle.emissionRate = _emissionRate;
		}
	}

	public virtual void Damage(int _damage)
	{
		// A dead boss ignores further hits.
		if (monster_States == Monster_States_Cerberus.Death)
			return;

		// With the cap near 27.78, a 50-point hit becomes 27, so 100 health takes at least four
		// hits.
		if (_damage > damage_max)
		{
			_damage = (int)damage_max;
		}


		health = health - _damage;

		Blood();

		if (health <= 0)
		{
			// Sent before the state changes, to components on this same object.
			gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);
			monster_States = Monster_States_Cerberus.Death;
			check_time = 0;
			health = 0;
			Death();
		}
	}

	public virtual void Death()
	{
		Debug.Log("Death======================");

		gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		gameObject.tag = "Ragdoll";
		effect_Sound.Effect_Sound_Play(5, false);
		GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
		Set_Animation(deathAnimation, 0.5f);
	}

	public virtual void Blood()
	{
		if (BloodEffect)
		{
			if (blood_position == null)
				blood_position = gameObject.transform;

			GameObject obj_hit = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;

			obj_hit.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void Chase_Target()
	{
		if (target == null)
			Attack_End(Monster_States_Cerberus.Idle);
		else
		{
			Set_Animation(runAnimation, runAnimationSpeed);

			float angle;
			Vector3 temp_move_Vector3;

			angle = Mathf.Abs(RotateTowardsPosition(target.position, 360));
		

			float movescale = Mathf.Clamp01((90 - angle) / 90);

			temp_move_Vector3 = _transform.TransformDirection(Vector3.forward) * movescale;


			int down_speed = -5;
			GetComponent<Rigidbody>().velocity = new Vector3(0, down_speed, 0);

			GetComponent<Rigidbody>().MovePosition(_transform.position + (temp_move_Vector3 * run_speed * Time.deltaTime));


			Vector3 distance = _transform.position - target.position;
			// With attack_Distance 0.8: at 0.8 or less it swings, from 1.6 to 2.4 it jumps, and at
			// any other distance it keeps running.
			if (distance.magnitude <= attack_Distance)
			{
			
				monster_States = Monster_States_Cerberus.Attack;
				check_time = 0;

				_transform.Rotate(0, Angle(), 0);
				// The int overload excludes its maximum, so any index of attackAnimation can come
				// up.
				attack_type = Random.Range(0, attackAnimation.Length);
			}
			else if (distance.magnitude <= attack_Distance * 3 && distance.magnitude >= attack_Distance * 2)
			{
				monster_States = Monster_States_Cerberus.Jump_Attack;
				check_time = 0;

				_transform.Rotate(0, Angle(), 0);
				
			}

		}
	}

	/// <summary>
	/// Players go in list order, skipping nulls and any entry named like this object. The first
	/// valid one becomes target; each later one has an 8-in-11 chance of replacing it with the
	/// nearer of the two. After each valid player there is a 5-in-11 chance to stop looking. A
	/// target is only counted when target_num is above 0.
	/// </summary>
	public virtual void Check_Players()
	{
		int target_num = 0;
		
		foreach(GameObject player_obj in Player_Info.users_info)
		{
			if(player_obj == null)
			{

			}
			else
			{
				if (player_obj.gameObject.name == gameObject.name)
				{
					continue;
				}

				if (target_num > 0 && Random.Range(0, 11) < 8)
				{
					// Ties keep the current target.
					target = Swap_Target(target.gameObject, player_obj.gameObject);
				}
				else
				{
					target = player_obj.gameObject.transform;

				}

				target_num++;
				
				if(Random.Range(0, 11) > 5)
				{
					break;
				}
			}
		}

		if (monster_States == Monster_States_Cerberus.Running_Attack_Ready)
			return;


		if (target_num > 0 && target != null)
		{
			monster_States = Monster_States_Cerberus.Chasing;
			check_time = 0;
		}

			
		


	}	

	public virtual void Attack_End(Monster_States_Cerberus _status)
	{
		

		monster_States = _status;
		check_time = 0;
		// Only Chasing keeps the target, which Jump_Attack_End relies on.
		if (_status != Monster_States_Cerberus.Chasing)
			target = null;
		attack_flag = false;
		attack_type = 0;
		attack_Check_flag = false;

		GetComponent<Rigidbody>().isKinematic = false;

		flameAnimation_flag = false;
		jump_AttackAnimation_flag = false;

		effect_Sound.Effect_Sound_Stop();

		// A charge sequence ends here: the layer collisions come back on, and clearing the flag
		// lets the next sequence count players again and turn the collisions off again.
		if(monster_States == Monster_States_Cerberus.Idle || monster_States == Monster_States_Cerberus.Flame)
		{
			running_attack_ready_flag = false;
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), false);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), false);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), false);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), false);
		}

		if (monster_States == Monster_States_Cerberus.Idle)
		{
			// Idle entry plays sound 3 after a normal cycle and sound 4 after a jump or flame
			// ending.
			if (idleAnimation_type == 0)
				effect_Sound.Effect_Sound_Play(3, false);
			else
				effect_Sound.Effect_Sound_Play(4, false);
		}


	
		
		
		
		// Sent to the object tagged CameraShake that Start found.
		cameraShake.SendMessage("Set_Shake", false, SendMessageOptions.DontRequireReceiver);
		

	}

	/// <summary>
	/// A player takes a hit when within attack_Distance + 3 units (+13 in Flame) and within
	/// ±_attack_range degrees of forward. With attack_Distance 0.8 that means 3.8 units, or 13.8
	/// for flame. Damage is sent through this object's Send_Damage receiver.
	/// </summary>
	public virtual void Check_Multiple_Attack(int _attack_range)
	{
		float add_range = 0;
		foreach(GameObject player_obj in Player_Info.users_info)
		{
			if (player_obj == null)
			{

			}
			else
			{
				if (player_obj.gameObject.name == gameObject.name)
				{
					continue;
				}

				Vector3 distance = _transform.position - player_obj.gameObject.transform.position;

				Debug.Log("distance============== " + distance.magnitude);
				Debug.Log(" Mathf.Abs( Angle() )============== " + Mathf.Abs(Angle()));

				if (monster_States == Monster_States_Cerberus.Flame)
					add_range = 10;

				if (distance.magnitude <= attack_Distance + 3 + add_range)
				{
					if (Mathf.Abs(Angle(player_obj.transform)) <= _attack_range)
					{
						gameObject.SendMessage("Send_Damage", player_obj.gameObject);
					}
				}
			}
		}
	}

	public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1)
	{
		Vector3 distance_0 = _transform.position - taget_0.gameObject.transform.position;
		Vector3 distance_1 = _transform.position - taget_1.gameObject.transform.position;

		GameObject temp_target = distance_0.magnitude <= distance_1.magnitude ? taget_0 : taget_1;

		return temp_target.transform;

	}

	/// <summary>
	/// Atan2 of the local x and z gives 0° straight ahead, positive to the right and ±180° behind.
	/// The turn is clamped per frame, but the full angle is returned: at 360°/s and 0.02 s per
	/// frame, a target at 30° turns the boss 7.2° and returns 30.
	/// </summary>
	public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
	{
		Vector3 relative = transform.InverseTransformPoint(targetPos);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;

		// Clamp it with the max rotation speed
		float maxRotation = rotateSpeed * Time.deltaTime;
		float clampedAngle = Mathf.Clamp(angle, -maxRotation, maxRotation);

		// Rotate
		transform.Rotate(0, clampedAngle, 0);

		// Return the current angle
		return angle;
	}

	/// <summary>
	/// Same bearing to the current target without turning; 0 when there is no target.
	/// </summary>
	public virtual float Angle()
	{
		if (target == null)
			return 0;

		Vector3 relative = transform.InverseTransformPoint(target.position);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;

		return angle;
	}

	public virtual float Angle(Transform _target)
	{
		if (_target == null)
			return 0;

		Vector3 relative = transform.InverseTransformPoint(_target.position);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;

		return angle;
	}

	/// <summary>
	/// Sets the clip's speed, makes it the default clip and cross-fades to it.
	/// </summary>
	public virtual void Set_Animation(AnimationClip animation_clip ,float animation_speed)
	{
		GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
		GetComponent<Animation>().clip = animation_clip;
		GetComponent<Animation>().CrossFade(animation_clip.name);
	}

	/// <summary>
	/// Unlike the clip overload, this one leaves the default clip unchanged.
	/// </summary>
	public virtual void Set_Animation(string animation_clip, float animation_speed)
	{
		GetComponent<Animation>()[animation_clip].speed = animation_speed;
		GetComponent<Animation>().CrossFade(animation_clip);
	}

	public virtual void Main()
	{

	}
}
