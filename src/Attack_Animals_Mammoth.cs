/*
 * Runs a mammoth enemy as a state machine that advances once per frame: Update calls Check_State,
 * which dispatches on monster_States to one handler per state. Each handler moves to the next
 * state and resets the shared check_time timer once its time or distance condition is met. Idle
 * picks a random nearby point, Walking heads for it and scans Player_Info.users_info for a target,
 * Chasing runs at that target until it is within attack_Distance, and Attack plays a clip and
 * tests for hits halfway through it. Damage lowers health and starts the Death coroutine at zero.
 * The per-frame logic runs only while isControll is true.
 */
using UnityEngine;
using Boo.Lang;
using System.Collections;

/// <summary>
/// Ready and WakeUp only play their clips, and no handler here leaves them, so Set_WakeUp and
/// Set_Idle are the ways into the cycle; Death has no per-frame handler.
/// </summary>
public enum Monster_States_Mammoth
{
	Idle,
	Walking,
	Chasing,
	Attack,
	Death,
	Ready,
	WakeUp
}

[System.Serializable]
public class Attack_Animals_Mammoth : MonoBehaviour {
	public float health = 100;
	public float health_Max = 100;
	
	/// <summary>
	/// Upper limit on one hit, set in Start and applied in Damage.
	/// </summary>
	private float damage_max;
	
	public float walk_speed = 1.0f;
	public float run_speed = 3.0f;
	
	public float attack_Distance = 0.8f;
	
	public GameObject BloodEffect;
	public GameObject BloodEffect2;
	public Transform blood_position;
	
	private Transform _transform;
	
	public bool isControll = false;
	/// <summary>
	/// Seconds spent in the current state; each transition sets it back to 0, and Idle, Warking and
	/// Attack compare it against their limits.
	/// </summary>
	public float check_time = 0;
	
	public AnimationClip readyAnimation;
	public AnimationClip wakeAnimation;
	
	public AnimationClip[] idleAnimation;
	/// <summary>
	/// Index into idleAnimation; each path shown that sets it uses 0.
	/// </summary>
	public int idleAnimation_type = 0;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip[] attackAnimation;
	public AnimationClip deathAnimation;
	public AnimationClip jump_to_water_Animation;
	private bool jump_to_water_Animation_flag = false;
	public AnimationClip water_Get_Out_Animation;
	private bool water_Get_Out_Animation_flag = false;
	public AnimationClip flying_Animation;
	
	public AnimationClip eatingAnimation;
	
	public  float runAnimationSpeed = 1.0f;
	
	private float idle_time = 1;
	private float walk_time = 5;
	private float attack_time = 1;
	
	/// <summary>
	/// Walking destination, chosen by Idle.
	/// </summary>
	private Vector3 freePosition;
	
	private Transform target;
	
	/// <summary>
	/// Set once the opening steps of the current attack have run, so later frames take the
	/// follow-up branch of Attack.
	/// </summary>
	private bool attack_flag = false;
	
	public int attack_type = 0;
	
	/// <summary>
	/// Makes the mid-clip hit test run once per attack.
	/// </summary>
	private bool attack_Check_flag = false;
	
	private Effect_Sound effect_Sound;
	private GameObject cameraShake;
	
	public Monster_States_Mammoth monster_States;
	private Monster_States_Mammoth monster_States_next;
	
	public SphereCollider body_collider;
	
	void  Start (){
		_transform = transform;
		
		cameraShake = GameObject.FindWithTag("CameraShake");
		
		effect_Sound = (Effect_Sound)this.gameObject.GetComponent(typeof(Effect_Sound));
		
		if ( BloodEffect2 )
		    BloodEffect2.SetActive(false);
		
		// For any nonzero health_Max this reduces to 10000 / 360, about 27.78; for example 100 /
		// (360 * 100 / 10000) = 100 / 3.6.
		damage_max =  health_Max / (360 * health_Max / 10000);

		//플레이어 러그돌과 충돌 무시
		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Ragdoll"), true);
		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Ragdoll_No_Eat"), true);
		
		GetComponent<Rigidbody>().freezeRotation = true;
	}
	
