/*
 * Drives a boss monster through a per-frame state machine. On the ground it idles, wanders to
 * random points, and chases and melee-attacks one of the players it samples. After enough hits it
 * takes off, flies above a player, fires a volley of projectiles, flies down and lands. Update
 * calls Check_State only while isControll is set. Each state method reads the shared check_time
 * timer and changes monster_States itself, resetting check_time on most switches. Damage takes
 * hits from outside, caps them, and leads either to death or to the take-off. Players come from
 * Player_Info.users_info, and sounds go through the Effect_Sound component found in Start.
 */
using UnityEngine;

/// <summary>
/// Check_State has no branch for Death, so once a wyvern is in that state no state method runs for
/// it again.
/// </summary>
public enum Monster_States_Wyvern
{
	Idle,
	Walking,
	Chasing,
	Attack,
	Death,
	Legs_to_Air,
	Flying_Target,
	Flying_Attack,
	Legs_to_Landing
}

[System.Serializable]
public class Attack_Animals_Wyvern : MonoBehaviour {
	
	public float health = 100;
	public float health_Max = 100;
	/// <summary>
	/// Per-hit damage cap set in Start. The formula simplifies to 10000/360, about 27.78, whatever
	/// health_Max is (as long as it is not zero).
	/// </summary>
	private float damage_max;
	
	public float walk_speed = 1.0f;
	public float run_speed = 3.0f;
	
	public float attack_Distance = 0.8f;
	
	public GameObject BloodEffect;
	public Transform blood_position;
	public int blood_size = 5;
	private Transform _transform;
	
	/// <summary>
	/// Check_State only runs while this is true. While it is false the wyvern keeps its state but
	/// does nothing.
	/// </summary>
	public bool isControll;
	
	//check
	public float check_time;
	
	//animations
	public AnimationClip[] idleAnimation;
	/// <summary>
	/// Index into idleAnimation. It is re-rolled each time Idle hands over to Walking, and
	/// Attack_End reads it to choose between idle sounds 1 and 2.
	/// </summary>
	public int idleAnimation_type;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip[] attackAnimation;
	public AnimationClip deathAnimation;
	public AnimationClip jump_to_water_Animation;
	/// <summary>
	/// Keeps the take-off clip from being restarted every frame in Legs_to_Air.
	/// Set_Flying_Target_Attack and Attack_End clear it.
	/// </summary>
	private bool jump_to_water_Animation_flag;
	public AnimationClip water_Get_Out_Animation;
	/// <summary>
	/// Same guard for the landing clip in Legs_to_Landing. Attack_End clears it.
	/// </summary>
	private bool water_Get_Out_Animation_flag;
	public AnimationClip flying_Animation;
	//===
	public float runAnimationSpeed = 1.0f;

	//idle walk
	private float idle_time = 3.0f;
	private float walk_time = 5.0f;
	
	//attack
	private float attack_time = 1.0f;
	
	/// <summary>
	/// Wander point chosen when Idle ends, up to 10 units away on x and z at the current height.
	/// </summary>
	private Vector3 freePosition;
	private Transform target;
	/// <summary>
	/// True once the current attack clip has been started, so Attack starts it only once.
	/// </summary>
	private bool attack_flag;//attack timer
	public int attack_type;//attack animations
	/// <summary>
	/// True once the mid-clip hit check has run, so each attack deals damage at most once.
	/// </summary>
	private bool attack_Check_flag;//count damage
	
	//etc
	private Effect_Sound effect_Sound;
	
	//Monster States
	public Monster_States_Wyvern monster_States;
	/// <summary>
	/// The state Flying_Target switches to when it arrives or times out. It is either Flying_Attack
	/// (after take-off) or Legs_to_Landing (after the volley).
	/// </summary>
	private Monster_States_Wyvern monster_States_next;
	
	//damage_count
	public int damage_count = 30;
	/// <summary>
	/// Hits taken since the last take-off. When it reaches damage_count, Damage starts the flight.
	/// </summary>
	private int damage_count_temp;
	
	//Wyvern
	public Vector3 fly_target;//Target with the title object location
	//Flying_Attack
	public SphereCollider body_collider;
	public GameObject air_ball;
	public Transform air_ball_transform;
	public float air_ball_time;
	public float air_ball_fire_time = 1.0f;
	/// <summary>
	/// Projectile-firing turns counted in the current volley. A turn with no player found forces
	/// the count to the limit, which ends the volley.
	/// </summary>
	private int air_ball_count;
	/// <summary>
	/// Volley length. Set_Flying_Target_Attack redraws it from its own current value, so it can
	/// stay the same or grow from one flight to the next but never shrink.
	/// </summary>
	private int air_ball_count_max = 10;
	public Vector3 target_flying_Attack;//Target attack on flight

