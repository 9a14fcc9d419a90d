/*
 * Drives a troll enemy as a per-frame state machine. Update calls Check_State while isControll is
 * set, which adds the frame time to the shared check_time timer and runs the handler for the
 * current Monster_States_Troll value. Idle and walking alternate on timers, walking scans
 * Player_Info.users_info for a target, and chasing closes in until attack_Distance. Attacks then
 * play a random consecutive run of attack clips, sometimes followed by a stomp. Each state change
 * resets check_time, and Damage switches to Death at zero health, a state that Check_State has no
 * handler for.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum Monster_States_Troll
{
    Idle,
    Walking,
    Chasing,
    Attack,
    /// <summary>
    /// Check_State has no branch for Death, so once set the troll stops idling, moving and
    /// attacking.
    /// </summary>
    Death,
    Stomp_Attack_Ready,
    Stomp_Attack
}

[System.Serializable]
public class Attack_Animals_Troll : MonoBehaviour 
{
    public float health = 100;
    public float health_Max = 100;
    float damage_max; //최대 데미지

    public float walk_speed = 1f;//걷기 속도
    public float run_speed = 3f;//뛰기 속도
    public float attack_Distance = 0.8f;//공격 거리 //근거리 - 1.2f 정도, 원거리 - 10~15f 정도

    public GameObject BloodEffect;
    public Transform blood_position;
    public int blood_size = 5;

    Transform _transform;

    public bool isControll;

    /// <summary>
    /// Seconds spent in the current state; handlers compare it with a duration and every state
    /// change sets it back to 0.
    /// </summary>
    public float check_time;//공통 시간

    public AnimationClip[] idleAnimation;

    public int idleAnimation_type;
    public AnimationClip walkAnimation;
    public AnimationClip runAnimation;
    public AnimationClip[] attackAnimation;
    public float[] attackAnimation_speed;

    public AnimationClip deathAnimation;

    public float runAnimationSpeed = 1f;

    public AnimationClip stomp_Attack_ReadyAnimation;
    public AnimationClip stomp_AttackAnimation;

    /// <summary>
    /// Set when the ready clip and its sound have been started, so later frames only watch the
    /// clip; Attack_End clears it.
    /// </summary>
    bool stomp_Attack_ReadyAnimation_flag;
    bool stomp_AttackAnimation_flag;

    float idle_time = 3;
    float walk_time = 5;
    float attack_time = 1;

    Vector3 freePosition;


    Transform target;

    /// <summary>
    /// True once the current attack or stomp clip has been started, so later frames skip the start
    /// block.
    /// </summary>
    bool attack_flag;
    public int attack_type;
    /// <summary>
    /// Set when the hit check for the current clip has run, so each clip deals damage at most once.
    /// </summary>
    bool attack_Check_flag;

    Effect_Sound effect_Sound;

    GameObject cameraShake;

    public Monster_States_Troll monster_States;
    public int monster_pattern;

    public CapsuleCollider body_collider;    

    void Start()
    {
        _transform = transform;// 캐쉬화

        cameraShake = GameObject.FindWithTag("CameraShake");
        effect_Sound = (Effect_Sound)this.gameObject.GetComponent(typeof(Effect_Sound));

        // Reduces to 10000 / 360, about 27.78, for any nonzero health_Max; Damage truncates larger
        // hits to 27.
        damage_max = health_Max / ((360 * health_Max) / 10000);

        GetComponent<Rigidbody>().freezeRotation = true;
        
    }

    void Update()
    {
        if (!isControll)
            return;

        Check_State();
    }

    public void Check_State()
    {
        check_time += Time.deltaTime;

        if (monster_States == Monster_States_Troll.Idle)
            Idle();
        else
        if (monster_States == Monster_States_Troll.Walking)
            Warking();
        else
        if (monster_States == Monster_States_Troll.Chasing)
            Chase_Target();
        else if (monster_States == Monster_States_Troll.Attack)
            StartCoroutine(Attack());
        else if(monster_States == Monster_States_Troll.Stomp_Attack_Ready)
            Stomp_Attack_Ready();
        else if(monster_States == Monster_States_Troll.Stomp_Attack)
            StartCoroutine(Stomp_Attack());

        // Runs after the handler and only if the troll is still Walking, so the frame that
        // switches to Idle does no scan.
        if (monster_States == Monster_States_Troll.Walking)
            Check_Players();
    }

    public void Idle()
    {
        if (check_time < idle_time)
        {
            Set_Animation(idleAnimation[idleAnimation_type], 1f);

            GetComponent<Rigidbody>().isKinematic = true;
        }
        else
        {
            monster_States = Monster_States_Troll.Walking;

            // Random.Range with int arguments excludes the upper bound, so the offsets on x and z
            // run from -10 to 9.
            freePosition = new Vector3(_transform.position.x + Random.Range(-10, 10), _transform.position.y, _transform.position.z + Random.Range(-10, 10));

            check_time = 0;
            target = null;
            attack_flag = false;
            attack_type = 0;
            attack_Check_flag = false;
            GetComponent<Rigidbody>().isKinematic = false;
            idleAnimation_type = 0;
        }
    }

    public void Warking()
    {
        if (check_time < walk_time)
        {
            Set_Animation(walkAnimation, 1f);

            // Turns at most 180 * deltaTime degrees per frame while stepping along the current
            // facing, so the path curves toward freePosition.
            RotateTowardsPosition(freePosition, 180f);
            
            int jumpSpeed = -5;

            // Vertical velocity is overwritten with -5 every frame; MovePosition supplies the
            // forward step of walk_speed * deltaTime.
            GetComponent<Rigidbody>().velocity = new Vector3(0, jumpSpeed, 0);

            GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
        }
        else
        {
            monster_States = Monster_States_Troll.Idle;
            check_time = 0;
        }
    }

    public void Stomp_Attack_Ready()
    {
        // If the ready clip stops playing before its length has elapsed, the troll returns to
        // Idle; once check_time reaches the length it moves on to Stomp_Attack.
        if (check_time < GetComponent<Animation>()[stomp_Attack_ReadyAnimation.name].length)
        {
            if (!stomp_Attack_ReadyAnimation_flag)
            {
                stomp_Attack_ReadyAnimation_flag = true;

                Set_Animation(stomp_Attack_ReadyAnimation, 1);

                effect_Sound.Effect_Sound_Play(8, false);
            }
            else
            {
                if (!GetComponent<Animation>().IsPlaying(stomp_Attack_ReadyAnimation.name))
                    Attack_End(Monster_States_Troll.Idle);
            }
        }
        else
            Attack_End(Monster_States_Troll.Stomp_Attack);
    }

    public IEnumerator Stomp_Attack()
    {
        if (check_time < GetComponent<Animation>()[stomp_AttackAnimation.name].length)
        {
            if (!attack_flag)
            {
                attack_flag = true;

                // ClampForever holds the last frame, so this state ends when check_time reaches
                // the clip length.
                GetComponent<Animation>()[stomp_AttackAnimation.name].wrapMode = WrapMode.ClampForever;
                Set_Animation(stomp_AttackAnimation, 1);

                effect_Sound.Effect_Sound_Play(2, false);

                yield return new WaitForSeconds(0.8f);

                cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
                effect_Sound.Effect_Sound_Play(0, false);
            }
            else
            {
                if (!GetComponent<Animation>().IsPlaying(stomp_AttackAnimation.name))
                {
                    Attack_End(Monster_States_Troll.Idle);
                    yield break;
                }

                // The hit runs once, when the clip time passes half its length, against players
                // within 45 degrees either side of the facing.
                if (!attack_Check_flag)
                    if (GetComponent<Animation>()[stomp_AttackAnimation.name].time >= GetComponent<Animation>()[stomp_AttackAnimation.name].length / 2)
                    {
                        attack_Check_flag = true;

                        Check_Multiple_Attack(45);
                    }
            }
        }
        else
        {
            Attack_End(Monster_States_Troll.Idle);
            yield break;
        }
    }
    
    /// <summary>
    /// attack_min and attack_max bound the run of attackAnimation indices picked in Chase_Target;
    /// attack_cur counts clips finished in that run.
    /// </summary>
    int attack_min;
    int attack_max;
    int attack_cur;
    public IEnumerator Attack()
    {
        if (target == null)
        {
            Attack_End(Monster_States_Troll.Idle);
            yield break;
        }

        //루프 애니메이션 시간이 끝나면
        if (check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length)
        {
            // Example with four clips, attack_min 1 and attack_max 2: clip 1 ends, attack_cur 1
            // gives 2, not above 2, so clip 2 plays; then attack_cur 2 gives 3, so the run ends in
            // Idle.
            attack_cur++;

            if (attack_min + attack_cur > attack_max)
            {
                Debug.Log("Attack ================================== " + attack_max);

                // Stomp follows only a one-clip run, which happens when attack_max equals
                // attack_min.
                if (attack_cur <= 1)
                    Attack_End(Monster_States_Troll.Stomp_Attack_Ready);
                else
                    Attack_End(Monster_States_Troll.Idle);

                yield break;
            }

            check_time = 0;
            // attack_type never exceeds attack_max, which is at most attackAnimation.Length - 1,
            // so the index stays inside the array.
            attack_type = attack_min + attack_cur;
            attack_flag = false;
            attack_Check_flag = false;
        }

        if (!attack_flag)
        {
            attack_flag = true;

            GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
            Set_Animation(attackAnimation[attack_type], attackAnimation_speed[attack_type]);

            // The int overload picks a sound index from 1 to 5.
            effect_Sound.Effect_Sound_Play(Random.Range(1, 6), false);

            // RotateTowardsPosition turns up to 360 * deltaTime toward the target; the rest of the
            // signed angle is applied at once.
            RotateTowardsPosition(target.position, 360);
            _transform.Rotate(0, Angle(), 0);

            // Only attack indices 0 and 2 shake the camera, 0.8 s after the clip starts.
            if(attack_type == 0 || attack_type == 2)
            {
                yield return new WaitForSeconds(0.8f);

                cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
                effect_Sound.Effect_Sound_Play(0, false);
            }
        }
        else
        {
            // With ClampForever the clip normally keeps playing until the length check above
            // restarts the run, so this exit covers a clip stopped elsewhere.
            if (!GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name))
            {
                Attack_End(Monster_States_Troll.Idle);
                yield break;
            }

            if (!attack_Check_flag)
                if (GetComponent<Animation>()[attackAnimation[attack_type].name].time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length / 2)
                {
                    Debug.Log("Attack_Normal==============================");

                    attack_Check_flag = true;

                    Check_Multiple_Attack(45);
                }
        }
    }

    public void Damage(int _damage)
    {
        // A dead troll ignores further damage, so Death_Boss and the death clip fire only once.
        if (monster_States == Monster_States_Troll.Death)
            return;

        if (_damage > damage_max)
            _damage = (int)damage_max;

        health -= _damage;

        Blood();

        // Health is set to exactly 0 after overshoot, for example 10 - 27 = -17 becomes 0.
        if (health <= 0)
        {
            // Goes to scripts on this same object; no receiver is required.
            this.gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);

            monster_States = Monster_States_Troll.Death;
            check_time = 0;

            health = 0;

            Death();
        }
    }

    public void Death()
    {
        Debug.Log("Death======================");

        this.gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
        this.gameObject.tag = "Ragdoll";

        effect_Sound.Effect_Sound_Play(6, false);

        GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
        
        Set_Animation(deathAnimation, 1);//애니메이션 속도
    }

    public void Blood()
    {
        if (BloodEffect)
        {
            // With no blood_position assigned, the troll's own transform is used from then on.
            if (blood_position == null)
                blood_position = this.gameObject.transform;

            // The effect spawns one unit below blood_position and receives blood_size through
            // Set_Blood.
            var clone = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
            clone.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Chase_Target()
    {
        if (target == null)
        {
            Attack_End(Monster_States_Troll.Idle);
            return;
        }

        Set_Animation(runAnimation, runAnimationSpeed);//애니메이션 속도

        float angle = Mathf.Abs(RotateTowardsPosition(target.position, 360));

        // Speed scales with facing: 0 degrees off gives full speed, 45 gives 0.5 and 90 or more
        // gives 0, so the troll turns in place first.
        float forward = Mathf.Clamp01((90 - angle) / 90);
        Vector3 _direction = _transform.TransformDirection(Vector3.forward * forward);

        int jumpSpeed = -5;
        GetComponent<Rigidbody>().velocity = new Vector3(0, jumpSpeed, 0);

        GetComponent<Rigidbody>().MovePosition(_transform.position + _direction * run_speed * Time.deltaTime);


        Vector3 a = _transform.position - target.position;
        if (attack_Distance >= a.magnitude)//가까우면
        {
            monster_States = Monster_States_Troll.Attack;

            // The int overload excludes the upper bound, so attack_max ranges from attack_min to
            // the last index.
            attack_min = Random.Range(0, attackAnimation.Length);
            attack_max = Random.Range(attack_min, attackAnimation.Length);
            attack_cur = 0;

            attack_type = attack_min;
            check_time = 0;

            // Snaps the remaining angle so the first clip faces the target.
            _transform.Rotate(0, Angle(), 0);
        }  
    }

    public void Check_Players()//근처에 있는 플레이어들 체크
    {
        int selfCount = 0;
        foreach (GameObject user in Player_Info.users_info)
        {
            if (user == null)
            {
                continue;
            }

            // Users sharing this object's name are skipped.
            if(user.gameObject.name == this.gameObject.name)
            {
                continue;
            }

            // Range(0, 11) yields 0 to 10: a later user replaces the target with the nearer of the
            // two 8 times in 11, otherwise it becomes the target outright.
            if (selfCount > 0 && UnityEngine.Random.Range(0, 11) < 8)
            {
                target = Swap_Target(target.gameObject, user.gameObject);
            } else
            {
                target = user.gameObject.transform;
            }
            
            selfCount++;

            // After each counted user the scan stops 5 times in 11, so later players in the list
            // are reached less often.
            if (UnityEngine.Random.Range(0, 11) > 5)
            {
                break;
            }
        }

        if (selfCount > 0 && target != null)
        {
            monster_States = Monster_States_Troll.Chasing;
            check_time = 0;
        }
        
    }

    public void Attack_End(Monster_States_Troll _status)
    {
        // The new state is set before the resets; the target, flags and attack range are cleared
        // whichever state follows.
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

        // Sound 7 plays only on a return to Idle, after any current effect sound is stopped.
        if (monster_States == Monster_States_Troll.Idle)
            effect_Sound.Effect_Sound_Play(7, false);
    }

    public void Check_Multiple_Attack(int _attack_range)
    {
        foreach (GameObject user in Player_Info.users_info)
        {
            if (user == null)
            {
                continue;
            }

            if (user.gameObject.name == this.gameObject.name)
            {
                continue;
            }

            Vector3 a = _transform.position - user.gameObject.transform.position;

            // Reach is attack_Distance plus 5 and an arc of _attack_range degrees either side of
            // the facing; each match sends Send_Damage to this object's own scripts with that
            // player.
            if (a.magnitude <= attack_Distance + 5 && Mathf.Abs(Angle(user.transform)) <= _attack_range)
            {
                this.gameObject.SendMessage("Send_Damage", user.gameObject);
            }
        }
    }

    public Transform Swap_Target(GameObject taget_0, GameObject taget_1)
    {
        Vector3 taget_0_V = _transform.position - taget_0.gameObject.transform.position;
        Vector3 taget_1_V = _transform.position - taget_1.gameObject.transform.position;

        // On equal distances the current target is kept.
        GameObject target_Object = (taget_0_V.magnitude <= taget_1_V.magnitude) ? taget_0 : taget_1;
        return target_Object.transform;
    }

    public float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
    {
        // Compute relative point and get its components
        Vector3 relative = transform.InverseTransformPoint(targetPos);
        // Atan2 of local x over local z gives the signed yaw to the point: positive to the right,
        // negative to the left, up to 180.
        float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;

        float maxRotation = rotateSpeed * Time.deltaTime;
        // Example: angle 30, rotateSpeed 360 and deltaTime 0.02 give a 7.2 degree turn this frame,
        // while 30 is still returned.
        float clampedAngle = Mathf.Clamp(angle, -maxRotation, maxRotation);
        transform.Rotate(0, clampedAngle, 0);

        return angle;
    }

    public float Angle()
    {
        // With no target, callers that rotate by this value do not turn.
        if (target == null)
        {
            return 0;
        }

        // Compute relative point and get its components
        Vector3 relative = transform.InverseTransformPoint(target.position);
        float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        return angle;
    }

    public float Angle(Transform _target)
    {
        if (_target == null)
        {
            return 0;
        }

        // Compute relative point and get its components
        Vector3 relative = transform.InverseTransformPoint(_target.position);
        float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        return angle;
    }

    public void Set_Animation(AnimationClip animation_clip, float animation_speed)
    {
        // Sets the state's speed before the crossfade, so the value applies from the first blended
        // frame.
        GetComponent<Animation>()[animation_clip.name].speed = animation_speed;//애니메이션 속도
        GetComponent<Animation>().clip = animation_clip;
        GetComponent<Animation>().CrossFade(animation_clip.name);
    }
    
    /// <summary>
    /// This overload leaves Animation.clip unchanged.
    /// </summary>
    public void Set_Animation(string animation_clip, float animation_speed)
    {
        GetComponent<Animation>()[animation_clip].speed = animation_speed;//애니메이션 속도
        GetComponent<Animation>().CrossFade(animation_clip);
    }
}