	void  Update (){
		if(!isControll )
			return;
		
		Check_State();
		
		// Falling far below the level or sitting exactly at the origin moves the body to the
		// object tagged Respawn, if there is one.
		if(transform.position.y <= -1000 || transform.position == Vector3.zero )
		{
			GameObject temp = GameObject.FindWithTag("Respawn");
			if( temp )
				transform.position = temp.transform.position;
		}
	}
	
	
	/// <summary>
	/// check_time grows before dispatch, so a handler sees the time including this frame.
	/// </summary>
	public virtual void  Check_State (){
		check_time += Time.deltaTime;
		
		if(monster_States == Monster_States_Mammoth.Ready)
			Ready();
		else if(monster_States == Monster_States_Mammoth.WakeUp) 
			WakeUp();
		else if(monster_States == Monster_States_Mammoth.Idle)
			Idle();
		else if(monster_States == Monster_States_Mammoth.Walking)
			Warking();
		else if(monster_States == Monster_States_Mammoth.Chasing)
		 	Chase_Target();
		else if(monster_States == Monster_States_Mammoth.Attack)
		 	StartCoroutine(Attack());
	
		
		//발견 체크 하기
		if(monster_States == Monster_States_Mammoth.Walking)
		 	Check_Players();
	}
	
	public virtual void  Ready (){
		Set_Animation(readyAnimation, 1);
	}
	
	public virtual void  Set_WakeUp (){
		check_time = 0;
		idleAnimation_type = 0;
		monster_States = Monster_States_Mammoth.WakeUp;
		effect_Sound.Effect_Sound_Play(3, false);
	}

	public virtual void  WakeUp (){
		Set_Animation(wakeAnimation, 1);
	}

	/// <summary>
	/// The state and timer change at once; the one-second wait does not delay them.
	/// </summary>
	public virtual IEnumerator  Set_Idle (){
		Debug.Log("Set_Idle===============");
		check_time = 0;
		idleAnimation_type = 0;
		monster_States = Monster_States_Mammoth.Idle;
		yield return new WaitForSeconds(1);
	}

	public virtual void  Idle (){
		if(check_time >= idle_time )
		{
			Debug.Log("Idle===============");
			monster_States = Monster_States_Mammoth.Walking;
			// Integer Random.Range excludes its maximum, so each offset is from -10 to 9 units.
			freePosition = new Vector3(_transform.position.x + Random.Range(-10, 10), _transform.position.y
			      , _transform.position.z + Random.Range(-10, 10));
			check_time = 0;
			
			target = null;
			attack_flag = false;
			attack_type = 0;
			attack_Check_flag = false;
		}else{
			Set_Animation(idleAnimation[idleAnimation_type], 1);
		}
	}