	public void Start(){
		_transform = this.transform;
		effect_Sound = this.gameObject.GetComponent(typeof(Effect_Sound)) as Effect_Sound;
		// Example with health_Max 100: 360*100/10000 = 3.6, and 100/3.6 ≈ 27.78, so any hit of 28
		// or more is cut to 27.
		damage_max = health_Max/(360*health_Max/10000);
		// Keeps physics from tipping the body over. Facing is changed only by the explicit Rotate
		// calls.
		GetComponent<Rigidbody>().freezeRotation = true;
	}

	public void Update(){
		if(!isControll)return;
		
		Check_State();
	}

	public virtual void Check_State(){
		// check_time grows every controlled frame, in all states. The state methods compare it
		// against their own limits and reset it when they switch.
		check_time += Time.deltaTime;
		
		if(monster_States == Monster_States_Wyvern.Idle)Idle();
		else if(monster_States == Monster_States_Wyvern.Walking)Warking();
		else if(monster_States == Monster_States_Wyvern.Chasing)Chase_Target();
		else if(monster_States == Monster_States_Wyvern.Attack)Attack();
		else if(monster_States == Monster_States_Wyvern.Legs_to_Air)Legs_to_Air();
		else if(monster_States == Monster_States_Wyvern.Flying_Target)Flying_Target();
		else if(monster_States == Monster_States_Wyvern.Flying_Attack)Flying_Attack();
		else if(monster_States == Monster_States_Wyvern.Legs_to_Landing)Legs_to_Landing();
		
		
		// This runs after the state method, so a wandering wyvern can switch straight to Chasing
		// in the same frame it walked.
		if(monster_States == Monster_States_Wyvern.Walking)Check_Players();
	}

	public virtual void Start_Legs_to_Air(){
		Vector3 player_Position_Vector = Return_Player_Position();
		// Vector3.zero means no player was found. The take-off is skipped and damage_count_temp is
		// left unreset, so the next hit tries again.
		if(player_Position_Vector == Vector3.zero)return;
		// Aims 30 units above the chosen player. Flying_Target climbs toward this point before the
		// volley.
		fly_target = player_Position_Vector + Vector3.up*30;
		
		monster_States = Monster_States_Wyvern.Legs_to_Air;
		check_time = 0;
		// Gravity stays off through the whole flight until Attack_End turns it back on.
		GetComponent<Rigidbody>().useGravity = false;
		damage_count_temp = 0;

	}

	public virtual void Idle(){
		if(check_time < idle_time){
			Set_Animation(idleAnimation[idleAnimation_type],1);
			// Kinematic while idle so the body stays put. It is released when wandering starts.
			GetComponent<Rigidbody>().isKinematic = true;
			
		}else{
			Debug.Log("Idle===============");
			monster_States = Monster_States_Wyvern.Walking;
			
			// The int overload of Random.Range excludes its maximum, so each offset is between -10
			// and 9.
			freePosition = new Vector3(_transform.position.x + Random.Range(-10,10),_transform.position.y,_transform.position.z + Random.Range(-10,10));
			check_time = 0;
			
			//Attack
			target = null;
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;
			GetComponent<Rigidbody>().isKinematic = false;
			
			idleAnimation_type = Random.Range(0,idleAnimation.Length);
		}
	}

