/*
 * Runs the Dragonide monster's AI as a per-frame state machine, only on the client that has
 * isControll set. Check_State advances check_time, which each state method reads and transitions
 * reset, and dispatches on monster_States. Idle waits, Warking roams toward a random point and
 * looks for players, Chase_Target runs at a target until in range, Attack plays one random attack
 * and hits players in a forward cone halfway through, and Straight_Attack charges and hits
 * repeatedly. Damage lowers health and leads to Death. Players come from Player_Info.users_info.
 */
using UnityEngine;

public enum Monster_States_Dragonide
{
	Idle,
	Walking,
	Chasing,
	Attack,
	Death,
	Straight_Attack
}

[System.Serializable]
public class Attack_Animals_Dragonide : MonoBehaviour
{
    //몬스터 체력
    public float health = 100;
    public float health_Max = 100;
    /// <summary>
    /// Cap for a single hit, set in Start; health_Max cancels out of the formula, so for any
    /// nonzero health_Max it is 10000 / 360, about 27.78.
    /// </summary>
    private float damage_max;

    //몬스터 속도정보
    public float walk_speed = 1;
    public float run_speed = 3;
    public float attack_Distance = 0.8f; //사정거리
    
    //피 이펙트 정보
    public GameObject BloodEffect;
    /// <summary>
    /// Point the blood effect spawns from; Blood falls back to this object's transform when it is
    /// unset.
    /// </summary>
    public Transform blood_position;
    public int blood_size = 5;
    
    private Transform _transform;
    
    //내가 제어하는 유닛인지 아닌지
    public bool isControll;
    
    //시간체크(누적시간)
    public float check_time = 0;
    
    //동작 애니메이션
    public AnimationClip[] idleAnimation;
    /// <summary>
    /// Index into idleAnimation used by Idle; Idle resets it to 0 when leaving the state.
    /// </summary>
    public int idleAnimation_type;
    public AnimationClip walkAnimation;
    public AnimationClip runAnimation;
    public AnimationClip[] attackAnimation;
    /// <summary>
    /// Playback speed per attack, matched to attackAnimation by index, so it needs at least as many
    /// entries.
    /// </summary>
    public float[] attackAnimation_speed;
    public AnimationClip deathAnimation;
    
    public AnimationClip straight_AttackAnimation;
    
    //동작 애니메이션 속도
    public float runAnimationSpeed = 1;
    
    //동작 시간
    private float idle_time = 3;
    /// <summary>
    /// Seconds spent in Walking before returning to Idle; idle_time above is likewise in seconds.
    /// </summary>
    private float walk_time = 5;
    private float attack_time = 1;
    
    //목표위치
    private Vector3 freePosition;
    //목표를 쫓아감
    private Transform target;
    //공격중인지 아닌지, 공격을 실행하고 완료될때까지 false임
    private bool attack_flag;
    //몇번째 공격인지
    public int attack_type;
    //일반 공격타입일때 중간에 한번 체크함과 동시에 피체크 함
    private bool attack_Check_flag;
    
    //몬스터 ai에서 상태값을 저장함
    public Monster_States_Dragonide monster_States;
    //상태값 (현재 상태무엇인지 아는 상태값)
    public int monster_pattern;
    
    //충돌방지를 위한 콜라이더
    public CapsuleCollider body_collider;
    
    //사운드
    private Effect_Sound effect_Sound;
    
    //플레이어 카메라 쉐이크
    private GameObject cameraShake;
    
    /// <summary>
    /// Seconds of accumulated time, counted in every state, before an idle monster starts a charge.
    /// </summary>
    public float straight_attack_time = 180;
    /// <summary>
    /// Timer for the charge; set to 0 when a charge starts, so from then on it measures the
    /// charge's own length.
    /// </summary>
    public float straight_attack_check_time;
    /// <summary>
    /// Seconds a charge lasts before it switches to Walking.
    /// </summary>
    public float straight_attack_delay_time = 10;
    
