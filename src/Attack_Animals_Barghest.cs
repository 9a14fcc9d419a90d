/*
 * Runs a monster's behaviour as a per-frame state machine: while isControll is set, Update adds
 * the frame time to check_time and calls the handler for monster_States, and each handler switches
 * state and resets check_time when its time is up. Idle waits, then picks a random point to wander
 * to. Walking moves toward that point and scans Player_Info.users_info for a target. Chasing runs
 * at the target and chooses a melee or jump attack by distance, and attacks hit nearby users
 * through a "Send_Damage" message. Attack_End resets the shared target and flags after each
 * attack, and Damage caps each hit and triggers Death at zero health.
 */
using System;
using UnityEngine;

/// <summary>
/// Check_State has no branch for Death, so a dead monster stops acting.
/// </summary>
public enum Monster_States_Barghest
{
	Idle,
	Walking,
	Chasing,
	Attack,
	Death,
	Jump_Attack,
	Jump_Attack_End
}

[Serializable]
public class Attack_Animals_Barghest : MonoBehaviour 
{
	public float health = 100;
	public float health_Max = 100;
	/// <summary>
	/// Cap on a single hit, set in Start.
	/// </summary>
	float damage_max;

	public float walk_speed = 1;
	public float run_speed = 3;
	public float attack_Distance = 0.8f;
	public GameObject BloodEffect;
	 Transform _transform;
	public bool isControll = false;
	/// <summary>
	/// Seconds spent in the current state. Every transition resets it, and on clients it is
	/// overwritten by received data.
	/// </summary>
	public float check_time;

	public AnimationClip[] idleAnimation;
	public int idleAnimation_type = 0;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip[] attackAnimation;
	public AnimationClip deathAnimation;
	public AnimationClip jump_AttackAnimation;
	/// <summary>
	/// Set on the first Jump_Attack frame so the leap force and sound are applied only once.
	/// </summary>
	bool jump_AttackAnimation_flag = false;
	
	public float runAnimationSpeed = 1;
	float idle_time = 3;
	float walk_time = 5;
	float attack_time = 1;



	/// <summary>
	/// Wander destination chosen in Idle.
	/// </summary>
	Vector3 freePosition;
	Transform target;

	bool attack_flag = false;
	public int attack_type = 0;
	bool attack_Check_flag = false;
	Effect_Sound effect_Sound;



	GameObject cameraShake;
	public Monster_States_Barghest monster_States;
	public SphereCollider body_collider;
	public int sound_attack = 0;