	public virtual void Warking(){//Move to the set position
		if(check_time < walk_time){
			Set_Animation(walkAnimation,1);
			RotateTowardsPosition(freePosition,180);
			
			// A constant downward velocity keeps the body pressed to the ground while MovePosition
			// does the horizontal motion.
			int height = -5;
			GetComponent<Rigidbody>().velocity = new Vector3(0,height,0);
			
			// Walks along its current facing, not straight at freePosition. RotateTowardsPosition
			// turns it at most 180 degrees per second, so the path curves.
			GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward ) * walk_speed * Time.deltaTime);
			
			
		}else{
			monster_States = Monster_States_Wyvern.Idle;
			check_time = 0;
			return;
		}
	}
	
	public virtual void Flying_Attack(){
		air_ball_time += Time.deltaTime;
		// Fires at most once every air_ball_fire_time seconds. air_ball_time carries on across
		// frames until the interval is reached.
		if(air_ball_time < air_ball_fire_time)return;
		air_ball_time = 0;
		target_flying_Attack = Return_Player_Position();
		if(target_flying_Attack != Vector3.zero){
			// Aims 1.5 units above the player's position.
			target_flying_Attack += Vector3.up * 1.5f;
			Fire_Air_Ball(target_flying_Attack);
		}else air_ball_count = air_ball_count_max;
		
		air_ball_count ++;
		
		if(air_ball_count >= air_ball_count_max){
			air_ball_count = 0;
			monster_States = Monster_States_Wyvern.Flying_Target;
			monster_States_next = Monster_States_Wyvern.Legs_to_Landing;
			// Flies back down to the last aim point. If no player was found, this is Vector3.zero,
			// and Flying_Target then falls back to the object tagged Player.
			fly_target = target_flying_Attack;
			target_flying_Attack = Vector3.zero;
			
			// Collisions with the player layers stay off during the descent. Attack_End turns them
			// back on after landing.
			Physics.IgnoreLayerCollision(this.gameObject.layer,LayerMask.NameToLayer("Player"), true);
			Physics.IgnoreLayerCollision(this.gameObject.layer,LayerMask.NameToLayer("Player_1"), true);
			Physics.IgnoreLayerCollision(this.gameObject.layer,LayerMask.NameToLayer("Player_2"), true);
			Physics.IgnoreLayerCollision(this.gameObject.layer,LayerMask.NameToLayer("Player_3"), true);
			effect_Sound.Effect_Sound_Play(0,true);
		}
	}
	public virtual void Fire_Air_Ball(Vector3 target){
		if(target == Vector3.zero)return;
		
		// The clamped turn is followed by a turn through the full remaining angle, so the wyvern
		// ends up facing the target exactly before the projectile spawns.
		RotateTowardsPosition(target,360);
		Vector3 relative = _transform.InverseTransformPoint(target);
		_transform.Rotate(0,Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg,0);
		
		// Spawned through PhotonNetwork so that it exists for all clients, then told its target
		// through SendMessage.
		GameObject air_ball_instant = PhotonNetwork.Instantiate("Particles/AirProjectile", air_ball_transform.position, Quaternion.identity, 0 ) as GameObject;
		air_ball_instant.SendMessage("Set_Target",target,SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Legs_to_Landing(){
		// Ends the landing once the clip's length has passed or once it stops playing, whichever
		// is seen first. It goes back to Walking through Attack_End, which restores gravity and
		// collisions.
		if(check_time >= GetComponent<Animation>()[water_Get_Out_Animation.name].length){
			Attack_End(Monster_States_Wyvern.Walking);
			return;
		}else if(!water_Get_Out_Animation_flag){
			Set_Animation(water_Get_Out_Animation,1);
			water_Get_Out_Animation_flag = true;
		}else if(!GetComponent<Animation>().IsPlaying(water_Get_Out_Animation.name)){
			Attack_End(Monster_States_Wyvern.Walking);
			return;
		}
	}

	public virtual void Attack(){//Attack animation playing 
		if(target == null){
			Attack_End(Monster_States_Wyvern.Idle);
			return;
		}else if(check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length){
			Attack_End(Monster_States_Wyvern.Idle);
			return;
		}else if(!attack_flag){
			Set_Animation(attackAnimation[attack_type],1);
			RotateTowardsPosition(target.position,360);
			_transform.Rotate(0,Angle(),0);
			attack_flag = true;
			// Attack types 1 and 2 use sound 3, and types 0 and 3 use sound 4. Any other type
			// plays no sound.
			if(attack_type == 1 || attack_type == 2)effect_Sound.Effect_Sound_Play(3,false);
			else if(attack_type == 0 || attack_type == 3)effect_Sound.Effect_Sound_Play(4,false);
		}else if(!GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name)){
			Attack_End(Monster_States_Wyvern.Idle);
			return;
		}else if(!attack_Check_flag && GetComponent<Animation>()[attackAnimation[attack_type].name].time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length/2){
			Debug.Log("Attack_Normal==============================");
			attack_Check_flag = true;
			// Hits every player within attack_Distance+3 and within 45 degrees either side of the
			// facing, not just the chased target.
			Check_Multiple_Attack(45);
		}
	}
	
	public virtual void Legs_to_Air(){
		// Same two-way end check as Legs_to_Landing, using the take-off clip. check_time was reset
		// in Start_Legs_to_Air.
		if(check_time >= GetComponent<Animation>()[jump_to_water_Animation.name].length){
			Debug.Log("Legs_to_Air============= end");
			Set_Flying_Target_Attack();
			return;
		}else if(!jump_to_water_Animation_flag){
			Debug.Log("Legs_to_Air============= start");
			Set_Animation(jump_to_water_Animation,1);
			jump_to_water_Animation_flag = true;
		}else if(!GetComponent<Animation>().IsPlaying(jump_to_water_Animation.name)){
			Set_Flying_Target_Attack();
			return;
		}
	}
	
	public virtual void Set_Flying_Target_Attack(){
		monster_States = Monster_States_Wyvern.Flying_Target;
		monster_States_next = Monster_States_Wyvern.Flying_Attack;
		jump_to_water_Animation_flag = false;
		// The int overload excludes its maximum. A limit of 10 becomes 10 to 19 turns.
		air_ball_count_max = Random.Range(air_ball_count_max,air_ball_count_max+air_ball_count_max);
		effect_Sound.Effect_Sound_Play(0,true);
	}

	public virtual void Damage(int _damage){
		if(monster_States == Monster_States_Wyvern.Death)return;
		
		// The cast truncates the cap, so with a cap of 27.78 the hit becomes 27.
		if(_damage > damage_max)_damage = (int)damage_max;
		
		// The wyvern cannot be hurt while taking off, landing or flying to a point. It can be hurt
		// during Flying_Attack.
		if(monster_States == Monster_States_Wyvern.Flying_Target)return;
		if(monster_States == Monster_States_Wyvern.Legs_to_Air || monster_States == Monster_States_Wyvern.Legs_to_Landing)return;
		
		
		health -= _damage;
		Blood();
		
		if(health <= 0){
			// Sent to this same GameObject before the state changes, so other components can react
			// to the kill.
			this.gameObject.SendMessage("Death_Boss",SendMessageOptions.DontRequireReceiver);
			monster_States = Monster_States_Wyvern.Death;
			check_time = 0;
			health = 0;
			Death();
		}else{
			damage_count_temp ++;
			// Counts only hits that did not kill.
			if(damage_count_temp >= damage_count)Start_Legs_to_Air();
		}
	}

	public virtual void Death(){
		Debug.Log("Death======================");
		effect_Sound.Effect_Sound_Play(5,false);
		// The new layer and tag mark the body as a ragdoll for other code.
		this.gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		this.gameObject.tag = "Ragdoll";
		
		// The death clip plays at half speed.
		Set_Animation(deathAnimation,.5f);
	}

	public virtual void Blood(){
		if(BloodEffect){
			// Falls back to this object's transform and keeps it for later calls.
			if(blood_position == null)blood_position = this.gameObject.transform;
			// Created locally with Instantiate, one unit below blood_position, rather than through
			// PhotonNetwork.
			GameObject blood_instant = Instantiate(BloodEffect, blood_position.position+Vector3.down, Quaternion.identity) as GameObject;
			blood_instant.SendMessage("Set_Blood",blood_size,SendMessageOptions.DontRequireReceiver);
		}
	}




	//=========================================================================================//
	// Wyvern Function____________________________________________________________________________
	//properties, Method
	public virtual void Flying_Target(){
		   
		// Keeps gravity off in case this state was reached without going through
		// Start_Legs_to_Air.
		if(GetComponent<Rigidbody>().useGravity == true)GetComponent<Rigidbody>().useGravity = false;
		
		if(fly_target == null || fly_target == Vector3.zero){
			GameObject player = GameObject.FindWithTag("Player");
			Debug.Log("==================player: "+player);
			if(player)fly_target = player.transform.position;
			Debug.Log("==================fly_target: "+fly_target);
		}
     	
     	
		Set_Animation(flying_Animation,1.3f);
     	
     	//Turn toward the Player
     	float angle; angle = Mathf.Abs(RotateTowardsPosition(fly_target,45));
		// The wyvern slows while turning. At 0 degrees off it goes full speed, at 45 degrees half
		// speed, and at 90 degrees or more it does not move forward. The 45 degrees per second
		// turn limit makes wide arcs.
		float speedModifier = Mathf.Clamp01(( 90- angle) / 90);
     	//Move toward Player
     	Vector3 moveDirection; moveDirection = Vector3.zero;
     	// The vertical part is half a unit per unit of forward movement, upward when heading into
     	// the volley and downward when heading into the landing.
     	if(monster_States_next == Monster_States_Wyvern.Flying_Attack) moveDirection = _transform.TransformDirection(Vector3.forward * speedModifier + Vector3.up*0.5f);
     	else moveDirection = _transform.TransformDirection(Vector3.forward * speedModifier + Vector3.down*0.5f);
     	GetComponent<Rigidbody>().MovePosition( _transform.position + moveDirection * run_speed * Time.deltaTime);
     	
     	Vector3 distance_vec3 = _transform.position - fly_target ;
     	// check_time is reset on this switch, so the 30 second limit counts from the volley and the
     	// clip length check in Legs_to_Landing from the landing.
     	if(distance_vec3.magnitude <= 1 || check_time >= 30){
     		Debug.Log("Flying_Target =====================");
     		monster_States = monster_States_next;
     		check_time = 0;
     	}
		
     }
     
     public virtual void Chase_Target(){//target progress follows Monster, when any player indicates the nearest persons
     	if(target == null){
		Attack_End(Monster_States_Wyvern.Idle);
     		return;
     	}else{
     		Set_Animation(runAnimation,runAnimationSpeed);
     	
     		//Turn toward the Player
     		float angle; angle = Mathf.Abs(RotateTowardsPosition(target.position,360));
			// Worked example: with rotateSpeed 360 and a 0.02 second frame, the turn is capped at
			// 7.2 degrees. A target 30 degrees to the right still returns 30, giving (90-30)/90 ≈
			// 0.67 of run_speed.
			float speedModifier = Mathf.Clamp01(( 90- angle) / 90);
     	
     		//Move toward Player
     		Vector3 moveDirection; moveDirection = _transform.TransformDirection(Vector3.forward * speedModifier);
     		int height = -5;
			GetComponent<Rigidbody>().velocity = new Vector3(0,height,0);
			
     		GetComponent<Rigidbody>().MovePosition( _transform.position + moveDirection * run_speed * Time.deltaTime);
     	
     		Vector3 distance_vec3 = _transform.position - target.position ;
     		// Range is measured in 3D, including any height difference.
     		if(distance_vec3.magnitude <= attack_Distance){
     			monster_States = Monster_States_Wyvern.Attack;
     			check_time = 0;
     			
     			// Snaps to face the target fully before the attack starts.
     			_transform.Rotate(0,Angle(),0);
     			
     			// Any of the attack clips can be picked. Only types 0 to 3 have sounds in Attack.
     			attack_type = Random.Range(0,attackAnimation.Length);
     		}
     	}
     		
     }
	
	public virtual void Check_Players(){
		
		Debug.Log("Check_Players====================================="+Player_Info.users_info.Count);
		
		int players = 0;
		
		foreach(GameObject player in Player_Info.users_info){
			if(player == null)continue;
			if(player.gameObject.name == this.gameObject.name)continue;//self
			
			// Random.Range(0,11) gives 0 to 10. There is an 8 in 11 chance of keeping whichever of
			// the current and the new player is nearer, and otherwise the new player replaces the
			// target outright.
			if(players > 0 && Random.Range(0,11) < 8){
				target = Swap_Target(target.gameObject,player.gameObject);
			}else{
				target = player.gameObject.transform;
			}
			
			
			players ++;
			// After each counted player there is a 5 in 11 chance to stop scanning, so later
			// players in the list are often never seen.
			if(Random.Range(0,11) > 5)break;
		}
		
		if(players > 0 && target != null){
			monster_States = Monster_States_Wyvern.Chasing;
			check_time = 0;
		}
	}
	
	/// <summary>
	/// Uses the same random nearest-pick as Check_Players but leaves target alone. It returns
	/// Vector3.zero as the "no player" result, which the callers test for.
	/// </summary>
	public virtual Vector3 Return_Player_Position(){
		Transform return_Transform = null;
		int players = 0;
		
		foreach(GameObject player in Player_Info.users_info){
			if(player == null)continue;
			if(player.gameObject.name == this.gameObject.name)continue;//self
			
			if(players > 0 && Random.Range(0,11) < 8){
				return_Transform = Swap_Target(return_Transform.gameObject,player.gameObject);
			}else{
				return_Transform = player.gameObject.transform;
			}
			
			
			players ++;
			if(Random.Range(0,11) > 5)break;
		}
		
		return players > 0 && return_Transform != null ? return_Transform.position : Vector3.zero;
	}
     
	/// <summary>
	/// Single exit for attack, chase and flight. It restores physics, collisions and sound to their
	/// ground defaults, and clears the per-attack and per-clip flags, before entering the given
	/// state.
	/// </summary>
	public virtual void Attack_End(Monster_States_Wyvern _status){
		monster_States = _status;
     	check_time = 0;
     	target = null;
     	attack_flag = false;
     	attack_type = 0;
     	attack_Check_flag = false;
     	GetComponent<Rigidbody>().isKinematic = false;
     	jump_to_water_Animation_flag = false;
		water_Get_Out_Animation_flag = false;
		GetComponent<Rigidbody>().useGravity = true;
		
		Physics.IgnoreLayerCollision(this.gameObject.layer,LayerMask.NameToLayer("Player"), false);
		Physics.IgnoreLayerCollision(this.gameObject.layer,LayerMask.NameToLayer("Player_1"), false);
		Physics.IgnoreLayerCollision(this.gameObject.layer,LayerMask.NameToLayer("Player_2"), false);
		Physics.IgnoreLayerCollision(this.gameObject.layer,LayerMask.NameToLayer("Player_3"), false);
		effect_Sound.Effect_Sound_Stop();
		// Only a return to Idle plays an idle sound. Its choice depends on the idle clip index
		// picked when the last idle ended.
		if(monster_States == Monster_States_Wyvern.Idle){
			if(idleAnimation_type == 0)effect_Sound.Effect_Sound_Play(1,false);
			else effect_Sound.Effect_Sound_Play(2,false);
		}
     }
	
	
	public virtual void Check_Multiple_Attack(int _attack_range){
		
		foreach(GameObject player in Player_Info.users_info){
			if(player == null)continue;
			if(player.gameObject.name == this.gameObject.name)continue;//self
			
			Vector3 distance = _transform.position - player.gameObject.transform.position;
			Debug.Log("distance============== "+distance.magnitude);
			
			Debug.Log(" Mathf.Abs( Angle() )============== "+Mathf.Abs( Angle() ));
			
			if(distance.magnitude <= attack_Distance+3 && Mathf.Abs( Angle(player.transform) ) <= _attack_range){
				// Sent to this same GameObject with the player as its argument. The component that
				// receives it applies the actual damage.
				this.gameObject.SendMessage("Send_Damage",player.gameObject);
			}
		}
	}
	
	public virtual Transform Swap_Target(GameObject taget_0,GameObject taget_1){
		Vector3 distance_target_0 = _transform.position - taget_0.gameObject.transform.position;
		Vector3 distance_target_1 = _transform.position - taget_1.gameObject.transform.position;
		
		// Ties go to the first argument.
		GameObject result_target = distance_target_0.magnitude <= distance_target_1.magnitude ? taget_0 : taget_1;
		
		return result_target.transform;
	}

	public virtual float RotateTowardsPosition (Vector3 targetPos, float rotateSpeed) {
		Vector3 relative = transform.InverseTransformPoint(targetPos);
		// Atan2 of local x and z gives the signed yaw to the point, from -180 to 180 degrees,
		// positive to the right.
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		
		float maxRotation = rotateSpeed * Time.deltaTime;
		float clampedAngle = Mathf.Clamp(angle, -maxRotation, maxRotation);
		transform.Rotate(0, clampedAngle, 0);
		// Returns the full angle, not the clamped turn, so callers can scale speed by how far they
		// still have to turn.
		return angle;
	}
	public virtual float Angle () {
	    // Returns 0 when there is no target, so callers do no turning.
	    if(target == null)return 0;
		Vector3 relative = transform.InverseTransformPoint(target.position);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		
		return angle;
	}
	
	public virtual float Angle (Transform _target) {
	    if(_target == null)return 0;
		Vector3 relative = transform.InverseTransformPoint(_target.position);
		float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		
		return angle;
	}

	



	//  
	//	Animation_Methods________________________________________
	// 

	public virtual void Set_Animation(AnimationClip animation_clip,float animation_speed){
		// The speed is set on the clip's state before the cross-fade, so the new speed is in place
		// when the fade starts.
		GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
		GetComponent<Animation>().clip = animation_clip;
		GetComponent<Animation>().CrossFade(animation_clip.name);
		
	}
	 
	/// <summary>
	/// Same as the clip overload but looks the state up by name, and does not set the Animation
	/// component's default clip.
	/// </summary>
	public virtual void Set_Animation(string animation_clip,float animation_speed){
		GetComponent<Animation>()[animation_clip].speed = animation_speed;
		GetComponent<Animation>().CrossFade(animation_clip);
		
	}
}