	/// <summary>
	/// Walks for walk_time seconds (5) and then goes back to Idle, whether or not freePosition was
	/// reached.
	/// </summary>
	public virtual void  Warking (){
		if(check_time >= walk_time )
		{
			monster_States = Monster_States_Mammoth.Idle;
			check_time = 0;
		}else{
			Set_Animation(walkAnimation, 1);
			RotateTowardsPosition(freePosition, 180 );
			
			// Setting the velocity to straight down keeps the body on slopes while MovePosition
			// does the forward movement.
			int y = -5;
			GetComponent<Rigidbody>().velocity = new Vector3 (0,y,0);                              //슬로프에서 멈추기
			// Moves along the current facing, not straight at freePosition, so the path curves
			// while the 180 degrees per second turn catches up.
			GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection( Vector3.forward ) * walk_speed * Time.deltaTime );
			
		}
	}

	
	public virtual IEnumerator  Attack (){
		if(target == null )
		{
			StartCoroutine(Attack_End ( Monster_States_Mammoth.Idle ));
			yield break;
		}
		
		// Ends the attack once the time in this state reaches the length of the chosen clip.
		if(check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length )
		{
			StartCoroutine(Attack_End ( Monster_States_Mammoth.Idle ));
			yield break;
		}
		
		
		if(attack_flag == false )
		{
			// ClampForever holds the clip on its last frame instead of letting it stop or loop.
			GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
			Set_Animation(attackAnimation[attack_type], 1);
			attack_flag = true;
			
			if(attack_type == 0)
				effect_Sound.Effect_Sound_Play(2, false);
			else
				effect_Sound.Effect_Sound_Play(1, false);
			
			// RotateTowardsPosition turns up to 360 * deltaTime toward the target; the rest of the
			// signed angle is applied at once.
			RotateTowardsPosition( target.position, 360);
			
			_transform.Rotate(0, Angle(target) ,0);
			
			// Matches the 1.3 second delay the remote copy uses for its shake; the state check
			// drops the shake and sound if the attack ended during the wait.
			yield return new WaitForSeconds( 1.3f );
			if(monster_States != Monster_States_Mammoth.Attack )
				yield break;
			
			cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
			effect_Sound.Effect_Sound_Play(0, false);
			
		}else{
			if (!GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name) )
			{
				StartCoroutine(Attack_End ( Monster_States_Mammoth.Idle ));
				yield break;
			}
			
			// The hit test fires once the clip is halfway through, for example at 0.75 seconds of
			// a 1.5 second clip.
			if(attack_Check_flag == false && GetComponent<Animation>()[attackAnimation[attack_type].name].time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length / 2 )
			{
				attack_Check_flag = true;

				// Hits players within 60 degrees either side of the facing.
				Check_Multiple_Attack(60);
			}

		}
	}


	
	public virtual void  Damage ( int _damage   ){
		if(monster_States == Monster_States_Mammoth.Death )
			return;
		
		// Casting truncates the cap, so with the default cap any larger hit removes 27.
		if(_damage > damage_max )
		   _damage = (int)damage_max;
		
		health -= _damage;
		
		Blood();
		
		if(health <= 0 )
		{
			Debug.Log("Damage health 0 +++++++++++++++++++++++++++++++");
			// Other components on this object can react to the death; DontRequireReceiver means
			// none has to exist.
			this.gameObject.SendMessage("Death_Mammoth", SendMessageOptions.DontRequireReceiver);
			monster_States = Monster_States_Mammoth.Death; 
			
			check_time = 0;
			health = 0;
			StartCoroutine(Death());
		}
	}
	
	/// <summary>
	/// Any later Damage is ignored because the state is already Death.
	/// </summary>
	public virtual IEnumerator  Death (){
		Debug.Log("Death======================");
		
		effect_Sound.Effect_Sound_Stop();
		
		// The new layer and tag take effect at once, before the death clip plays.
		this.gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		this.gameObject.tag = "Ragdoll";
		
		GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
		Set_Animation(deathAnimation, 1);
		
		
		effect_Sound.Effect_Sound_Play(4, false);
		yield return new WaitForSeconds( 2.3f );
		
		cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
	}
    /// <summary>
    /// Does nothing when no BloodEffect is assigned or _transform is not yet set by Start.
    /// </summary>
    public virtual void Blood()
    {
        if (!BloodEffect)
        {
            return;
        }
        if (_transform == null)
        {
            // 이미 시체 제거했으면
            return;
        }
        // Spawns one unit below blood_position and passes 5 to the clone through Set_Blood.
        GameObject clone = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
        clone.SendMessage("Set_Blood", 5, SendMessageOptions.DontRequireReceiver);
	}


	
	/// <summary>
	/// Without a target it goes back to Idle through Attack_End.
	/// </summary>
	public virtual void  Chase_Target (){
		 if(target == null )
		 	StartCoroutine(Attack_End ( Monster_States_Mammoth.Idle ));
        else
        {
			Set_Animation(runAnimation, runAnimationSpeed);
			
			float angle = 0.0f;
            Vector3 velocityDirection = Vector3.zero;
			angle = Mathf.Abs( RotateTowardsPosition( target.position, 360) );
			// Forward speed scales with how closely the body faces the target: 0 degrees gives
			// full speed, 45 gives half, 90 or more gives none, so it turns on the spot.
			float score = Mathf.Clamp01((90-angle)/90);
			velocityDirection = _transform.TransformDirection( Vector3.forward * score );
			
			
			int y = -5;
			GetComponent<Rigidbody>().velocity = new Vector3 (0,y,0);                              //슬로프에서 멈추기
			GetComponent<Rigidbody>().MovePosition(_transform.position + velocityDirection * run_speed * Time.deltaTime );
			
			
			Vector3 pos = _transform.position - target.position;
			if(pos.magnitude <= attack_Distance )
			{
				monster_States = Monster_States_Mammoth.Attack;
				check_time = 0;
				
				// Turns the rest of the way to face the target in one step before attacking.
				_transform.Rotate(0, Angle(target) ,0);
				// Any index of attackAnimation can be picked, since the integer maximum is
				// excluded.
				attack_type = Random.Range(0, attackAnimation.Length);
			}
		 }
	}
	
	/// <summary>
	/// Entries that are null or share this object's name are skipped.
	/// </summary>
	public virtual void  Check_Players (){
		int temp_num = 0;
		foreach (GameObject target_temp in Player_Info.users_info){
			
			if(target_temp == null )
				continue;
			
			if(target_temp.gameObject.name == this.gameObject.name )
				continue;
			
			// After the first candidate, Random.Range(0,11) < 8 is true 8 times in 11, and then
			// the nearer of the current and new candidate is kept; otherwise the new one replaces
			// it.
			if(temp_num > 0 && Random.Range(0,11) < 8 )
			{
				target = Swap_Target( target.gameObject, target_temp.gameObject );
			}else{
			 	target = target_temp.gameObject.transform;
			}
			temp_num += 1;
			
			// Stops scanning with chance 5 in 11 after each candidate, so later entries in the
			// list are reached less often.
			if(Random.Range(0,11) > 5)
		    	break;
		}
		
		if(temp_num > 0 && target != null )
		{
			monster_States = Monster_States_Mammoth.Chasing;
			check_time = 0;
		}
	}
	
	//몬스터 상태 변경
	public virtual IEnumerator  Attack_End ( Monster_States_Mammoth _status  ){
		// Clears the target and every attack and water flag, so the next attack starts again with
		// its opening steps.
		monster_States = _status;
		check_time = 0;
		
		target = null;
		
		attack_flag = false;
		attack_type = 0;
		attack_Check_flag = false;
		
		jump_to_water_Animation_flag = false;
		water_Get_Out_Animation_flag = false;
		
		if(monster_States == Monster_States_Mammoth.Idle && idleAnimation_type == 0)
		{
			yield return new WaitForSeconds(1);
			if(monster_States != Monster_States_Mammoth.Idle)
				yield break;
		}
		
	}
	
	/// <summary>
	/// Range is attack_Distance + 3, 3.8 units with the default, wider than the distance that
	/// starts the attack.
	/// </summary>
	public virtual void  Check_Multiple_Attack ( int _attack_range   ){
		GameObject target_temp;
		
		foreach (GameObject target in Player_Info.users_info){
			target_temp = target;
			
			if(target_temp == null )
				continue;
			
			if(target_temp.gameObject.name == this.gameObject.name )
				continue;
			
			Vector3 direction = _transform.position - target_temp.gameObject.transform.position;
			
			if(direction.magnitude <= attack_Distance + 3 )
			{
				if( Mathf.Abs( Angle( target_temp.transform )) <= _attack_range )
				{
					// Sent to this object without DontRequireReceiver, so Unity logs an error if
					// no component here handles Send_Damage.
					this.gameObject.SendMessage("Send_Damage", target_temp.gameObject );
				}
			}
		}
		
	}
	
	/// <summary>
	/// Returns the nearer of the two; on a tie the first one wins.
	/// </summary>
	public virtual Transform  Swap_Target ( GameObject taget_0  , GameObject taget_1   ){
		Vector3 temp_0 = _transform.position - taget_0.gameObject.transform.position;
		Vector3 temp_1 = _transform.position - taget_1.gameObject.transform.position;
		
		return (temp_0.magnitude <= temp_1.magnitude ? taget_0 : taget_1).transform;
	}

	/// <summary>
	/// Yaw to the target comes from its local x and z: positive means to the right, negative to the
	/// left.
	/// </summary>
	public virtual float  RotateTowardsPosition ( Vector3 targetPos  , float rotateSpeed   ){
		Vector3 relative = transform.InverseTransformPoint (targetPos);
		float _angle = Mathf.Atan2 ( relative.x, relative.z) * Mathf.Rad2Deg;
		
		float maxAngle = rotateSpeed * Time.deltaTime;
		// At 360 degrees per second and 0.02 second frames, at most 7.2 degrees per frame; the
		// unclamped angle is still returned.
		float angle = Mathf.Clamp (_angle, -maxAngle, maxAngle);
		
		transform.Rotate (0, angle, 0);
		
		return _angle;
	}
	
	/// <summary>
	/// Same signed yaw as RotateTowardsPosition, without turning; gives 0 for a null target.
	/// </summary>
	public virtual float  Angle ( Transform _target   ){
		if(_target == null )
			return 0;
		
		Vector3 relative = transform.InverseTransformPoint (_target.position);
		float angle = Mathf.Atan2 ( relative.x, relative.z) * Mathf.Rad2Deg;
		
		return angle;
	}

	public virtual void  Set_Animation ( AnimationClip animation_clip  , float animation_speed   ){
		GetComponent<Animation>()[animation_clip.name].speed = animation_speed ;
		// Storing the clip lets the remote component send its name and speed to other clients.
		GetComponent<Animation>().clip = animation_clip;
		GetComponent<Animation>().CrossFade(animation_clip.name);
	}
	
	/// <summary>
	/// Leaves Animation.clip unchanged, so the value sent over the network stays the last one set
	/// with an AnimationClip.
	/// </summary>
	public virtual void  Set_Animation ( string animation_clip  , float animation_speed   ){
		GetComponent<Animation>()[animation_clip].speed = animation_speed ;
		GetComponent<Animation>().CrossFade(animation_clip);
	}
	
	public virtual void  Main (){}
}
