/*
 * Drives a leaping boss creature as a frame-by-frame state machine held in status: a launch with a
 * physics impulse, a landing with camera shake, then idling and random wandering, then chasing and
 * a head-butt attack on a player taken from Player_Info.users_info. Update runs Check_State only
 * while isControll is set. Each branch advances status and resets the shared check_time timer,
 * which times clip lengths and phase durations. Hits go out through a SendMessage to Send_Damage
 * on this object. Incoming hits arrive through Damage, which caps the amount, spawns blood and
 * starts the Death coroutine at zero health.
 */
using UnityEngine;
using System.Collections;

public class Attack_Animals_Bullhound : MonoBehaviour
{

	public float health=100;
	public float health_Max=100;
	public float damage_max;
	
	/// <summary>
	/// Phase of the state machine: -1 waits, 0 starts the leap, 1 wind-up, 2 airborne, 3 landing, 4
	/// post-landing motion, 5 idle, 6 wander, 7 chase, 8 attack, -99 dead.
	/// </summary>
	public int status=-1;
	public float walk_speed=1.0f;
	public float run_speed=3.0f;
	public float attack_Distance=0.8f;
	public float attack_range=45.0f;
	
	
	public GameObject BloodEffect;
	public Transform blood_position;	
	public int blood_size=5;
	private Transform _transform;

	public bool isControll=false;
	public float check_time=0;
	
	public AnimationClip standbyAnimation;
	public AnimationClip idleAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip[] attackAnimation;
	public int[] attackAnimation_Speed;
	public AnimationClip deathAnimation;
	
	public AnimationClip[] jumpAnimation;
	
	public float runAnimationSpeed=1.0f;
	public AnimationClip[] motionAnimation;
	
	private float idle_time=3;
	private float walk_time=5;
	private float attack_time=1;

	private Vector3 freePosition;
	private Transform target;
	
	private bool attack_flag=false;//Attack_Head_Butting에서 사용
	public int attack_type=0;
	private bool attack_Check_flag=false;
	
	private Effect_Sound effect_Sound;
	
	private Vector3 init_position;		
	private GameObject cameraShake;
	
