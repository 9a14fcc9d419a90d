/*
 * Drives a skeleton monster's behaviour as a timed state machine that runs each frame only when
 * isControll is set. Check_State dispatches on monster_States, with check_time counting seconds in
 * the current state: Idle and Warking alternate, player detection during walking leads to Chasing,
 * reaching attack range starts a random chain of attack clips, and a single-clip chain leads into
 * a stomp wind-up and stomp. Attack_End is the shared exit that clears the per-attack flags and
 * counters and picks the next state. Damage and Death run independently of the AI loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Death has no branch in Check_State, so once set the AI loop does nothing further for this
/// skeleton.
/// </summary>
public enum Monster_States_Skeleton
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
public class Attack_Animals_Skeleton : MonoBehaviour{
	public float health = 100;
	public float health_Max = 100;
	/// <summary>
	/// Per-hit damage cap, set in Start from health_Max.
	/// </summary>
	private float damage_max;
	public float walk_speed = 1f;
	public float run_speed = 3f;
	public float attack_Distance = 0.8f;
	
	public GameObject BloodEffect;
	public Transform blood_position;
	public int blood_size = 5;	
	private Transform _transform;
	
	/// <summary>
	/// When false, Update skips the whole state machine.
	/// </summary>
	public bool isControll;
	/// <summary>
	/// Seconds spent in the current state; every state compares it against a duration or clip
	/// length, and each transition resets it to 0.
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
	
	private	float idle_time = 3;
	private float walk_time = 5;
	private	float attack_time = 1;
	
	private	Vector3 freePosition;
	private	Transform target;

	private	bool attack_flag;
	public	int attack_type;
	private bool attack_Check_flag;
	
	private	Effect_Sound effect_Sound;
	private	GameObject cameraShake;
	
	public	Monster_States_Skeleton monster_States;
	public	int monster_pattern;
	public CapsuleCollider body_collider;
	/// <summary>
	/// The attack chain plays clip indices from attack_min up to attack_max, with attack_cur
	/// counting the clips finished so far.
	/// </summary>
	private int attack_min;
	private int attack_max;
	private int attack_cur;
	
	// Use this for initialization
	public virtual void Start () {
		_transform = transform;
		cameraShake = GameObject.FindWithTag("CameraShake");
		effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
		// The expression reduces to 10000/360 for any nonzero health_Max, so the cap is about
		// 27.78 and Damage clamps hits to 27.
		damage_max = health_Max/(360*health_Max/10000);
		GetComponent<Rigidbody>().freezeRotation = true;
	}
	
	public virtual void Update () {
		if(!isControll) return;
		Check_State();
	}
	
	/// <summary>
	/// The stomp coroutine is started again on every frame spent in Stomp_Attack, and its flags
	/// decide what each run does.
	/// </summary>
	public virtual void Check_State(){
		check_time += Time.deltaTime;
	
		if(monster_States == Monster_States_Skeleton.Idle)
			Idle();
		else if(monster_States == Monster_States_Skeleton.Walking)
			Warking();
		else if(monster_States == Monster_States_Skeleton.Chasing)
			Chase_Target();
		else if(monster_States == Monster_States_Skeleton.Attack)
			Attack();
		else if(monster_States == Monster_States_Skeleton.Stomp_Attack_Ready)
			Stomp_Attack_Ready();
		else if(monster_States == Monster_States_Skeleton.Stomp_Attack)
			StartCoroutine(Stomp_Attack());
			
		// Players are only looked for after dispatch, so a frame in which Warking has just
		// switched to Idle does no detection.
		if(monster_States == Monster_States_Skeleton.Walking)
			Check_Players();
	}
	
	// 대기 
	public virtual void	Idle () {
		if(check_time >= idle_time) {
			monster_States = Monster_States_Skeleton.Walking;
			// Random.Range with int bounds excludes the maximum, so the wander point is offset by
			// -10 to 9 units on x and z.
			freePosition = new Vector3(_transform.position.x + Random.Range(-10,10), _transform.position.y, _transform.position.z + Random.Range(-10,10));
			check_time = 0;
			target = null;
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false; 
			
			// The body stays kinematic while idling so it cannot be pushed, and it becomes
			// non-kinematic again for movement.
			GetComponent<Rigidbody>().isKinematic = false;
			idleAnimation_type = 0;
		}else {
			Set_Animation(idleAnimation[idleAnimation_type],1);
			GetComponent<Rigidbody>().isKinematic = true;
		}
	}
	
	// 걸기 
	public virtual void	Warking () {
		if(check_time >= walk_time) {
			monster_States = Monster_States_Skeleton.Idle;
			check_time = 0;
		}
		else {
			Set_Animation(walkAnimation,1);
			RotateTowardsPosition(freePosition,180);
			// The constant downward velocity stands in for gravity, which the remote component
			// turns off, while MovePosition does the forward step.
			int y_gravity = -5;
			GetComponent<Rigidbody>().velocity = new Vector3(0,y_gravity,0);
			GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
		}
	}
	
	public virtual void Stomp_Attack_Ready(){
		// The wind-up lasts exactly its clip length and then moves on to the stomp. If the clip
		// stops playing earlier, the skeleton returns to Idle instead.
		if(check_time >= GetComponent<Animation>()[stomp_Attack_ReadyAnimation.name].length) {
			Attack_End(Monster_States_Skeleton.Stomp_Attack);
		}else if(!stomp_Attack_ReadyAnimation_flag){		
			stomp_Attack_ReadyAnimation_flag = true;
			Set_Animation(stomp_Attack_ReadyAnimation,1);
			effect_Sound.Effect_Sound_Play(1);	
		}else if(!GetComponent<Animation>().IsPlaying(stomp_Attack_ReadyAnimation.name))
			Attack_End(Monster_States_Skeleton.Idle);
	}
	
	/// <summary>
	/// On its first run it starts the clip and, one second later, shakes the camera and plays sound
	/// 2. Later runs apply the hit once at half the clip and end the stomp when the clip stops or
	/// check_time passes its length.
	/// </summary>
	public virtual IEnumerator Stomp_Attack(){
		if(check_time >= GetComponent<Animation>()[stomp_AttackAnimation.name].length) {
			Attack_End(Monster_States_Skeleton.Idle);
		}else if(!attack_flag) {
			attack_flag = true;
			Set_Animation(stomp_AttackAnimation,1);
			yield return new WaitForSeconds(1);
			cameraShake.SendMessage("Start_Shake" ,SendMessageOptions.DontRequireReceiver );
			effect_Sound.Effect_Sound_Play(2);
		}else {
			if(!GetComponent<Animation>().IsPlaying(stomp_AttackAnimation.name)) {
				Attack_End(Monster_States_Skeleton.Idle);
			}else if(!attack_Check_flag && GetComponent<Animation>()[stomp_AttackAnimation.name].time >= GetComponent<Animation>()[stomp_AttackAnimation.name].length /2) {
				attack_Check_flag = true;
					Check_Multiple_Attack(45);	
			}
		}
	}
	
	// 공격 
	public virtual void Attack() {
		// When a clip's length has elapsed, the chain advances. Example with four clips, min 1 and
		// max 2: clip 1 plays, then clip 2, then 3 > 2 ends in Idle. With min and max both 3, the
		// chain ends after one clip with attack_cur 1 and goes to the stomp wind-up.
		if(target == null) {
			Attack_End(Monster_States_Skeleton.Idle);
		}else if(check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length) {
			attack_cur++;
			if((attack_min+attack_cur) > (attack_max)) {
				Debug.Log("Attack ================================== " + attack_max);
				if(attack_cur <= 1 ) Attack_End(Monster_States_Skeleton.Stomp_Attack_Ready);
				else Attack_End(Monster_States_Skeleton.Idle);
				return;
			}else{
				check_time = 0;
				attack_type = (attack_min+attack_cur);
				attack_flag = false;
				attack_Check_flag = false; 
			}
		}
		
		// Attack_End above clears target, so this stops the rest of the frame from using it.
		if(target == null) return;
		
		if(!attack_flag) {
			attack_flag = true;
			// ClampForever holds the last frame, so moving to the next clip is driven by
			// check_time reaching the clip length.
			GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
			
			Set_Animation(attackAnimation[attack_type],attackAnimation_speed[attack_type]);
			// The turn is limited to 360 degrees per second, and then the rest of the signed angle
			// is added on top.
			RotateTowardsPosition(target.position,360);
			_transform.Rotate(0,Angle(),0);

			effect_Sound.Effect_Sound_Play(0);
		}else if(!GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name))
			Attack_End(Monster_States_Skeleton.Idle);
		else if(!attack_Check_flag && GetComponent<Animation>()[attackAnimation[attack_type].name].time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length /2){
			Debug.Log("Attack_Normal==============================");
			attack_Check_flag = true;
			Check_Multiple_Attack(45);	
		}
	}
	
	/// <summary>
	/// Hits after death are ignored. Each hit is capped at damage_max, spawns blood, and at zero or
	/// below clamps health to 0 and switches to Death.
	/// </summary>
	public virtual void Damage(int _damage){
		if(monster_States == Monster_States_Skeleton.Death) return;
		if(_damage > damage_max) _damage = (int)damage_max;
		
		health -= _damage;
		Blood();
		if(health <= 0){
			gameObject.SendMessage("Death_Boss" ,SendMessageOptions.DontRequireReceiver );
			monster_States = Monster_States_Skeleton.Death;
			check_time = 0;
			health = 0;
			Death();
		}
	}
	
	public virtual void Death(){
		Debug.Log("Death======================");
		// The new layer and tag are set before the death clip plays, at half speed and only once.
		gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		gameObject.tag = "Ragdoll";	
		
		effect_Sound.Effect_Sound_Play(3);
		GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
		Set_Animation(deathAnimation,0.5f);
	}
		
	public virtual void Blood(){
		if(BloodEffect){
			// Without a set spawn point, blood appears one unit below the object's own origin.
			if(blood_position == null) blood_position = gameObject.transform;
			GameObject blood = Instantiate(BloodEffect, blood_position.position + Vector3.down,Quaternion.identity) as GameObject;
			blood.SendMessage("Set_Blood",blood_size ,SendMessageOptions.DontRequireReceiver );
		}
	}
	
	public virtual void Chase_Target(){
		if(target == null) {
			Attack_End(Monster_States_Skeleton.Idle);
		}else {
			Set_Animation(runAnimation,runAnimationSpeed);		

			// Forward speed falls with the absolute turn angle: 0° gives full speed, 45° half
			// speed, and 90° or more stops forward movement while turning.
			float ang = Mathf.Abs(RotateTowardsPosition(target.position,360));
			float target_speed = Mathf.Clamp01((90 - ang)/90);
			Vector3 target_pos = _transform.TransformDirection(Vector3.forward)*target_speed;
			int y_gravity = -5;
			GetComponent<Rigidbody>().velocity = new Vector3(0,y_gravity,0);
			GetComponent<Rigidbody>().MovePosition(_transform.position + target_pos * run_speed * Time.deltaTime); 
			
			Vector3 Distance_Check = _transform.position - target.position;
			if(Distance_Check.magnitude <= attack_Distance) {
				monster_States = Monster_States_Skeleton.Attack;
					// The first attack index is uniform over all clips, and the last is drawn from
					// the first up to the final clip, so the chain never runs backwards.
					attack_min = Random.Range(0, attackAnimation.Length);
					attack_max = Random.Range(attack_min, attackAnimation.Length);
					attack_cur = 0;
				attack_type = attack_min;
				check_time = 0;
				
				// The skeleton snaps to face the target fully when the attack begins.
				_transform.Rotate(0,Angle(),0);
			}
		}
	}
	
	/// <summary>
	/// Players are visited in list order, skipping null entries and anything with this object's
	/// name. The first one found becomes the target. Each later one becomes the target outright
	/// with chance 3/11, and otherwise the nearer of it and the current target is kept.
	/// </summary>
	public virtual void Check_Players(){
		int index = 0;
		foreach(GameObject objTarget in Player_Info.users_info){
			if(objTarget == null){
				continue;
			}else  if(objTarget.gameObject.name == gameObject.name){//자기자신
				continue;
			}else {
				if(index > 0 ){
					if(Random.Range(0,11) < 8){ // probability ~ 8
						target = Swap_Target(target.gameObject, objTarget.gameObject);
					}else{
						target = objTarget.gameObject.transform;		
					}
				} else {
					target = objTarget.gameObject.transform;
				}
				index++; 
				// After each candidate, the scan stops with chance 5/11 (a roll of 6 to 10).
				if(Random.Range(0,11) > 5 ) break; // probability ~ 5
			}
		}
		
		if(index > 0 && target != null) {
			monster_States = Monster_States_Skeleton.Chasing;
			check_time = 0;
		}
	}
	
	/// <summary>
	/// Besides setting the new state, it clears target, the attack flags, the chain counters and
	/// the stomp flags and stops the current sound. Sound 4 plays only when the new state is Idle.
	/// </summary>
	public virtual void Attack_End(Monster_States_Skeleton _status){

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
		if(monster_States == Monster_States_Skeleton.Idle)
			effect_Sound.Effect_Sound_Play(4);
	}
	
	// 다중 공격 체크 
	public virtual void Check_Multiple_Attack(int _attack_range) {
		foreach(GameObject objTarget in Player_Info.users_info){
				if(objTarget == null){
					continue;
				}else  if(objTarget.gameObject.name == gameObject.name){//자기자신
					continue;
				}else {
				Vector3 Distance_Check = _transform.position - objTarget.gameObject.transform.position;
				if(Distance_Check.magnitude <= attack_Distance +5 && Mathf.Abs(Angle(objTarget.transform)) <= _attack_range) {
					gameObject.SendMessage("Send_Damage", objTarget.gameObject );
				}
			}
		}
	}
	
	/// <summary>
	/// The first argument wins when both are at equal distance.
	/// </summary>
	public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1) {
		Vector3 Distance_Check_0 = _transform.position - taget_0.gameObject.transform.position;
		Vector3 Distance_Check_1 = _transform.position - taget_1.gameObject.transform.position;
		GameObject target = Distance_Check_0.magnitude <= Distance_Check_1.magnitude ?  taget_0 :  taget_1;
		return target.transform;
	}
	
	/// <summary>
	/// Example: at 360°/s and 0.02 s per frame the turn is capped at 7.2°. A target 30° to the
	/// right turns the skeleton 7.2°, and the full 30 is still returned.
	/// </summary>
	public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed) {
		Vector3 relative = transform.InverseTransformPoint(targetPos);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		// Clamp it with the max rotation speed
		float maxRotation = rotateSpeed * Time.deltaTime;
		float clampedAngle = Mathf.Clamp(angle, -maxRotation, maxRotation);
		// Rotate
		transform.Rotate(0, clampedAngle, 0); 
		
		return angle;
	}
		
	/// <summary>
	/// Signed yaw in degrees from facing to target, positive to the right, or 0 when there is no
	/// target.
	/// </summary>
	public virtual float Angle() {
		if(target == null) return 0;
		Vector3 relative = transform.InverseTransformPoint(target.position);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		return angle;
	}
	
	public virtual float Angle(Transform _target ) {
		if(_target == null) return 0;
		Vector3 relative = transform.InverseTransformPoint(_target.position);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		return angle;
	}
	
	/// <summary>
	/// The clip overload also sets Animation.clip, whose name the remote component sends to other
	/// clients.
	/// </summary>
	public virtual void Set_Animation(AnimationClip animation_clip , float animation_speed){
		GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
		GetComponent<Animation>().clip  = animation_clip;
		GetComponent<Animation>().CrossFade(animation_clip.name);
	}
	
	/// <summary>
	/// The string overload is used on receiving clients and leaves Animation.clip unchanged.
	/// </summary>
	public virtual void Set_Animation(string animation_clip , float animation_speed){
		GetComponent<Animation>()[animation_clip].speed = animation_speed;
		GetComponent<Animation>().CrossFade(animation_clip);
	}
}
