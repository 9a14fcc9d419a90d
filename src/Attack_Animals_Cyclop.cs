/*
 * Runs a cyclops monster's AI on whichever client has isControll set, with Check_State dispatching
 * on monster_States once per frame. The monster idles, wanders to a random spot, and chases a
 * player picked while wandering. It then plays a random run of attack clips, which may lead into a
 * stomp. Attack_End is the shared exit that clears combo fields and sets the next state.
 * check_time is the per-state timer that handlers compare against idle, walk or clip lengths, and
 * it is reset on each transition. Hits are delivered by sending Send_Damage to this object's
 * components.
 */
using UnityEngine;
using System.Collections;

public enum Monster_States_Cyclop
{
	Idle,
	Walking,
	Chasing,
	Attack,
	Death,
	Stomp_Attack_Ready,
	Stomp_Attack
}

[System.Serializable]
public class Attack_Animals_Cyclop : MonoBehaviour
{
	public float health = 100;
	public float health_Max = 100;
	float damage_max;

	public float walk_speed = 1f;
	public float run_speed = 3f;
	
	public float attack_Distance = 0.8f;
	
	public GameObject BloodEffect;
	public Transform blood_position;
	public int blood_size = 5;
	
	Transform _transform;

	public bool isControll;

	/// <summary>
	/// Seconds spent in the current state; reset to 0 on every state change.
	/// </summary>
	public float check_time;
	public AnimationClip[] idleAnimation;
	public int idleAnimation_type;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip[] attackAnimation;

	/// <summary>
	/// Playback speed per attack clip, indexed like attackAnimation.
	/// </summary>
	public float[] attackAnimation_speed;
	public AnimationClip deathAnimation;

	public float runAnimationSpeed = 1f;
	
	public AnimationClip stomp_Attack_ReadyAnimation;
	public AnimationClip stomp_AttackAnimation;

	bool stomp_Attack_ReadyAnimation_flag;
	bool stomp_AttackAnimation_flag;

	float idle_time = 3;
	float walk_time = 5;
	float attack_time = 1.0f;

	Vector3 freePosition;
	Transform target;
	
	bool attack_flag;
	public int attack_type;
	bool attack_Check_flag;

	Effect_Sound effect_Sound;

	GameObject cameraShake;

	public Monster_States_Cyclop monster_States;

	public int monster_pattern;

	public CapsuleCollider body_collider;

	/// <summary>
	/// Combo bounds: clip indexes run from attack_min to attack_max, and attack_cur counts clips
	/// already finished.
	/// </summary>
	int attack_min, attack_max, attack_cur;
	
	public virtual void Start ()
	{
		_transform = transform;
		cameraShake = GameObject.FindWithTag ("CameraShake");
		effect_Sound = (Effect_Sound)gameObject.GetComponent (typeof(Effect_Sound));

		// health_Max cancels out, so the cap is 10000/360, about 27.8, for any non-zero
		// health_Max; Damage truncates it to 27.
		damage_max = health_Max / (360 * health_Max / 10000);
	
		GetComponent<Rigidbody> ().freezeRotation = true;
	}
	
	public virtual void Update ()
	{
		if (!isControll)
			return;
		Check_State ();
	}  
	
	public virtual void Check_State ()
	{
		check_time += Time.deltaTime;
		
		if (monster_States == Monster_States_Cyclop.Idle) {
			
			Idle ();
			
		} else if (monster_States == Monster_States_Cyclop.Walking) {
			
			Warking ();
			
		} else if (monster_States == Monster_States_Cyclop.Chasing) {
			
			Chase_Target ();
			
		} else if (monster_States == Monster_States_Cyclop.Attack) {
			
			// Started every frame while attacking; each call runs synchronously up to its first
			// yield, so only attack type 2 leaves a coroutine waiting.
			StartCoroutine (Attack ());
			
		} else if (monster_States == Monster_States_Cyclop.Stomp_Attack_Ready) {
			
			Stomp_Attack_Ready ();
			
		} else if (monster_States == Monster_States_Cyclop.Stomp_Attack) {
			
			Stomp_Attack ();
			
		}
		
		// Players are searched for only while wandering.
		if (monster_States == Monster_States_Cyclop.Walking)
			Check_Players ();
	}
	