	public void Start() {
		_transform=transform;
		// Respawn point that Update uses when the body falls out of the world: the start position
		// lifted one unit.
		init_position=transform.position+Vector3.up;
		effect_Sound=(Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
		cameraShake=GameObject.FindWithTag("CameraShake");
		// health_Max cancels out, so any nonzero value gives a cap of 10000/360, about 27.78,
		// which Damage truncates to 27 per hit.
		damage_max=health_Max/(360*health_Max/10000);
		GetComponent<Rigidbody>().freezeRotation = true;
	}	
	public void Update () {
		if(!isControll)
			return;
		Check_State();
		if(transform.position.y<=-1000)
			transform.position=init_position;
	}	
	
	
	public void Check_State() {
		check_time+=Time.deltaTime;
		if(status==-1)
		{
			Set_Animation(standbyAnimation,1);
			return;
		}
		else if(status==0)
		{
			Set_Animation(standbyAnimation,1);
			check_time=0;
			status=1;
		}
		else if(status==1)
		{
			// Wind-up waits one full length of the first jump clip (speed 1) before launching; the
			// clip and its sound restart whenever the clip is not playing.
			if(check_time>=GetComponent<Animation>()[jumpAnimation[0].name].length)
			{
				status=2;
				check_time=0;
				// The impulse is in local axes, 1000 forward and 500 up, using the default force
				// mode, so the launch depends on the Rigidbody's mass.
				GetComponent<Rigidbody>().AddForce(gameObject.transform.forward*1000+gameObject.transform.up*500);
			}
			else
			{
				if(!GetComponent<Animation>().IsPlaying(jumpAnimation[0].name))
				{
					Set_Animation(jumpAnimation[0],1);
					effect_Sound.Effect_Sound_Play(1,false);
				}
			}
			return;
		}
		else if(status==2)
		{
			Set_Animation(jumpAnimation[1],1);
			// The first second after launch skips the ground test, while the body is still near
			// the floor; after 3 seconds the landing happens even if no ground is found.
			if(check_time<=1)
			{
			}
			else
			{
				// Casts 1 unit down from the body collider against raycastMask.
				if(Check_Ground(1,body_collider.transform) || check_time>3)
				{
					Debug.Log("Check_Ground==========================");
					status=3;
					check_time=0;
					Set_Animation(jumpAnimation[2],0.5f);
					cameraShake.SendMessage("Start_Shake",SendMessageOptions.DontRequireReceiver);
					effect_Sound.Effect_Sound_Play(0,false);
				}
			}
			return;
		}
		else if(status==3)
		{
			// Because the landing clip plays at speed 0.5, this waits length/0.5 of check_time
			// before moving to status 4; the branch below restarts the clip and the timer if it
			// stops early.
			if(check_time>=GetComponent<Animation>()[jumpAnimation[2].name].length/GetComponent<Animation>()[jumpAnimation[2].name].speed)
			{
				check_time=0;
				status=4;
			}
			else
			{
				if(!GetComponent<Animation>().IsPlaying(jumpAnimation[2].name))
				{
					check_time=0;
					Set_Animation(jumpAnimation[2],0.5f);
				}
			}
			return;
		}
		else if(status==4)
		{
			// Plays the post-landing motion once for its length, then hands over to the
			// idle/wander loop at status 5.
			if(check_time>=GetComponent<Animation>()[motionAnimation[0].name].length)
			{
				check_time=0;
				status=5;
			}
			else
			{
				if(!GetComponent<Animation>().IsPlaying(motionAnimation[0].name))
				{
					Set_Animation(motionAnimation[0],1);
					effect_Sound.Effect_Sound_Play(1,false);
				}
			}
			return;
		}
		if(status==5)
		{
			if(check_time>=idle_time)
			{
				status=6;
				// Random.Range with ints excludes the upper bound, so the wander point is offset
				// by -10..9 units on x and z.
				freePosition=new Vector3(transform.position.x+Random.Range(-10,10),transform.position.y,transform.position.z+Random.Range(-10,10));
				check_time=0;
				target=null;
				GetComponent<Rigidbody>().isKinematic = false;
			}
			else
			{
				Set_Animation(idleAnimation,1);
				// Kinematic while idle so the body stays put; leaving idle and Attack_End turn
				// physics back on.
				GetComponent<Rigidbody>().isKinematic = true;
			}
		}
		else if(status==6)
		{
			if(check_time>=walk_time)
			{
				status=5;
				check_time=0;
			}
			else
			{
				Set_Animation(walkAnimation,1);
				RotateTowardsPosition(freePosition,180);
				int move_y=-5;
				// Holds a constant downward velocity of 5 while MovePosition advances walk_speed
				// units per second along the facing; the remote script turns gravity off.
				GetComponent<Rigidbody>().velocity = new Vector3(0, move_y, 0);
				GetComponent<Rigidbody>().MovePosition(transform.position + transform.TransformDirection(Vector3.forward)*walk_speed*Time.deltaTime);
			}
		}
		else if(status==7)
		{
			Chase_Target();
		}
		else if(status==8)//Attack
		{
			Attack();
		}
		
		// Players are searched only while wandering, so idle and the entry phases never start a
		// chase.
		if(status==6)
			Check_Players();
	}//end=======Check_State
	
	
	
	public void Chase_Target() {
		if(target==null)
		{
			Attack_End(5);
			return;
		}
		
		Set_Animation(runAnimation,runAnimationSpeed);
		
		float angle = 0f;
		Vector3 targetDir=Vector3.one;

		angle = Mathf.Abs(RotateTowardsPosition(target.position, 360));
		// Forward speed scales with facing: angle 0 gives 1, 45 gives 0.5, 90 or more gives 0, so
		// the creature turns in place before running at a target behind it.
		float reverse = Mathf.Clamp01((90 - angle) / 90);
		targetDir = _transform.TransformDirection(Vector3.forward * reverse);

		int move_y=-5;
		GetComponent<Rigidbody>().velocity = new Vector3(0, move_y, 0);
		GetComponent<Rigidbody>().MovePosition(_transform.position+targetDir*run_speed*Time.deltaTime);
		
		Vector3 dist = _transform.position - target.position;
		if(dist.magnitude <= attack_Distance)
		{
			status=8;
			check_time=0;
			// The int overload excludes the maximum, so attack_type indexes attackAnimation and
			// attackAnimation_Speed, which must be at least as long.
			attack_type=Random.Range(0,attackAnimation.Length);
			effect_Sound.Effect_Sound_Stop();
		}
	}//end=======Chase_Target
	
	
	
	public void Attack() {
		if(target==null)
		{
			Attack_End(5);
		}
		else
		{
			Attack_Head_Butting();
		}
	}
	
	
	
	//Attack_Head_Butting======================================머리박기=======
	public void Attack_Head_Butting() {
		// Compares against the raw clip length, not divided by attackAnimation_Speed; the branch
		// below ends the attack sooner if the clip stops first.
		if(check_time>=GetComponent<Animation>()[attackAnimation[attack_type].name].length)
		{
			if(attack_type==3)
				cameraShake.SendMessage("Start_Shake",SendMessageOptions.DontRequireReceiver);
			Attack_End(5);
		}
		else
		{
			if(!attack_flag)
			{
				RotateTowardsPosition(target.position, 360);
				// RotateTowardsPosition turns at most 360*deltaTime, and Angle then measures what
				// remains, so together they snap the body to face the target before the clip
				// starts.
				_transform.Rotate(0, Angle(), 0);
				Set_Animation(attackAnimation[attack_type],attackAnimation_Speed[attack_type]);
				attack_flag=true;
				effect_Sound.Effect_Sound_Play_isPlaying(1,false);
			}
			else
			{
				if(!GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name))
				{
					Attack_End(5);
				}
				else//목표 공격
				{
					if(!attack_Check_flag)
					{
						// The hit check runs once, when the clip passes its halfway point;
						// attack_Check_flag blocks repeats until Attack_End clears it.
						if(GetComponent<Animation>()[attackAnimation[attack_type].name].time>=GetComponent<Animation>()[attackAnimation[attack_type].name].length/2)
						{
							Debug.Log("Attack_Normal==============================");
							attack_Check_flag=true;
							Check_Multiple_Attack(90);		
						}
					}
					return;
				}
			}
		}
	}
	
	
	//======공격이 종료되어졌을때=======
	public void Attack_End(int _status) {
		// Every exit from chase or attack comes here with 5, clearing the target and per-attack
		// flags so the next attack starts with a fresh turn and hit check.
		status=_status;
		check_time=0;
		target=null;
		attack_flag=false;
		attack_type=0;
		attack_Check_flag=false;
		GetComponent<Rigidbody>().isKinematic = false;
		effect_Sound.Effect_Sound_Stop();
	}
	
	
	
