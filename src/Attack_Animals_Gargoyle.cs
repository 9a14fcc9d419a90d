/*
 * Drives a creature as a frame-by-frame state machine: once isControll is set, Update calls
 * Check_State, which runs the handler for the current Monster_States_Gargoyle value and then tests
 * timer-based transitions. The timers keep counting in every state: check_time measures time in
 * the current state, fly_attack_check_time paces the takeoff and flying cycle, and eat_time_check
 * paces the search for a ragdoll to eat. On the ground the states cycle through Idle, Walking,
 * Chasing and Attack. The flying cycle runs Legs_to_Air, Flying_Target, Flying_Attack and
 * Legs_to_Landing, and feeding runs Eat_Chasing then Eating. Most exits go through the Attack_End
 * coroutine, which sets the next state and clears the target and attack flags, while Damage, Death
 * and Blood react to hits from outside.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// States dispatched by Check_State; Death has no handler there, so once it is set the update loop
/// no longer moves or animates the creature.
/// </summary>
public enum Monster_States_Gargoyle
{
	Idle,
	Walking,
	Chasing,
	Attack,
	Death,
	Eat_Chasing,
	Eating,
	Legs_to_Air,
	Flying_Target,
	Flying_Attack,
	Legs_to_Landing
}

[System.Serializable]
public class Attack_Animals_Gargoyle : MonoBehaviour{
	
	public float health = 100;
	public float health_Max  = 100;
	/// <summary>
	/// Per-hit damage cap set in Start; the formula reduces to 10000 / 360, about 27.8, for any
	/// nonzero health_Max (100 / 3.6 with the default 100).
	/// </summary>
	private float damage_max;
	public float walk_speed = 1.0f;
	public float run_speed = 3.0f;
	public float attack_Distance = 0.8f;
	
	public GameObject BloodEffect; // blood effect prefab
	public Transform blood_position;
	public int blood_size = 5; // effect the size
	
	Transform _transform;
	
	/// <summary>
	/// Update returns at once while this is false, so no state, timer or movement runs until it is
	/// set.
	/// </summary>
	public bool isControll = false;
	/// <summary>
	/// Seconds spent in the current state; transitions reset it to 0, and timed states compare it
	/// with idle_time, walk_time or clip lengths.
	/// </summary>
	public float check_time = 0;
	
	public AnimationClip[] idleAnimation;  // idle animations
	/// <summary>
	/// Index into idleAnimation, chosen when Idle ends; it is used by the next Idle and by
	/// Attack_End to choose between sound 3 and sound 4.
	/// </summary>
	public int idleAnimation_type;  
	
	public AnimationClip walkAnimation; // walk animation
	public AnimationClip runAnimation; // run animation
	
	public AnimationClip[] attackAnimation; //array of attack animations
	public AnimationClip deathAnimation; // death animation
	
	public AnimationClip jump_to_water_Animation;
	/// <summary>
	/// Set once the takeoff clip has started, so Legs_to_Air starts it only once; Attack_End clears
	/// it.
	/// </summary>
	private bool jump_to_water_Animation_flag = false;
	
	public AnimationClip water_Get_Out_Animation;
	/// <summary>
	/// Plays the same role for the landing clip in Legs_to_Landing.
	/// </summary>
	private bool water_Get_Out_Animation_flag = false;
	
	public AnimationClip flying_Animation;
	
	public AnimationClip eatingAnimation;
	
	public float runAnimationSpeed = 1.0f;
	
	float idle_time = 3;
	float walk_time = 5;
	float attack_time = 1;
	
	/// <summary>
	/// Wander point chosen when Idle ends, offset by -10..9 whole units on x and z from the current
	/// position.
	/// </summary>
	private Vector3 freePosition  ; //position of the freeRange area
		
	/// <summary>
	/// Current victim; Attack_End clears it, so a state entered after a transition must find a
	/// target again or fall back.
	/// </summary>
	private Transform target;
	
	/// <summary>
	/// True once the current attack clip has started; together with attack_Check_flag it limits
	/// each swing to one start and one hit test.
	/// </summary>
	private bool attack_flag = false;
	
	/// <summary>
	/// Index into attackAnimation: 0 for the ground attack, 1 or above for flying attacks.
	/// </summary>
	public int attack_type = 0;
	private bool attack_Check_flag = false;
	
	Effect_Sound effect_Sound;
	
	
	public Monster_States_Gargoyle monster_States ;
	
	Monster_States_Gargoyle monster_States_next;
	
	
	/// <summary>
	/// Seconds allowed in Flying_Target before landing, counted by fly_attack_check_time from
	/// takeoff.
	/// </summary>
	public float fly_attack_time = 30.0f; // flying attack
	/// <summary>
	/// fly_attack_check_time must reach this many seconds while Chasing before a takeoff starts.
	/// </summary>
	public float fly_attack_delay = 180.0f; // flying attack
	public float fly_attack_check_time=0.0f; // flying attack
	
	public SphereCollider body_collider;
	
	/// <summary>
	/// eat_time_check must reach this many seconds while Idle before a ragdoll is looked for.
	/// </summary>
	public float eat_time = 120;
	public float eat_time_check=0.0f;
	/// <summary>
	/// Eating ends when eat_time_check reaches this value; the counter is reset when the search
	/// starts, so time spent in Eat_Chasing counts toward it.
	/// </summary>
	public float eat_time_delay = 10.0f ;
	

	public virtual void  Start (){
		_transform = transform;
		
		effect_Sound  = (Effect_Sound)this.gameObject.GetComponent(typeof(Effect_Sound));
		
		damage_max = health_Max / ( (360 * health_Max) /10000);
		
		
		// Collisions between this layer and both ragdoll layers are switched off, so ragdolls do
		// not collide physically with this body.
		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Ragdoll"), true);
		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Ragdoll_No_Eat"), true);
		
		
		// Rotation is frozen so physics never tips the body; all turning goes through
		// Transform.Rotate.
		gameObject.GetComponent<Rigidbody>().freezeRotation = true;
		
	}
	
	
	public virtual void  Update (){
		if(!isControll){
			return;
		}	
		
		Check_State();	
		
	}
	
	
	/// <summary>
	/// Advances all three timers, runs the current state's handler, then tests transitions against
	/// whatever state that handler left, so a state entered this frame can be checked in the same
	/// frame.
	/// </summary>
	public virtual void Check_State (){
		
		check_time += Time.deltaTime;
	
		
		fly_attack_check_time += Time.deltaTime ;
		eat_time_check += Time.deltaTime ;
		
		
		
		if(monster_States == Monster_States_Gargoyle.Idle){
			
			Idle ();
			
		}else if( monster_States == Monster_States_Gargoyle.Walking){
			
			Warking ();
			
		}else if( monster_States == Monster_States_Gargoyle.Chasing){
			
			Chase_Target();
			
		}else if( monster_States == Monster_States_Gargoyle.Attack){
			
			Attack ();
			
		}else if( monster_States == Monster_States_Gargoyle.Legs_to_Air){
			
			Legs_to_Air ();
			
		}else if( monster_States == Monster_States_Gargoyle.Flying_Target){
			
			Flying_Target();
			
		}else if( monster_States == Monster_States_Gargoyle.Flying_Attack){
			
			Flying_Attack();
			
		}else if( monster_States == Monster_States_Gargoyle.Legs_to_Landing){
			
			Legs_to_Landing();
			
		}else if( monster_States == Monster_States_Gargoyle.Eat_Chasing){
			Eat_Chasing();
		}else if( monster_States == Monster_States_Gargoyle.Eating){
			Eating();
		}
		
		
	
		// Walking looks for players to chase, Chasing may start a takeoff, Flying_Target is
		// limited to fly_attack_time, and Idle periodically starts a search for food.
		if( monster_States == Monster_States_Gargoyle.Walking){
	
				Check_Players ();  
		}else if(monster_States == Monster_States_Gargoyle.Chasing){
	
				Check_Legs_to_Air ();
		}else if( monster_States == Monster_States_Gargoyle.Flying_Target ){
		
			// On the flying timeout both timers reset, and Attack_End moves to Legs_to_Landing,
			// which also restores collisions with the player layers.
			if(fly_attack_check_time >= fly_attack_time){
				fly_attack_check_time = 0;
				
				check_time= 0;
				StartCoroutine(Attack_End(Monster_States_Gargoyle.Legs_to_Landing));
					
			}
		}else if(monster_States == Monster_States_Gargoyle.Idle){
			
			if(eat_time_check >= eat_time){
				eat_time_check = 0 ;
				
				// If no Ragdoll_Player exists, target stays null and the creature remains Idle
				// until another eat_time has passed.
				target = Check_Ragdoll();
				 
				 if(target != null){
					monster_States = Monster_States_Gargoyle.Eat_Chasing;
					gameObject.GetComponent<Rigidbody>().isKinematic = false;
				 }
				
			}
			 
			
		}
		
		
		
		
	}
	
	
	
	/// <summary>
	/// Walks toward the ragdoll target at walk_speed, slowing as the turn angle grows, and grabs it
	/// once within 3 units if the target has a CatchPoint child.
	/// </summary>
	public virtual void  Eat_Chasing (){
		
	if(target == null){
		
		StartCoroutine(Attack_End(Monster_States_Gargoyle.Idle));
		return ;
	}
	Set_Animation(walkAnimation,1);
	
	
	// ground walk
	float tempAngle= 0;
	Vector3 tempVect = new Vector3();
	tempAngle = Mathf.Abs(RotateTowardsPosition(target.position, 360));
	// Forward speed scales with how far off-axis the target is: 0° gives full speed, 45° gives
	// (90-45)/90 = 0.5, and 90° or more gives 0, so the creature only turns.
	float tempAngleScale =(( (90 - tempAngle) ) / 90) ;
	float tempSpeedRate =Mathf.Clamp01(tempAngleScale );
	tempVect = _transform.TransformDirection( Vector3.forward * tempSpeedRate );
		
	int tempV = -5;
	
	// A downward velocity of 5 is written every frame before MovePosition, so the body keeps
	// pressing toward the ground while MovePosition supplies the horizontal motion.
	gameObject.GetComponent<Rigidbody>().velocity = new Vector3(0,tempV,0);
	gameObject.GetComponent<Rigidbody> ().MovePosition (_transform.position + (tempVect * walk_speed * Time.deltaTime));

	
		
	Vector3 distance = _transform.position-target.position; 
	// The grab happens only when a CatchPoint exists; otherwise the creature keeps walking into
	// the target every frame.
	if(distance.magnitude <= 3){
		CatchPoint catch_point = ((CatchPoint)target.gameObject.GetComponentInChildren(typeof(CatchPoint)));
	
		if(catch_point){
			
			// Every child rigidbody of the target moves to Ragdoll_No_Eat, a layer this creature
			// already ignores for collisions (see Start).
			Component[] rigidbody_array = target.gameObject.GetComponentsInChildren(typeof(Rigidbody));
			
			for(int i=0;i < rigidbody_array.Length;i++){			
				((Rigidbody)rigidbody_array[i]).gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
			}
			
			// The carcass is pinned by connecting this creature's first child HingeJoint to the
			// catch point's rigidbody; without a joint, only the state, message and sound change.
			HingeJoint hingejoint = ((HingeJoint)gameObject.GetComponentInChildren(typeof(HingeJoint)));
			
			Rigidbody rigidbody = (Rigidbody)catch_point.gameObject.GetComponent(typeof(Rigidbody));
			
			if(hingejoint){
				hingejoint.connectedBody = rigidbody;
			}
			target.SendMessage("Set_Hunter",gameObject,SendMessageOptions.DontRequireReceiver);
			
			monster_States = Monster_States_Gargoyle.Eating;
			
			effect_Sound.Effect_Sound_Play(6,true);
			
		}
	}
		
	}
	
	/// <summary>
	/// Plays the eating clip until eat_time_check reaches eat_time_delay, then sends Set_Destroy to
	/// the target and returns to Idle. For example, a 4-second chase leaves about 6 seconds of
	/// eating with the default delay of 10. Losing the target sends the creature to Walking
	/// instead.
	/// </summary>
	public virtual void  Eating (){
		if(target == null){
		
		StartCoroutine(Attack_End(Monster_States_Gargoyle.Walking));
		return ;
		}
		
				
				Set_Animation(eatingAnimation,1);
				
				if(eat_time_check >= eat_time_delay ){ 
					eat_time_check = 0;
					
					if(target != null)
						target.SendMessage("Set_Destroy",SendMessageOptions.DontRequireReceiver);
					
					StartCoroutine(Attack_End(Monster_States_Gargoyle.Idle));
				}
				 
	}
	
	
	/// <summary>
	/// Returns the transform of a Ragdoll_Player found in the scene, or null when there is none;
	/// Idle's feeding check is the caller.
	/// </summary>
	public virtual Transform Check_Ragdoll (){
		
		
		Ragdoll_Player ragdoll_Player  = (Ragdoll_Player)Object.FindObjectOfType(typeof(Ragdoll_Player));
			if(!ragdoll_Player){
				return null;
			}
			return ragdoll_Player.gameObject.transform;
			
	}
	
	
	/// <summary>
	/// Called only while Chasing; a takeoff needs fly_attack_delay seconds on fly_attack_check_time
	/// and a current target.
	/// </summary>
	public virtual void  Check_Legs_to_Air (){
		
		if(fly_attack_check_time >= fly_attack_delay){
			
			if(target == null) return;
			
			Start_Legs_to_Air() ;
			
		} 
		
	}
	
	
	
	public virtual void  Start_Legs_to_Air (){
		
		
		// A target exactly at the world origin blocks the takeoff; otherwise the flying timer and
		// check_time restart as Legs_to_Air begins.
		if(target.position == Vector3.zero)
			return;
			
		fly_attack_check_time = 0;
		monster_States = Monster_States_Gargoyle.Legs_to_Air ;
		check_time = 0;
	}
	
	
	/// <summary>
	/// After idle_time seconds it switches to Walking with a new wander point, cleared attack state
	/// and a random idle clip for next time. Until then it plays the chosen idle clip with the
	/// rigidbody kinematic, so the body stays put.
	/// </summary>
	public virtual void  Idle (){
		
		if(check_time >= idle_time){
			
			Debug.Log("Idle===============");
				
			monster_States = Monster_States_Gargoyle.Walking;
			
			freePosition = new Vector3( _transform.position.x + Random.Range(-10 , 10)  ,
				_transform.position.y  ,
				_transform.position.z + Random.Range(-10 , 10)  
				);
			 check_time = 0;
			 
			 target = null;
			 attack_flag = false;
			 attack_type =0;
			 attack_Check_flag = false;
			
			
			 gameObject.GetComponent<Rigidbody>().isKinematic = false;
			
			idleAnimation_type = Random.Range(0, idleAnimation.Length); 
		}else {
			
				Set_Animation(idleAnimation[idleAnimation_type],1);
				
				gameObject.GetComponent<Rigidbody>().isKinematic = true;
		}
		
	}
	
	/// <summary>
	/// Walks straight ahead at walk_speed for walk_time seconds while turning toward freePosition
	/// at up to 180°/s, then returns to Idle; unlike the chase, speed does not drop with the turn
	/// angle. Check_State calls Check_Players afterwards, which can switch to Chasing.
	/// </summary>
	public virtual void  Warking (){
		
		if(check_time >= walk_time){
			
			monster_States = Monster_States_Gargoyle.Idle;
			
			check_time = 0;
		} else {
			
			Set_Animation(walkAnimation,1);
			
			RotateTowardsPosition(freePosition,180);
			
			
			int tempV = -5;
	
			gameObject.GetComponent<Rigidbody>().velocity = new Vector3(0,tempV,0);
			gameObject.GetComponent<Rigidbody> ().MovePosition (_transform.position + ( _transform.TransformDirection( Vector3.forward )  * walk_speed * Time.deltaTime));

			 
			
			 
		 
		}
	}
	
	
	
	/// <summary>
	/// Mirrors Attack for the flying cycle but returns to Flying_Target, so attacks repeat until
	/// the flying timeout; Attack_End clears the target, and Flying_Target picks a new one.
	/// </summary>
	public virtual void  Flying_Attack (){
		if(target == null){
			Debug.Log("========================== 0");
			StartCoroutine(Attack_End( Monster_States_Gargoyle.Legs_to_Landing));
			return ;
		}
		
		if(check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length){
			Debug.Log("========================== 1");
			StartCoroutine(Attack_End( Monster_States_Gargoyle.Flying_Target));
			return ;
		}
		
		if(!attack_flag){ 
			
			Set_Animation(attackAnimation[attack_type],1);
			
			attack_flag = true;
			effect_Sound.Effect_Sound_Play(2,false);
			
			
		} else  if(!GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name ) ){
				
				StartCoroutine(Attack_End( Monster_States_Gargoyle.Flying_Target));
				return ;
		}  else if(!attack_Check_flag  ){
			
			// The hit test runs once per swing, when the clip passes half its length.
			if(GetComponent<Animation>()[attackAnimation[attack_type].name].time >=  GetComponent<Animation>()[attackAnimation[attack_type].name].length * 0.5 ){
				
				attack_Check_flag = true;
				
				Check_Multiple_Attack (45);
				
			}
		}
		
		
	}
	
	/// <summary>
	/// Plays the landing clip once and moves to Walking when check_time reaches the clip's length
	/// or the clip stops playing, whichever comes first.
	/// </summary>
	public virtual void  Legs_to_Landing (){
		
		
		if(check_time >= GetComponent<Animation>()[water_Get_Out_Animation.name].length){				
			
			
			StartCoroutine(Attack_End( Monster_States_Gargoyle.Walking));
			
			
			return ;
		}
		
		if(!water_Get_Out_Animation_flag){
			
			Set_Animation(water_Get_Out_Animation,1);
			
			water_Get_Out_Animation_flag = true;
			
		} else  if(!GetComponent<Animation>().IsPlaying(water_Get_Out_Animation.name )){
				
				
				StartCoroutine(Attack_End( Monster_States_Gargoyle.Walking));
				return ;
				
		}
		
	}
	
	
	/// <summary>
	/// Ground attack using clip 0, which Chase_Target selects. It ends in Idle when check_time
	/// reaches the clip length or the clip stops playing, and halfway through it calls
	/// Check_Multiple_Attack(45) to hit players in range.
	/// </summary>
	public virtual void  Attack (){
		if(target == null){
			
			StartCoroutine(Attack_End(Monster_States_Gargoyle.Idle));
			return ;
		}
		
		if(check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length){
			
			StartCoroutine(Attack_End( Monster_States_Gargoyle.Idle));
			return ;
		}
		
		if(!attack_flag){ 
			// ClampForever holds the clip on its last frame; the check_time comparison above ends
			// the state at the clip length.
			GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
			
			Set_Animation(attackAnimation[attack_type],1);
			
			
			attack_flag = true;
			effect_Sound.Effect_Sound_Play(1,false);
			
			// This turn is limited to 360 * deltaTime degrees, so on its own it may leave part of
			// the bearing uncovered.
			RotateTowardsPosition(target.position, 360);
			
			// This snaps the rest of the turn in one step, so the swing starts facing the target.
			_transform.Rotate(0,Angle(),0);
			
		} else  if(!GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name ) ){
				
				
				StartCoroutine(Attack_End( Monster_States_Gargoyle.Idle ));
				return ;
				
		}  else if(!attack_Check_flag  ){
			
			if(GetComponent<Animation>()[attackAnimation[attack_type].name].time >=  GetComponent<Animation>()[attackAnimation[attack_type].name].length * 0.5 ){
				
				Debug.Log("Attack_Normal==============================");
				
				attack_Check_flag = true;
				
				Check_Multiple_Attack (45);
				
			}
		}
		
	}
		
	/// <summary>
	/// Takeoff: plays jump_to_water_Animation once and enters flight when check_time passes the
	/// clip length or the clip stops playing.
	/// </summary>
	public virtual void  Legs_to_Air (){
		
		
		if(check_time >= GetComponent<Animation>()[jump_to_water_Animation.name].length){
			
			Debug.Log("Legs_to_Air============= end");		
			
			Set_Flying_Target_Attack();
			
			return ;
		}
		
		if(!jump_to_water_Animation_flag){
				
				Debug.Log("Legs_to_Air============= start");
				
				Set_Animation(jump_to_water_Animation,1);
				
				jump_to_water_Animation_flag = true;

		} else  if(!GetComponent<Animation>().IsPlaying(jump_to_water_Animation.name ) ){
				
				Set_Flying_Target_Attack();
				return ;
				
		}
		
		
		
	}
	
	
	/// <summary>
	/// Enters Flying_Target with looping sound 0 and stops this layer colliding with the four
	/// player layers; Attack_End turns those collisions back on only when landing.
	/// </summary>
	public virtual void  Set_Flying_Target_Attack (){
			
			monster_States = Monster_States_Gargoyle.Flying_Target;
			
			
			
			effect_Sound.Effect_Sound_Play(0,true);
			
			
			
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), true);
		
	}
	
	
	
	
	
	/// <summary>
	/// Dead creatures ignore hits; otherwise the value is capped at damage_max, hits during
	/// takeoff, Flying_Target and landing are ignored, and then health drops and blood spawns. With
	/// the default 100 health, a 50-point hit is cut to 27 because the int cast truncates 27.8, so
	/// at least four hits are needed.
	/// </summary>
	public virtual void  Damage ( int _damage  ){
		
		if(monster_States == Monster_States_Gargoyle.Death)
			return;		
		
		if(_damage > damage_max)
			_damage = (int)damage_max;
		
		if(monster_States == Monster_States_Gargoyle.Flying_Target)
			return;
		
		if(monster_States == Monster_States_Gargoyle.Legs_to_Air||monster_States == Monster_States_Gargoyle.Legs_to_Landing)
				return;
		
		health -=  _damage;
		
		Blood();
		
		// While Eating, health cannot drop below 1, so the creature survives until the meal ends.
		if(health <= 0 && monster_States == Monster_States_Gargoyle.Eating){
			health = 1 ;
		}
		
		if(health <= 0){
			
			// Death_Boss goes to this object's own components before the state changes; no
			// receiver is required.
			gameObject.SendMessage("Death_Boss",SendMessageOptions.DontRequireReceiver);
			
			
			monster_States = Monster_States_Gargoyle.Death;
			check_time = 0;
			health = 0;
			
			
			
			Death ();
			
		}
	}
		
	/// <summary>
	/// Moves the body to the Ragdoll_No_Eat layer with the Ragdoll tag, plays sound 5, and plays
	/// the death clip once at half speed.
	/// </summary>
	public virtual void  Death (){
		
		Debug.Log("Death======================");
		
		
		effect_Sound.Effect_Sound_Play(5,false);
		
		gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		gameObject.tag = "Ragdoll";
		
		GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
		
		
		Set_Animation(deathAnimation,0.5f) ;
	}
	
	
	/// <summary>
	/// Falls back to this object's transform when blood_position is unset, spawns the effect one
	/// unit below it, and passes blood_size through Set_Blood.
	/// </summary>
	public virtual void  Blood (){
		if(BloodEffect){
			if(blood_position == null)
				blood_position = gameObject.transform;
			
			GameObject tempBlood = Instantiate(BloodEffect, blood_position.position +  Vector3.down, Quaternion.identity) as GameObject;
			tempBlood.SendMessage("Set_Blood",blood_size,SendMessageOptions.DontRequireReceiver);

		}
	}
	
	/// <summary>
	/// If target is null, it calls Check_Players, which leaves the state unchanged here, and lands
	/// when no player is found. Otherwise it flies toward the target at run_speed with the same
	/// turn-based slowdown as the chase. Within attack_Distance it snaps to face the target and
	/// picks a random flying clip from index 1 upward.
	/// </summary>
	public virtual void  Flying_Target (){
		
		if(target == null)
			Check_Players();
			
		if(target == null){
			
			StartCoroutine(Attack_End(Monster_States_Gargoyle.Legs_to_Landing));
			
			return;
		}	
		
		Set_Animation(flying_Animation,1.3f);
		
		
		// ground walk
		float tempAngle =Mathf.Abs(RotateTowardsPosition(target.position, 360));
		float tempAngleScale =(( (90 - tempAngle) ) / 90) ;
		float tempSpeedRate =Mathf.Clamp01(tempAngleScale );
		Vector3 tempVect = _transform.TransformDirection( Vector3.forward * tempSpeedRate );
			
		int tempV = -5;
		
		gameObject.GetComponent<Rigidbody>().velocity = new Vector3(0,tempV,0);
		
		gameObject.GetComponent<Rigidbody> ().MovePosition (_transform.position + (tempVect * run_speed * Time.deltaTime));

		
		
		
			
		Vector3 distance = _transform.position-target.position; 
		if(distance.magnitude <= attack_Distance){
			monster_States = Monster_States_Gargoyle.Flying_Attack;
			
			check_time = 0;

			//     look at the enemy
			_transform.Rotate(0 , Angle() , 0);
			
			
			attack_type = Random.Range(1, attackAnimation.Length);
			
		}
	}
		

	/// <summary>
	/// Runs toward the target at run_speed with the turn-based slowdown, and within attack_Distance
	/// (0.8 by default) faces it exactly and enters Attack with clip 0.
	/// </summary>
	public virtual void  Chase_Target (){
		if(target == null){
			StartCoroutine(Attack_End(Monster_States_Gargoyle.Idle));
			return;
		}	
		
		Set_Animation(runAnimation,runAnimationSpeed);
		
		
		// ground walk
		float tempAngle =Mathf.Abs(RotateTowardsPosition(target.position, 360));
		float tempAngleScale =(( (90 - tempAngle) ) / 90) ;
		float tempSpeedRate =Mathf.Clamp01(tempAngleScale );
		Vector3 tempVect = _transform.TransformDirection( Vector3.forward * tempSpeedRate );
			
		int tempV = -5;
		
		gameObject.GetComponent<Rigidbody>().velocity = new Vector3(0,tempV,0);
		gameObject.GetComponent<Rigidbody> ().MovePosition (_transform.position + (tempVect * run_speed * Time.deltaTime));

		
		
		
		
		
			
		Vector3 distance = _transform.position-target.position; 
		if(distance.magnitude <= attack_Distance){
			monster_States = Monster_States_Gargoyle.Attack;
			
			check_time = 0;

			//     look at the enemy
			_transform.Rotate(0 , Angle() , 0);
			
			
			attack_type = 0;
			
		}
	}
	
	
	/// <summary>
	/// Scans Player_Info.users_info, skipping nulls and entries whose name matches this object's
	/// name. The first valid entry becomes the target; each later one, with chance 8 in 11 since
	/// Random.Range(0,11) yields 0..10, replaces it only if nearer. After each valid entry there is
	/// a 5 in 11 chance to stop scanning.
	/// </summary>
	public virtual void Check_Players(){
		
		int count = 0;
		
		foreach( GameObject target_Loop_pos in Player_Info.users_info){
			if(target_Loop_pos == null)
				continue;
			
			if(target_Loop_pos.gameObject.name == gameObject.name)
				continue;
			
			
			
			if(count > 0 && Random.Range(0,11) < 8){
				
				target = Swap_Target(target.gameObject, target_Loop_pos.gameObject);
				
			}else {
				target = target_Loop_pos.gameObject.transform;
			}
			
			count += 1;
			
			if(Random.Range(0,11) > 5){
				break;
			}
				
			
		}
			
			
		// In Flying_Target only the target is set; in other states, finding a target starts
		// Chasing with a fresh check_time.
		if(monster_States == Monster_States_Gargoyle.Flying_Target)
			return;
		
		if(count > 0 && target != null){
			monster_States = Monster_States_Gargoyle.Chasing;
			check_time = 0;
				
		}  
		
		
	}
	
	
	
	
	
	/// <summary>
	/// Uses the same random nearest-player pick as Check_Players without touching target or state,
	/// and returns Vector3.zero when no player qualifies.
	/// </summary>
	public virtual Vector3 Return_Player_Position() {
		
		int count = 0;
		Transform target_temp = null;
		
		foreach( GameObject target_Loop_pos in Player_Info.users_info){
			if(target_Loop_pos == null)
				continue;
			
			if(target_Loop_pos.gameObject.name == gameObject.name)
				continue;
			
			
			
			if(count > 0 && Random.Range(0,11) < 8){
				
				target_temp = Swap_Target(target_temp.gameObject, target_Loop_pos.gameObject);
				
			}else {
				target_temp = target_Loop_pos.gameObject.transform;
			}
			
			count += 1;
			
			
			
			if(Random.Range(0,11) > 5){
				break;
			}
				
			
		}
		
		
		
		if(count > 0 && target_temp != null){
			return(target_temp.position);
		}
		return(Vector3.zero);
	}
	
	
	
	
	/// <summary>
	/// StartCoroutine runs the body up to the first yield immediately, so the new state and resets
	/// take effect in the frame the coroutine is started. Only the return to Idle with a nonzero
	/// idle index waits 2 seconds before playing its sound.
	/// </summary>
	public virtual IEnumerator Attack_End (Monster_States_Gargoyle _status){
		
		
		monster_States = _status;			
		check_time = 0;
		
		target = null;
		attack_flag = false;
		attack_type =0;
		attack_Check_flag = false;
		
		gameObject.GetComponent<Rigidbody>().isKinematic = false;
		
		jump_to_water_Animation_flag = false;
		water_Get_Out_Animation_flag = false;
		
		effect_Sound.Effect_Sound_Stop();
		
		if(monster_States == Monster_States_Gargoyle.Idle){
			if(idleAnimation_type == 0){
				effect_Sound.Effect_Sound_Play(3,false); 
			}else {
			
				yield return new WaitForSeconds(2); 
				effect_Sound.Effect_Sound_Play(4,false); 
			}
		}
		// Landing restores the player collisions switched off at takeoff, and re-entering
		// Flying_Target restarts the looping flight sound stopped above.
		if(monster_States == Monster_States_Gargoyle.Legs_to_Landing){
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), false);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), false);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), false);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), false);
		}else if(monster_States == Monster_States_Gargoyle.Flying_Target){
			effect_Sound.Effect_Sound_Play(0,true);
		}
		
	}
	
	
	
	
	/// <summary>
	/// Sends Send_Damage to this object's own components for every listed player within
	/// attack_Distance + 3 (3.8 by default) whose bearing from the creature's facing is within
	/// ±_attack_range degrees.
	/// </summary>
	public virtual void Check_Multiple_Attack(int _attack_range){
		
		
		foreach( GameObject target_Loop_pos in Player_Info.users_info){
			if(target_Loop_pos == null)
				continue;
			
			if(target_Loop_pos.gameObject.name == gameObject.name)
				continue;
			
			
			Vector3 tempDistance = _transform.position - target_Loop_pos.gameObject.transform.position;
			 		
			Debug.Log("distance============== " + tempDistance.magnitude);
			Debug.Log(" Mathf.Abs( Angle() )============== " + Mathf.Abs( Angle() ));
			if( tempDistance.magnitude <= attack_Distance + 3.0f ){
			
				if(Mathf.Abs( Angle(target_Loop_pos.transform) ) <= _attack_range){
					
					gameObject.SendMessage("Send_Damage",target_Loop_pos.gameObject);
					
				}
				
			}
		}
		
	}
	
	
	/// <summary>
	/// Returns the nearer of the two objects; on equal distance the first one wins.
	/// </summary>
	public virtual Transform  Swap_Target( GameObject taget_0, GameObject taget_1) {
		
		
		Vector3 temp_0 = _transform.position - taget_0.gameObject.transform.position;
			
		Vector3 temp_1 = _transform.position - taget_1.gameObject.transform.position;
		GameObject tempTarget = temp_0.magnitude <= temp_1.magnitude ? taget_0 : taget_1;
		
		
		return tempTarget.transform;
	}
	
	
	/// <summary>
	/// Atan2(x, z) of the target in local space gives its bearing in degrees: 0 is ahead, positive
	/// is to the right, and ±180 is behind. The turn is clamped to rotateSpeed * deltaTime, and the
	/// full pre-turn bearing is returned; for example, a bearing of 30 at speed 360 with a
	/// deltaTime of 0.02 turns 7.2° and returns 30.
	/// </summary>
	public virtual float  RotateTowardsPosition ( Vector3 targetPos, float rotateSpeed  ){
		
		
		Vector3 tempPos =   transform.InverseTransformPoint(targetPos);
		
		
		float tempAngle = Mathf.Atan2(tempPos.x , tempPos.z)  * Mathf.Rad2Deg  ;
		
		float tempMaxTurn = rotateSpeed *    Time.deltaTime ;
		float tempTurn = Mathf.Clamp(tempAngle,-tempMaxTurn,tempMaxTurn);
		
		transform.Rotate(0,tempTurn,0);
		
		
		return  tempAngle;
		
		
	}
	
	
	/// <summary>
	/// Gives the same bearing to target without turning, or 0 when there is no target, so Rotate(0,
	/// Angle(), 0) faces the target in one step.
	/// </summary>
	public virtual float  Angle (){
		
		if(target == null)
			return 0;
		
		Vector3 tempPos =   transform.InverseTransformPoint(target.transform.position);
		
		
		float tempAngle = Mathf.Atan2(tempPos.x , tempPos.z)  * Mathf.Rad2Deg  ;
		
		

		
		return  tempAngle;
		
		
	}
	
	
	/// <summary>
	/// Gives the same bearing for any given transform, or 0 for null; Check_Multiple_Attack uses it
	/// to test each player's angle.
	/// </summary>
	public virtual float  Angle ( Transform _target ){
		
		if(_target == null)
			return 0;
		
		Vector3 tempPos =   transform.InverseTransformPoint(_target.transform.position);
		
		
		float tempAngle = Mathf.Atan2(tempPos.x , tempPos.z)  * Mathf.Rad2Deg  ;
		
		
		
		return  tempAngle;
		
		
	}
	
	
	
	
	
	/// <summary>
	/// Sets the clip's playback speed, makes it the component's default clip, then cross-fades to
	/// it.
	/// </summary>
	public virtual void  Set_Animation ( AnimationClip animation_clip  ,  float animation_speed ) {
		
		
		GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
		GetComponent<Animation>().clip = animation_clip ;
		GetComponent<Animation>().CrossFade	( animation_clip.name );
		
	}
	
	
	/// <summary>
	/// The string overload sets speed and cross-fades but leaves the default clip unchanged.
	/// </summary>
	public virtual void  Set_Animation ( string animation_clip  ,  float animation_speed ) {
		
		GetComponent<Animation>()[animation_clip].speed = animation_speed;
		GetComponent<Animation>().CrossFade	( animation_clip );
		
	}
	
	
}
