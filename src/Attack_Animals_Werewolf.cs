/*
 * Runs a werewolf boss as a per-frame state machine. Update calls Check_State only while
 * isControll is set; Check_State advances three timers and runs the handler for monster_States.
 * Idle and Walking wander between random points, and Walking scans the players to start a chase. A
 * chase ends in a melee combo within attack_Distance, or in a three-phase leap at 30 units or
 * more. Timers start the charge from Idle, and Damage starts Protection. Most transitions go
 * through Attack_End, which clears the shared combo and target fields and sets collision ignores
 * between the boss layer and four player layers.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Check_State has no handler for Death, so once dead the state machine does nothing on later
/// frames.
/// </summary>
public enum Monster_States_Werewolf
{
	Idle,
	Walking,
	Chasing,
	Attack,
	Death,
	Jump_Attack_Start,
	Jump_Attack,
	Jump_Attack_End,
	Straight_Attack,
	Protection
}

[System.Serializable]
public class Attack_Animals_Werewolf : MonoBehaviour
{
	public float health = 100;
	public float health_Max = 100;
	/// <summary>
	/// Set in Start to a per-hit cap that does not depend on health_Max.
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
	/// While false, Update skips Check_State entirely, so every timer and state freezes.
	/// </summary>
	public bool isControll;
	/// <summary>
	/// Per-state timer; Attack_End and the direct state switches reset it to 0 at each transition.
	/// </summary>
	public float check_time;
	
	public AnimationClip[] idleAnimation = null;
    /// <summary>
    /// Idle resets this to 0 when it leaves, so only the first idle clip is ever chosen.
    /// </summary>
    public int idleAnimation_type;
    public AnimationClip walkAnimation = null;
    public AnimationClip runAnimation = null;
	public AnimationClip[] attackAnimation;
	/// <summary>
	/// Indexed in parallel with attackAnimation, so it needs at least as many entries.
	/// </summary>
	public float[] attackAnimation_speed;
	public AnimationClip deathAnimation = null;
    public AnimationClip straight_AttackAnimation = null;
    public AnimationClip protection_AttackAnimation = null;
    public AnimationClip[] jump_AttackAnimation;
    public float runAnimationSpeed = 1.0F;
    
    /// <summary>
    /// Idle lasts 3 seconds and each walk lasts 5 seconds before switching back.
    /// </summary>
    private float idle_time = 3;
    private float walk_time = 5;
    
    private float attack_time = 1; 
    /// <summary>
    /// Wander goal chosen when Idle ends, offset from the current position on x and z only.
    /// </summary>
    private Vector3 freePosition;
    private Transform target;
    private bool attack_flag;
    public int attack_type;
    
    /// <summary>
    /// Ensures each combo swing runs its hit check once, at mid-clip.
    /// </summary>
    private bool attack_Check_flag;

    private Effect_Sound effect_Sound;
    /// <summary>
    /// Found by tag in Start; Set_Start_Shake sends it Start_Shake when the leap lands.
    /// </summary>
    private GameObject cameraShake;
    public Monster_States_Werewolf monster_States;

    public int monster_pattern;
    
    //----------------------------------------------
    public CapsuleCollider body_collider;
    
    //----------------------------------------------
    public float straight_attack_time = 180;
    /// <summary>
    /// Counts up on every frame. At straight_attack_time (180) Idle starts a charge, and the charge
    /// ends when the count reaches straight_attack_delay_time (10).
    /// </summary>
    public float straight_attack_check_time;
    public float straight_attack_delay_time = 10;
    /// <summary>
    /// Combo plan: swings run from index attack_min to attack_max, and attack_cur is the offset of
    /// the current swing.
    /// </summary>
    private int attack_min;
    private int attack_max;
    private int attack_cur;
    
    //----------------------------------------------
    public float protection_time = 3;
    /// <summary>
    /// Damage starts Protection once this reaches protection_dealy_time (halved at half health).
    /// Protection ends after protection_time.
    /// </summary>
    public float protection_check_time;
    public float protection_dealy_time = 60;
    
    /// <summary>
    /// Layers hit by the downward ray in Check_Ground.
    /// </summary>
    public LayerMask raycastMask;
    
//----------------------------------------------
	public virtual void Start ()
	{ 
		_transform = transform;
		cameraShake = GameObject.FindWithTag("CameraShake");
		effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
		// The result is 10000/360, whatever health_Max is: for 100, 100 / (36000/10000) = 100 /
		// 3.6 ≈ 27.78. Damage truncates this to 27.
		damage_max = health_Max / ((360 * health_Max) / 10000);
		// Rotation is frozen so that only the explicit transform.Rotate calls turn the boss.
		GetComponent<Rigidbody>().freezeRotation = true;
	}

	public virtual void Update ()
	{   
		if(!isControll)
			return;
			
		Check_State();
	}
	
	//---------------------------------------------------------------------------------------------------------------
    public virtual void Check_State()
    {
    	// All three timers advance every controlled frame, whatever the state.
    	check_time += Time.deltaTime;
    	straight_attack_check_time += Time.deltaTime;
    	protection_check_time += Time.deltaTime;
    	
        if (monster_States == Monster_States_Werewolf.Idle) Idle();
        else if (monster_States == Monster_States_Werewolf.Walking) Warking();
        else if (monster_States == Monster_States_Werewolf.Chasing) Chase_Target();
        else if (monster_States == Monster_States_Werewolf.Attack) Attack();
        else if (monster_States == Monster_States_Werewolf.Straight_Attack) Straight_Attack();
        else if (monster_States == Monster_States_Werewolf.Protection) Protection();
        else if (monster_States == Monster_States_Werewolf.Jump_Attack_Start) Jump_Attack_Start(); //점프공격 시작
        else if (monster_States == Monster_States_Werewolf.Jump_Attack)  Jump_Attack(); //점프공격 중
        else if (monster_States == Monster_States_Werewolf.Jump_Attack_End)  Jump_Attack_End(); //점프공격 끝
        
        // Only Walking looks for players. The charge check runs after the handler, so an Idle that
        // just switched to Walking this frame cannot start a charge.
        if(monster_States == Monster_States_Werewolf.Walking) Check_Players();
        else if(monster_States == Monster_States_Werewolf.Idle)
        {
        	if(straight_attack_check_time >= straight_attack_time)
        	{
        		straight_attack_check_time = 0;
        		Attack_End(Monster_States_Werewolf.Straight_Attack);
        	}
        }
    }
    
    //Idle---------------------------------------------------------------------------------------------------------
    public virtual void Idle()
    { 
    	// Once idle_time passes, the boss picks a point up to 10 units away. Integer Random.Range
    	// excludes its max, so each offset is -10..9.
    	if (check_time >= idle_time)
	    {
	    	monster_States = Monster_States_Werewolf.Walking;
		    freePosition = new Vector3(_transform.position.x + Random.Range(-10, 10), _transform.position.y, _transform.position.z + Random.Range(-10, 10));
		    
		    check_time = 0;
		    target = null;
		    attack_flag = false;
		    attack_type = 0;
		    attack_Check_flag = false;
		    idleAnimation_type = 0; //대기동작 한타입으로 고정
		    GetComponent<Rigidbody>().isKinematic = false;
	    }
	    else
	    {
	    	Set_Animation(idleAnimation[idleAnimation_type], 1.0f);
	    	// Kinematic while idle so players cannot shove the boss out of place.
	    	GetComponent<Rigidbody>().isKinematic = true;
	    }
    }
    
    //---------------------------------------------------------------------------------------------------------------
    public virtual void Warking()
    { 
    	if (check_time >= walk_time)
		{
			// Set directly rather than through Attack_End, so no stop sound or Idle sound plays
			// here.
			monster_States = Monster_States_Werewolf.Idle;
			check_time = 0;
			return;
		}
		else
		{
			Set_Animation(walkAnimation, 1.0f);
	    	// Turns at up to 180 degrees per second toward freePosition and steps forward along
	    	// its current facing.
	    	RotateTowardsPosition(freePosition, 180);
	    	
			// Velocity is overwritten each frame with a fixed downward pull, while MovePosition
			// supplies the horizontal step.
			int gravity = -5;
			GetComponent<Rigidbody>().velocity = new Vector3(0, gravity, 0);
			GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
		}
    }
    
    //---------------------------------------------------------------------------------------------------------------
    public virtual void Protection()
    {
    	Set_Animation(protection_AttackAnimation, 1.0f);
    	
    	// When protection_time ends, Attack_End clears target, so Walking must rescan before
    	// chasing again.
    	if(protection_check_time >= protection_time)
    	{
    		protection_check_time = 0;
			Attack_End(Monster_States_Werewolf.Walking);
			return;
    	}
    	else if(!GetComponent<Animation>().IsPlaying(protection_AttackAnimation.name))
    		effect_Sound.Effect_Sound_Play(1, false);
    }
    
    //---------------------------------------------------------------------------------------------------------------
    public virtual void Jump_Attack_Start() //점프공격 시작
    {
    	// Chase_Target enters this state by direct assignment, which keeps its target; a null
    	// target aborts to Idle.
    	if(target == null)
    	{
    		Attack_End(Monster_States_Werewolf.Idle);
    		return;
    	}
    	
    	// The upward force applies only on frames when the first leap clip is not playing, which
    	// includes the entry frame before Set_Animation starts it.
    	if(!GetComponent<Animation>().IsPlaying(jump_AttackAnimation[0].name))
		{
			GetComponent<Rigidbody>().AddForce(Vector3.up * 1500);
			effect_Sound.Effect_Sound_Play(Random.Range(2, 7), false);
		}
			
			
    	Set_Animation(jump_AttackAnimation[0], 1.0f);
    	
    	// The position must be set before Attack_End, because Attack_End nulls target. Attack_End
    	// into Jump_Attack also turns on the player-layer collision ignores, so the boss can drop
    	// through players.
    	if(check_time >= GetComponent<Animation>()[jump_AttackAnimation[0].name].length + 2) //2는 추가딜레이 타임
    	{
			transform.position = target.position + Vector3.up * 3;
    		Attack_End(Monster_States_Werewolf.Jump_Attack);
    		GetComponent<Rigidbody>().AddForce(Vector3.down * 1000);
    	}
    }
    
    //---------------------------------------------------------------------------------------------------------------
    public virtual void Jump_Attack() //점프공격 중
    {
    	// The landing phase starts on ground contact within 1 unit, or after 2 seconds in the air
    	// as a fallback.
    	if(Check_Ground(1) || check_time >= 2)
    		Attack_End(Monster_States_Werewolf.Jump_Attack_End);
    }
    
    //---------------------------------------------------------------------------------------------------------------
    public virtual void Jump_Attack_End() //점프공격 끝
    {
    	// On the first landing frame, every player in range is hit regardless of direction (360
    	// degrees) and the camera shakes.
    	if(!GetComponent<Animation>().IsPlaying(jump_AttackAnimation[1].name))
    	{
    		Check_Multiple_Attack(360);
			StartCoroutine(Set_Start_Shake(0));
    	}
    	
    	Set_Animation(jump_AttackAnimation[1], 1.0f);
    	
    	// The switch to Idle re-enables player collisions, which stay ignored through the whole
    	// landing.
    	if(check_time >= GetComponent<Animation>()[jump_AttackAnimation[1].name].length)
    		Attack_End(Monster_States_Werewolf.Idle);
    }
    
    //---------------------------------------------------------------------------------------------------------------
    public virtual void Straight_Attack()
    {
    	// The charge runs straight ahead at run_speed with no steering toward players.
    	Set_Animation(straight_AttackAnimation, 1.0f);
    	
    	int gravity = -5;
	
		GetComponent<Rigidbody>().velocity = new Vector3(0, gravity, 0);
		GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * run_speed * Time.deltaTime);
    	
    	// Pulses every 0.5 seconds: check_time resets, a sound plays, and players within 45
    	// degrees of the facing take a hit.
    	if(check_time >= 0.5f)
    	{
    		check_time = 0;
    		effect_Sound.Effect_Sound_Play(Random.Range(2, 7), false);
    		Check_Multiple_Attack(45);
    	}
    	
    	if(straight_attack_check_time >= straight_attack_delay_time)
		{
			straight_attack_check_time = 0;
    		// Collisions are restored here because Attack_End into Walking leaves them as they
    		// are.
    		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), false);
    		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), false);
    		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), false);
    		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), false);
    		Attack_End(Monster_States_Werewolf.Walking);
		}
    }
    
    //Attack-------------------------------------------------------------------------------------------------------
    public virtual void Attack()
    {       
        if(target == null)
    	{
    		Attack_End(Monster_States_Werewolf.Idle);
    		return;
    	}
    	
    	// Advances the combo after each clip length. With attack_min 1 and attack_max 2, swing 1
    	// plays, then cur 1 gives type 2, then cur 2 gives 3 > 2 and the boss goes to Idle. When
    	// min equals max there is one swing.
    	if(check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length)
		{
			attack_cur++;
			if((attack_min + attack_cur) > attack_max)
			{
				Attack_End(Monster_States_Werewolf.Idle);
				return;
			}
			
			check_time = 0;
			attack_type = attack_min + attack_cur;
			attack_flag = false;
    		attack_Check_flag = false;
		}
		
    	
        if (!attack_flag)
		{
			attack_flag = true; 
			// ClampForever holds the last frame, so the swing's end is measured by check_time.
			GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
			
			Set_Animation(attackAnimation[attack_type], attackAnimation_speed[attack_type]);
			effect_Sound.Effect_Sound_Play(Random.Range(2, 7), false);
			
			// The partial turn and then Rotate by the remaining Angle() together snap the boss to
			// face the target.
			RotateTowardsPosition(target.position, 360);
			_transform.Rotate (0, Angle(), 0);
		}
		else if(!GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name)) //Animation이 끝났으므로.
		{
			Attack_End(Monster_States_Werewolf.Idle);
		}
		else if(!attack_Check_flag && GetComponent<Animation>()[attackAnimation[attack_type].name].time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length / 2)
		{
			Debug.Log("Attack_Normal==============================");
			attack_Check_flag = true;
			Check_Multiple_Attack(45);
		}
    }
  
    
    //---------------------------------------------------------------------------------------------------------------
    public virtual IEnumerator Set_Start_Shake(float delay)
	{
		yield return new WaitForSeconds(delay);
		cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
		
		effect_Sound.Effect_Sound_Play(0, false);
	}
 
    public virtual void Damage(int _damage)
	{	
		// Damage is capped before the Protection check, and Protection absorbs it completely: no
		// health loss and no blood.
		if(monster_States == Monster_States_Werewolf.Death) 
			return;
			
		if(_damage > damage_max)
			_damage = ((int)damage_max);
	
		if(monster_States == Monster_States_Werewolf.Protection) 
			return;
		
		health -= _damage;
		Blood();
		
        if (health <= 0)
        {
        	// Sent to this GameObject before the state changes to Death.
        	gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);
        	
            monster_States = Monster_States_Werewolf.Death;
            check_time = 0;
            health = 0;
            Death();
        }
        else
        {
        	// At or below half health the threshold halves; for example 60 becomes 30 seconds, so
        	// Protection can come twice as often.
        	float _protection_dealy_time = protection_dealy_time;
        	if(health_Max / 2 >= health)
        		_protection_dealy_time = protection_dealy_time / 2;
        	
        	
        	// Protection can start only from Idle, Chasing or Walking. Otherwise the timer keeps
        	// running, so the next qualifying hit triggers it.
        	if(protection_check_time >= _protection_dealy_time)
        	if (monster_States == Monster_States_Werewolf.Idle || monster_States == Monster_States_Werewolf.Chasing || monster_States == Monster_States_Werewolf.Walking)
            {
            	protection_check_time = 0;
            	Attack_End(Monster_States_Werewolf.Protection);
            }
        }
	}

    public virtual void Death()
    {
    	Debug.Log("Death======================");
    	// The collision ignores of a charge or leap are undone on the old layer before it changes.
    	Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), false);
    	Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), false);
    	Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), false);
    	Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), false);
    	// Changing the layer and tag after the ignores are undone marks the body as a ragdoll.
    	gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		gameObject.tag = "Ragdoll";
		
		effect_Sound.Effect_Sound_Play(8, false);
		
    	// Plays once at half speed, with no return to another state afterwards.
    	GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
        Set_Animation(deathAnimation, 0.5f);
    }
    
    public virtual void Blood()
    {
    	if (BloodEffect)
        {
            // Once unset, this falls back to the boss's own transform, and that assignment
            // persists.
            if (blood_position == null)
                blood_position = gameObject.transform;
            // The effect is spawned one unit below the anchor and sent blood_size through
            // Set_Blood.
            GameObject _effect = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
            _effect.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
        }
    }

    //---------------------------------------------------------------------------------------------------------------
    public virtual void Chase_Target()
    { 
    	if(target == null)
    	{
    		Attack_End(Monster_States_Werewolf.Idle);
    		return;
    	}
    	
    	Set_Animation(runAnimation, runAnimationSpeed);
		
        // Forward speed scales with how far the target is off-axis: 0° gives full speed, 45° gives
        // 0.5, and 90° or more gives 0, so the boss turns in place.
        var angle = Mathf.Abs(RotateTowardsPosition(target.position, 360));
		var dir = Mathf.Clamp01((90 - angle) / 90);
		Vector3 v = _transform.TransformDirection(Vector3.forward * dir);

		int gravity = -5;

		GetComponent<Rigidbody>().velocity = new Vector3(0, gravity, 0);
		GetComponent<Rigidbody>().MovePosition(_transform.position + v * run_speed * Time.deltaTime);

		Vector3 distance = _transform.position - target.position;

        if (distance.magnitude <= attack_Distance)
        {
        	monster_States = Monster_States_Werewolf.Attack;
            // Integer Random.Range excludes its max, so attack_min is 0..Length-1 and attack_max
            // lies from attack_min to Length-1.
            attack_min = Random.Range(0, attackAnimation.Length);
            attack_max = Random.Range(attack_min, attackAnimation.Length);
            attack_cur = 0;
            attack_type = attack_min;
            
            check_time = 0;
			// Snaps the facing to the target at the start of the combo.
			_transform.Rotate (0, Angle(), 0);
        }
        else if (distance.magnitude >= 30)
        {
        	check_time = 0;
    		// Set directly, not through Attack_End, so target survives into the leap.
    		monster_States = Monster_States_Werewolf.Jump_Attack_Start;
        }
    }

    public virtual void Check_Players()
    {
    	int _user_cnt = 0;
	  	// Skips empty slots and any object with this boss's name. The first valid player becomes
	  	// the target.
	  	foreach(GameObject user_info_1 in Player_Info.users_info)
	  	{
    		if(user_info_1 == null) continue;
    		if(user_info_1.gameObject.name == gameObject.name) continue;
    		
    		// For each later player, values 0..7 out of 0..10 (8 in 11) keep the nearer of the
    		// current and new player; otherwise the new player replaces the target outright.
    		if(_user_cnt > 0 && Random.Range(0, 11) < 8)
    		{
    			target = Swap_Target(target.gameObject, user_info_1.gameObject);
    		}
    		else
    		{
    			target = user_info_1.gameObject.transform;
    		}
    		
    		_user_cnt++;
    		// Values 6..10 (5 in 11) stop the scan early, so later players may never be
    		// considered.
    		if(Random.Range(0, 11) > 5)
    			break;
	  	} 

	  	// Only a found target moves the boss from Walking to Chasing; otherwise it keeps
	  	// wandering.
	  	if(_user_cnt > 0 && target != null)
	  	{
	  		monster_States = Monster_States_Werewolf.Chasing;
          	check_time = 0;
        }
    }
    
    /// <summary>
    /// Shared transition that resets the target, combo, flag and kinematic state for any new state.
    /// </summary>
    public virtual void Attack_End(Monster_States_Werewolf _status)
    {
    	monster_States = _status;
		
        check_time = 0;
        target = null;
        attack_flag = false;
        attack_type = 0;
        attack_Check_flag = false;
    	GetComponent<Rigidbody>().isKinematic = false;
    	
    	// Stops any playing effect sound at every transition.
    	effect_Sound.Effect_Sound_Stop();
    	
    	attack_min = 0;
    	attack_max = 0;
    	attack_cur = 0;
    	
    	// IgnoreLayerCollision applies to the whole layer pair, not just this object. During the
    	// charge and the leap the boss passes through all four player layers. A switch to Idle
    	// turns collisions back on, as do the charge's end and death. Walking, Protection and
    	// Jump_Attack_End leave the setting as it was.
    	if(monster_States == Monster_States_Werewolf.Straight_Attack || monster_States == Monster_States_Werewolf.Jump_Attack)
    	{
    		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), true);
    		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), true);
    		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), true);
    		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), true);
    		return;
    	}
    	else if(monster_States == Monster_States_Werewolf.Idle)
    	{
    		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), false);
    		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), false);
    		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), false);
    		Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), false);
    		// Every Attack_End into Idle plays sound 9. The timed switch from Walking to Idle
    		// bypasses this.
    		effect_Sound.Effect_Sound_Play(9, false);
    	}
    }
    
    //-----------------------------------------------------------------------------------------------------------------------
	public virtual void Check_Multiple_Attack(int _attack_range)
	{
		  	// A player is hit if it is within attack_Distance + 5 units and within _attack_range
		  	// degrees of the facing on either side. Each hit sends Send_Damage to this GameObject
		  	// with that player as the argument.
		  	foreach(GameObject user_info_1 in Player_Info.users_info)
		  	{
	    		if(user_info_1 == null) continue;
	    		if(user_info_1.gameObject.name == gameObject.name) continue;
	    		
	    		Vector3 distance = _transform.position - user_info_1.gameObject.transform.position;
		   		if(distance.magnitude > attack_Distance + 5)  continue;
	    		
	    		if(Mathf.Abs(Angle(user_info_1.transform)) > _attack_range) continue;
					
				gameObject.SendMessage("Send_Damage", user_info_1.gameObject);
		
		  	}    
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	//swap_target_info 타겟과 relocation_taget_info과의 거리 비교
	public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1) 
	{
		// Returns the nearer of the two; on a tie the first argument wins.
		Vector3 distance1 = _transform.position - taget_0.gameObject.transform.position;
		Vector3 distance2 = _transform.position - taget_1.gameObject.transform.position;
		
		GameObject target = distance1.magnitude <= distance2.magnitude ? taget_0 : taget_1;
		
		return target.transform;
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
	public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
	{
		// Converts the point to local space, so atan2(x, z) is the signed yaw: positive to the
		// right, 0 straight ahead.
		Vector3 targetDir = transform.InverseTransformPoint(targetPos);

		var angle = Mathf.Atan2(targetDir.x, targetDir.z) * Mathf.Rad2Deg;
	
		// Limits the turn per frame: with rotateSpeed 360 and a 0.02 s frame, at most 7.2 degrees.
		var maxAngle = Time.deltaTime * rotateSpeed;

		var clampedAngle = Mathf.Clamp(angle, -maxAngle, maxAngle);

		transform.Rotate(0, clampedAngle, 0);
		
		// Returns the unclamped angle so callers can judge how far off the target still is.
		return angle;
	}
	
	/// <summary>
	/// Signed yaw from the facing to the current target, or 0 when there is none.
	/// </summary>
	public virtual float Angle() 
	{
       if(target == null) return 0;
        
		Vector3 targetDir = transform.InverseTransformPoint(target.position);
        return Mathf.Atan2(targetDir.x, targetDir.z) * Mathf.Rad2Deg;
    }
    
    /// <summary>
    /// Same as Angle() but for any given transform, and used by the hit cone in
    /// Check_Multiple_Attack.
    /// </summary>
    public virtual float Angle(Transform _target) 
	{
       if(_target == null) return 0;
        
		Vector3 targetDir = transform.InverseTransformPoint(_target.position);
        return Mathf.Atan2(targetDir.x, targetDir.z) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Sets the speed, makes the clip the default, then cross-fades into it. Calling this every
    /// frame with the same clip keeps it playing.
    /// </summary>
    public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
    {
        GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
        GetComponent<Animation>().clip = animation_clip;
        GetComponent<Animation>().CrossFade(animation_clip.name);
    }

    /// <summary>
    /// This string overload leaves the default clip unchanged.
    /// </summary>
    public virtual void Set_Animation(string animation_clip, float animation_speed)
    {
        GetComponent<Animation>()[animation_clip].speed = animation_speed;
        GetComponent<Animation>().CrossFade(animation_clip);
    }
    
    //-----------------------------------------------------------------------------------------------------------------------
    public virtual bool Check_Ground(float distance)
	{
		// The ray starts 0.1 units above the pivot so it does not begin inside the ground.
		Vector3 direction = _transform.TransformDirection (Vector3.down);
		return Physics.Raycast(_transform.position + Vector3.up * 0.1f, direction, distance, raycastMask.value) ? true : false; 
	}

}