	public virtual void Idle ()
	{
		if (check_time < idle_time) {
			
			Set_Animation (idleAnimation [idleAnimation_type], 1);
			
			// Held kinematic while idling; the body is released again on leaving Idle.
			GetComponent<Rigidbody> ().isKinematic = true;
			
		} else {
			
			monster_States = Monster_States_Cyclop.Walking;
			
			// Integer Random.Range gives offsets from -10 to 9 on x and z.
			freePosition = new Vector3 (_transform.position.x + Random.Range (-10, 10), 
			                            _transform.position.y, 
			                            _transform.position.z + Random.Range (-10, 10));
			
			check_time = 0;
			
			target = null;
			
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;
			
			GetComponent<Rigidbody> ().isKinematic = false;
			
			idleAnimation_type = 0;
			
		}
	}
	
	public virtual void Warking ()
	{
		if (check_time < walk_time) {

			Set_Animation (walkAnimation, 1);
			RotateTowardsPosition (freePosition, 180);
			
			// A constant downward velocity of 5 keeps the body pressed down while MovePosition
			// advances it walk_speed units per second.
			int _gravity = -5;
			
			GetComponent<Rigidbody> ().velocity = new Vector3 (0, _gravity, 0);
			GetComponent<Rigidbody> ().MovePosition (_transform.position + _transform.TransformDirection (Vector3.forward) * walk_speed * Time.deltaTime);
			
		} else {
			
			monster_States = Monster_States_Cyclop.Idle;
			check_time = 0;
			
		}
	}

	public virtual void Stomp_Attack_Ready ()
	{
		// Windup lasts one ready-clip length; the first frame starts the clip and sound 1, and if
		// the clip stops early the stomp is cancelled to Idle.
		if (check_time < GetComponent<Animation> () [stomp_Attack_ReadyAnimation.name].length) {
			
			if(!stomp_Attack_ReadyAnimation_flag)
			{
				stomp_Attack_ReadyAnimation_flag = true;
				Set_Animation (stomp_Attack_ReadyAnimation, 1);
				effect_Sound.Effect_Sound_Play (1, false);
			}
			else if (!GetComponent<Animation> ().IsPlaying (stomp_Attack_ReadyAnimation.name))
			{
				Attack_End (Monster_States_Cyclop.Idle);
			}

		} else {
			Attack_End (Monster_States_Cyclop.Stomp_Attack);
		}
	}

	public virtual void Stomp_Attack ()
	{
		if (check_time < GetComponent<Animation> () [stomp_AttackAnimation.name].length) {

			if(!attack_flag)
			{
				attack_flag = true;
				Set_Animation (stomp_AttackAnimation, 1);
				effect_Sound.Effect_Sound_Play (2, false);
			}
			else if (!GetComponent<Animation> ().IsPlaying (stomp_AttackAnimation.name))
			{
				Attack_End (Monster_States_Cyclop.Idle);
			}
			else if(!attack_Check_flag)
			{	
				// Damage is checked once, at the clip's halfway point, against players within 45
				// degrees.
				if (GetComponent<Animation>() [stomp_AttackAnimation.name].time >= GetComponent<Animation>() [stomp_AttackAnimation.name].length/2) {
					attack_Check_flag = true;
					Check_Multiple_Attack (45);
				}
			}
		} else {
			Attack_End (Monster_States_Cyclop.Idle);
		}
	}
		
	public virtual IEnumerator Attack ()
	{
		if (target == null) {
			Attack_End (Monster_States_Cyclop.Idle);
			yield break;
		}

		// Advances the combo once the clip length has passed. With attack_min 1 and attack_max 2,
		// clip 1 plays, then clip 2, then the combo ends in Idle with attack_cur 2. With min equal
		// to max, the single clip ends with attack_cur 1 and leads to Stomp_Attack_Ready.
		if (check_time >= GetComponent<Animation> () [attackAnimation [attack_type].name].length) {

			attack_cur++;

			if(attack_min + attack_cur > attack_max) {
				Debug.Log ("Attack ================================== " + attack_max);
				if(attack_cur <= 1)
					Attack_End(Monster_States_Cyclop.Stomp_Attack_Ready);
				else
					Attack_End(Monster_States_Cyclop.Idle);
				yield break;
			}

			check_time = 0;
			attack_type = attack_min + attack_cur;

			attack_flag = false;
			attack_Check_flag = false;
		}
	
		if (!attack_flag) {
			attack_flag = true;

			// ClampForever holds the last frame so the clip does not stop before check_time
			// reaches its length.
			GetComponent<Animation>() [attackAnimation [attack_type].name].wrapMode = WrapMode.ClampForever;
			Set_Animation (attackAnimation [attack_type], attackAnimation_speed [attack_type]);
			effect_Sound.Effect_Sound_Play (Random.Range (1, 6), false);
			
			RotateTowardsPosition (target.position, 360);
			// The limited turn is followed by a snap through the remaining yaw, so the monster
			// fully faces the target.
			_transform.Rotate (0, Angle (), 0);
			
			if (attack_type == 2) {
				yield return new WaitForSeconds (0.8f);
				cameraShake.SendMessage ("Start_Shake", SendMessageOptions.DontRequireReceiver);
				effect_Sound.Effect_Sound_Play (0, false);
			}
			
		} else {
			
			if (!GetComponent<Animation> ().IsPlaying (attackAnimation [attack_type].name)) {
				Attack_End (Monster_States_Cyclop.Idle);
				yield break;
			}
				
			if (!attack_Check_flag) { 
				if (GetComponent<Animation> () [attackAnimation [attack_type].name].time >= GetComponent<Animation> () [attackAnimation [attack_type].name].length/2) {
					Debug.Log ("Attack_Normal==============================");
					
					attack_Check_flag = true;
					Check_Multiple_Attack (45);
				}
			}
			
		}
	}
	
