/*
 * Drives an enemy that, while isControll is set, runs a per-frame state machine. The states are
 * idle, wandering to a random point, chasing a player chosen from Player_Info.users_info, playing
 * a random run of attack clips, and a stomp wind-up followed by a stomp. check_time is the single
 * shared timer: each state compares it with a fixed duration or a clip length, and transitions
 * reset it to zero, mostly through Attack_End, which also clears the target and attack flags. Hits
 * land at the midpoint of an attack clip through Check_Multiple_Attack. Damage clamps each hit,
 * spawns blood and switches to Death, for which Check_State has no branch, so the machine stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Death has no handler in Check_State, so entering it freezes the state machine.
/// </summary>
public enum Monster_States_Tree_Ent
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
public class Attack_Animals_Tree_Ent : MonoBehaviour
{
    public float health = 100;
    public float health_Max = 100;
    /// <summary>
    /// Per-hit damage cap set in Start; health_Max cancels out, so any non-zero value gives
    /// 10000/360, about 27.78, and a 50-point hit is cut to 27.
    /// </summary>
    private float damage_max;

    public float walk_speed = 1.0F;
    public float run_speed = 3.0F;
    public float attack_Distance = 0.8f;

    public GameObject BloodEffect;
    public Transform blood_position;
    public int blood_size = 5;

    Transform _transform;
    public bool isControll = false;
    /// <summary>
    /// Seconds spent in the current state; each state reads it and each transition zeroes it.
    /// </summary>
    public float check_time;
    public AnimationClip[] idleAnimation;
    public int idleAnimation_type = 0;
    public AnimationClip walkAnimation;
    public AnimationClip runAnimation;
    public AnimationClip[] attackAnimation;
    public float[] attackAnimation_speed;
    public AnimationClip deathAnimation;

    public float runAnimationSpeed = 1.0F;

    public AnimationClip stomp_Attack_ReadyAnimation;
    public AnimationClip stomp_AttackAnimation;

    bool stomp_Attack_ReadyAnimation_flag = false;
    bool stomp_AttackAnimation_flag = false;

    float idle_time = 3;
    float walk_time = 5;
    float attack_time = 1;

    /// <summary>
    /// Wander destination picked when Idle ends.
    /// </summary>
    Vector3 freePosition;
    Transform target;
    /// <summary>
    /// Set once the current clip has been started, so later frames only watch playback instead of
    /// restarting it.
    /// </summary>
    bool attack_flag;
    public int attack_type = 0;
    /// <summary>
    /// Set once the hit check for the current clip has run, so one clip deals damage only once.
    /// </summary>
    bool attack_Check_flag = false;

    Effect_Sound effect_Sound;
    GameObject cameraShake;

    public Monster_States_Tree_Ent monster_States;
    public int monster_pattern = 0;
    public CapsuleCollider body_collider;

    /// <summary>
    /// The attack run plays clip indices attack_min through attack_max, and attack_cur counts the
    /// clips already finished.
    /// </summary>
    int attack_min;
    int attack_max;
    int attack_cur;

    public virtual void Start()
    {
        _transform = transform;
        cameraShake = GameObject.FindWithTag("CameraShake");
        effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
        // Example with health_Max 100: 360*100/10000 = 3.6, and 100/3.6 ≈ 27.78.
        damage_max = health_Max/(360*health_Max/10000);
        GetComponent<Rigidbody>().freezeRotation = true;
    }

    public virtual void Update()
    {
        if (!isControll)
            return;
        Check_State();
    }

    public virtual void Check_State()
    {
        // Accumulated before dispatch, so a handler that resets it starts the next state from
        // zero.
        check_time += Time.deltaTime;

        if (monster_States == Monster_States_Tree_Ent.Idle)
            Idle();
        else if (monster_States == Monster_States_Tree_Ent.Walking)
            Warking();
        else if (monster_States == Monster_States_Tree_Ent.Chasing)
            Chase_Target();
        else if (monster_States == Monster_States_Tree_Ent.Attack)
            StartCoroutine(Attack());
        else if (monster_States == Monster_States_Tree_Ent.Stomp_Attack_Ready)
            Stomp_Attack_Ready();
        else if (monster_States == Monster_States_Tree_Ent.Stomp_Attack)
            StartCoroutine(Stomp_Attack());
               
        // Runs after Warking, so a player found this frame can override the Idle switch Warking
        // may have made.
        if (monster_States == Monster_States_Tree_Ent.Walking)
            Check_Players();
    }

    public virtual void Idle()
    {
        if (check_time >= idle_time)
        {
            monster_States = Monster_States_Tree_Ent.Walking;
            // The integer Random.Range excludes its upper bound, so the offset is -10 to 9 on x
            // and z.
            freePosition = new Vector3(_transform.position.x + Random.Range(-10, 10), _transform.position.y, _transform.position.z + Random.Range(-10, 10));
            check_time = 0; target = null; attack_flag = false; attack_type = 0; attack_Check_flag = false;
            GetComponent<Rigidbody>().isKinematic = false;
            idleAnimation_type = 0;
        }
        else
        {
            Set_Animation(idleAnimation[idleAnimation_type], 1);
            // Kept kinematic while idle so physics does not push the body while it stands still.
            GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    public virtual void Warking()
    {
        if (check_time >= walk_time)
        {
            monster_States = Monster_States_Tree_Ent.Idle;            
            check_time = 0;
        }
        else
        {
            Set_Animation(walkAnimation, 1);
            RotateTowardsPosition(freePosition, 180);
			int fallSpeed = -5;
			// Vertical velocity is reset each frame to -5, then MovePosition steps forward at
			// walk_speed along the current facing.
			GetComponent<Rigidbody>().velocity = new Vector3( 0 , fallSpeed , 0);
			GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
        }
    }

    public virtual void Stomp_Attack_Ready()
    {
        // Succeeds once the wind-up has lasted a full clip length. If the clip stops playing
        // before that, the ready branch below drops to Idle instead.
        if (check_time >= GetComponent<Animation>()[stomp_Attack_ReadyAnimation.name].length)
        {
            Attack_End(Monster_States_Tree_Ent.Stomp_Attack);
        }
        else
        {
            if (!stomp_Attack_ReadyAnimation_flag)
            {
                stomp_Attack_ReadyAnimation_flag = true;
                Set_Animation(stomp_Attack_ReadyAnimation, 1);
                effect_Sound.Effect_Sound_Play(1, false);
            }
            else
            {
                if (!GetComponent<Animation>().IsPlaying(stomp_Attack_ReadyAnimation.name))
                    Attack_End(Monster_States_Tree_Ent.Idle);
            }
        }
    }

    public virtual IEnumerator Stomp_Attack()
    {
        // Attack_End has already cleared attack_flag when entering from the wind-up, so the first
        // frame here plays the clip.
        if (check_time >= GetComponent<Animation>()[stomp_AttackAnimation.name].length)
        {
            Attack_End(Monster_States_Tree_Ent.Idle);
            yield break;
        }
        if (!attack_flag)
        {
            attack_flag = true;
            Set_Animation(stomp_AttackAnimation, 1);
            // The shake and sound fire one second into the clip. Because each frame starts a new
            // coroutine, the flag set above keeps the clip from restarting during the wait.
            yield return new WaitForSeconds(1);
            cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
            effect_Sound.Effect_Sound_Play(0, false);
        }
        else
        {
            if (!GetComponent<Animation>().IsPlaying(stomp_AttackAnimation.name))
            {
                Attack_End(Monster_States_Tree_Ent.Idle);
                yield break;
            }
            if (!attack_Check_flag)
            {

                // Damage is checked once, when playback passes half the clip length.
                if (GetComponent<Animation>()[stomp_AttackAnimation.name].time >= GetComponent<Animation>()[stomp_AttackAnimation.name].length / 2)
                {
                    attack_Check_flag = true;
                    Check_Multiple_Attack(45);
                }
            }
        }
    }

    public virtual IEnumerator Attack()
    {
        if (target == null)
        {
            Attack_End(Monster_States_Tree_Ent.Idle);
            yield break;
        }
        // When a clip finishes, the run advances. Example with three clips, min 1, max 2: clip 1
        // plays, then cur becomes 1 and clip 2 plays, then cur becomes 2, and since 1+2 > 2 the
        // run ends in Idle.
        if (check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length)
        {
            attack_cur++;

            if (attack_min + attack_cur > attack_max)
            {
                Debug.Log("Attack ================================== " + attack_max);
                // The stomp follows only when the run was a single clip (min equal to max); longer
                // runs return to Idle.
                if (attack_cur <= 1)
                    Attack_End(Monster_States_Tree_Ent.Stomp_Attack_Ready);
                else
                    Attack_End(Monster_States_Tree_Ent.Idle);
                yield break;
            }
                                
            check_time = 0; 
            attack_type = attack_min + attack_cur;
            attack_flag = false;
            attack_Check_flag = false;                        
        }
        if (!attack_flag)
        {
            attack_flag = true;

            // Clamped so the clip holds its last frame, which keeps IsPlaying true until
            // check_time reaches the clip length.
            GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;

            Set_Animation(attackAnimation[attack_type], attackAnimation_speed[attack_type]);

            // Turns at most 6 degrees per frame at 360 deg/s and 60 fps, then snaps the rest of
            // the way with the full angle from Angle().
            RotateTowardsPosition(target.position, 360);
            _transform.Rotate(0, Angle(), 0);
            // Clip index 2 gets the delayed camera shake and sound 0, the same as the stomp. Other
            // clips play a random sound from 2 to 6.
            if (attack_type == 2)
            {
                yield return new WaitForSeconds(1);
                cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
                effect_Sound.Effect_Sound_Play(0, false);
            }
            else
            {
                effect_Sound.Effect_Sound_Play(Random.Range(2, 7), false);
            }
        }
        else
        {
            if (!GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name))
            {
                Attack_End(Monster_States_Tree_Ent.Idle);
                yield break;
            }
            if (!attack_Check_flag)
            {

                if (GetComponent<Animation>()[attackAnimation[attack_type].name].time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length / 2)
                {
                    Debug.Log("Attack_Normal==============================");
                    attack_Check_flag = true;
                    Check_Multiple_Attack(45);
                }
            }
        }
    }


    public virtual void Damage(int _damage)
    {
        if (monster_States == Monster_States_Tree_Ent.Death)
            return;
        
        // Hits above the cap are truncated to its integer part.
        if (_damage > damage_max)
            _damage = (int)damage_max;
        
        health -= _damage;
        Blood();
        if (health <= 0)
        {
            // Sent to this object's own components before the state changes to Death.
            gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);
            monster_States = Monster_States_Tree_Ent.Death;
            check_time = 0;
            health = 0;
            Death();
        }
    }

    public virtual void Death()
    {
        Debug.Log("Death======================");
        gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
        gameObject.tag = "Ragdoll";
        effect_Sound.Effect_Sound_Play(8, false);
        // Plays once rather than looping, since Check_State no longer drives animation after
        // death.
        GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
        Set_Animation(deathAnimation,1);
    }

    public virtual void Blood()
    {
        if (BloodEffect)
        {
            if (blood_position == null)
                blood_position = gameObject.transform;
            // Spawned one unit below blood_position, which falls back to this object's transform
            // the first time it is missing.
            GameObject blood = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
            blood.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual void Chase_Target()
    {
        if (target == null)
        {
            Attack_End(Monster_States_Tree_Ent.Idle);
        }
        else
        {
            Set_Animation(runAnimation, runAnimationSpeed);
            // The full signed angle to the target is returned even though the turn this frame is
            // capped.
            float angle= Mathf.Abs(RotateTowardsPosition(target.position, 360));
            // Forward speed scales with facing: angle 0 gives 1, 45 gives 0.5, and 90 or more
            // gives 0, so the body turns in place.
            float rotateSpeed = Mathf.Clamp01((90 - angle) / 90);
            Vector3 motion = _transform.TransformDirection(Vector3.forward * rotateSpeed);
            
			int fallSpeed = -5;
			GetComponent<Rigidbody>().velocity = new Vector3( 0 , fallSpeed , 0);
			GetComponent<Rigidbody>().MovePosition(_transform.position + motion * run_speed * Time.deltaTime);
			
            Vector3 dir = _transform.position - target.position;
			
            // The attack starts within twice attack_Distance, 1.6 units by default.
            if (attack_Distance*2 >= dir.magnitude)
            {
                monster_States = Monster_States_Tree_Ent.Attack;
                // attack_min falls in 0 to Length-1 and attack_max in attack_min to Length-1, so
                // the run holds at least one clip.
                attack_min = Random.Range(0, attackAnimation.Length);
                attack_max = Random.Range(attack_min, attackAnimation.Length);
                attack_cur = 0;
                attack_type = attack_min;
                check_time = 0;
                // Snaps to face the target so the first clip starts aimed.
                _transform.Rotate(0, Angle(), 0);
            }
        }
    }

    public virtual void Check_Players()
    {
        int checked_players = 0;

        // Skips empty slots and any object with this object's name. The first valid player becomes
        // the target.
        foreach (GameObject player in Player_Info.users_info)
        {
            if (player == null)
                continue;
            if (player.gameObject.name == gameObject.name)
                continue;
            // For each later player, there is an 8-in-11 chance to keep whichever of the two is
            // nearer, and otherwise the new player replaces the target. target is always set here,
            // because an earlier iteration assigned it.
            if ((checked_players > 0) && (Random.Range(0, 11) < 8))
                target = Swap_Target(target.gameObject, player.gameObject);
            else
                target = player.gameObject.transform;

            checked_players++;
            // After each player there is a 5-in-11 chance to stop scanning, so later entries are
            // often never considered.
            if (Random.Range(0, 11) > 5)
                break;
        }

        if ((checked_players > 0) && (target != null))
        {
            monster_States = Monster_States_Tree_Ent.Chasing;
            check_time = 0;
        }
    }

    /// <summary>
    /// Central exit for the combat states: it sets the next state and clears the timer, target,
    /// attack bookkeeping and stomp flags, so the next state starts fresh.
    /// </summary>
    public virtual void Attack_End(Monster_States_Tree_Ent _status)
    {
        monster_States = _status;
        check_time = 0; target = null; attack_flag = false; attack_type = 0; attack_Check_flag = false;
        GetComponent<Rigidbody>().isKinematic = false;
        effect_Sound.Effect_Sound_Stop();
        attack_min = 0;
        attack_max = 0;
        attack_cur = 0;
        stomp_Attack_ReadyAnimation_flag = false;
        stomp_AttackAnimation_flag = false;

        // Returning to Idle turns collisions back on between this layer and the four player
        // layers, then plays sound 7.
        if (monster_States == Monster_States_Tree_Ent.Idle)
        {
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"),false);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), false);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), false);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), false);
            effect_Sound.Effect_Sound_Play(7, false);
        }
    }

    /// <summary>
    /// Sends Send_Damage to this object once per player within attack_Distance + 5 (5.8 units by
    /// default) and within _attack_range degrees either side of forward.
    /// </summary>
    public virtual void Check_Multiple_Attack(int _attack_range)
    {
        Vector3 dir;
        foreach (GameObject target in Player_Info.users_info)
        {
            if (target == null)
                continue;
            if (target.gameObject.name == gameObject.name)
                continue;

            dir = _transform.position - target.transform.position;
            if (dir.magnitude > attack_Distance + 5.0F)
                continue;
            if (Mathf.Abs(Angle(target.transform)) > _attack_range)
                continue;
            
            gameObject.SendMessage("Send_Damage", target.gameObject);
        }
    }

    /// <summary>
    /// Returns the nearer of the two; on a tie the first argument wins.
    /// </summary>
    public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1)
    {
        Vector3 dir_0 = _transform.position - taget_0.gameObject.transform.position;
        Vector3 dir_1 = _transform.position - taget_1.gameObject.transform.position;
        GameObject target = (dir_0.magnitude <= dir_1.magnitude) ? taget_0 : taget_1;
        return target.transform;
    }

    public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
    {
        // In local space, Atan2(x, z) gives the signed yaw to the point: positive to the right,
        // negative to the left, and 0 straight ahead.
        Vector3 relative = transform.InverseTransformPoint(targetPos);
        float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        // Caps this frame's turn at rotateSpeed*deltaTime degrees, so a 180-degree gap at 180
        // deg/s takes about a second.
        float maxRotation = rotateSpeed * Time.deltaTime;
        float clampAngle = Mathf.Clamp(angle, -maxRotation, maxRotation);
        transform.Rotate(0, clampAngle, 0);
        return angle;
    }

    /// <summary>
    /// Returns 0 without a target, so the Rotate calls that use it then do nothing.
    /// </summary>
    public virtual float Angle()
    {
        if (target == null)
            return 0;
        Vector3 relative = transform.InverseTransformPoint(target.position);
        float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        return angle;
    }

    public virtual float Angle(Transform _target)
    {
        if (_target == null)
            return 0;
        Vector3 relative = transform.InverseTransformPoint(_target.position);
        float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        return angle;
    }

    public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
    {
        // Speed is set on the clip's state before the crossfade, and assigning clip makes it the
        // component's default clip.
        GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
        GetComponent<Animation>().clip = animation_clip;
        GetComponent<Animation>().CrossFade(animation_clip.name);
    }

    /// <summary>
    /// Same as the clip overload, except that it does not change the default clip.
    /// </summary>
    public virtual void Set_Animation(string animation_clip, float animation_speed)
    {
        GetComponent<Animation>()[animation_clip].speed = animation_speed;
        GetComponent<Animation>().CrossFade(animation_clip);
    }
}