	//멀티-공격
	public void Check_Multiple_Attack(int _attack_range) {
		foreach(GameObject player in Player_Info.users_info)
		{
			if(player==null)
				continue;//foreach문 무시하고 다음 데이타 처리
			if(player.gameObject.name==gameObject.name)
				continue;
			
			Vector3 distance = _transform.position-player.gameObject.transform.position;
			// Reach is attack_Distance plus one (1.8 with the default 0.8), and only players
			// within _attack_range degrees either side of forward are hit, 90 meaning the front
			// half.
			if(distance.magnitude <= attack_Distance+1)	// Send_Damage
			{
				if(Mathf.Abs(Angle(player.transform))<=_attack_range)
				{
					// The hit goes to Send_Damage on this same object with the player as argument;
					// SendMessage here requires a receiver.
					gameObject.SendMessage("Send_Damage",player.gameObject);
				}
			}
		}
	}
	
	
	

	//Check_Players=========다른 플레이어를 추적
	public void Check_Players() {
		if(target!=null)
			return;
		
		int check=0;

		foreach(GameObject player in Player_Info.users_info)
		{
			Debug.Log("player: "+player);
			
			if(player==null)
				continue;//foreach문 무시하고 다음 데이타 처리
			
			if(player.gameObject.name==gameObject.name)
				continue;//foreach문 무시하고 다음 데이타 처리

			// After the first valid player, each new one replaces the target only if it is closer.
			if(check>0)
			{
				target=Swap_Target(target.gameObject,player.gameObject);
			}
			else
			{
				target=player.gameObject.transform;
			}
			check++;
			// A roll of 6..10 out of 0..10 (5 in 11) stops the scan, so the target is the nearest
			// of a random leading run of the list.
			if(Random.Range(0,11)>5)
				break;
		}
		
		if(check>0 && target!=null)
		{
			Debug.Log("target===================== "+target);
			status=7;
			check_time=0;
			effect_Sound.Effect_Sound_Play_isPlaying(0,true);
		}
	}//end=======Check_Player
	
	
	
