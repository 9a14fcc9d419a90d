/*
 * Runs the Chimera boss's behaviour as a state machine on the controlling client. Update calls
 * Check_State each frame, which adds to check_time and runs one handler for the current
 * Monster_States_Chimera value; handlers switch state, and most switches set check_time back to 0
 * so each state measures its own duration. The monster idles, walks to random points, picks a
 * player from Player_Info.users_info while walking, chases it, plays a short combo of attacks and
 * may finish with a stomp. Hits are dealt halfway through an attack clip by sending Send_Damage to
 * this GameObject for each player in range and in front.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

public enum Monster_States_Chimera
{
	Idle,
	Walking,
	Chasing,
	Attack,
	Death,
	Stomp_Attack
}

[Serializable]
public class Attack_Animals_Chimera : MonoBehaviour
{
	public float health = 100;
	public float health_Max = 100;
	private float damage_max;
	public float walk_speed = 1f;
	public float run_speed = 3f;
	public float attack_Distance = 0.8f;
	public GameObject BloodEffect;
	public Transform blood_position;
	public int blood_size = 5;
	private Transform _transform;
	public bool isControll;
	public float check_time;
	public AnimationClip[] idleAnimation;
	public int idleAnimation_type;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip[] attackAnimation;
	public float[] attackAnimation_speed;
	public AnimationClip deathAnimation;
	public float runAnimationSpeed = 1f;
	public AnimationClip stomp_AttackAnimation;
	private bool stomp_AttackAnimation_flag;
	private float idle_time = 3;
	private float walk_time = 5;
	private float attack_time = 1;
	private Vector3 freePosition;
	private Transform target;
	private bool attack_flag;
	public int attack_type;
	private bool attack_Check_flag;
	private Effect_Sound effect_Sound;
	private GameObject cameraShake;
	public Monster_States_Chimera monster_States;
	public SphereCollider body_collider;
	private int attack_min;
	private int attack_max;
	private int attack_cur;
	private Vector3 init_position;
	
	public Attack_Animals_Chimera()
	{
	}
	
	public virtual void Start()
	{
		_transform = transform;
		init_position = transform.position + Vector3.up;
		cameraShake = GameObject.FindWithTag("CameraShake");
		effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
		// The result does not depend on health_Max: 100 / (360 * 100 / 10000) = 100 / 3.6 ≈ 27.78,
		// which is 10000 / 360 for any non-zero health_Max.
		damage_max = health_Max / (360 * health_Max / 10000);
		GetComponent<Rigidbody>().freezeRotation = true;
	}
	
	public virtual void Update()
	{
		if (isControll == false)
		{
			return;
		}
		Check_State();
		// Written as a negated comparison, so a NaN height also puts the monster back one unit
		// above its start position.
		if (!(transform.position.y > -1000))
		{
			transform.position = init_position;
		}
	}
	
	public virtual void Check_State()
	{
		check_time += Time.deltaTime;
		if (monster_States == Monster_States_Chimera.Idle)
		{
			Idle();
		}
		else if (monster_States == Monster_States_Chimera.Walking)
		{
			Warking();
		}
		else if (monster_States == Monster_States_Chimera.Chasing)
		{
			Chase_Target();
		}
		else if (monster_States == Monster_States_Chimera.Attack)
		{
			Attack();
		}
		else if (monster_States == Monster_States_Chimera.Stomp_Attack)
		{
			Stomp_Attack();
		}
		// Warking may have just switched to Idle, so players are only looked for while still
		// Walking after the handler ran.
		if (monster_States == Monster_States_Chimera.Walking)
		{
			Check_Players();
		}
	}
	
	public virtual void Idle()
	{
		if (check_time >= idle_time)
		{
			monster_States = Monster_States_Chimera.Walking;
			// The integer Random.Range gives offsets from -10 to 9 on x and z; y stays at the
			// current height.
			freePosition = new Vector3(_transform.position.x + UnityEngine.Random.Range(-10, 10), _transform.position.y, _transform.position.z + UnityEngine.Random.Range(-10, 10));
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
			Set_Animation(idleAnimation[idleAnimation_type], 1f);
			GetComponent<Rigidbody>().isKinematic = true;
		}
	}
	
	public virtual void Warking()
	{
		if (check_time >= walk_time)
		{
			monster_States = Monster_States_Chimera.Idle;
			check_time = 0;
		}
		else
		{
			Set_Animation(walkAnimation, 1f);
			RotateTowardsPosition(freePosition, 180f);
			// The downward velocity is set again every frame so the body keeps falling onto the
			// ground while MovePosition moves it forward.
			int add_add_y_move = -5;
			GetComponent<Rigidbody>().velocity = new Vector3(0, add_add_y_move, 0);
			GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
		}
	}
	
	public virtual void Stomp_Attack()
	{
		if (check_time >= GetComponent<Animation>()[stomp_AttackAnimation.name].length)
		{
			Attack_End(Monster_States_Chimera.Idle);
		}
		else
		{
			if (attack_flag == false)
			{
				attack_flag = true;
				Set_Animation(stomp_AttackAnimation, 1.3f);
			}
			else
			{
				if (GetComponent<Animation>().IsPlaying(stomp_AttackAnimation.name) == false)
				{
					Attack_End(Monster_States_Chimera.Idle);
					return;
				}
				// The hit check runs once, on the first frame the clip is at or past half its
				// length; attack_Check_flag blocks repeats until Attack_End resets it.
				if (!(attack_Check_flag || GetComponent<Animation>()[stomp_AttackAnimation.name].time < GetComponent<Animation>()[stomp_AttackAnimation.name].length / 2))
				{
					attack_Check_flag = true;
					Check_Multiple_Attack(45);
				}
			}
			// The integer Random.Range gives a sound index from 1 to attackAnimation.Length - 1.
			effect_Sound.Effect_Sound_Play_isPlaying(UnityEngine.Random.Range(1, attackAnimation.Length), false);
		}
	}
	
	public virtual void Attack()
	{
		if (target == null)
		{
			Attack_End(Monster_States_Chimera.Idle);
		}
		else
		{
			// A combo runs attack_type from attack_min up to attack_max, one clip at a time. With
			// min 1 and max 2: after clip 1, attack_cur is 1 and 1 + 1 is not above 2, so clip 2
			// follows; after clip 2, 1 + 2 > 2 and attack_cur is 2, so it ends in Idle. With min
			// and max both 2, the first check gives attack_cur 1, so it goes on to Stomp_Attack.
			if (check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length)
			{
				attack_cur++;
				if (attack_min + attack_cur > attack_max)
				{
					UnityEngine.Debug.Log("Attack ================================== " + attack_max);
					if (attack_cur <= 1)
					{
						Attack_End(Monster_States_Chimera.Stomp_Attack);
					}
					else
					{
						Attack_End(Monster_States_Chimera.Idle);
					}
					return;
				}
				check_time = 0;
				attack_type = attack_min + attack_cur;
				attack_flag = false;
				attack_Check_flag = false;
			}
			if (attack_flag == false)
			{
				attack_flag = true;
				GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
				// attackAnimation_speed is read with the same index as attackAnimation, so it
				// needs at least as many entries.
				Set_Animation(attackAnimation[attack_type], attackAnimation_speed[attack_type]);
				effect_Sound.Effect_Sound_Play(attack_type + 1, false);
				// RotateTowardsPosition turns up to 360 * deltaTime toward the target; the rest of
				// the signed angle is applied at once.
				RotateTowardsPosition(target.position, 360f);
				_transform.Rotate(0f, Angle(), 0f);
			}
			else if (GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name) == false)
			{
				Attack_End(Monster_States_Chimera.Idle);
			}
			else if (!(attack_Check_flag || GetComponent<Animation>()[attackAnimation[attack_type].name].time < GetComponent<Animation>()[attackAnimation[attack_type].name].length / 2))
			{
				UnityEngine.Debug.Log("Attack_Normal==============================");
				attack_Check_flag = true;
				Check_Multiple_Attack(45);
			}
		}
	}
	
	public virtual void Damage(int _damage)
	{
		if (monster_States == Monster_States_Chimera.Death)
		{
			return;
		}
		// The int cast cuts the cap of about 27.78 to 27, so a hit of 30 takes 27 health.
		if (_damage > damage_max)
		{
			_damage = (int)damage_max;
		}
		health -= _damage;
		Blood();
		if (health > 0)
		{
		}
		else
		{
			// Death_Boss goes to other components on this GameObject before the state changes;
			// Death runs only once, because damage in the Death state returns at the top.
			gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);
			monster_States = Monster_States_Chimera.Death;
			check_time = 0;
			health = 0;
			Death();
		}
	}
	
	public virtual void Death()
	{
		UnityEngine.Debug.Log("Death======================");
		gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		gameObject.tag = "Ragdoll";
		effect_Sound.Effect_Sound_Play(6, false);
		GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
		Set_Animation(deathAnimation, 0.5f);
	}
	
	public virtual void Blood()
	{
		if (BloodEffect)
		{
			if (blood_position == null)
			{
				blood_position = gameObject.transform;
			}
			GameObject blood_temp = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
			blood_temp.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual void Chase_Target()
	{
		if (target == null)
		{
			Attack_End(Monster_States_Chimera.Idle);
		}
		else
		{
			Set_Animation(runAnimation, runAnimationSpeed);
			float rotDegrees = Mathf.Abs(RotateTowardsPosition(target.position, 360f));
			// Forward speed shrinks as the target moves off-centre: facing it gives 1, 45° off
			// gives 0.5, and 90° or more gives 0, so the monster turns on the spot.
			float distance = Mathf.Clamp01((90 - rotDegrees) / 90);
			Vector3 position = _transform.TransformDirection(Vector3.forward * distance);
			int add_add_y_move = -5;
			GetComponent<Rigidbody>().velocity = new Vector3(0, add_add_y_move, 0);
			GetComponent<Rigidbody>().MovePosition(_transform.position + position * run_speed * Time.deltaTime);
			Vector3 distance_get = _transform.position - target.position;
			// With the default attack_Distance of 0.8 the attack begins within 1.6 units.
			// attack_max is drawn from attack_min up to the last index, so a combo has at least
			// one attack, and the final Rotate turns the monster fully toward the target.
			if (attack_Distance * 2 >= distance_get.magnitude)
			{
				monster_States = Monster_States_Chimera.Attack;
				attack_min = UnityEngine.Random.Range(0, attackAnimation.Length);
				attack_max = UnityEngine.Random.Range(attack_min, attackAnimation.Length);
				attack_cur = 0;
				attack_type = attack_min;
				check_time = 0;
				_transform.Rotate(0f, Angle(), 0f);
			}
		}
	}
	
	public virtual void Check_Players()
	{
		int count = 0;
		GameObject user_get = null;
		// Players with this object's name are skipped. The first valid player becomes the target.
		// Each later one, with a chance of 8 in 11, is compared by Swap_Target, which keeps the
		// nearer one; otherwise it simply replaces the target. After each valid player the loop
		// stops with a chance of 5 in 11.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Player_Info.users_info);
		while (enumerator.MoveNext())
		{
			user_get = (GameObject)RuntimeServices.Coerce(enumerator.Current, typeof(GameObject));
			if (user_get == null)
			{
			}
			else
			{
				if (user_get.gameObject.name == gameObject.name)
				{
					continue;
				}
				if (count > 0 && UnityEngine.Random.Range(0, 11) < 8)
				{
					target = Swap_Target(target.gameObject, user_get.gameObject);
					UnityRuntimeServices.Update(enumerator, user_get);
				}
				else
				{
					target = user_get.gameObject.transform;
					UnityRuntimeServices.Update(enumerator, user_get);
				}
				count++;
				if (UnityEngine.Random.Range(0, 11) > 5)
				{
					break;
				}
			}
		}
		// When no valid player is found the state stays Walking, and the search is tried again
		// next frame.
		if (count > 0 && target != null)
		{
			monster_States = Monster_States_Chimera.Chasing;
			check_time = 0;
		}
	}
	
	public virtual void Attack_End(Monster_States_Chimera _status)
	{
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
		stomp_AttackAnimation_flag = false;
		if (monster_States == Monster_States_Chimera.Idle)
		{
			effect_Sound.Effect_Sound_Play(0, false);
		}
	}
	
	/// <summary>
	/// A player is hit when it is within attack_Distance + 7 (7.8 by default) and its signed yaw
	/// from the facing is within plus or minus _attack_range degrees.
	/// </summary>
	public virtual void Check_Multiple_Attack(int _attack_range)
	{
		GameObject users_get = null;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Player_Info.users_info);
		while (enumerator.MoveNext())
		{
			users_get = (GameObject)RuntimeServices.Coerce(enumerator.Current, typeof(GameObject));
			if (users_get == null)
			{
			}
			else
			{
				if (users_get.gameObject.name == gameObject.name)
				{
					continue;
				}
				Vector3 distance = _transform.position - users_get.gameObject.transform.position;
				UnityRuntimeServices.Update(enumerator, users_get);
				if (distance.magnitude > attack_Distance + 7f)
				{
				}
				else if (Mathf.Abs(Angle(users_get.transform)) > _attack_range)
				{
				}
				else
				{
					gameObject.SendMessage("Send_Damage", users_get.gameObject);
					UnityRuntimeServices.Update(enumerator, users_get);
				}
			}
		}
	}
	
	public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1)
	{
		Vector3 distance_0 = _transform.position - taget_0.gameObject.transform.position;
		Vector3 distance_1 = _transform.position - taget_1.gameObject.transform.position;
		// On equal distances the first argument is kept.
		GameObject target_temp = distance_0.magnitude <= distance_1.magnitude ? taget_0 : taget_1;
		return target_temp.transform;
	}
	
	/// <summary>
	/// Turns at most rotateSpeed * deltaTime degrees but returns the full signed yaw to the point:
	/// at 360°/s and deltaTime 0.02 the cap is 7.2°, so a point 30° to the right gives a 7.2° turn
	/// and a return value of 30.
	/// </summary>
	public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
	{
		Vector3 relative = transform.InverseTransformPoint(targetPos);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		float maxRotation = rotateSpeed * Time.deltaTime;
		float clampedAngle = Mathf.Clamp(angle, -maxRotation, maxRotation);
		transform.Rotate(0f, clampedAngle, 0f);
		return angle;
	}
	
	/// <summary>
	/// Signed yaw in degrees from the forward axis to the target, positive to the right; returns 0
	/// when there is no target.
	/// </summary>
	public virtual float Angle()
	{
		if (target == null)
		{
			return 0f;
		}
		Vector3 relative = transform.InverseTransformPoint(target.position);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		return angle;
	}
	
	public virtual float Angle(Transform _target)
	{
		if (_target == null)
		{
			return 0f;
		}
		Vector3 relative = transform.InverseTransformPoint(_target.position);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		return angle;
	}
	
	public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
	{
		GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
		// The clip overload also makes the clip the component's default clip; the string overload
		// below changes only speed and crossfade.
		GetComponent<Animation>().clip = animation_clip;
		GetComponent<Animation>().CrossFade(animation_clip.name);
	}
	
	public virtual void Set_Animation(string animation_clip, float animation_speed)
	{
		GetComponent<Animation>()[animation_clip].speed = animation_speed;
		GetComponent<Animation>().CrossFade(animation_clip);
	}
}