    public virtual void Start()
    {
        _transform = transform;
        
        cameraShake = GameObject.FindWithTag("CameraShake");
        
        effect_Sound = (Effect_Sound) gameObject.GetComponent(typeof(Effect_Sound));
        
        // With health_Max 100 this is 100 / 3.6 = 27.78, so Damage turns any hit of 28 or more
        // into 27.
        damage_max = health_Max / (360 * health_Max / 10000);
        
        // Physics cannot rotate the body; turning happens only through transform.Rotate in this
        // class.
        GetComponent<Rigidbody>().freezeRotation = true;
    }
    
    public virtual void Update()
    {
        // Only the controlling client runs the AI; other copies are driven from outside through
        // the public fields and methods.
        if(isControll == false)
            return;
            
        Check_State();
    }
    
    public virtual void Check_State()
    {
        // Both timers advance before the state method runs. straight_attack_check_time keeps
        // growing in every state, so after a long chase a charge can start as soon as the monster
        // is next idle.
        check_time += Time.deltaTime;
        
        straight_attack_check_time += Time.deltaTime;
        
        if(monster_States == Monster_States_Dragonide.Idle)
            Idle();
        else if(monster_States == Monster_States_Dragonide.Walking)
            Warking();
        else if(monster_States == Monster_States_Dragonide.Chasing)
            Chase_Target();
        else if(monster_States == Monster_States_Dragonide.Attack)
            Attack();
        else if(monster_States == Monster_States_Dragonide.Straight_Attack)
            Straight_Attack();
        
        // These checks run after the state method, so a state changed this frame is checked at
        // once: a walk that just timed out into Idle can start a charge in the same frame.
        if(monster_States == Monster_States_Dragonide.Walking)
            Check_Players();
        else if(monster_States == Monster_States_Dragonide.Idle)
        {
            //돌진 체크
            if(straight_attack_time <= straight_attack_check_time)
            {
                straight_attack_check_time = 0;
                // Goes through Attack_End so the player-layer collisions are switched off for the
                // charge.
                Attack_End(Monster_States_Dragonide.Straight_Attack);
            }
        }
    }
    