	public void Damage(int _damage) {
		Debug.Log("Damage: "+gameObject+" / "+_damage);
		Debug.Log("status: "+status);
		// Standby (-1) and dead (-99) bodies ignore hits; a larger hit is clipped, e.g. 50 becomes
		// 27.
		if(status==-99 || status==-1)
			return;
		if(damage_max<_damage)
			_damage=(int)damage_max;	
		health-=_damage;
		Blood();
		if(health<=0)
		{
			gameObject.SendMessage("Death_Boss",SendMessageOptions.DontRequireReceiver);
			status=-99;check_time=0;
			health=0;
			StartCoroutine(Death());
		}
	}//end=======Damage
	
	
	public void Blood() {
		if(BloodEffect)
		{
			if(blood_position == null)
				blood_position = gameObject.transform;
			// Spawned one unit below blood_position, which falls back to this object's transform
			// when unset; Set_Blood receives blood_size.
			GameObject instance = Instantiate(BloodEffect, blood_position.position+Vector3.down, Quaternion.identity) as GameObject;
			instance.SendMessage("Set_Blood",blood_size,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	
	public IEnumerator Death() {
		Debug.Log("Death======================");
		gameObject.layer=LayerMask.NameToLayer("Ragdoll_No_Eat");
		gameObject.tag="Ragdoll";
		effect_Sound.Effect_Sound_Play(2,false);
		GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;	
		Set_Animation(deathAnimation,1);
		// After the one-shot death clip plus 3 seconds the body is frozen as kinematic.
		yield return new WaitForSeconds(GetComponent<Animation>()[deathAnimation.name].length+3);
		GetComponent<Rigidbody>().isKinematic = true;
	}//end=======DeathI
	
	
	public Transform Swap_Target(GameObject taget_0,GameObject taget_1) {
		Vector3 distance_0 = _transform.position-taget_0.gameObject.transform.position;
		Vector3 distance_1 = _transform.position-taget_1.gameObject.transform.position;
		// A tie keeps the current target, taget_0.
		GameObject closer=(distance_0.magnitude<=distance_1.magnitude)?taget_0:taget_1;
		return closer.transform;	
	}//end=======Swap_Target
	

	/// <summary>
	/// Turns by at most rotateSpeed*deltaTime but returns the full signed angle measured before the
	/// turn, positive to the right, in -180..180.
	/// </summary>
	public float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed) {
	    Vector3 relative = transform.InverseTransformPoint(targetPos);

	    float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
	    float maxRotation = rotateSpeed * Time.deltaTime;
	    float clampedAngle = Mathf.Clamp(angle, -maxRotation, maxRotation);
	    
	    transform.Rotate(0, clampedAngle, 0);
	    return angle;
	}//===========RotateTowardsPosition
	
	
	public float Angle() {
		Vector3 relative = transform.InverseTransformPoint(target.position);
	    float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
	    return angle;
	}//============Angle
	
	
	public float Angle(Transform _target) {
		if(_target==null)
			return 0;
		Vector3 relative = transform.InverseTransformPoint(_target.position);
	    float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
	    return angle;
	}//============Angle
	
	
	
	/// <summary>
	/// The remote sync reads Animation.clip and its speed, so clients follow a clip change only
	/// when it goes through here.
	/// </summary>
	public void Set_Animation(AnimationClip animation_clip, float animation_speed) {
		GetComponent<Animation>()[animation_clip.name].speed=animation_speed;
		GetComponent<Animation>().clip=animation_clip;
		GetComponent<Animation>().CrossFade(animation_clip.name);
	}//============Set_Animation
	
	
	//Check_Ground========================================
	public bool Check_Ground(float distance,Transform _transform) {
		Vector3 Dir = _transform.TransformDirection(Vector3.down);
		// The ray starts 0.1 above the pivot so a pivot resting on the floor still hits it; it
		// points along the transform's local down, not world down.
		return Physics.Raycast(_transform.position + Vector3.up * 0.1f, Dir, distance, raycastMask) ? true : false;
	}//end=======Check_Ground
	
	public LayerMask raycastMask;
	public SphereCollider body_collider;
}
