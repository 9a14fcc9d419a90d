/*
 * A Unity component drives a monster through a per-frame state machine held in monster_States.
 * While isControll is set, Update calls Check_State, which advances two timers and runs the
 * handler for the current state. Handlers move the Rigidbody, crossfade animation clips and switch
 * state, either directly or through Attack_End, which also clears the target, attack flags and
 * combo counters. check_time is the shared per-state timer, and most transitions reset it to zero.
 * Damage caps each hit and leads to Death, and Check_Multiple_Attack deals hits by sending
 * Send_Damage for each player inside a distance and angle limit.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Check_State has no branch for Death, so once a monster dies none of the state handlers run
/// again.
/// </summary>
public enum Monster_States_Ogre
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

[Serializable]
public class Attack_Animals_Ogre : MonoBehaviour
{
	public float health = 100f;

	public float health_Max = 100f;

	/// <summary>
	/// Set in Start to 10000 / 360, which is about 27.78 for any nonzero health_Max. Damage casts
	/// it to int, so one hit removes at most 27 health.
	/// </summary>
	private float damage_max;

	public float walk_speed = 1f;

	public float run_speed = 3f;

	public float attack_Distance = 0.8f;

	public GameObject BloodEffect;

	public Transform blood_position;

	public int blood_size = 5;

	private Transform _transform;

	public bool isControll;

	/// <summary>
	/// Seconds spent in the current state or phase. It is compared against idle_time, walk_time and
	/// clip lengths, and reset on each transition.
	/// </summary>
	public float check_time;

	public AnimationClip[] idleAnimation;

	public int idleAnimation_type;

	public AnimationClip walkAnimation;

	public AnimationClip runAnimation;

	public AnimationClip[] attackAnimation;

	public float[] attackAnimation_speed;

	public AnimationClip deathAnimation;

	public AnimationClip running_AttackAnimation;

	public float runAnimationSpeed = 1f;

	public AnimationClip stomp_Attack_ReadyAnimation;

	public AnimationClip stomp_AttackAnimation;

	private bool stomp_Attack_ReadyAnimation_flag;

	private bool stomp_AttackAnimation_flag;

	private float idle_time = 3f;

	private float walk_time = 5f;

	private float attack_time = 1f;

	private Vector3 freePosition;

	private Transform target;

	private bool attack_flag;

	public int attack_type;

	private bool attack_Check_flag;

	private Effect_Sound effect_Sound;

	private GameObject cameraShake;

	public Monster_States_Ogre monster_States;

	public int monster_pattern;

	public CapsuleCollider body_collider;

	public int running_attack_count;

	public int running_attack_count_temp;

	public bool running_attack_ready_flag;

	/// <summary>
	/// Seconds of running_attack_check_time needed before chasing turns into a running attack. That
	/// timer grows in every state and is reset only when the switch happens.
	/// </summary>
	public float running_attack_time = 180f;

	public float running_attack_check_time;

	/// <summary>
	/// The combo plays attack clips with indices from attack_min to attack_max. attack_cur counts
	/// clips already finished.
	/// </summary>
	private int attack_min;

	private int attack_max;

	private int attack_cur;

	public virtual void Start()
	{
		_transform = transform;
		cameraShake = GameObject.FindWithTag("CameraShake");
		effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
		// Example: with health_Max 100, the divisor is 360 * 100 / 10000 = 3.6, so 100 / 3.6 gives
		// about 27.78.
		damage_max = health_Max / (360f * health_Max / 10000f);
		GetComponent<Rigidbody>().freezeRotation = true;
	}

	public virtual void Update()
	{
		if (isControll)
		{
			Check_State();
		}
	}

	public virtual void Check_State()
	{
		check_time += Time.deltaTime;
		running_attack_check_time += Time.deltaTime;
		if (monster_States == Monster_States_Ogre.Idle)
		{
			Idle();
		}
		else if (monster_States == Monster_States_Ogre.Walking)
		{
			Warking();
		}
		else if (monster_States == Monster_States_Ogre.Chasing)
		{
			Chase_Target();
		}
		else if (monster_States == Monster_States_Ogre.Attack)
		{
			// A new coroutine starts every frame in this state. Each runs to its first yield, and
			// the one that set attack_flag may resume later after its WaitForSeconds.
			StartCoroutine(Attack());
		}
		else if (monster_States == Monster_States_Ogre.Running_Attack_Ready)
		{
			Running_Attack_Ready();
		}
		else if (monster_States == Monster_States_Ogre.Running_Attack)
		{
			Running_Attack();
		}
		else if (monster_States == Monster_States_Ogre.Stomp_Attack_Ready)
		{
			Stomp_Attack_Ready();
		}
		else if (monster_States == Monster_States_Ogre.Stomp_Attack)
		{
			StartCoroutine(Stomp_Attack());
		}
		// This check runs after the handler, so it sees any state the handler just set.
		if (monster_States == Monster_States_Ogre.Walking)
		{
			// Any valid entry in Player_Info.users_info starts a chase, with no distance test.
			Check_Players();
		}
		else if (monster_States == Monster_States_Ogre.Chasing)
		{
			// Example: with the default of 180, the first frame spent chasing after 180
			// accumulated seconds starts the running attack.
			if (!(running_attack_check_time < running_attack_time))
			{
				running_attack_check_time = 0f;
				Attack_End(Monster_States_Ogre.Running_Attack_Ready);
			}
		}
	}

	public virtual void Idle()
	{
		if (!(check_time < idle_time))
		{
			monster_States = Monster_States_Ogre.Walking;
			// Random.Range with ints excludes the upper bound, so each offset is between -10 and 9
			// units.
			freePosition = new Vector3(_transform.position.x + UnityEngine.Random.Range(-10, 10), _transform.position.y, _transform.position.z + UnityEngine.Random.Range(-10, 10));
			check_time = 0f;
			target = null;
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;
			GetComponent<Rigidbody>().isKinematic = false;
			idleAnimation_type = 0;
		}
		else
		{
			Set_Animation(idleAnimation[idleAnimation_type], 1f);
			// The body is kinematic while idle, and leaving Idle turns physics back on.
			GetComponent<Rigidbody>().isKinematic = true;
		}
	}

	public virtual void Warking()
	{
		if (!(check_time < walk_time))
		{
			monster_States = Monster_States_Ogre.Idle;
			check_time = 0f;
			return;
		}
		Set_Animation(walkAnimation, 1f);
		// Turning is capped at 180 degrees per second, so the walk bends toward freePosition
		// rather than snapping to it.
		RotateTowardsPosition(freePosition, 180f);
		// The horizontal velocity is set to zero and the vertical velocity to -5 before moving, so
		// only MovePosition drives horizontal motion.
		GetComponent<Rigidbody>().velocity = new Vector3(0f, -5f, 0f);
		GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * (walk_speed * Time.deltaTime));
	}

	public virtual void Running_Attack_Ready()
	{
		if (!running_attack_ready_flag)
		{
			// This setup runs once per running-attack series, because the flag is cleared only
			// when Attack_End is given Idle.
			running_attack_ready_flag = true;
			running_attack_count = Player_Info.users_info.Count;
			running_attack_count_temp = 0;
			// Collisions with the four player layers are off for the whole series and come back on
			// in Attack_End(Idle).
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), true);
		}
		// Attack_End cleared the target, so a new one is picked here. Check_Players leaves the
		// state alone while it is Running_Attack_Ready.
		Check_Players();
		if (target == null)
		{
			Attack_End(Monster_States_Ogre.Idle);
			return;
		}
		running_attack_count_temp++;
		// Example: with 3 users, the count reaches 1, 2 and 3 and starts three charges. On the
		// fourth entry it reaches 4, and the monster goes back to Idle.
		if (running_attack_count_temp > running_attack_count)
		{
			Attack_End(Monster_States_Ogre.Idle);
		}
		else
		{
			monster_States = Monster_States_Ogre.Running_Attack;
		}
	}

	public virtual void Stomp_Attack_Ready()
	{
		// When check_time reaches the ready clip's length, the stomp follows. If the clip stops
		// playing before then, the monster returns to Idle.
		if (!(check_time < GetComponent<Animation>()[stomp_Attack_ReadyAnimation.name].length))
		{
			Attack_End(Monster_States_Ogre.Stomp_Attack);
		}
		else if (!stomp_Attack_ReadyAnimation_flag)
		{
			stomp_Attack_ReadyAnimation_flag = true;
			Set_Animation(stomp_Attack_ReadyAnimation, 1f);
			effect_Sound.Effect_Sound_Play(1, false);
		}
		else if (!GetComponent<Animation>().IsPlaying(stomp_Attack_ReadyAnimation.name))
		{
			Attack_End(Monster_States_Ogre.Idle);
		}
	}

	public virtual IEnumerator Stomp_Attack()
	{
		if (!(check_time < GetComponent<Animation>()[stomp_AttackAnimation.name].length))
		{
			Attack_End(Monster_States_Ogre.Idle);
			yield break;
		}
		if (!attack_flag)
		{
			attack_flag = true;
			Set_Animation(stomp_AttackAnimation, 1f);
			// attack_flag is already set, so later frames take the else branch while this
			// coroutine waits one second before the shake and sound.
			yield return new WaitForSeconds(1f);
			cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
			effect_Sound.Effect_Sound_Play(2, false);
		}
		else
		{
			if (!GetComponent<Animation>().IsPlaying(stomp_AttackAnimation.name))
			{
				Attack_End(Monster_States_Ogre.Idle);
				yield break;
			}
			// The hit lands once, at the first frame when the clip's time reaches half its length.
			if (!attack_Check_flag && !(GetComponent<Animation>()[stomp_AttackAnimation.name].time < GetComponent<Animation>()[stomp_AttackAnimation.name].length / 2f))
			{
				attack_Check_flag = true;
				Check_Multiple_Attack(45);
			}
		}
		yield return null;
	}

	public virtual void Running_Attack()
	{
		if (target == null)
		{
			Attack_End(Monster_States_Ogre.Idle);
			return;
		}
		Set_Animation(running_AttackAnimation, 2f);
		float angle = Mathf.Abs(RotateTowardsPosition(target.position, 360f));
		// The speed factor is 1 when the target is straight ahead, 0.5 at 45 degrees and 0 at 90
		// degrees or more, where the monster only turns.
		float min = Mathf.Clamp01((90f - angle) / 90f);
		Vector3 direction = _transform.TransformDirection(Vector3.forward * min);
		GetComponent<Rigidbody>().velocity = new Vector3(0f, -5f, 0f);
		// The charge moves at twice run_speed.
		GetComponent<Rigidbody>().MovePosition(_transform.position + direction * (run_speed * 2f * Time.deltaTime));
		Vector3 offset = _transform.position - target.position;
		// Reaching attack_Distance deals a hit and returns to Running_Attack_Ready, which counts
		// the next charge. Otherwise a hit lands every second while charging.
		if (!(attack_Distance < offset.magnitude))
		{
			Check_Multiple_Attack(45);
			Attack_End(Monster_States_Ogre.Running_Attack_Ready);
		}
		else if (!(check_time < 1f))
		{
			check_time = 0f;
			Check_Multiple_Attack(45);
			effect_Sound.Effect_Sound_Play(0, false);
		}
	}

	public virtual IEnumerator Attack()
	{
		if (target == null)
		{
			Attack_End(Monster_States_Ogre.Idle);
			yield break;
		}
		if (!(check_time < GetComponent<Animation>()[attackAnimation[attack_type].name].length))
		{
			attack_cur++;
			// Example: with attack_min 1 and attack_max 3, clips 1, 2 and 3 play, then 1 + 3 > 3
			// ends the combo. When attack_min equals attack_max, attack_cur is 1 at the end, so a
			// single-clip combo leads to the stomp and longer combos go to Idle.
			if (attack_min + attack_cur > attack_max)
			{
				UnityEngine.Debug.Log("Attack ================================== " + attack_max);
				if (attack_cur <= 1)
				{
					Attack_End(Monster_States_Ogre.Stomp_Attack_Ready);
				}
				else
				{
					Attack_End(Monster_States_Ogre.Idle);
				}
				yield break;
			}
			check_time = 0f;
			attack_type = attack_min + attack_cur;
			attack_flag = false;
			attack_Check_flag = false;
		}
		if (!attack_flag)
		{
			attack_flag = true;
			// attackAnimation_speed is indexed like attackAnimation, so it needs at least as many
			// entries.
			GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
			Set_Animation(attackAnimation[attack_type], attackAnimation_speed[attack_type]);
			RotateTowardsPosition(target.position, 360f);
			// After the capped turn, Angle() gives the remaining yaw, and rotating by it faces the
			// target exactly.
			_transform.Rotate(0f, Angle(), 0f);
			// Clips 2 and 5 add a camera shake and sound 2 after 0.6 seconds. The other clips play
			// sound 0 at once.
			if (attack_type == 2 || attack_type == 5)
			{
				yield return new WaitForSeconds(0.6f);
				cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
				effect_Sound.Effect_Sound_Play(2, false);
			}
			else
			{
				effect_Sound.Effect_Sound_Play(0, false);
			}
		}
		else
		{
			if (!GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name))
			{
				Attack_End(Monster_States_Ogre.Idle);
				yield break;
			}
			if (!attack_Check_flag && !(GetComponent<Animation>()[attackAnimation[attack_type].name].time < GetComponent<Animation>()[attackAnimation[attack_type].name].length / 2f))
			{
				UnityEngine.Debug.Log("Attack_Normal==============================");
				attack_Check_flag = true;
				Check_Multiple_Attack(45);
			}
		}
		yield return null;
	}

	public virtual void Damage(int _damage)
	{
		if (monster_States != Monster_States_Ogre.Death)
		{
			// Hits above damage_max are cut down to it. Smaller hits, including negative ones,
			// pass through unchanged.
			if (!(_damage <= damage_max))
			{
				_damage = (int)damage_max;
			}
			health -= _damage;
			Blood();
			if (!(health > 0f))
			{
				// SendMessage reaches any Death_Boss handler on this object before the state
				// becomes Death.
				gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);
				monster_States = Monster_States_Ogre.Death;
				check_time = 0f;
				health = 0f;
				Death();
			}
		}
	}

	public virtual void Death()
	{
		UnityEngine.Debug.Log("Death======================");
		// The new layer and tag are set here so other code can tell the body apart from a live
		// monster.
		gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		gameObject.tag = "Ragdoll";
		effect_Sound.Effect_Sound_Play(3, false);
		GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
		Set_Animation(deathAnimation, 0.5f);
	}

	public virtual void Blood()
	{
		if ((bool)BloodEffect)
		{
			if (blood_position == null)
			{
				// Without a set position, blood appears relative to the monster itself. The effect
				// spawns one unit below that point.
				blood_position = gameObject.transform;
			}
			GameObject blood = UnityEngine.Object.Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
			blood.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void Chase_Target()
	{
		if (target == null)
		{
			Attack_End(Monster_States_Ogre.Idle);
			return;
		}
		Set_Animation(runAnimation, runAnimationSpeed);
		float angle = Mathf.Abs(RotateTowardsPosition(target.position, 360f));
		float min = Mathf.Clamp01((90f - angle) / 90f);
		Vector3 direction = _transform.TransformDirection(Vector3.forward * min);
		GetComponent<Rigidbody>().velocity = new Vector3(0f, -5f, 0f);
		GetComponent<Rigidbody>().MovePosition(_transform.position + direction * (run_speed * Time.deltaTime));
		Vector3 offset = _transform.position - target.position;
		// A combo starts within twice attack_Distance, which is 1.6 units with the default of 0.8.
		if (!(attack_Distance * 2f < offset.magnitude))
		{
			monster_States = Monster_States_Ogre.Attack;
			// attack_min is between 0 and Length - 1, and attack_max is between attack_min and
			// Length - 1, so the combo holds at least one clip.
			attack_min = UnityEngine.Random.Range(0, attackAnimation.Length);
			attack_max = UnityEngine.Random.Range(attack_min, attackAnimation.Length);
			attack_cur = 0;
			attack_type = attack_min;
			check_time = 0f;
			_transform.Rotate(0f, Angle(), 0f);
		}
	}

	public virtual void Check_Players()
	{
		int candidate_count = 0;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Player_Info.users_info);
		while (enumerator.MoveNext())
		{
			GameObject player = (GameObject)RuntimeServices.Coerce(enumerator.Current, typeof(GameObject));
			if (player == null)
			{
				continue;
			}
			// Players are skipped when their name matches this object's name.
			if (player.gameObject.name == this.gameObject.name)
			{
				continue;
			}
			// Random.Range(0, 11) returns 0 to 10. Values below 8 (8 of 11) keep the closer of the
			// current and new player; the rest take the new player.
			if (candidate_count > 0 && UnityEngine.Random.Range(0, 11) < 8)
			{
				target = Swap_Target(target.gameObject, player.gameObject);
				UnityRuntimeServices.Update(enumerator, player);
			}
			else
			{
				target = player.gameObject.transform;
				UnityRuntimeServices.Update(enumerator, player);
			}
			candidate_count++;
			// After each candidate, there is a 5 in 11 chance (values 6 to 10) to stop scanning.
			if (UnityEngine.Random.Range(0, 11) > 5)
			{
				break;
			}
		}
		if (monster_States == Monster_States_Ogre.Running_Attack_Ready)
		{
			return;
		}
		if (candidate_count > 0 && !(target == null))
		{
			monster_States = Monster_States_Ogre.Chasing;
			check_time = 0f;
		}
	}

	/// <summary>
	/// The single reset point for leaving an attack or chase. Everything except the state is
	/// cleared, so the next state starts with no target and check_time at 0.
	/// </summary>
	public virtual void Attack_End(Monster_States_Ogre _status)
	{
		monster_States = _status;
		check_time = 0f;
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
		// Only a return to Idle ends a running-attack series, restores player collisions and plays
		// sound 4.
		if (monster_States == Monster_States_Ogre.Idle)
		{
			running_attack_ready_flag = false;
		}
		if (monster_States == Monster_States_Ogre.Idle)
		{
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), false);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), false);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), false);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), false);
			effect_Sound.Effect_Sound_Play(4, false);
		}
	}

	public virtual void Check_Multiple_Attack(int _attack_range)
	{
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Player_Info.users_info);
		while (enumerator.MoveNext())
		{
			GameObject player = (GameObject)RuntimeServices.Coerce(enumerator.Current, typeof(GameObject));
			if (player == null)
			{
				continue;
			}
			if (player.gameObject.name == this.gameObject.name)
			{
				continue;
			}
			Vector3 offset = _transform.position - player.gameObject.transform.position;
			UnityRuntimeServices.Update(enumerator, player);
			// A player is hit within attack_Distance + 5 units (5.8 by default) and within
			// _attack_range degrees on either side of forward.
			if (!(offset.magnitude > attack_Distance + 5f) && !(Mathf.Abs(Angle(player.transform)) > _attack_range))
			{
				// Without DontRequireReceiver, Unity logs an error if nothing on this object
				// handles Send_Damage.
				this.gameObject.SendMessage("Send_Damage", player.gameObject);
				UnityRuntimeServices.Update(enumerator, player);
			}
		}
	}

	public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1)
	{
		Vector3 distance_0 = _transform.position - taget_0.gameObject.transform.position;
		Vector3 distance_1 = _transform.position - taget_1.gameObject.transform.position;
		// On equal distances, taget_0 is kept.
		GameObject closer = (!(distance_0.magnitude <= distance_1.magnitude)) ? taget_1 : taget_0;
		return closer.transform;
	}

	public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
	{
		Vector3 relativePos = transform.InverseTransformPoint(targetPos);
		// In local space, atan2(x, z) gives the signed yaw to the point in degrees: positive to
		// the right and 0 straight ahead.
		float angle = Mathf.Atan2(relativePos.x, relativePos.z) * Mathf.Rad2Deg;
		float maxTurn = rotateSpeed * Time.deltaTime;
		// Example: a target 90 degrees to the right, with rotateSpeed 360 and a 0.02 second frame,
		// turns 7.2 degrees, but 90 is returned.
		float turn = Mathf.Clamp(angle, -maxTurn, maxTurn);
		transform.Rotate(0f, turn, 0f);
		return angle;
	}

	public virtual float Angle()
	{
		// This gives the same signed yaw as RotateTowardsPosition without turning, and 0 when
		// there is no target.
		return ((!(target == null)) ? (Mathf.Atan2(transform.InverseTransformPoint(target.position).x, transform.InverseTransformPoint(target.position).z) * Mathf.Rad2Deg) : 0f);
	}

	public virtual float Angle(Transform _target)
	{
		return ((!(_target == null)) ? (Mathf.Atan2(transform.InverseTransformPoint(_target.position).x, transform.InverseTransformPoint(_target.position).z) * Mathf.Rad2Deg) : 0f);
	}

	public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
	{
		GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
		// Setting clip makes it the component's default clip as well as the one being crossfaded.
		GetComponent<Animation>().clip = animation_clip;
		GetComponent<Animation>().CrossFade(animation_clip.name);
	}

	public virtual void Set_Animation(string animation_clip, float animation_speed)
	{
		// Unlike the clip overload, this one leaves the component's default clip as it is.
		GetComponent<Animation>()[animation_clip].speed = animation_speed;
		GetComponent<Animation>().CrossFade(animation_clip);
	}

	public virtual void Main()
	{
	}
}