    //휴식
    public virtual void Idle()
    {
        // After idle_time (3 s) the monster picks a roam point up to 10 units away on x and z;
        // integer Random.Range gives offsets from -10 to 9.
        if(check_time >= idle_time)
        {
		    monster_States = Monster_States_Dragonide.Walking;
                
		    freePosition = new Vector3(_transform.position.x + Random.Range(-10, 10), _transform.position.y, _transform.position.z + Random.Range(-10, 10));
            
            check_time = 0;
            
            target = null;
            attack_flag = false;
            attack_type = 0;
            attack_Check_flag = false;
            
            // Released from kinematic so MovePosition and velocity act on the body while it walks.
            GetComponent<Rigidbody>().isKinematic = false;
            
            idleAnimation_type = 0;
        }
        else
        {
            Set_Animation(idleAnimation[idleAnimation_type], 1);
            
            // While idle the body is kinematic and is not moved by collisions or forces.
            GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    //걷기
    public virtual void Warking()
    {
        // Walking lasts walk_time seconds and then switches straight to Idle, without going
        // through Attack_End.
        if(check_time >= walk_time)
        {
		    monster_States = Monster_States_Dragonide.Idle;
            check_time = 0;
        }
        else
        {
            Set_Animation(walkAnimation, 1);
            
            // Turns at most 180 degrees per second toward the roam point while always moving along
            // its current forward axis, so the path curves toward the point.
            RotateTowardsPosition(freePosition, 180);
            
            int _raypostion = -5;
            Vector3 forward = _transform.TransformDirection(Vector3.forward) + new Vector3(0, _raypostion, 0);
            
            // Each frame the vertical velocity is set to -5 while MovePosition moves the body
            // forward at walk_speed units per second.
            GetComponent<Rigidbody>().velocity = new Vector3(0, _raypostion, 0);

            GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
        }
    }
    
    //일직선 돌진
    public virtual void Straight_Attack()
    {
        Set_Animation(straight_AttackAnimation, 1);
        
        int _raypostion = -5;
        
        GetComponent<Rigidbody>().velocity = new Vector3(0, _raypostion, 0);

        // The charge never turns: it keeps the heading it had when the charge began and moves at
        // run_speed.
        GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * run_speed * Time.deltaTime);
        
        // check_time restarts every 0.8 s, so players in the cone take a hit about every 0.8 s of
        // the charge; a 10-second charge gives about 12 checks.
        if(check_time >= 0.8f)
        {
            check_time = 0;
            effect_Sound.Effect_Sound_Play_isPlaying(5, false);
            Check_Multiple_Attack(45);//공격 넓이 방향
        }
        // Ends through Attack_End(Walking), which leaves the player-layer collisions off; only the
        // Idle branch of Attack_End turns them back on.
        if(straight_attack_check_time >= straight_attack_delay_time)
        {
            straight_attack_check_time = 0;
            Attack_End(Monster_States_Dragonide.Walking);
        }
    }
    
    //공격
    public virtual void Attack()
    {
        // The order of checks matters: a lost target or an elapsed clip length ends the attack
        // before anything else. The start block runs once, because attack_flag stays true until
        // Attack_End.
        if(target == null)
            Attack_End(Monster_States_Dragonide.Idle);
        else if(check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length)
            Attack_End(Monster_States_Dragonide.Idle);
        else if(attack_flag == false)
        {
            attack_flag = true;
            
            // ClampForever holds the last frame instead of stopping the clip, so the check_time
            // test above is what ends the attack once the clip's length has passed.
            GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
            Set_Animation(attackAnimation[attack_type], attackAnimation_speed[attack_type]);
            
            // RotateTowardsPosition turns up to 360 * deltaTime toward the target; the rest of the
            // signed angle is applied at once.
            RotateTowardsPosition(target.position, 360);
            _transform.Rotate(0, Angle(), 0);
            
            // Attack types 0, 2 and 4 also schedule a camera shake after the given delay in
            // seconds through Set_Start_Shake; types 1 and 3 only play a sound, and types above 4
            // play nothing here.
            if(attack_type == 0)
            {
                effect_Sound.Effect_Sound_Play(1, false);
                StartCoroutine(Set_Start_Shake(1.2f));
            }
            else if(attack_type == 1)
                effect_Sound.Effect_Sound_Play(2, false);
            else if(attack_type == 2)
            {
                effect_Sound.Effect_Sound_Play(2, false);
                StartCoroutine(Set_Start_Shake(1.4f));
            }
            else if(attack_type == 3)
                effect_Sound.Effect_Sound_Play(3, false);
            else if(attack_type == 4)
            {
                effect_Sound.Effect_Sound_Play(3, false);
                StartCoroutine(Set_Start_Shake(2.1f));
            }
        }
        else if(GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name) == false)
            Attack_End(Monster_States_Dragonide.Idle);
        else if(attack_Check_flag == false)
        {
            // The hit test runs once, when the clip reaches half its length: for a 2-second clip,
            // at 1 second of clip time.
            if(GetComponent<Animation>()[attackAnimation[attack_type].name].time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length / 2)
            {
                Debug.Log("Attack_Normal==============================");
                
                attack_Check_flag = true;
                
                Check_Multiple_Attack(45);//공격 넓이 방향
            }
        }
    }
    
