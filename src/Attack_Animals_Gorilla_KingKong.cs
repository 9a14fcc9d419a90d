/*
 * Runs a state machine for a giant gorilla enemy, stepped once per frame from Update while
 * isControll is true. Check_State runs the handler for the current monster_States value, then
 * checks for changes: walking looks for players to chase, and idling looks for a ragdoll to eat
 * once eat_time has passed. Most states share one timer, check_time, which is reset to 0 whenever
 * the state changes. Attack and death timing run in coroutines, and Attack_End is the common exit
 * that clears the target and the attack flags. Damage caps each hit, and while eating it keeps the
 * gorilla from dying.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;
using System;

[System.Serializable]
	public class Attack_Animals_Gorilla_KingKong : MonoBehaviour {
		public float health = 100.0f;
		public float health_Max = 100.0f;
		
		/// <summary>
		/// Largest damage one hit can deal, set in Start.
		/// </summary>
		float damage_max;
		
		public float walk_speed = 1.0f;
		public float run_speed = 3.0f;
		public float attack_Distance = 0.8f;
		
	    public GameObject BloodEffect ;
	    public GameObject BloodEffect2 ;
		public Transform blood_position;
		Transform _transform;
		
		public bool isControll = false;
		/// <summary>
		/// Seconds spent in the current state; each handler compares it against its own limit.
		/// </summary>
		public float check_time = 0.0f;
		
		public AnimationClip readyAnimation ;
		public AnimationClip[] idleAnimation;  
		public int idleAnimation_type = 0;
		public AnimationClip walkAnimation;
		public AnimationClip runAnimation;
		public AnimationClip[] attackAnimation;
		public AnimationClip deathAnimation;
		Boolean jump_to_water_Animation_flag = false;
		public AnimationClip jump_to_water_Animation;
		Boolean water_Get_Out_Animation_flag = false;
		public AnimationClip water_Get_Out_Animation;
		public AnimationClip flying_Animation;
		public AnimationClip eatingAnimation;
		
		// Do not set animation speed to zero
		public float runAnimationSpeed = 1.0f;

	    /// <summary>
	    /// Seconds to stay idle (idle_time) or to wander (walk_time) before switching state.
	    /// </summary>
	    float idle_time = 3;
	    float walk_time = 5;
	    float attack_time = 1;
		
		Vector3 freePosition;
		Transform target;
		bool attack_flag = false;
		public int attack_type = 0;
		bool attack_Check_flag = false;
		
		Effect_Sound effect_Sound;
		GameObject cameraShake; 
		public Monster_States_Gorilla monster_States;
		Monster_States_Gorilla monster_States_next;
		public CapsuleCollider body_collider ;
		
		/// <summary>
		/// Seconds of idling between ragdoll searches (eat_time), and seconds from a successful
		/// search until eating finishes (eat_time_delay).
		/// </summary>
		public float eat_time = 120.0f;
		public float eat_time_check = 0.0f;
		public float eat_time_delay = 10.0f;
		
		 
    
		public virtual void Start (){
			_transform = transform; 
			cameraShake = GameObject.FindWithTag("CameraShake");

 		 	effect_Sound = gameObject.GetComponent(typeof(Effect_Sound)) as Effect_Sound;
  		 	if(BloodEffect2) BloodEffect2.SetActive (false);
  
  		 	// Works out to 10000/360 whatever health_Max is, as long as it is non-zero: for 100,
  		 	// 360*100/10000 = 3.6, and 100/3.6 ≈ 27.78.
  		 	damage_max = health_Max/((360*health_Max)/10000);
  		 	print ("damage_max: "+damage_max);
    
			// Ragdoll bodies that get carried, including ones moved to Ragdoll_No_Eat in
			// Eat_Chasing, cannot collide with the gorilla.
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Ragdoll"), true);
			Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Ragdoll_No_Eat"), true);
   
    		GetComponent<Rigidbody>().freezeRotation = true;
		}

		
		public virtual void Update (){
			
			if(isControll == false) return;
			Check_State();
		}
		
		public virtual void Check_State (){ 
			check_time += Time.deltaTime;
			eat_time_check+= Time.deltaTime;
			
			if(monster_States ==  Monster_States_Gorilla.Ready) Ready();
			else if(monster_States == Monster_States_Gorilla.Idle) Idle();
			else if(monster_States == Monster_States_Gorilla.Walking)   Warking();
			else if(monster_States ==  Monster_States_Gorilla.Chasing)  Chase_Target();
			else if(monster_States ==  Monster_States_Gorilla.Attack)   StartCoroutine(Attack()) ;
			else if(monster_States == Monster_States_Gorilla.Eat_Chasing) Eat_Chasing ();
			else if(monster_States == Monster_States_Gorilla.Eating) Eating ();
			
			if(monster_States == Monster_States_Gorilla.Walking) Check_Players();
			else if(monster_States == Monster_States_Gorilla.Idle)
			{
				// Runs once eat_time_check reaches eat_time (120 s by default). The counter is
				// reset to 0 whether or not a ragdoll is found.
				if(!(eat_time_check < eat_time))
				{
					eat_time_check = 0;

					target = Check_Ragdoll();
					if(target != null) monster_States = Monster_States_Gorilla.Eat_Chasing;
				} 
			}  
		}
		
		
		
		public virtual void Eat_Chasing (){
			
			if(target == null)
			{StartCoroutine( Attack_End(Monster_States_Gorilla.Idle) ); }
			else
			{  	
				Set_Animation(walkAnimation , 1); 
	 			// Slerp face to the target
	  			float angle = 0.0f ;var targetPoint = Vector3.zero;
				// The rotation is capped at 7.2° for a 0.02 s frame at 360°/s, while the full
				// angle is returned. At 45° off the speed factor is (90-45)/90 = 0.5, and at 90°
				// or more it is 0, so the gorilla turns in place.
				angle = Mathf.Abs(RotateTowardsPosition(target.position, 360)) ;
				var speed = Mathf.Clamp01((90 - angle) / 90);
	        	targetPoint = _transform.TransformDirection(Vector3.forward * speed);
				
				var speedY = -5; 
				// Clears horizontal velocity so the only horizontal motion comes from
				// MovePosition, and applies a constant downward speed of 5.
				GetComponent<Rigidbody>().velocity = new Vector3(0, speedY, 0);
				GetComponent<Rigidbody>().MovePosition (_transform.position + targetPoint * walk_speed * Time.deltaTime);
				
 			  	var pos = _transform.position - target.position ;
 			  	// Grabs from within 8 units, a much larger reach than attack_Distance.
 			  	if(8 >= pos.magnitude)
        	 	{
        	  		var catch_point = (target.gameObject.GetComponentInChildren(typeof(CatchPoint)) as CatchPoint);
        	  		print("catch_point: "+catch_point+"    _target: "+target );
        	  
        	  		if(catch_point)
        	  		{
        	  			var rigidbodys = (target.gameObject.GetComponentsInChildren(typeof(Rigidbody)));
    					foreach (Rigidbody rigidbody in rigidbodys) {
        					// Puts every body of the ragdoll on the Ragdoll_No_Eat layer. Start
        					// told physics to ignore that layer, so the carried body does not push
        					// the gorilla.
        					rigidbody.gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
    					}
   
  						var hingeJoint  = (gameObject.GetComponentInChildren(typeof(HingeJoint)) as HingeJoint);
   						var rigidbody2   = (catch_point.gameObject.GetComponent(typeof(Rigidbody)) as Rigidbody); 
      
        		  		// Pins the ragdoll's catch point to the gorilla's first child hinge joint
        		  		// so it is carried along.
        		  		if(hingeJoint) hingeJoint.connectedBody = rigidbody2 ;
		
						target.SendMessage("Set_Hunter" ,gameObject, SendMessageOptions.DontRequireReceiver) ;
          
       					monster_States = Monster_States_Gorilla.Eating;
  						effect_Sound.Effect_Sound_Play(4,true);
                 
        		  	}
        		}
			
			}  
		}
		
		public virtual void Eating (){
			
			if(target == null)
			{StartCoroutine( Attack_End(Monster_States_Gorilla.Walking) ); }
			else
			{  	
				Set_Animation(eatingAnimation , 1);
				if(BloodEffect2) BloodEffect2.SetActive (true);
				
				// eat_time_check was reset when the ragdoll was found, not when it was grabbed.
				// Time spent chasing therefore counts toward the 10 s delay.
				if(!(eat_time_check < eat_time_delay))
				{
					eat_time_check = 0;
					// Heals by 1000 and clamps to health_Max, so with the default values one meal
					// fully heals.
					health += 1000;
					if(health > health_Max) health = health_Max;  
		 			if(BloodEffect2) BloodEffect2.SetActive (false);
   		 
    		 		if(target != null) target.SendMessage("Set_Destroy" , (SendMessageOptions.DontRequireReceiver)) ;
					StartCoroutine( Attack_End(Monster_States_Gorilla.Idle) );
				} 
				
			}
		}
		
		public virtual Transform Check_Ragdoll (){ 
   
			// Picks whichever single Ragdoll_Player object Unity returns, with no check on
			// distance; returns null when there is none.
			var ragdolls = (FindObjectOfType(typeof(Ragdoll_Player)) as Ragdoll_Player);
			if(!ragdolls) return null;
    		return ragdolls.gameObject.transform;
		}
		
		
		public virtual void Ready (){ 
			Set_Animation(readyAnimation , 1);
		}
		
		
    	public virtual IEnumerator Set_Idle () {
			check_time = 0;
			idleAnimation_type = 0;
			monster_States = Monster_States_Gorilla.Idle;
			// The sound plays one second after the switch to Idle.
			yield return new WaitForSeconds(1);
  			effect_Sound.Effect_Sound_Play(1,false);
    	}
    
   		public virtual void Idle (){ 
   
   	 		if(!(check_time < idle_time))
        	{
  				Debug.Log ("Idle===============");
        		monster_States = Monster_States_Gorilla.Walking;

				// Random.Range with integers excludes the upper bound, so each offset is a whole
				// number from -10 to 9.
				freePosition = new Vector3(_transform.position.x + UnityEngine.Random.Range(-10, 10), _transform.position.y,  _transform.position.z + UnityEngine.Random.Range(-10, 10));

				check_time = 0;
				target = null;
				attack_flag = false;
				attack_type = 0;
				attack_Check_flag = false;
				
				// Picks the idle clip for the next idle period, so every clip in idleAnimation can
				// be chosen.
				idleAnimation_type = UnityEngine.Random.Range(0, idleAnimation.Length) ;
        	}
  			else
  			{ 
  	 		Set_Animation(idleAnimation[idleAnimation_type] , 1);
  			}
   		}
    
		public virtual void Warking (){ 
  
   	 		if(!(check_time < walk_time))
        	{
        		monster_States = Monster_States_Gorilla.Idle;
				check_time = 0;
        	}
   	 		else 
        	{
                Set_Animation(walkAnimation , 1);

        		RotateTowardsPosition(freePosition, 180) ;
    
				var speedY = -5; 
				Vector3 forward = _transform.TransformDirection(Vector3.forward) + new Vector3(0, speedY, 0);
				GetComponent<Rigidbody>().velocity = new Vector3(0, speedY, 0);
				GetComponent<Rigidbody>().MovePosition (_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
			}
		}
		
		
		public virtual IEnumerator Attack (){ 
			if(target == null)
			{
				StartCoroutine(Attack_End(Monster_States_Gorilla.Idle));
        		yield break;
			} 
     
   			// check_time was reset to 0 on entering Attack, so the attack ends once one clip
   			// length has passed.
   			if(!(check_time < GetComponent<Animation>()[attackAnimation[attack_type].name].length))
    		{
    			StartCoroutine(Attack_End(Monster_States_Gorilla.Idle));
        		yield break;
    		}

      		if(attack_flag == false)
			{
				// ClampForever holds the clip on its last frame instead of looping it.
				GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
        		Set_Animation(attackAnimation[attack_type] , 1);
  				attack_flag = true;
  				effect_Sound.Effect_Sound_Play(5,false);
				RotateTowardsPosition(target.position, 360);
        		// Angle() returns the remaining offset after the capped turn, so this snaps the
        		// gorilla to face the target fully.
        		_transform.Rotate(0, Angle(), 0);
	  			yield return new WaitForSeconds(1.3F);  
	  			// Stops if the state changed during the 1.3 s wait, for example to Death, so the
	  			// shake and impact sound do not fire late.
	  			if(monster_States != Monster_States_Gorilla.Attack) yield break;
     	   		
     	   		cameraShake.SendMessage("Start_Shake",(SendMessageOptions.DontRequireReceiver));
  				effect_Sound.Effect_Sound_Play(0,false);
			}	
			else
			{
				if(GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name) == false)
				{
					StartCoroutine(Attack_End(Monster_States_Gorilla.Idle));
        			yield break;
				}
			
				// Deals damage once per attack, on the first frame the clip is at or past its
				// midpoint.
				if(attack_Check_flag == false && GetComponent<Animation>()[attackAnimation[attack_type].name].time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length/2)
           		{
           			Debug.Log ("Attack_Normal==============================");
					attack_Check_flag = true;
    				Check_Multiple_Attack(60);
				}
			}	  
		}
    
    		
    	public virtual void Damage ( int _damage ){ 
    		if(monster_States == Monster_States_Gorilla.Death) return;
    		// With the Start formula the cap is 27.78, so a hit of 50 becomes (int)27.78 = 27.
    		if(_damage > damage_max) _damage = (int)damage_max;
    		
        	health -= _damage;
        	Blood();
        	// While eating the gorilla cannot die; health stays at 1 or above.
        	if(health <= 0 && monster_States == Monster_States_Gorilla.Eating) health = 1;

  	 		if(health <= 0)
        	{
  				Debug.Log ("Damage health 0 +++++++++++++++++++++++++++++++");
        		// Lets other components on this object react to the death before the state
        		// changes.
        		gameObject.SendMessage("Death_Kingkong", SendMessageOptions.DontRequireReceiver);
        		monster_States = Monster_States_Gorilla.Death;
				check_time = 0;
				health = 0;
		 
				StartCoroutine(Death() );
        	}
    	}
    
   		public virtual IEnumerator Death (){ 
   			Debug.Log ("Death======================");
   			
			effect_Sound.Effect_Sound_Stop();
			
			// Switches to the Ragdoll_No_Eat layer and the Ragdoll tag after death.
			gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
			gameObject.tag = "Ragdoll";
			
      		GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
      		Set_Animation(deathAnimation , 1);
  			effect_Sound.Effect_Sound_Play(3,false);
			
      		// Waits 2.3 s into the death clip before the shake and impact sound.
      		yield return new WaitForSeconds(2.3F);
      		cameraShake.SendMessage("Start_Shake",(SendMessageOptions.DontRequireReceiver));
  			effect_Sound.Effect_Sound_Play(0,false);
    	}
    	
    
		public virtual void Blood (){ 
			if(BloodEffect)
			{ 
				if(_transform == null) return;
				// Spawns the effect one unit below blood_position, which must be set whenever
				// BloodEffect is.
				var blood = Instantiate(BloodEffect, blood_position.position +  Vector3.down, Quaternion.identity) as GameObject;
				blood.SendMessage("Set_Blood",5,SendMessageOptions.DontRequireReceiver);  
			}	
		}
		
		public virtual void Chase_Target (){
			
			if(target == null)
			{StartCoroutine( Attack_End(Monster_States_Gorilla.Idle) ); }
			else
			{    
				Set_Animation(runAnimation , runAnimationSpeed);

	  			// Slerp face to the target
	  			float angle = 0.0f ;var targetPoint = Vector3.zero;
				angle = Mathf.Abs(RotateTowardsPosition(target.position, 360)) ;
				var speed = Mathf.Clamp01((90 - angle) / 90);
	        	targetPoint = _transform.TransformDirection(Vector3.forward * speed);
				
				var speedY = -5; 
				GetComponent<Rigidbody>().velocity = new Vector3(0, speedY, 0);
				GetComponent<Rigidbody>().MovePosition (_transform.position + targetPoint * run_speed * Time.deltaTime);

 			  	var pos = _transform.position - target.position ;

 			  	// The gorilla enters Attack only once it is within attack_Distance (0.8 by
 			  	// default); until then it keeps running.
 			  	if(attack_Distance >= pos.magnitude)
        	 	{
        			monster_States = Monster_States_Gorilla.Attack;
					check_time = 0;

					_transform.Rotate(0, Angle(), 0);
					attack_type = 0;
        		}
			}  
		}
		
		public virtual void Check_Players (){ 
   		
			var user_count = 0;
			foreach( GameObject userPlayer in Player_Info.users_info  ) { 
				if(userPlayer == null) continue;
				
  				// Skips any player whose name matches this object's name.
  				if(userPlayer.gameObject.name == gameObject.name)
        	 	{ continue; }
  				else if(user_count > 0 && UnityEngine.Random.Range(0, 11) < 8)
  				{
					target = Swap_Target(target.gameObject, userPlayer.gameObject);
  				}
        	 	else
        	 	{
					target = userPlayer.gameObject.transform;
        	 	}
        	 
        	 	user_count ++;
        	 	// After each accepted player there is a 5 in 11 chance to stop scanning, so later
        	 	// entries in users_info are picked less often.
        	 	if(UnityEngine.Random.Range(0, 11) > 5) break;
        	}
   
   	 		if(user_count > 0 && target != null)
        	{
        		monster_States = Monster_States_Gorilla.Chasing;
				check_time = 0;
        	}
		}
    
		/// <summary>
		/// Shared exit from chasing, attacking and eating; clears the target and all attack and
		/// water flags, then stops the current sound.
		/// </summary>
		public virtual IEnumerator Attack_End (Monster_States_Gorilla _status) {
			monster_States = _status;
			check_time = 0;
			target = null;
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;
			
			jump_to_water_Animation_flag = false;
			water_Get_Out_Animation_flag = false;
    		effect_Sound.Effect_Sound_Stop();
    		
  			if(monster_States == Monster_States_Gorilla.Idle)
  			{
	  			if(idleAnimation_type == 0)
    			{
    				// Idle clip 0 gets sound 1 after one second, unless the state has changed by
    				// then. Any other idle clip gets sound 2 right away.
    				yield return new WaitForSeconds(1);
    				if(monster_States != Monster_States_Gorilla.Idle) yield break;
  					effect_Sound.Effect_Sound_Play(1,false);
  				}
    			else
    			{ 
  					effect_Sound.Effect_Sound_Play(2,false);
  				
  				}
  			}	
    	}
    	
    	
    	 
    	public virtual void Check_Multiple_Attack ( int _attack_range ){
    	
  			foreach( GameObject userPlayer in Player_Info.users_info  ) { 
    			if(userPlayer == null) continue;
    			 
    			if(userPlayer.gameObject.name == gameObject.name)
    			{ continue; }
  
        		var pos = _transform.position - userPlayer.gameObject.transform.position ;
  				
  				Debug.Log ("distance============== "+ pos.magnitude);
  				Debug.Log (" Mathf.Abs( Angle() )============== "+ Mathf.Abs (Angle()));
  				// The damage area is wider than the distance that starts an attack: 0.8 + 3 = 3.8
  				// units by default.
  				if(pos.magnitude > attack_Distance + 3.0f) continue;
  				// Players more than _attack_range degrees either side of straight ahead are
  				// skipped; Attack passes 60, giving a 120° arc.
  				if((Math.Abs (Angle(userPlayer.transform))) > _attack_range) continue;
  				
  				// Passes the player to a Send_Damage handler on this object, which applies the
  				// actual damage.
  				gameObject.SendMessage("Send_Damage" , userPlayer.gameObject);
  				   				
  			}
    	
    	}
    	
    	public virtual Transform Swap_Target ( GameObject taget_0, GameObject taget_1 ){ 
    	
  	      var pos = _transform.position - taget_0.gameObject.transform.position ;
  		  var pos_1 = _transform.position - taget_1.gameObject.transform.position ;

  		  // On a tie the first argument, the current target, is kept.
  		  var target_temp = (pos.magnitude <= pos_1.magnitude)? taget_0 :  taget_1;
  		  return target_temp.transform;
  		  
    	}
    
   		/// Rotates XZ to the target
		public virtual float RotateTowardsPosition (Vector3 targetPos, float rotateSpeed) {
			// In local space +z is forward and +x is right, so Atan2(x, z) gives the signed turn
			// angle. A point at local (1, 0, 1) gives 45°, to the right.
			Vector3 relative = transform.InverseTransformPoint(targetPos);
			float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
			float maxRotation = rotateSpeed * Time.deltaTime;
			float clampedAngle = Mathf.Clamp(angle, -maxRotation, maxRotation);
			transform.Rotate(0, clampedAngle, 0);

			// Returns the full angle to the target, not the clamped turn, so callers can judge how
			// far off-facing they are.
			return angle;
		}

		/// <summary>
		/// Signed yaw from the gorilla's facing to the current target; returns 0 when there is no
		/// target.
		/// </summary>
		public virtual float Angle (){
			if(target == null)return 0.0f;
   			Vector3 relative = transform.InverseTransformPoint(target.position);
   			float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
   			return angle;
		}
		
		public virtual float Angle ( Transform _target ){
			if(_target == null)return 0.0f;
	   		Vector3 relative = transform.InverseTransformPoint(_target.position);
   			float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
   			return angle;
		}
		
   		public virtual void  Set_Animation ( AnimationClip animation_clip, float animation_speed  ){
        // Speed is set on the clip's state before the cross-fade, so it applies from the first
        // blended frame.
        GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
  		GetComponent<Animation>().clip = animation_clip;
   	 	GetComponent<Animation>().CrossFade(animation_clip.name);
		}

   		/// <summary>
   		/// Unlike the clip overload, this one does not change Animation.clip.
   		/// </summary>
   		public virtual void  Set_Animation ( String animation_clip, float animation_speed  ){
        GetComponent<Animation>()[animation_clip].speed = animation_speed;
   	 	GetComponent<Animation>().CrossFade(animation_clip);
		}
	
}