	public virtual void Damage (int _damage)
	{
		if (monster_States == Monster_States_Cyclop.Death)
			return;

		// With the default 100 health, the cap of 27 means at least four hits are needed.
		if (_damage > damage_max)
			_damage = (int)damage_max;

		health -= _damage;
		Blood ();
		if (health <= 0) {
			// Death_Boss goes to other components on this object; DontRequireReceiver means none
			// has to exist.
			gameObject.SendMessage ("Death_Boss", SendMessageOptions.DontRequireReceiver);
			monster_States = Monster_States_Cyclop.Death;
			check_time = 0;
			health = 0;
			Death ();
		}
	}
	
	public virtual void Death ()
	{
		Debug.Log ("Death======================");
		
		gameObject.layer = LayerMask.NameToLayer ("Ragdoll_No_Eat");
		gameObject.tag = "Ragdoll";
		
		effect_Sound.Effect_Sound_Play (6, false);
		GetComponent<Animation> () [deathAnimation.name].wrapMode = WrapMode.Once;
		// Death clip plays once at half speed.
		Set_Animation (deathAnimation, 0.5f);
	}
	
	public virtual void Blood ()
	{
		if (BloodEffect) {
			// Falls back to the monster's own transform; blood spawns one unit below that point.
			if (blood_position == null)
				blood_position = gameObject.transform;
			
			GameObject _temp = Instantiate (BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
			_temp.SendMessage ("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual void Chase_Target ()
	{
		if (target == null) {
			
			Attack_End (Monster_States_Cyclop.Idle);
			
		} else {
			
			Set_Animation (runAnimation, runAnimationSpeed);
			
			float angle = 0;
			Vector3 targetDir = Vector3.zero;
			
			float _run_speed = run_speed;
			
			angle = Mathf.Abs (RotateTowardsPosition (target.position, 360));
			
			// Forward speed drops with facing error: 0 degrees gives full speed, 45 gives half,
			// and 90 or more gives none, so the monster turns in place first.
			float _speed = Mathf.Clamp01 ((90 - angle) / 90);
			
			targetDir = _transform.TransformDirection (Vector3.forward * _speed);
			
			int _gravity = -5;
			
			GetComponent<Rigidbody> ().velocity = new Vector3 (0, _gravity, 0);
			GetComponent<Rigidbody> ().MovePosition (_transform.position + targetDir * _run_speed * Time.deltaTime);
			
			Vector3 tempDis = _transform.position - target.position;
			
			if (attack_Distance >= tempDis.magnitude) {
				monster_States = Monster_States_Cyclop.Attack;

				// Integer Random.Range excludes the upper bound, so attack_min is any clip index
				// and attack_max lies between attack_min and the last index.
				attack_min = Random.Range(0, attackAnimation.Length);
				attack_max = Random.Range(attack_min, attackAnimation.Length);

				attack_cur = 0;

				attack_type = attack_min;
				check_time = 0;
				
				_transform.Rotate (0, Angle (), 0);
			}
		}
	}
	
	public virtual void Check_Players ()
	{
		int _check_index = 0;
	
		// Skips null entries and any object with this monster's name.
		foreach (GameObject _temp in Player_Info.users_info) {
			
			if (_temp == null)
				continue;

			if (_temp.gameObject.name == gameObject.name)
				continue;
			
			// From the second candidate on, 8 of 11 rolls keep the nearer of the current and new
			// player, and otherwise the new one replaces it. After each candidate, 5 of 11 rolls
			// stop the scan.
			if (_check_index > 0 && Random.Range (0, 11) < 8) {
				target = Swap_Target (target.gameObject, _temp.gameObject);
			} else {
				target = _temp.gameObject.transform;
			}
			
			_check_index += 1;
			
			if (Random.Range (0, 11) > 5)
				break;
		}
		
		if (_check_index > 0 && target != null) {
			monster_States = Monster_States_Cyclop.Chasing;
			check_time = 0;
		}
	}
	
	/// <summary>
	/// Clears the target, combo bounds and flags, restarts check_time, unfreezes the body and stops
	/// sound; entering Idle then plays sound 7.
	/// </summary>
	public virtual void Attack_End (Monster_States_Cyclop _status)
	{
		monster_States = _status;
		check_time = 0;
		
		target = null;
		
		attack_flag = false;
		attack_type = 0;
		attack_Check_flag = false;
		
		GetComponent<Rigidbody> ().isKinematic = false;
		
		effect_Sound.Effect_Sound_Stop ();

		attack_min = 0;
		attack_max = 0;
		attack_cur = 0;

		stomp_Attack_ReadyAnimation_flag = false;
		stomp_AttackAnimation_flag = false;

		if(monster_States == Monster_States_Cyclop.Idle)
			effect_Sound.Effect_Sound_Play(7, false);

	}
	
	/// <summary>
	/// Several players can be hit at once: each one within attack_Distance plus 5 units and within
	/// _attack_range degrees either side of forward gets Send_Damage.
	/// </summary>
	public virtual void Check_Multiple_Attack (int _attack_range)
	{
		foreach (GameObject target_ in Player_Info.users_info) {
			
			if (target_ == null)
				continue;
			
			if(target_.gameObject.name == gameObject.name)
				continue;

			float distance = (_transform.position - target_.gameObject.transform.position).magnitude;
			
			if (distance > attack_Distance + 5.0f)
				continue;

			float angle = Mathf.Abs (Angle (target_.transform));

			if(angle > _attack_range)
				continue;

			gameObject.SendMessage ("Send_Damage", target_.gameObject);
						
		}
	}

	/// <summary>
	/// Returns the nearer transform; ties go to taget_0.
	/// </summary>
	public virtual Transform Swap_Target (GameObject taget_0, GameObject taget_1)
	{
		Vector3 temp_0 = _transform.position - taget_0.gameObject.transform.position;
		Vector3 temp_1 = _transform.position - taget_1.gameObject.transform.position;
		
		GameObject _temp = temp_0.magnitude <= temp_1.magnitude ? taget_0 : taget_1;
		
		return _temp.transform;
	}
	
	/// <summary>
	/// Example: a target 30 degrees to the right, with rotateSpeed 180 and a 0.02 s frame, turns
	/// 3.6 degrees and returns 30.
	/// </summary>
	public virtual float RotateTowardsPosition (Vector3 targetPos, float rotateSpeed)
	{
		Vector3 _relativePos = transform.InverseTransformPoint (targetPos);
		float angle = Mathf.Atan2 (_relativePos.x, _relativePos.z) * Mathf.Rad2Deg;
		float maxRotation = rotateSpeed * Time.deltaTime;
		float clampRotation = Mathf.Clamp (angle, -maxRotation, maxRotation);
		
		transform.Rotate (0, clampRotation, 0);
		
		return angle;
	}
	
	/// <summary>
	/// Signed yaw to the target in degrees, positive to the right, within -180 to 180; 0 when there
	/// is no target.
	/// </summary>
	public virtual float Angle ()
	{
		
		if (target == null)
			return 0;

		Vector3 relativePos = transform.InverseTransformPoint (target.position);
		float angle = Mathf.Atan2 (relativePos.x, relativePos.z) * Mathf.Rad2Deg;
		
		return angle;
	}
	
	public virtual float Angle (Transform _target)
	{
		
		if (_target == null)
		{
			return 0;
		}
		
		Vector3 relativePos = transform.InverseTransformPoint (_target.position);
		float angle = Mathf.Atan2 (relativePos.x, relativePos.z) * Mathf.Rad2Deg;
		
		return angle;
	}
	
	/// <summary>
	/// Sets the clip speed and makes the clip the component's default, so its name can be read back
	/// from Animation.clip before cross-fading.
	/// </summary>
	public virtual void Set_Animation (AnimationClip animation_clip, float animation_speed)
	{
		GetComponent<Animation> () [animation_clip.name].speed = animation_speed;
		GetComponent<Animation> ().clip = animation_clip;
		GetComponent<Animation> ().CrossFade (animation_clip.name);
	}

	/// <summary>
	/// String overload for a clip the component already holds; it cross-fades without changing the
	/// default clip.
	/// </summary>
	public virtual void Set_Animation (string animation_clip, float animation_speed)
	{
		GetComponent<Animation> () [animation_clip].speed = animation_speed;
		GetComponent<Animation> ().CrossFade (animation_clip);
	}
}
