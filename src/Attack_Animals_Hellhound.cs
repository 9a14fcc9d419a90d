/*
 * Drives a networked boss creature through an integer status state machine: idle, random walk,
 * chase, attack, and -99 once dead. Update runs Check_State each frame, but only after isControll
 * is set and start_flag has been raised in Start by a matching saved raid-boss name. While
 * walking, Check_Players picks the nearest player in watch range and switches to chase. Chase
 * hands over to attack within attack_Distance, and otherwise drops back to walking. Attack times
 * swings with the shared check_time, and Damage clamps each hit to damage_max before the Death
 * coroutine removes the object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Attack_Animals_Hellhound : MonoBehaviour
{
    public float health = 100;
    public float health_Max = 100;
    /// <summary>
    /// Set in Start as health_Max / (3.6 * health_Max / 100), which works out to about 27.78 for
    /// any nonzero health_Max, so no single hit removes more than 27 points.
    /// </summary>
    float damage_max;

    public GameObject BloodEffect;
    public Transform blood_position;
    public int blood_size = 5;

    public AnimationClip[] idleAnimation;
    private int idleAnimation_cur = 0;
    public AnimationClip walkAnimation;
    public AnimationClip runAnimation;
    public AnimationClip attackAnimation;
    public AnimationClip[] attackAnimation_Ex;
    public float runAnimationSpeed = 1.0f;
    public float attackAnimationSpeed = 1.0f;
    public AnimationClip deathAnimation;

    /// <summary>
    /// Damage and Death also use -99 to mark the creature dead, and that value stops any further
    /// damage.
    /// </summary>
    public int status = 0;//0: idle 1: walk 2: run 3: attack

    public float walk_speed = 1.0f;
    public float run_speed = 2.0f;
    public float watch_Distance = 30.0f;
    public float attack_range = 45.0f;
    public float attack_Distance = 0.8f;
    public float OtherAnimals_Distance = 30.0f; //protect them

    CharacterController characterController;
    Transform _transform;
    /// <summary>
    /// Timer shared by every state and reset on each transition, so idle_time, walk_time and
    /// attack_time are all measured from the moment the current state began.
    /// </summary>
    float check_time = 0;

    public float idle_time = 3;
    float walk_time = 5;
    public float attack_time = 8;
    public float attack_damage_point = 2;
    Vector3 freePosition;
    Transform target;

    bool attack_flag = false;
    bool attack_Check_flag = false;

    Quaternion temp_attack_rotation;

    public bool isControll = false;
    public bool start_flag = false;

    Effect_Sound effect_Sound;
    void Start()
    {
        _transform = transform;

        // These layer pairs are ignored so creatures on the Animal layer pass through ragdoll
        // bodies, including this one after Death moves it to Ragdoll_No_Eat.
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Animal"), LayerMask.NameToLayer("Ragdoll"), true);
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Animal"), LayerMask.NameToLayer("Ragdoll_No_Eat"), true);

        GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate; //거리값에상관없이 무조건 애니메이션 되게 해주는 함수..

        // The integer Random.Range excludes its upper bound, so this yields a valid index, but
        // only if idleAnimation is non-empty.
        idleAnimation_cur = Random.Range(0, idleAnimation.Length);
        Set_Animation(idleAnimation[idleAnimation_cur], Random.Range(0.8f, 1.5f));
        // The float Range includes both ends, so the default 2 becomes a speed between 1 and 3 for
        // each instance.
        run_speed = Random.Range(run_speed - 1, run_speed + 1);

        runAnimationSpeed = Random.Range(0.8f, 1.1f);

        effect_Sound = (Effect_Sound)this.gameObject.GetComponent(typeof(Effect_Sound));

        string boss_Name = PlayerPrefs.GetString("LOAD_RAID_BOSS");
        if (boss_Name == "Hellhound") start_flag = true;

        damage_max = health_Max / ((360 * health_Max) / 10000);

        // Rotation is frozen so physics never tips the body over; all turning goes through
        // transform.Rotate.
        GetComponent<Rigidbody>().freezeRotation = true;
    }

    void Update()
    {
        if (!isControll) return;
        if (!start_flag) return;

        Check_State();

        // Applied after Check_State so a constant downward pull stays on the body every frame,
        // while MovePosition supplies the horizontal motion.
        GetComponent<Rigidbody>().velocity = new Vector3(0, -5, 0);
    }
    public void Check_State()
    {
        check_time += Time.deltaTime;

        if (status == 0) // Idle state
        {
            if (check_time >= idle_time)
            {
                status = 1;
                check_time = 0;
                // Picks a point up to 10 units away on x and z (integer offsets from -10 to 9),
                // keeping the current height.
                freePosition = new Vector3(transform.position.x + Random.Range(-10, 10), _transform.position.y, _transform.position.z + Random.Range(-10, 10));
                idleAnimation_cur = Random.Range(0, idleAnimation.Length);
            }
            else
            {
                Set_Animation(idleAnimation[idleAnimation_cur], Random.Range(0.8f, 1.5f));
            }
        }
        else if (status == 1) // random Walk state
        {
            if (check_time >= walk_time)
            {
                status = 0;
                check_time = 0;
            }
            else
            {
                Set_Animation(walkAnimation, 1.0f);
                // Turns toward the wander point at up to 120 degrees per second while still moving
                // forward, so the creature walks an arc rather than turning on the spot.
                RotateTowardsPosition(freePosition, 120.0f);

                int gravity = -5;
                GetComponent<Rigidbody>().velocity = new Vector3(0, gravity, 0);
                GetComponent<Rigidbody>().MovePosition(transform.position + transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);//앞으로 이동
            }
        }
        else if (status == 2) // Run state
        {
            Chase_Target();
        }
        else if (status == 3) //Attack state
        {
            Attack();
        }

        // Also runs on the frame when chase has just reset status to 1, so a target is re-acquired
        // at once.
        if (status == 1) Check_Players();
    }
    public void Check_Players()
    {
        int move_count = 0;
        foreach (GameObject userobj in Player_Info.users_info)
        {
            if (userobj == null) continue;

            GameObject default_target = userobj.gameObject;

            //본인은 제거
            if (default_target.gameObject.name == this.gameObject.name) continue;

            Vector3 vDist = _transform.position - default_target.gameObject.transform.position;
            if (vDist.magnitude <= watch_Distance)
            {
                // Each in-range player is compared with the closest one so far. For example, with
                // players at 12 and 8 units the target ends up as the 8-unit player, and on a tie
                // the earlier one is kept.
                if (move_count > 0) target = Swap_Target(target.gameObject, default_target.gameObject);
                else target = default_target.gameObject.transform;
                ++move_count;
            }
        }
        if (move_count > 0)
        {
            status = 2;
            check_time = 0;
            // Attack later plays idleAnimation[idleAnimation_cur], so this fixed index assumes at
            // least three idle clips.
            idleAnimation_cur = 2;
        }
    }
    public Transform Swap_Target(GameObject taget_0, GameObject taget_1)
    {
        Vector3 dis_0 = _transform.position - taget_0.gameObject.transform.position;
        Vector3 dis_1 = _transform.position - taget_1.gameObject.transform.position;

        GameObject target = (dis_0.magnitude <= dis_1.magnitude) ? taget_0 : taget_1;

        return target.transform;
    }
    public void Chase_Target()
    {
        if (target == null)
        {
            status = 0;
            target = null;
        }
        else
        {
            Set_Animation(runAnimation, runAnimationSpeed);

            //회전 업데이트
            float movement = 180;
            Vector3 targetDir = new Vector3();
            // The returned angle is the full yaw to the target, not the clamped turn applied this
            // frame.
            movement = Mathf.Abs(RotateTowardsPosition(target.position, 120.0f));

            // Forward speed scales down with the turn angle: 0 degrees gives full speed, 45 gives
            // half, and 90 or more stops forward motion so the creature turns in place.
            float Scale = Mathf.Clamp01((90 - movement) / 90);
            targetDir = transform.TransformDirection(Vector3.forward * Scale);


            int gravity = -5;
            GetComponent<Rigidbody>().velocity = new Vector3(0, gravity, 0);
            GetComponent<Rigidbody>().MovePosition(transform.position + targetDir * run_speed * Time.deltaTime);//앞으로 이동

            Vector3 dist = _transform.position - target.position;
            // If the target is out of range, chase lasts a single frame: status goes back to 1 and
            // Check_Players re-targets in the same Check_State call.
            if (dist.magnitude <= attack_Distance) status = 3;
            else
            {
                status = 1;//랜덤으로 움직이게 만들자
                target = null;
            }
        }
    }
    public void Attack()
    {
        if(target == null)
        {
            Attack_End();       //낮은 확률이지만, 이전 타겟이라면 target 이 null 됬을때를 무시
        }
        else
        {
            if (!GetComponent<Animation>().IsPlaying(attackAnimation.name) && target != null)//Attack 모션이 재생중이지 않을때
            {
                //Attack 모션이 아니지만 Target은 아직 있을때 회전만 바뀌었다로 보기때문에

                Vector3 distance = _transform.InverseTransformPoint(target.position);//took from interwebs
                // Multiplying the angle by deltaTime turns only a fraction of the remaining angle
                // each frame. At 60 fps a target 60 degrees off is turned by 1 degree per frame.
                float angle = Mathf.Atan2(distance.x, distance.z) * Mathf.Rad2Deg * Time.deltaTime;//took from interwebs

                transform.Rotate(0, angle, 0);

                // Compared with the rotation saved at the end of the previous call, so any turn
                // this frame plays the walk clip and a still frame plays idle.
                if (temp_attack_rotation != transform.rotation)//회전 중일때
                {
                    Set_Animation(walkAnimation, 1.0f);
                }
                else
                {
                    if(GetComponent<Animation>().IsPlaying(walkAnimation.name) || !GetComponent<Animation>().IsPlaying(attackAnimation.name)) //회전이 끝났을때
                        Set_Animation(idleAnimation[idleAnimation_cur], Random.Range(0.8f, 1.5f));
                }
            }

            temp_attack_rotation = transform.rotation;
            //~ Attack 회전부분


            if (!attack_flag)
            {
                // Check_Players reset check_time on entering chase, so the first swing comes
                // attack_time seconds (8 by default) after attack begins.
                if (check_time >= attack_time)//Attack
                {
                    check_time = 0;
                    // Overwrites attackAnimation with a random entry, so attackAnimation_Ex must
                    // be non-empty, and the inspector clip only matters until the first swing.
                    attackAnimation = attackAnimation_Ex[Random.Range(0, attackAnimation_Ex.Length)];
                    Set_Animation(attackAnimation, 1.0f);

                    attack_flag = true;
                    attack_Check_flag = false;


                    effect_Sound.Effect_Sound_Play(0, false);

                    //공격당시 Target을 향해 회전하는 부분들 추가
                    RotateTowardsPosition(target.position, 360.0f);
                    // After the limited turn, rotating by the remaining Angle snaps the creature
                    // to face the target exactly.
                    _transform.Rotate(0, Angle(), 0);
                }
            }

            if (target != null)
            {
                Vector3 distance = _transform.position - target.position;

                //몇프로 시점에 실행할지
                if (attack_flag && !attack_Check_flag)
                {
                    // The hit lands when the clip reaches length / attack_damage_point. With the
                    // default of 2, a 1.2-second clip hits at 0.6 seconds, and attack_Check_flag
                    // keeps it to once per swing.
                    if (GetComponent<Animation>()[attackAnimation.name].time >= GetComponent<Animation>()[attackAnimation.name].length / attack_damage_point)
                    {
                        attack_Check_flag = true;

                        Debug.Log("distance.magnitude: " + distance.magnitude);
                        Debug.Log("attack_Distance: " + attack_Distance);
                        Debug.Log("Mathf.Abs( Angle(): " + Mathf.Abs(Angle()) + " / " + attack_range);

                        //적과의 거리가 사거리 보다 길거나 or 적의 위치가 공격 범위에서 벗어나있으면 데미지 안줌
                        if (distance.magnitude <= attack_Distance && Mathf.Abs(Angle()) <= attack_range && target)//공격당시 타겟 존재 여부
                        {
                            gameObject.SendMessage("Send_Damage", target.gameObject);
                        }
                    }
                }
                else
                {
                    // Between swings, a target that moves beyond attack_Distance ends the attack
                    // and returns to idle.
                    if (!attack_flag && distance.magnitude > attack_Distance) Attack_End();
                }

            }//타겟 존재함

            if (attack_flag)
            {
                // The swing also ends if its clip stops playing early, for example when a
                // CrossFade has replaced it.
                if (GetComponent<Animation>()[attackAnimation.name].time >= GetComponent<Animation>()[attackAnimation.name].length ||
                    !GetComponent<Animation>().IsPlaying(attackAnimation.name)) Attack_End();
            }
        }
    }
    public void Attack_End()
    {
        status = 0;
        check_time = 0;
        target = null;
        attack_Check_flag = false;

        attack_flag = false;
    }
    //damage
    public void Damage(int _damage)//데미지는 설정된 체력 기준으로 최대치가 정해진다.
    {
        // Hits are ignored once dead or before the boss fight has started.
        if (status == -99 || !start_flag) return;

        // The int cast truncates, so with damage_max near 27.78 a hit of 50 becomes 27.
        if (_damage > damage_max) _damage = (int)damage_max;

        health -= _damage;
        Blood();
        // Written as !(health > 0) so both zero and negative health trigger death.
        if (!(health > 0))
        {
            gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);

            status = -99;
            health = 0;//데미지 Update에서 출력하기때문에 마이너스가 뜸.. 이를 없앰..
            StartCoroutine(Death());
        }
    }

    public void Blood()
    {
        if (BloodEffect)
        {
            // Falls back to this object's own transform, and keeps that for later calls.
            if (blood_position == null) blood_position = gameObject.transform;
            GameObject blood = (GameObject)Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity);
            blood.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
        }
    }
	
    public IEnumerator Death()
    {
        Debug.Log("Death======================");

        if (target) target.SendMessage("_TriggerExit", SendMessageOptions.DontRequireReceiver);

        Set_Animation(deathAnimation, 0.8f);

        // Moving to Ragdoll_No_Eat puts the corpse on a layer that the Animal layer ignores, as
        // set up in Start.
        gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
        gameObject.tag = "Ragdoll";

        effect_Sound.Effect_Sound_Play(1, false);

        yield return new WaitForSeconds(3);
        // After the three-second death clip, PhotonNetwork.Destroy removes the object for every
        // client.
        PhotonNetwork.Destroy(gameObject);
    }

    /// <summary>
    /// Returns the signed yaw to targetPos in degrees, positive to the right, but turns by at most
    /// rotateSpeed * deltaTime. At 120 degrees per second and 0.02 s per frame, that is 2.4
    /// degrees.
    /// </summary>
    public float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)//took from internet
    {
        Vector3 distance = transform.InverseTransformPoint(targetPos);
        float angle = Mathf.Atan2(distance.x, distance.z) * Mathf.Rad2Deg;

        var maxRotation = rotateSpeed * Time.deltaTime;
        var clampedAngle = Mathf.Clamp(angle, -maxRotation, maxRotation);

        transform.Rotate(0, clampedAngle, 0);

        return angle;
    }
	

    /// <summary>
    /// Reads target.position directly, so callers must have a non-null target.
    /// </summary>
    public float Angle()
    {
        Vector3 distance = transform.InverseTransformPoint(target.position);//took from interwebs
        return Mathf.Atan2(distance.x, distance.z) * Mathf.Rad2Deg;//took from interwebs
    }
    /// <summary>
    /// The speed is set on the clip's AnimationState before the crossfade, so the clip must be
    /// registered on the Animation component.
    /// </summary>
    public void Set_Animation(AnimationClip animation_clip, float animation_speed)
    {
        GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
        GetComponent<Animation>().clip = animation_clip;
        GetComponent<Animation>().CrossFade(animation_clip.name);
    }
}
