/*
 * Runs a boss creature as a numbered state machine kept in status and check_time: it stays dormant
 * at -1, and once status is set to 0 it plays a jump intro, lands, plays a motion clip, then
 * alternates idle and random wandering until it picks a player to chase and attack. Update runs
 * only while isControll is true and starts Check_State as a coroutine each frame; Check_State
 * dispatches on status to Chase_Target and Attack, which hand control back through Attack_End.
 * Damage lowers health, caps each hit at damage_max, turns on a transparency cycle once health is
 * at or below half, and starts Death at zero. Players come from Player_Info.users_info, and hits
 * on them go out as a "Send_Damage" message on this object.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class Attack_Animals_Hellhound_Boss : MonoBehaviour
{
public float health;
public float health_Max;
public float damage_max;
public int status;
public float walk_speed;
public float run_speed;
public float attack_Distance;

public float attack_range;

public GameObject BloodEffect;
public Transform blood_position;
public int blood_size;
private Transform _transform;

public bool isControll;

public float check_time;
public AnimationClip standbyAnimation;
public AnimationClip idleAnimation; 
public AnimationClip walkAnimation; 
public AnimationClip runAnimation;
public AnimationClip[] attackAnimation;
/// <summary>
/// Read with the same index as attackAnimation, so it needs at least as many entries.
/// </summary>
public int[] attackAnimation_Speed;
public AnimationClip deathAnimation;
/// <summary>
/// Needs three clips, used in this order: take-off (status 1), airborne (status 2) and landing
/// (status 3).
/// </summary>
public AnimationClip[] jumpAnimation;

public float runAnimationSpeed;
public AnimationClip[] motionAnimation;

public Attack_Animals_Hellhound_Boss()
{
    this.health = 100;
    this.health_Max = 100;
    // Status -1 is dormant: Check_State only loops standby, and Damage ignores hits.
    this.status = -1;
    this.walk_speed = 1f;
    this.run_speed = 3f;
    this.attack_Distance = 0.8f;
    this.attack_range = 45;
    this.blood_size = 5;
    this.runAnimationSpeed = 1f;
    this.idle_time = 3;
    this.walk_time = 5;
    this.attack_time = 1;
    this.transparent_time = 20f;
    // These values give a 20-second transparent phase, then an 80-second gap before the next one.
    this.transparent_delay_time = 80f;
}


public virtual void Start()
{
    this._transform = transform;
    // One unit above the spawn point; Update moves the boss back here if it falls below y = -1000.
    this.init_position = this._transform.position + Vector3.up;
    this.change_shader = (Change_Shader)this.gameObject.GetComponentInChildren(typeof(Change_Shader));
    // This reduces to 10000 / 360, whatever health_Max is. With health_Max 100 the divisor is 3.6,
    // which gives about 27.78, so Damage caps each hit at 27.
    this.damage_max = this.health_Max / (360 * this.health_Max / 10000);
    this.effect_Sound = (Effect_Sound)this.gameObject.GetComponent(typeof(Effect_Sound));
    this.cameraShake = GameObject.FindWithTag("CameraShake");
    GetComponent<Rigidbody>().freezeRotation = true;
}

private float idle_time;
private float walk_time;
private float attack_time;
private Vector3 freePosition;
private Transform target;
private bool attack_flag;
public int attack_type;
private bool attack_Check_flag;
private Effect_Sound effect_Sound;
private Vector3 init_position;
private GameObject cameraShake;

public virtual void Update()
{
    if(!isControll) return;
    
    // transparent_state runs 0 → 1 → 2 → 0. State 0 switches the shader at once. State 1 is
    // transparent, and Damage ignores hits then. State 2 waits before the next round.
    if(transparent_flag)
    {
        this.transparent_check_time+=Time.deltaTime;
        if(transparent_state==0)
        {
            this.change_shader.Set_Shader(1);
            transparent_state=1;
        }
        else if(transparent_state==1)
        {
            if(transparent_check_time>=transparent_time)
            {
                this.transparent_check_time=0;
                transparent_state = 2;
                this.change_shader.Set_Shader(0);
            }
       

        }
        else if(transparent_state==2)
        {
            if(transparent_check_time>=transparent_delay_time)
            {   
                this.transparent_check_time=0;
                transparent_state = 0;
            }
      

        }
    }    
    // A new coroutine starts each frame and runs at once up to its first yield. Only the landing
    // branch yields, so only that branch finishes after a delay.
    StartCoroutine(this.Check_State());

    // Written as a negation, so a NaN height also triggers the reset.
    if(!(transform.position.y>-1000)) transform.position=init_position;
}

public virtual IEnumerator  Check_State()
{
    // Check_State runs once per frame, so check_time counts the seconds spent in the current
    // status. Each transition sets it back to 0.
    this.check_time = this.check_time + Time.deltaTime;
    if (this.status == -1) {
        this.Set_Animation(this.standbyAnimation, 1);
    }
    else if (this.status == 0) {
        this.Set_Animation(this.standbyAnimation, 1);
        this.check_time = 0;
        this.status = 1;
    }
    else if (this.status == 1) {
        // Status 1 restarts the take-off clip whenever it has stopped. Once check_time reaches the
        // clip length, it launches the body forward and upward and moves to the airborne status.
        if (!(this.check_time < this.GetComponent<Animation>()[this.jumpAnimation[0].name].length)) {
            this.status = 2;
            this.check_time = 0;
            this.GetComponent<Rigidbody>().AddForce(this.gameObject.transform.forward * 1000 + this.gameObject.transform.up * 500);
        }
        else if (!this.GetComponent<Animation>().IsPlaying(this.jumpAnimation[0].name)) {
            this.Set_Animation(this.jumpAnimation[0], 1);
            this.effect_Sound.Effect_Sound_Play(1, false);
        }
    }
    else if (this.status == 2) {
        this.Set_Animation(this.jumpAnimation[1], 1);
        // The ground check only starts after 1 second, so the take-off point isn't taken as a
        // landing. After 3 seconds the boss lands whether or not the ray hits.
        if (this.check_time > 1 && (this.Check_Ground(1, this.body_collider.transform) || this.check_time > 3)) {
            Debug.Log("Check_Ground==========================");
            this.status = 3;
            this.check_time = 0;
            this.Set_Animation(this.jumpAnimation[2], 0.5f);
            // status is already 3 before this wait, so later frames don't enter this branch again.
            // The shake and the sound come one second later, from this coroutine alone.
            yield return new WaitForSeconds(1);

            this.cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);

            this.effect_Sound.Effect_Sound_Play(0, false);
        }
    }
    else if (this.status == 3) {
        // Length divided by speed: at 0.5 speed the landing clip lasts twice its length.
        if (!(this.check_time < this.GetComponent<Animation>()[this.jumpAnimation[2].name].length / this.GetComponent<Animation>()[this.jumpAnimation[2].name].speed)) {
            this.check_time = 0;
            this.status = 4;
        }
        else if (!this.GetComponent<Animation>().IsPlaying(this.jumpAnimation[2].name)) {
            this.check_time = 0;
            this.Set_Animation(this.jumpAnimation[2], 0.5f);
        }
    }
    else if (this.status == 4) {
        // Plays motionAnimation[0] once, with sound 1, and then starts the idle/wander loop.
        if (!(this.check_time < this.GetComponent<Animation>()[this.motionAnimation[0].name].length)) {
            this.check_time = 0;
            this.status = 5;
        }
        else if (!this.GetComponent<Animation>().IsPlaying(this.motionAnimation[0].name)) {
            this.Set_Animation(this.motionAnimation[0], 1);
            this.effect_Sound.Effect_Sound_Play(1, false);
        }
    }
    else if (this.status == 5) {
        // While idle the body is kinematic, so physics can't push it. On leaving, it picks a point
        // up to 10 units away on x and z, since the integer Random.Range excludes its maximum and
        // gives -10..9.
        if (!(this.check_time < this.idle_time)) {
            this.status = 6;
            this.freePosition = new Vector3(transform.position.x + UnityEngine.Random.Range(-10, 10), transform.position.y, transform.position.z + UnityEngine.Random.Range(-10, 10));
            this.check_time = 0;
            this.target = null;
            GetComponent<Rigidbody>().isKinematic = false;
        }
        else {
            this.Set_Animation(this.idleAnimation, 1);
            GetComponent<Rigidbody>().isKinematic = true;
        }
    }
    else if (this.status == 6) {
        // Wanders for walk_time seconds and then goes back to idle. The boss never reaches
        // freePosition exactly; it only heads toward it.
        if (!(this.check_time < this.walk_time)) {
            this.status = 5;
            this.check_time = 0;
        }
        else {
            this.Set_Animation(this.walkAnimation, 1);
            this.RotateTowardsPosition(this.freePosition, 180f);
            int _vsp = -5;
            // A fixed downward velocity of -5 keeps the body pressed to the ground while
            // MovePosition moves it forward.
            GetComponent<Rigidbody>().velocity = new Vector3(0, _vsp, 0);
            GetComponent<Rigidbody>().MovePosition(transform.position + this.transform.TransformDirection(Vector3.forward) * this.walk_speed * Time.deltaTime);
        }
    }
    else if (this.status == 7) {
        this.Chase_Target();
    }
    else if (this.status == 8) {
        this.Attack();
    }

    // Players are only looked for while wandering, so idle, chase and attack never pick a new
    // target.
    if (this.status == 6) {
        this.Check_Players();
    }
}

public virtual void Chase_Target()
{
    if (this.target == null) {
        this.Attack_End(5);
    }
    else {
        this.Set_Animation(this.runAnimation, this.runAnimationSpeed);
        float m_Angle = Mathf.Abs(this.RotateTowardsPosition(this.target.position, 360f));
        // Speed scales with how well the boss faces the target. At 0° it moves at full speed, at
        // 45° at half speed, and at 90° or more it only turns in place.
        float angle_Range = Mathf.Clamp01((90 - m_Angle)/90);
        Vector3 dir = this._transform.TransformDirection(Vector3.forward * angle_Range);
        int _vsp = -5;
        GetComponent<Rigidbody>().velocity = new Vector3(0, _vsp, 0);
        GetComponent<Rigidbody>().MovePosition(this._transform.position + dir * this.run_speed * Time.deltaTime);
        if (this.attack_Distance >= (this._transform.position - this.target.position).magnitude) {
            this.status = 8;
            this.check_time = 0;
            // The integer overload excludes the maximum, so attack_type is always a valid index
            // into attackAnimation.
            this.attack_type = UnityEngine.Random.Range(0, this.attackAnimation.Length);
            this.effect_Sound.Effect_Sound_Stop();
        }
    }
}

public virtual void Attack()
{
    if (this.target == null) {
        this.Attack_End(5);
    }
    else {
        this.Attack_Head_Butting();
    }
}

public virtual void Attack_Head_Butting()
{
    // The checks run in order. A timeout after one clip length ends the attack, and attack type 3
    // also shakes the camera. The first frame faces the target and starts the clip. A clip that
    // stopped early ends the attack. Otherwise one hit check happens at the clip's halfway point.
    if (!(this.check_time < GetComponent<Animation>()[this.attackAnimation[this.attack_type].name].length)) {
        if(attack_type==3) cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
        this.Attack_End(5);
    }
    else if (!this.attack_flag) {
        this.RotateTowardsPosition(this.target.position, 360f);
        // RotateTowardsPosition turns at most 360° × deltaTime. Angle() then gives the angle still
        // left, so this Rotate finishes turning to face the target in the same frame.
        this._transform.Rotate(0, this.Angle(), 0);
        this.Set_Animation(this.attackAnimation[this.attack_type], this.attackAnimation_Speed[this.attack_type]);
        this.attack_flag = true;
        this.effect_Sound.Effect_Sound_Play_isPlaying(1, false);
    }
    else if (!this.GetComponent<Animation>().IsPlaying(this.attackAnimation[this.attack_type].name)) {
        this.Attack_End(5);
    }
    else if (!this.attack_Check_flag) {
        if (!(this.GetComponent<Animation>()[this.attackAnimation[this.attack_type].name].time < (this.GetComponent<Animation>()[this.attackAnimation[this.attack_type].name].length / 2))) {
            Debug.Log("Attack_Normal==============================");
            // The flag limits each attack to one hit check, even though the clip stays past its
            // midpoint for many frames.
            this.attack_Check_flag = true;
            this.Check_Multiple_Attack(90);
        }
    }
}

public virtual void Attack_End(int _status)
{
    // Every call shown passes 5, so each attack or lost target goes back to idle.
    this.status = _status;
    this.check_time = 0;
    this.target = null;
    this.attack_flag = false;
    this.attack_type = 0;
    this.attack_Check_flag = false;
    GetComponent<Rigidbody>().isKinematic = false;
    this.effect_Sound.Effect_Sound_Stop();
}

public virtual void Check_Multiple_Attack(int _attack_range)
{
    Debug.Log("Check_Multiple_Attack=========================");
    foreach (GameObject player in Player_Info.users_info) {
        if (player == null) {
        }
        else if (player.gameObject.name == this.gameObject.name) {
        }
        else {
            Vector3 distanceVector = this._transform.position - player.gameObject.transform.position;
            // A player is hit when within attack_Distance + 1 (1.8 with the defaults) and within
            // _attack_range degrees either side of forward. With 90 that is the whole front half.
            if (!(distanceVector.magnitude > this.attack_Distance + 1f) && !(Mathf.Abs(this.Angle(player.transform)) > _attack_range))
                gameObject.SendMessage("Send_Damage", player.gameObject);
        }
    }
}

public virtual void Check_Players()
{
    // Once a target is set, no other player is looked at.
    if (this.target != null)
    return;
    int index = 0;
    foreach (GameObject player in Player_Info.users_info) {
        Debug.Log("player: " + player);
        if (player == null) {
        }
        else if (player.gameObject.name == this.gameObject.name) {
        }
        else {
            // The first valid player becomes the target. Each later one replaces it only if
            // nearer, and a tie keeps the current one.
            if (index > 0) {
                this.target = this.Swap_Target(this.target.gameObject, player.gameObject);
            }
            else {
                this.target = player.gameObject.transform;
            }
            ++index;
            // Random.Range(0, 11) gives 0..10, so the scan stops after each valid player with odds
            // of 5 in 11. The target is the nearest player among a random leading part of the
            // list.
            if (UnityEngine.Random.Range(0, 11) > 5) {
                break;
            }
        }
    }
    if (index <= 0 || this.target == null)
    return;
    Debug.Log("target===================== " + this.target);
    this.status = 7;
    this.check_time = 0;
    this.effect_Sound.Effect_Sound_Play_isPlaying(0, true);
}

public virtual void Damage(int _damage)
{
    Debug.Log("Damage: " + this.gameObject + " / " + _damage);   
    Debug.Log("status: " + status);
    Debug.Log("transparent_state: " + transparent_state);
    // Hits are ignored while dead (-99), dormant (-1) or transparent (state 1).
    if (this.status == -99 || this.transparent_state ==1 || this.status == -1) return;
    if (_damage > damage_max) _damage = (int) this.damage_max;
    this.health = this.health - _damage;
    // With health_Max 100 and hits capped at 27, the second hit leaves 46, which is at or below
    // 50, so the transparency cycle starts.
    if (!(this.health_Max / 2 < this.health)) this.transparent_flag = true;

    this.Blood();
    if (!(this.health > 0)) {
        gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);
        // No Check_State branch handles -99, so once dead the state machine does nothing.
        this.status = -99;
        this.check_time = 0;
        this.health = 0;
        StartCoroutine(this.Death());
    }
}

public virtual void Blood()
{
    if (this.BloodEffect) {
        // Without a set blood_position, the boss's own transform is used and kept for later calls.
        if (this.blood_position == null)
            this.blood_position = gameObject.transform;
        GameObject Blood= Instantiate(BloodEffect, this.blood_position.position + Vector3.down, Quaternion.identity);
        Blood.SendMessage("Set_Blood", this.blood_size, SendMessageOptions.DontRequireReceiver);
    }
}

public virtual IEnumerator  Death()
{
    Debug.Log("Death======================");
    // Stops the transparency cycle and restores the normal shader, so the body doesn't die
    // see-through.
    transparent_flag = false;
    this.change_shader.Set_Shader(0);
    gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
    gameObject.tag = "Ragdoll";
    this.effect_Sound.Effect_Sound_Play(2, false);
    this.GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
    this.Set_Animation(deathAnimation, 1);
    // Waits for the death clip plus 3 seconds before making the body kinematic.
    yield return new WaitForSeconds(this.GetComponent<Animation>()[deathAnimation.name].length + 3f);
    GetComponent<Rigidbody>().isKinematic = true;
}

public Transform Swap_Target(GameObject taget_0, GameObject taget_1)
{
    Vector3 distance_0 = this._transform.position - taget_0.gameObject.transform.position;
    Vector3 distance_1 = this._transform.position - taget_1.gameObject.transform.position;
    // With `<=`, equal distances keep taget_0.
    return distance_0.magnitude <= distance_1.magnitude ? taget_0.transform : taget_1.transform;
}

public float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
{
    // The angle is in the boss's local space, so it doesn't depend on world heading.
    Vector3 relative = this.transform.InverseTransformPoint(targetPos);
    // The result is signed, positive to the right, in -180..180.
    float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
    // Caps the turn per frame. At 360°/s and a 0.02 s frame, that is 7.2°. The full, unclamped
    // angle is returned, and Chase_Target uses it for its speed scaling.
    float maxAngle = rotateSpeed * Time.deltaTime;
    float finalAngle = Mathf.Clamp(angle, -maxAngle, maxAngle);
    transform.Rotate(0.0f, finalAngle, 0.0f);
    return angle;
}

public float Angle()
{
    // Unlike the overload below, this reads target with no null check. Callers only use it while a
    // target is set.
    Vector3 relative = transform.InverseTransformPoint(this.target.position);
    return Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
}

public float Angle(Transform _target)
{
    if (_target == null)
        return 0.0f;
    Vector3 relative = transform.InverseTransformPoint(_target.position);
    return Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
}

public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
{
    // The speed is set before the crossfade, so the new clip starts at that speed.
    this.GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
    this.GetComponent<Animation>().clip = animation_clip;
    this.GetComponent<Animation>().CrossFade(animation_clip.name);
}

public virtual bool Check_Ground(float distance, Transform _transform)
{
    Vector3 dir = _transform.TransformDirection(Vector3.down);
    // The ray starts 0.1 above the transform, so a distance of 1 reaches 0.9 below it.
    return Physics.Raycast(_transform.position + Vector3.up * 0.1f, dir, distance, raycastMask);
}

//-----------------------ETC---------------------------------------------
public LayerMask raycastMask;
/// <summary>
/// In the code shown, this is the only way to leave the dormant status -1. Setting 0 starts the
/// intro.
/// </summary>
public void Set_status(int _status) => this.status = _status;
public SphereCollider body_collider;
public Change_Shader change_shader;
/// <summary>
/// Set by Damage at half health and cleared in Death. While it is true, Update advances the
/// transparent_state cycle.
/// </summary>
public bool transparent_flag;
public int transparent_state;
private float transparent_time;
public float transparent_check_time;
private float transparent_delay_time;

//-----------------------ETC---------------------------------------------

public virtual void Main()
{
}
}
