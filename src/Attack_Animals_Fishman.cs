/*
 * Drives a boss-like monster that switches between a land pattern and a water pattern. Update
 * calls Check_State each frame while isControll is set; it runs the current state's handler, and
 * handlers move to the next state by writing monster_States and resetting check_time. A separate
 * timer, swim_attack_check_time, sends the monster into the water after swim_attack_delay seconds
 * on land and back out after swim_attack_time seconds in the water. Damage lowers health, counts
 * land hits toward an early dive and starts the Death coroutine. Attacks hit players listed in
 * Player_Info.users_info by sending Send_Damage to this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Check_State has no branch for Death, so a dead monster runs no handler.
/// </summary>
public enum Monster_States
{
	Idle,
	Walking,
	Chasing,
	Attack,
	Death,
	Jump_to_Water,
	Water_Get_Out
}

[Serializable]
public class Attack_Animals_Fishman : MonoBehaviour
{
	public float health;
	public float health_Max;
	/// <summary>
	/// Set in Start to health_Max / (360 * health_Max / 10000), which reduces to 10000/360 ≈ 27.78
	/// whatever the maximum is; Damage caps each hit at its integer part, 27.
	/// </summary>
	private float damage_max;
	public float walk_speed;
	public float run_speed;
	public float attack_Distance;
	public GameObject BloodEffect;
	public Transform blood_position;
	public int blood_size;
	private Transform _transform;
	/// <summary>
	/// Time spent in the current state; every state change resets it to 0.
	/// </summary>
	public bool isControll;
	public float check_time;
	public AnimationClip idleAnimation;
	public AnimationClip idleAnimation_swim;
	public AnimationClip walkAnimation;
	public AnimationClip walkAnimation_swim;
	public AnimationClip runAnimation;
	public AnimationClip runAnimation_swim;
	public AnimationClip[] attackAnimation;
	public AnimationClip deathAnimation;
	public AnimationClip jump_to_water_Animation;
	private bool jump_to_water_Animation_flag;
	public AnimationClip water_Get_Out_Animation;
	private bool water_Get_Out_Animation_flag;
	public float runAnimationSpeed;
	private float idle_time;
	private float walk_time;
	private float attack_time;
	private Vector3 freePosition;
	private Transform target;
	private bool attack_flag;
	public int attack_type;
	private bool attack_Check_flag;
	private Effect_Sound effect_Sound;
	private GameObject cameraShake;
	public Monster_States monster_States;
	/// <summary>
	/// 0 selects the land clips and timer rules, 1 selects the _swim clips.
	/// </summary>
	public int monster_pattern;
	public float swim_attack_time;
	public float swim_attack_delay;
	public float swim_attack_check_time;
	public int swim_attack_count;
	/// <summary>
	/// Land hits counted toward swim_attack_count.
	/// </summary>
	private int swim_attack_count_temp;
	private Vector3 init_position;

	public Attack_Animals_Fishman()
	{
	health = 100;
	health_Max = 100;
	walk_speed = 1f;
	run_speed = 3f;
	attack_Distance = 0.8f;
	blood_size = 5;
	runAnimationSpeed = 1f;
	idle_time = 3;
	walk_time = 5;
	attack_time = 1;
	swim_attack_time = 30f;
	swim_attack_delay = 180f;
	swim_attack_count = 30;
	}

	public virtual void Start()
	{
	_transform = transform;
	// Respawn point, one unit above the start, used when the body falls out of the level.
	init_position = transform.position + Vector3.up;
	cameraShake = GameObject.FindWithTag("CameraShake");
	effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
	damage_max = health_Max / (360 * health_Max / 10000);
	GetComponent<Rigidbody>().freezeRotation = true;
	}

	public virtual void Update()
	{
	if (!isControll)
	{
	return;
	}
	Check_State();
	// Also true when y is NaN, so a body falling past -1000 or with a broken position is moved
	// back.
	if (!(transform.position.y > -1000))
	{
	transform.position = init_position;
	}
	}

	public virtual void Check_State()
	{
	check_time += Time.deltaTime;
	swim_attack_check_time += Time.deltaTime;
	if (monster_States == Monster_States.Idle)
	{
		Idle();
	}
	else if (monster_States == Monster_States.Walking)
	{
		Warking();
	}
	else if (monster_States == Monster_States.Chasing)
	{
		Chase_Target();
	}
	else if (monster_States == Monster_States.Attack)
	{
		// A new coroutine starts every frame in Attack and Jump_to_Water; attack_flag and
		// jump_to_water_Animation_flag make the setup steps run only in the first one.
		StartCoroutine(Attack());
	}
	else if (monster_States == Monster_States.Jump_to_Water)
	{
		StartCoroutine(Jump_to_Water());
	}
	else if (monster_States == Monster_States.Water_Get_Out)
	{
		Water_Get_Out();
	}
	if (monster_States == Monster_States.Walking)
	{
		Check_Players();
	}
	else if (monster_States == Monster_States.Chasing || monster_States == Monster_States.Idle)
	{
	// The water switch is only checked while Idle or Chasing, so a walk or attack finishes before
	// the monster dives or surfaces.
	if (monster_pattern == 0)
	{
	// On land the switch comes after swim_attack_delay (180 by default) seconds, or sooner when
	// Damage sets the timer to that delay.
	if (!(swim_attack_check_time < swim_attack_delay))
	{
	swim_attack_check_time = 0;
	monster_States = Monster_States.Jump_to_Water;
	check_time = 0;
	}
	}
	else if (!(swim_attack_check_time < swim_attack_time))
	{
	swim_attack_check_time = 0;
	monster_States = Monster_States.Water_Get_Out;
	check_time = 0;
	}
	}
	}

	public virtual void Idle()
	{
	// After idle_time seconds it picks a random point; integer Random.Range gives offsets of -10
	// to 9 on x and z.
	if (!(check_time < idle_time))
	{
	monster_States = Monster_States.Walking;
	freePosition = new Vector3(_transform.position.x + UnityEngine.Random.Range(-10, 10), _transform.position.y, _transform.position.z + UnityEngine.Random.Range(-10, 10));
	check_time = 0;
	target = null;
	attack_flag = false;
	attack_type = 0;
	attack_Check_flag = false;
	GetComponent<Rigidbody>().isKinematic = false;
	}
	else
	{
	if (monster_pattern == 0)
	{
	Set_Animation(idleAnimation, 1);
	}
	else
	{
	Set_Animation(idleAnimation_swim, 1);
	}
	// Kinematic while idling, so collisions cannot push the body.
	GetComponent<Rigidbody>().isKinematic = true;
	}
	}

	public virtual void Warking()
	{
	if (!(check_time < walk_time))
	{
	monster_States = Monster_States.Idle;
	check_time = 0;
	}
	else
	{
	if (monster_pattern == 0)
	{
	Set_Animation(walkAnimation, 1);
	}
	else
	{
	Set_Animation(walkAnimation_swim, 1);
	}
	RotateTowardsPosition(freePosition, 180);
	// A fixed downward velocity holds the body on the ground while MovePosition moves it forward
	// at walk_speed.
	int downY = -5;
	GetComponent<Rigidbody>().velocity = new Vector3(0, downY, 0);
	GetComponent<Rigidbody>().MovePosition(_transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
	}
	}

	public virtual IEnumerator Attack()
	{
	if (target == null)
	{
	Attack_End(Monster_States.Idle);
	yield break;
	}
	// The attack ends once check_time passes the clip's length, because ClampForever keeps the
	// clip playing at its last frame.
	if (!(check_time < GetComponent<Animation>()[attackAnimation[attack_type].name].length))
	{
	Attack_End(Monster_States.Idle);
	yield break;
	}
	if (!attack_flag)
	{
	GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
	Set_Animation(attackAnimation[attack_type], 1);
	_transform.Rotate(0, Angle(), 0);
	attack_flag = true;
	// Type 1 waits one second in the coroutine before its impact sound and camera shake.
	if (attack_type == 0 || attack_type == 2)
	{
	effect_Sound.Effect_Sound_Play(2, false);
	}
	else if (attack_type == 1)
	{
	effect_Sound.Effect_Sound_Play(1, false);
	yield return new WaitForSeconds(1);
	effect_Sound.Effect_Sound_Play(0, false);
	cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
	}
	}
	else
	{
	if (!GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name))
	{
	Attack_End(Monster_States.Idle);
	yield break;
	}
	// The hit check runs once, when the clip reaches half its length; attack_Check_flag stops
	// repeats on later frames.
	if (!attack_Check_flag && !(GetComponent<Animation>()[attackAnimation[attack_type].name].time < GetComponent<Animation>()[attackAnimation[attack_type].name].length / 2))
	{
	UnityEngine.Debug.Log("Attack_Normal==============================");
	attack_Check_flag = true;
	Check_Multiple_Attack(45);
	}
	}
	}

	public virtual IEnumerator Jump_to_Water()
	{
	// Setting the pattern first means damage and timer checks use the water rules for the whole
	// dive.
	monster_pattern = 1;
	// When the clip length has passed, the monster goes back to Chasing; with no target,
	// Chase_Target then ends in Idle.
	if (!(check_time < GetComponent<Animation>()[jump_to_water_Animation.name].length))
	{
	UnityEngine.Debug.Log("Jump_to_Water============= end");
	monster_States = Monster_States.Chasing;
	jump_to_water_Animation_flag = false;
	}
	else if (!jump_to_water_Animation_flag)
	{
	UnityEngine.Debug.Log("Jump_to_Water============= start");
	Set_Animation(jump_to_water_Animation, 1);
	jump_to_water_Animation_flag = true;
	yield return new WaitForSeconds(1);
	effect_Sound.Effect_Sound_Play(0, false);
	cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
	}
	else if (!GetComponent<Animation>().IsPlaying(jump_to_water_Animation.name))
	Attack_End(Monster_States.Chasing);
	}

	public virtual void Water_Get_Out()
	{
	// Switching back to land before the clip plays lets the land timer and hit counter apply from
	// the start of surfacing.
	monster_pattern = 0;
	UnityEngine.Debug.Log("animation[ water_Get_Out_Animation.name ].length: " + GetComponent<Animation>()[water_Get_Out_Animation.name].length);
	if (!(check_time < GetComponent<Animation>()[water_Get_Out_Animation.name].length))
	{
	UnityEngine.Debug.Log("Water_Get_Out============= end");
	monster_States = Monster_States.Chasing;
	water_Get_Out_Animation_flag = false;
	}
	else if (!water_Get_Out_Animation_flag)
	{
	UnityEngine.Debug.Log("Water_Get_Out============= start");
	Set_Animation(water_Get_Out_Animation, 1);
	water_Get_Out_Animation_flag = true;
	}
	else if (!GetComponent<Animation>().IsPlaying(water_Get_Out_Animation.name))
	Attack_End(Monster_States.Chasing);
	}

	public virtual void Damage(int _damage)
	{
	if (monster_States == Monster_States.Death)
	{
	return;
	}
	// The cap is applied before the transition check, so hits during a dive or surfacing are
	// dropped whole.
	if (!(_damage <= damage_max))
	{
	_damage = (int)damage_max;
	}
	if (monster_States == Monster_States.Water_Get_Out || monster_States == Monster_States.Jump_to_Water)
	{
	return;
	}
	health -= _damage;
	Blood();
	// In the water, health never falls below 1, so the monster can only die on land.
	if (monster_pattern == 1 && !(health > 0))
	{
	health = 1;
	}
	if (!(health > 0))
	{
	gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);
	monster_States = Monster_States.Death;
	check_time = 0;
	health = 0;
	StartCoroutine(Death());
	}
	else if (monster_pattern == 0)
	{
	// Each surviving land hit counts; at swim_attack_count (30) hits the timer is set to
	// swim_attack_delay, so the next Idle or Chasing frame sends it into the water.
	swim_attack_count_temp++;
	if (swim_attack_count_temp >= swim_attack_count)
	{
	swim_attack_count_temp = 0;
	swim_attack_check_time = swim_attack_delay;
	}
	}
	}

	public virtual IEnumerator Death()
	{
	UnityEngine.Debug.Log("Death======================");
	// The new layer and tag mark the body as a ragdoll for other code.
	gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
	gameObject.tag = "Ragdoll";
	effect_Sound.Effect_Sound_Play(3, false);
	GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
	Set_Animation(deathAnimation, 1);
	// The body stays physical for the clip length plus 3 seconds, then turns kinematic.
	yield return new WaitForSeconds(GetComponent<Animation>()[deathAnimation.name].length + 3);
	GetComponent<Rigidbody>().isKinematic = true;
	}

	public virtual void Blood()
	{
	if (BloodEffect)
	{
	if (blood_position == null)
	{
	// This assignment lasts, so later calls reuse the monster's own transform.
	blood_position = gameObject.transform;
	}
	// The effect spawns one unit below the blood point and gets blood_size through Set_Blood.
	var bloodClone = UnityEngine.Object.Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
	bloodClone.SendMessage("Set_Blood", blood_size, SendMessageOptions.DontRequireReceiver);
	}
	}

	public virtual void Chase_Target()
	{
	if (target == null)
	{
	Attack_End(Monster_States.Idle);
	return;
	}
	if (monster_pattern == 0)
	{
	Set_Animation(runAnimation, runAnimationSpeed);
	}
	else
	{
	Set_Animation(runAnimation_swim, 1);
	}
	// Turns at up to 360 degrees per second and keeps the full signed angle to the target.
	float angle = Mathf.Abs(RotateTowardsPosition(target.position, 360));
	// Forward speed falls with the angle: 0° gives full speed, 45° gives 0.5, and 90° or more
	// gives 0, so it turns in place.
	float scale = Mathf.Clamp01((90 - angle) / 90);
	Vector3 deltaPosition = _transform.TransformDirection(Vector3.forward * scale);
	int downY = -5;
	GetComponent<Rigidbody>().velocity = new Vector3(0, downY, 0);
	GetComponent<Rigidbody>().MovePosition(_transform.position + deltaPosition * run_speed * Time.deltaTime);
	var distance = _transform.position - target.position;
	// Reaching attack_Distance switches to Attack and snaps the body to face the target.
	if (!(attack_Distance < distance.magnitude))
	{
	monster_States = Monster_States.Attack;
	check_time = 0;
	_transform.Rotate(0, Angle(), 0);
	if (monster_pattern == 0)
	{
	// The land pattern picks from every clip but the last, because the int Range upper bound is
	// exclusive; the water pattern always uses the last one.
	attack_type = UnityEngine.Random.Range(0, attackAnimation.Length - 1);
	}
	else
	{
	attack_type = attackAnimation.Length - 1;
	}
	}
	}

	public virtual void Check_Players()
	{
	var checkCount = 0;
	// Skips empty slots and any object sharing this monster's name; the first player found becomes
	// the target.
	foreach (GameObject player in Player_Info.users_info)
	{
	if (player == null)
	{
	continue;
	}
	if (player.name == this.gameObject.name)
	{
	continue;
	}
	// Later players have an 8 in 11 chance (0–7 of 0–10) of a distance check that keeps the nearer
	// one; target is non-null here because an earlier iteration set it.
	if (checkCount > 0 && UnityEngine.Random.Range(0, 11) < 8)
	{
	target = Swap_Target(target.gameObject, player.gameObject);
	}
	else
	{
	target = player.gameObject.transform;
	}
	checkCount++;
	// After each candidate there is a 5 in 11 chance (6–10) to stop searching.
	if (UnityEngine.Random.Range(0, 11) > 5)
	{
	break;
	}
	}
	if (checkCount > 0 && target != null)
	{
	monster_States = Monster_States.Chasing;
	check_time = 0;
	}
	}

	/// <summary>
	/// Shared exit for attacks, chases and water transitions; it clears the target and attack flags
	/// so the next state starts fresh.
	/// </summary>
	public virtual void Attack_End(Monster_States _status)
	{
	monster_States = _status;
	check_time = 0;
	target = null;
	attack_flag = false;
	attack_type = 0;
	attack_Check_flag = false;
	// Undoes the kinematic setting made while idling, so physics moves the body again.
	GetComponent<Rigidbody>().isKinematic = false;
	effect_Sound.Effect_Sound_Stop();
	}

	public virtual void Check_Multiple_Attack(int _attack_range)
	{
	foreach (GameObject player in Player_Info.users_info)
	{
	if (player == null)
	{
	continue;
	}
	if (player.name == this.gameObject.name)
	{
	continue;
	}
	var distance = _transform.position - player.gameObject.transform.position;
	UnityEngine.Debug.Log("distance============== " + distance.magnitude);
	UnityEngine.Debug.Log(" Mathf.Abs( Angle() )============== " + Mathf.Abs(Angle()));
	// Hits each player within attack_Distance + 3 units (3.8 by default) and within ±_attack_range
	// degrees of facing; Attack passes 45.
	if (!(distance.magnitude > attack_Distance + 3) && !(Mathf.Abs(Angle(player.transform)) > _attack_range))
	{
	this.gameObject.SendMessage("Send_Damage", player.gameObject);
	}
	}
	}

	public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1)
	{
	var distance_0 = _transform.position - taget_0.gameObject.transform.position;
	var distance_1 = _transform.position - taget_1.gameObject.transform.position;
	// Ties keep the first argument, the current target.
	var _new_target = distance_0.magnitude <= distance_1.magnitude ? taget_0 : taget_1;
	return _new_target.transform;
	}

	public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
	{
	// Atan2(x, z) in local space gives a signed yaw: 0 ahead, +90 to the right, -90 to the left.
	Vector3 relative = transform.InverseTransformPoint(targetPos);
	float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
	float maxRotation = rotateSpeed * Time.deltaTime;
	// Limits the turn to rotateSpeed * deltaTime; at 60 fps and 360 that is 6 degrees per frame.
	float clampedAngle = Mathf.Clamp(angle, -maxRotation, maxRotation);
	transform.Rotate(0, clampedAngle, 0);
	return angle;
	}

	/// <summary>
	/// Returns 0 with no target, so the snap rotations in Chase_Target and Attack then do nothing.
	/// </summary>
	public virtual float Angle()
	{
	if (target == null)
	{
		return 0;
	}
	Vector3 relative = transform.InverseTransformPoint(target.position);
	float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
	return angle;
	}

	public virtual float Angle(Transform _target)
	{
	if (_target == null)
	{
		return 0;
	}
	Vector3 relative = transform.InverseTransformPoint(_target.position);
	float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
	return angle;
	}

	public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed)
	{
	GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
	// Setting the default clip as well lets other calls on the Animation component use it; the
	// string overload below only changes speed and crossfades.
	GetComponent<Animation>().clip = animation_clip;
	GetComponent<Animation>().CrossFade(animation_clip.name);
	}

	public virtual void Set_Animation(string animation_clip, float animation_speed)
	{
	GetComponent<Animation>()[animation_clip].speed = animation_speed;
	GetComponent<Animation>().CrossFade(animation_clip);
	}

	public virtual void Main()
	{
	}

}