    /// <summary>
    /// Coroutine that fires after delay seconds even if the attack has already ended, since nothing
    /// in this class stops it.
    /// </summary>
    public virtual System.Collections.IEnumerator Set_Start_Shake(float delay)
    {
        yield return new WaitForSeconds(delay);
        cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);//쉐이크 실행
        effect_Sound.Effect_Sound_Play(0, false);
    }
    
    //총에 맞았을 경우
    public virtual void Damage(int _damage)
    {
        // Hits on a dead monster are ignored.
        if(monster_States == Monster_States_Dragonide.Death)
            return;
        
        // With the cap at 27.78, a hit of 50 becomes 27 and a hit of 27 stays 27.
        if(_damage >= damage_max)
            _damage = (int)damage_max;
        
        health -= _damage;
        
        Blood();
        
        // On the killing hit, Death_Boss is sent to components on this object, health is clamped
        // to 0 and the death animation plays.
        if(health <= 0)
        {
            gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);
            
            monster_States = Monster_States_Dragonide.Death;
            check_time = 0;
            health = 0;

            Death();
        }
    }
    
    public virtual void Death()
    {
        Debug.Log("Death======================");
        
        // Moves the body to the Ragdoll_No_Eat layer and the Ragdoll tag; layer collision settings
        // made for the old layer no longer apply to it.
        gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
        
        gameObject.tag = "Ragdoll";
        
        effect_Sound.Effect_Sound_Play(6, false);
        
        // Plays once at half speed; WrapMode.Once stops the clip at its end.
        GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
        Set_Animation(deathAnimation, 0.5f);
    }
    
    //몬스터 머리에 붙는 이펙트
    public virtual void Blood()
    {
        // Does nothing without a BloodEffect; the fallback for blood_position is stored and reused
        // on later calls.
        if(BloodEffect)
        {
            if(blood_position == null)
                blood_position = gameObject.transform;
            
            // Spawned one unit below the blood position, and the clone's Set_Blood receives
            // blood_size.
            GameObject clone = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
            clone.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    //추적
    public virtual void Chase_Target()
    {
        if(target == null)
            Attack_End(Monster_States_Dragonide.Idle);
        else
        {
            Set_Animation(runAnimation, runAnimationSpeed);
            
            float _rotate;
            
            // Signed angle to the target before this frame's turn; the turn itself is capped at
            // 360 degrees per second.
            _rotate = Mathf.Abs(RotateTowardsPosition(target.position, 360));
            
            Vector3 moveDir;

            // Forward speed scales with how squarely the monster faces the target: 0 degrees gives
            // 1, 45 gives 0.5, and 90 or more gives 0, so it turns in place when the target is
            // beside or behind it.
            float whenAccerelate = Mathf.Clamp01((90 - (_rotate)) / 90);

            moveDir = _transform.TransformDirection(Vector3.forward * whenAccerelate);
            
            int _raypostion = -5;
            
            GetComponent<Rigidbody>().velocity = new Vector3(0, _raypostion, 0);

            GetComponent<Rigidbody>().MovePosition(_transform.position + moveDir * run_speed * Time.deltaTime);
            
            Vector3 diff = _transform.position - target.position;
            
            
            // The attack starts within twice attack_Distance, 1.6 units by default; the monster
            // snaps to face the target and picks a random attack index from 0 to
            // attackAnimation.Length - 1.
            if(diff.magnitude <= attack_Distance * 2)
            {
                monster_States = Monster_States_Dragonide.Attack;
                check_time = 0;
                
                _transform.Rotate(0, Angle(), 0);
                
                attack_type = Random.Range(0, attackAnimation.Length);
            }
        }
    }
    
    //시선에 들어오는 플레이어를 찾는 함수
    public virtual void Check_Players()
    {
        // Skips null entries and any object with this object's name. The first player found
        // becomes the target; each later one, with 8 in 11 odds (Random.Range(0, 11) gives 0 to
        // 10), makes the target the nearer of the current target and itself, or otherwise replaces
        // it outright. After each player the loop stops with 5 in 11 odds, so later players are
        // often never looked at.
        int hit_count = 0;

        foreach (GameObject _users in Player_Info.users_info)
        {
            if(_users == null)
                continue;
            
            if(_users.gameObject.name == gameObject.name)
                continue;
            
            if(hit_count > 0 && Random.Range(0, 11) < 8)
                target = Swap_Target(target.gameObject, _users.gameObject);
            else
                target = _users.gameObject.transform;
            
            hit_count++;
            
            if(Random.Range(0, 11) > 5)
                break;
        }
        
        // Any found player starts a chase; there is no distance or line-of-sight test here.
        if(hit_count > 0)
        {
            if(target != null)
            {
                monster_States = Monster_States_Dragonide.Chasing;
                check_time = 0;
            }
        }
    }
    
    //공격끝내고 전환
    public virtual void Attack_End(Monster_States_Dragonide _status)
    {
		// Clears the target and all attack flags and resets check_time, so every state entered
		// this way starts fresh.
		monster_States = _status;
		check_time = 0;
		
        target = null;
        attack_flag = false;
        attack_type = 0;
        attack_Check_flag = false;
        
        GetComponent<Rigidbody>().isKinematic = false;
        
        effect_Sound.Effect_Sound_Stop();
        
        // IgnoreLayerCollision is global for the layer pair: during a charge every object on this
        // layer passes through the four player layers, and entering Idle through here restores
        // those collisions.
        if(monster_States == Monster_States_Dragonide.Straight_Attack)
        {
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), true);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), true);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), true);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), true);
        }
        else if(monster_States == Monster_States_Dragonide.Idle)
        {
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), false);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), false);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), false);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), false);
            
            effect_Sound.Effect_Sound_Play(4, false);
        }
    }
    
    //다중공격 유무판정
    public virtual void Check_Multiple_Attack(int _attack_range)
    {
        // Hits every player within attack_Distance + 5 (5.8 units by default) whose signed angle
        // from this monster's forward is within plus or minus _attack_range degrees, so 45 gives a
        // 90-degree cone. Damage is sent as a Send_Damage message to this object, with the player
        // as the argument.
        foreach (GameObject _pests in Player_Info.users_info)
        {
            if(_pests == null)
                continue;
                
            if(_pests.gameObject.name == gameObject.name)
                continue;
                
            Vector3 diff_check = _transform.position - _pests.gameObject.transform.position;
            
            if(diff_check.magnitude <= attack_Distance + 5)
            {
                if(Mathf.Abs(Angle(_pests.transform)) <= _attack_range)
                {
                    gameObject.SendMessage("Send_Damage", _pests.gameObject);
                    
                    continue;
                }
            }
        }
    }
    
    //플레이어 최적화
    //반환한 값중 타겟에게 가까운 플레이어를 Return 해줌
    public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1)
    {
        // Returns the nearer of the two; on equal distance the first one wins.
        Vector3 diff_0 = _transform.position - taget_0.gameObject.transform.position;
        Vector3 diff_1 = _transform.position - taget_1.gameObject.transform.position;
        
        GameObject temp = diff_0.magnitude <= diff_1.magnitude ? taget_0 : taget_1;
        
        return temp.transform;
    }
    
    //플레이어 각도에 따른 회전 값을 return
    public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed) 
    {
        // The angle is in degrees from local forward, positive to the right: a target straight to
        // the right gives 90. The full angle is returned while the turn is clamped: with
        // rotateSpeed 360 and deltaTime 0.02, a 30-degree angle turns 7.2 degrees and returns 30.
        Vector3 relative = transform.InverseTransformPoint(targetPos);
        float angleTemp = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        float degreesForFrame = rotateSpeed * Time.deltaTime; //아주 느린 회전을 위해서 설정함(한번 설정하면 두번은 못쓰므로 변수설정)
        float degreesThisFrame = Mathf.Clamp (angleTemp, -degreesForFrame, degreesForFrame); //그만큼 속도를 높임

        transform.Rotate(0, degreesThisFrame, 0);

        return angleTemp;
    }
    
    //타겟에 대한 각도 값
    public virtual float Angle()
    {
        // Same signed angle as RotateTowardsPosition but without turning; with no target it
        // returns 0, so the callers' Rotate does nothing.
        if(target == null)
            return 0;
        
        Vector3 relative = transform.InverseTransformPoint(target.position);
        float angleTemp = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        return angleTemp;
    }
    
    //타겟에 대한 각도 값
    public virtual float Angle(Transform _target)
    {
        // Overload for any transform, used for the attack cone; a null transform gives 0.
        if(_target == null)
            return 0;
        
        Vector3 relative = transform.InverseTransformPoint(_target.position);
        float angleTemp = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
        return angleTemp;
    }
    
    public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
    {
        // Sets the speed and records the clip as Animation.clip, so code that reads the current
        // clip sees it, then crossfades; calling it every frame with the same clip keeps
        // crossfading to the clip that is already playing.
        GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
        
        GetComponent<Animation>().clip = animation_clip;
        GetComponent<Animation>().CrossFade(animation_clip.name);
    }
    
    public virtual void Set_Animation(string animation_clip, float animation_speed)
    {
        // String overload: sets the speed and crossfades but leaves Animation.clip unchanged.
        GetComponent<Animation>()[animation_clip].speed = animation_speed;
         
        GetComponent<Animation>().CrossFade(animation_clip);
    }
}