	public virtual void Start () {
		_transform = transform;

		cameraShake = GameObject.FindWithTag("CameraShake");
		effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));

		// Works out to 10000/360 for any nonzero health_Max; with 100 it is 100/3.6 ≈ 27.78.
		damage_max = health_Max/(360*health_Max/10000);
		// Physics must not tip the body; all turning is done with explicit Rotate calls.
		this.GetComponent<Rigidbody>().freezeRotation = true;		
	}
	
	public virtual void Update () {	
		// Only the instance given control (the master, via the remote component) runs the AI.
		if(!isControll)return;
		Check_State();		
	}

	public virtual void Check_State(){
		check_time += Time.deltaTime;

		if(monster_States == Monster_States_Barghest.Idle) Idle();
		else if(monster_States == Monster_States_Barghest.Walking) Warking();
		else if(monster_States == Monster_States_Barghest.Chasing) Chase_Target();
		else if(monster_States == Monster_States_Barghest.Attack) Attack();
		else if(monster_States == Monster_States_Barghest.Jump_Attack) Jump_Attack();
		else if(monster_States == Monster_States_Barghest.Jump_Attack_End) Jump_Attack_End();


		// The scan runs after the handler, so a Walking frame that just switched to Idle does not
		// pick a target.
		if(monster_States == Monster_States_Barghest.Walking) Check_Players();
	}

	public virtual void Idle(){
		if(check_time >= idle_time){
			monster_States = Monster_States_Barghest.Walking;		
			// Random.Range with ints excludes the maximum, so the offset is -10 to 9 on x and z.
			freePosition = new Vector3(_transform.position.x + UnityEngine.Random.Range(-10, 10), _transform.position.y, _transform.position.z + UnityEngine.Random.Range(-10, 10));
			check_time = 0;
			target = null;
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;
			// Made non-kinematic again so Walking can move it through the rigidbody.
			this.GetComponent<Rigidbody>().isKinematic = false;
		}else{
			Set_Animation(idleAnimation[idleAnimation_type], 1);
			// Kinematic while idle so collisions cannot push the body.
			this.GetComponent<Rigidbody>().isKinematic = true;
		}
	}

	
	public virtual void Warking(){
		if(check_time >= walk_time){
			monster_States = Monster_States_Barghest.Idle;	
			check_time = 0;	
		}else{
			Set_Animation(walkAnimation, 1);
			float angle = RotateTowardsPosition(freePosition, 180);

			// Resetting velocity each frame drops any sideways drift and keeps a constant downward
			// pull, while MovePosition does the forward motion.
			int g = -5;
			this.GetComponent<Rigidbody>().velocity = new Vector3(0, g, 0); 
			this.GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);	
		}
	}

	public virtual void Jump_Attack(){
		if(target == null){
			Attack_End(Monster_States_Barghest.Idle);
		}else if(check_time >= GetComponent<Animation>()[jump_AttackAnimation.name].length){
			Check_Multiple_Attack(45);
			Attack_End(Monster_States_Barghest.Idle);	
		}else if(!jump_AttackAnimation_flag){
			jump_AttackAnimation_flag = true;
			Set_Animation(jump_AttackAnimation, 1);

			if(target != null){
				RotateTowardsPosition(target.position, 360);
				// RotateTowardsPosition turns only partway; Angle() then measures what is left
				// from the new facing, so this Rotate makes the monster face the target exactly.
				_transform.Rotate(0, Angle(), 0);
			}
			GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 800);
			// Int range 2 to 6, picks one of the attack sounds.
			sound_attack = UnityEngine.Random.Range(2, 7);	
			effect_Sound.Effect_Sound_Play(sound_attack, false);
		}else if(!GetComponent<Animation>().IsPlaying(jump_AttackAnimation.name)){
			Attack_End(Monster_States_Barghest.Idle);				
		}			
	}

	public virtual void Jump_Attack_End(){

		Set_Animation(idleAnimation[idleAnimation_type], 1);
		if(check_time >= 1) Attack_End(Monster_States_Barghest.Walking);
	}

	//====================================================================================================
	public virtual void Attack(){
		if(target == null){
			Attack_End(Monster_States_Barghest.Idle);
		}else if(check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length){
			Attack_End(Monster_States_Barghest.Idle);	
		}else if(!attack_flag){
			attack_flag = true;
			// ClampForever holds the last frame, so the attack normally ends through the
			// check_time branch.
			GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
			Set_Animation(attackAnimation[attack_type], 1);
			sound_attack = UnityEngine.Random.Range(2, 7);	
			effect_Sound.Effect_Sound_Play(sound_attack, false);

			RotateTowardsPosition(target.position, 360);
			_transform.Rotate(0, Angle(), 0);
		}else if(!GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name)){
			Attack_End(Monster_States_Barghest.Idle);				
		}else if(!attack_Check_flag && GetComponent<Animation>()[attackAnimation[attack_type].name].time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length/2){
			Debug.Log("Attack_Normal==============================");
			attack_Check_flag = true;
			Check_Multiple_Attack(45);		
		}

	}

	public virtual void Damage(int _damage){
		if(monster_States == Monster_States_Barghest.Death) return;
		// Example: a hit of 50 with the default health_Max is cut to (int)27.78 = 27.
		if(_damage > damage_max)_damage =  (int)damage_max;
		health = health - _damage;
		Blood();
		if(health <= 0){
			monster_States = Monster_States_Barghest.Death;
			check_time = 0;
			// Health is clamped so it never goes negative.
			health = 0;
			Death();
		}
	}

	public virtual void Death(){
		Debug.Log("Death======================");
		// The new layer and tag mark the body as a ragdoll for other code.
		gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		gameObject.tag = "Ragdoll";
		effect_Sound.Effect_Sound_Play(7, false);	
		// Once stops the clip at its end instead of looping; it plays at half speed.
		GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
		Set_Animation(deathAnimation, 0.5f);
			
	}

	public virtual void Blood() {
			if(BloodEffect){
				// Guards calls made before Start has cached the transform.
				if(_transform == null) return;
				Instantiate(BloodEffect, _transform.position+Vector3.up*0.2f, _transform.rotation);
			}
		}
	//=========================================================================================================

	public virtual void Chase_Target(){

		if(target == null){
			Attack_End(Monster_States_Barghest.Idle);			
		}else{
			Set_Animation(runAnimation, runAnimationSpeed);	
		
			float angle;
			Vector3 out_put_vec;
			// Absolute yaw to the target; the turn is limited to 360 degrees per second.
			angle = Mathf.Abs(RotateTowardsPosition(target.position, 360));
			
			// Forward speed falls with the turn needed: 0° gives 1, 45° gives 0.5, 90° or more
			// gives 0, so the monster turns in place toward a target behind it.
			var clampedSpeed = Mathf.Clamp01( (90 - angle) / 90 );
			out_put_vec = _transform.TransformDirection(Vector3.forward * clampedSpeed);
			

			int g = -5;
			this.GetComponent<Rigidbody>().velocity = new Vector3(0, g, 0); 
			
			this.GetComponent<Rigidbody>().MovePosition(_transform.position + out_put_vec * run_speed * Time.deltaTime);		

			Vector3 distance = (_transform.position - target.position);

			// With attack_Distance 0.8, a melee attack starts at 0.8 or closer and a jump attack
			// at 1.6 to 2.4. Between 0.8 and 1.6, or beyond 2.4, chasing goes on.
			if(distance.magnitude <= attack_Distance){
				monster_States = Monster_States_Barghest.Attack;			
				check_time = 0;
				_transform.Rotate(0, Angle(), 0);		
				// Exclusive maximum, so any index of attackAnimation.
				attack_type = UnityEngine.Random.Range(0, attackAnimation.Length);

			}else if(distance.magnitude <= attack_Distance*3 && distance.magnitude >= attack_Distance*2){
				monster_States = Monster_States_Barghest.Jump_Attack;			
				check_time = 0;
				_transform.Rotate(0, Angle(), 0);		
			}
				




		}
	}
	//======================================================================
	public virtual void Check_Players(){		
		// Skips null entries and any user with this object's name. After the first pick, each
		// further user has an 8-in-11 chance that the nearer of it and the current target is kept,
		// otherwise it takes over. After each user there is a 6-in-11 chance to stop scanning.
		int count = 0;

		foreach(GameObject user in Player_Info.users_info){
			if(user == null) continue;
			if(user.gameObject.name == gameObject.name) continue;
			if(count > 0 && UnityEngine.Random.Range(0, 11) < 8){
				target = Swap_Target(target.gameObject, user.gameObject);
				
			}else{
				target = user.gameObject.transform;
			}				
			count = count+1;
			if(UnityEngine.Random.Range(0,11) > 5){
				break;
			}
		}
		
		if(count>0 && target != null){
			monster_States = Monster_States_Barghest.Chasing;	
			check_time = 0;
		}

	}
	//======================================================
	public virtual void Attack_End(Monster_States_Barghest _status){
		monster_States = _status;
		check_time = 0;
		target = null;
		attack_flag = false;
		attack_type = 0;
		attack_Check_flag = false;
		this.GetComponent<Rigidbody>().isKinematic = false;

		jump_AttackAnimation_flag = false;

		effect_Sound.Effect_Sound_Stop();

		if(monster_States == Monster_States_Barghest.Idle){
			// Random idle pose for the next Idle state; pose 0 plays sound 0, others sound 1.
			idleAnimation_type = UnityEngine.Random.Range(0, idleAnimation.Length);
			if(idleAnimation_type == 0) effect_Sound.Effect_Sound_Play(0, false);	
			else effect_Sound.Effect_Sound_Play(1, false);	
		}			

		cameraShake.SendMessage("Set_Shake", false, SendMessageOptions.DontRequireReceiver);	
	}

	/// <summary>
	/// Damages each user within reach and within _attack_range degrees of the monster's facing.
	/// With the default attack_Distance, reach is 3.8.
	/// </summary>
	public virtual void Check_Multiple_Attack(int _attack_range){
		var count = 0;

		foreach(GameObject user in Player_Info.users_info){
			if(user == null) continue;
			if(user.gameObject.name == gameObject.name) continue;
			Vector3 distance = (_transform.position - user.gameObject.transform.position);	

			Debug.Log("distance============== "+distance.magnitude);	
			Debug.Log(" Mathf.Abs( Angle() )============== "+ Mathf.Abs( Angle() ));		
			
			if(distance.magnitude > attack_Distance+3+count) continue;
			if(Mathf.Abs( Angle(user.transform) ) > _attack_range) continue;
			
			// The damage is handled by a "Send_Damage" receiver on this same object, with the user
			// as argument.
			gameObject.SendMessage("Send_Damage", (user.gameObject));	
		}
	}	

	/// <summary>
	/// Returns the nearer of the two; on a tie the first is kept.
	/// </summary>
	public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1){

		Vector3 distance_0 = (_transform.position - taget_0.gameObject.transform.position);
		Vector3 distance_1 = (_transform.position - taget_1.gameObject.transform.position);

		GameObject target;
		target = distance_0.magnitude <= distance_1.magnitude ? taget_0 : taget_1; 

		return target.transform;
	}
	//===============================
	public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed) {
	   // Atan2(x, z) in local space gives signed yaw: 0 straight ahead, positive to the right,
	   // ±180 behind.
	   Vector3 localTarget = transform.InverseTransformPoint(targetPos);
	   float angle = Mathf.Atan2(localTarget.x, localTarget.z) * Mathf.Rad2Deg;

	   float eulerAngleVelocity = rotateSpeed * Time.deltaTime;
	   // Caps the turn per frame: at 360°/s and 0.02 s it is 7.2°. The returned angle is the full
	   // error measured before turning.
	   float eulerAngle = Mathf.Clamp(angle, -eulerAngleVelocity, eulerAngleVelocity);
	   transform.Rotate(new Vector3(0, eulerAngle, 0));
	   return angle;
	}

	/// <summary>
	/// Same yaw measure for the current target without turning; 0 when there is none.
	/// </summary>
	public virtual float Angle() {
		if(target == null) return 0;
		Vector3 localTarget = transform.InverseTransformPoint(target.position);
		float angle = Mathf.Atan2(localTarget.x, localTarget.z) * Mathf.Rad2Deg;
		return angle;
	}

	public virtual float Angle(Transform _target) {
		if(_target == null) return 0;
		Vector3 localTarget = transform.InverseTransformPoint(_target.position);
		float angle = Mathf.Atan2(localTarget.x, localTarget.z) * Mathf.Rad2Deg;
		return angle;
	}


	public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed){
		GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
		// Setting clip matters because the remote component sends clip.name as the current
		// animation.
		GetComponent<Animation>().clip = animation_clip;
		GetComponent<Animation>().CrossFade(animation_clip.name);		
	}

	/// <summary>
	/// Name-based overload used when applying received animation; it leaves the clip field
	/// unchanged.
	/// </summary>
	public virtual void Set_Animation(String animation_clip, float animation_speed){
		GetComponent<Animation>()[animation_clip].speed = animation_speed;
		GetComponent<Animation>().CrossFade(animation_clip);		
	}

}
