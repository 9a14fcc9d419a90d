/*
 * Runs a per-animal state machine from Update while isControll is set, using status 0 for idle, 1
 * for wandering to a random point, 2 for chasing, 3 for attacking and -99 for dead. Check_State
 * advances one shared timer, check_time, which every state reads as its clock and which is reset
 * on most transitions. A wandering animal that is not passive picks the nearest player in watch
 * range. The chase either promotes to attack or drops back to wandering. Damage lowers health,
 * wakes same-kind neighbours, spawns blood and, at zero health, swaps this networked object for a
 * ragdoll.
 */
using UnityEngine;

[System.Serializable]
public class Attack_Animals : MonoBehaviour {
	public float size_grade = 1.0f;
	public Transform blood_position;
	
	public bool passive_flag;
	public int animal_kind;
	public bool multiple_Attack;

	public float health = 100;
	public float health_Max = 100;	
	public GameObject BloodEffect;
	public AnimationClip idleAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip attackAnimation;
	public float runAnimationSpeed =  1.0f;	
	public float attackAnimationSpeed =  1.0f;	

	public GameObject ragdoll;

	public int status;
	public float walk_speed =  1.0f;
	public float run_speed =  2.0f;	
	public float watch_Distance =  30.0f;	
	public float attack_range =  45.0f;
	public int attack_Distance =  8;
	public float OtherAnimals_Distance =  30.0f;
	
	private CharacterController characterController;
	private Transform _transform;

	/// <summary>
	/// Shared clock for the idle, walk and attack timers; it counts up every Check_State call and
	/// is set back to zero when a state times out or an attack starts or ends.
	/// </summary>
	private float check_time = 0;
	public float idle_time =  3.0f;
	private float walk_time =  5.0f;
	public float attack_time =  8.0f;
	public float attack_damage_point =  2.0f;

	private Vector3 freePosition;
	private Transform target;
	private bool attack_flag;
	private bool attack_Check_flag;

	private Quaternion temp_attack_rotation;

	public bool isControll;

	public SphereCollider body_collider;
	
	public Animation _animation;

	/// <summary>
	/// Respawn point one unit above the spawn position, used by Update when the animal falls to y
	/// -1000 or lower.
	/// </summary>
	private Vector3 init_position;

	public virtual void Start () {
		init_position = transform.position + Vector3.up;
		if ( _animation == null)
			_animation = GetComponent(typeof(Animation)) as Animation;

		// A non-positive attack_time is replaced by a random 2 to 5 seconds; otherwise up to 2
		// seconds are added, which staggers animals that share the same settings.
		if(attack_time <= 0)
			attack_time = Random.Range(2.0f, 5.0f);
		else
			attack_time += Random.Range(0, 2.0f);

		GetComponent<AudioSource>().playOnAwake = false;
		// Audio reach scales with size but never drops below 10; for example size_grade 3 gives 6,
		// which is raised to 10.
		GetComponent<AudioSource>().minDistance = size_grade*2;
		if(GetComponent<AudioSource>().minDistance < 10)
			GetComponent<AudioSource>().minDistance = 10;

		_transform = transform;
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Animal"), LayerMask.NameToLayer("Ragdoll"), true);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Animal"), LayerMask.NameToLayer("Ragdoll_No_Eat"), true);

		// ClampForever holds the attack clip on its last frame instead of looping, so one trigger
		// gives one swing.
		_animation[attackAnimation.name].wrapMode = WrapMode.ClampForever;

		walk_speed += Random.Range(0, 0.5f);
		run_speed += Random.Range(0, 1.0f);
		idle_time += Random.Range(0, 1.0f);

		// With physics rotation frozen, only the explicit transform.Rotate calls turn the animal.
		GetComponent<Rigidbody>().freezeRotation = true;
	}
	
	public virtual void Update () {
		if(!isControll)
			return;

		Check_State();

		if(transform.position.y <= -1000)
		{
			transform.position = init_position;
		}
	}

	public virtual void Check_State () {
		check_time += Time.deltaTime;

		if(status == 0)
		{
			// The target point is an integer offset from -10 to 9 on x and z, because Random.Range
			// is given ints.
			if(check_time >= idle_time)
			{
				status = 1;
				check_time = 0;
				freePosition = 
					new Vector3(transform.position.x + Random.Range(-10, 10), 
						_transform.position.y, 
						_transform.position.z + Random.Range(-10, 10));
			}
			else
			{
				Set_Animation(idleAnimation, 1);
			}
		}
		else if(status == 1)
		{
			// Walking ends after the fixed walk_time whether or not freePosition was reached.
			if(check_time >= walk_time)
			{
				status = 0;
				check_time = 0;
			}
			else
			{
				Set_Animation(walkAnimation, 1);

				RotateTowardsPosition(freePosition, 120);


				// A constant downward velocity keeps the body pressed to the ground while
				// MovePosition supplies the forward motion.
				int gravity = -5;
                GetComponent<Rigidbody>().velocity = new Vector3(0, gravity, 0);
				GetComponent<Rigidbody>().MovePosition(transform.position + transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
			}
		}
		else if(status == 2)
		{
			Chase_Target();
		}
		else if(status == 3)
		{
			Attack();
		}

		// Only wandering animals look for players, so an idle one notices nobody until it starts
		// walking.
		if(!passive_flag && status == 1)
		{
			Check_Players();
		}

		// Kinematic while idle so other bodies can't push it; in every other state it is dynamic
		// so the downward velocity applies.
		if(status == 0)
			GetComponent<Rigidbody>().isKinematic = true;
		else
			GetComponent<Rigidbody>().isKinematic = false;
	}

	/// <summary>
	/// Each in-range player is compared against the current pick through Swap_Target, so target
	/// ends as the nearest in-range player; with players at 20 and 12 and watch_Distance 30, the
	/// one at 12 wins.
	/// </summary>
	public virtual void Check_Players () {
		int target_count = 0;
		foreach (GameObject users in Player_Info.users_info) {
			if (users == null) {
				continue;
			}

			if(watch_Distance >= (_transform.position - users.gameObject.transform.position).magnitude)
			{
				if(target_count > 0)
				{
					target = Swap_Target(target.gameObject, users.gameObject);
				}
				else
				{
					target = users.gameObject.transform;
				}

				target_count++;
			}
		}


		if(target_count > 0)
		{
			status = 2;
			check_time = 0;
		}
	}
	
	public virtual Transform Swap_Target (GameObject taget_0, GameObject taget_1) {
		Vector3 distance_0 = _transform.position - taget_0.gameObject.transform.position;
		Vector3 distance_1 = _transform.position - taget_1.gameObject.transform.position;

		// On equal distances the first argument is kept.
		GameObject target = (distance_0.magnitude <= distance_1.magnitude) ? taget_0 : taget_1;

		return target.transform;
	}

	/// <summary>
	/// Lasts a single frame per entry: within attack_Distance it moves to attack, otherwise it
	/// drops the target and returns to wandering, where Check_State may pick a target again in the
	/// same call.
	/// </summary>
	public virtual void Chase_Target () {
		if(target == null)
		{
			status = 0;
			target = null;
			
			return;
		}

		Set_Animation(runAnimation, runAnimationSpeed);

		float angle = 180.0f;
		Vector3 forward;

		angle = Mathf.Abs(RotateTowardsPosition(target.position, 120));
		// Forward speed scales with facing: a bearing of 0 degrees gives full speed, 45 gives
		// half, and 90 or more stops the animal so it only turns.
		float factor = Mathf.Clamp01((90 - angle) / 90);	
		forward = transform.TransformDirection(Vector3.forward) * factor;


		int gravity = -5;
        GetComponent<Rigidbody>().velocity = new Vector3(0, gravity, 0);
        GetComponent<Rigidbody>().MovePosition(transform.position + forward * run_speed * Time.deltaTime);

		Vector3 distance = _transform.position - target.position;
		if(attack_Distance >= distance.magnitude)
		{
			status = 3;
		}
		else
		{
			status = 1;
			target = null;

			return;
		}
	}

	/// <summary>
	/// Between swings it turns toward the target, showing walk while its rotation changes and idle
	/// once it stops. Every attack_time seconds it starts the attack clip. Damage is applied once,
	/// partway through the swing, and the attack ends when the clip finishes or the target is out
	/// of reach between swings.
	/// </summary>
	public virtual void Attack () {
		if(target == null)
		{
			Attack_End();

			return;
		}

		if(!_animation.IsPlaying(attackAnimation.name) && target != null)
		{
			Vector3 point = _transform.InverseTransformPoint(target.position);
			// Turns by the bearing times deltaTime; a 30 degree bearing at 0.02 s per frame turns
			// 0.6 degrees.
			float angle = Mathf.Atan2(point.x, point.z) * Mathf.Rad2Deg * Time.deltaTime;
			transform.Rotate(0, angle, 0);

			if(temp_attack_rotation != transform.rotation)
			{
				Set_Animation(walkAnimation, 1);
			}
			else if( _animation.IsPlaying(walkAnimation.name) || (!_animation.IsPlaying(walkAnimation.name) && !_animation.IsPlaying(attackAnimation.name) ))
			{
				Set_Animation(idleAnimation, 1);
			}
		}
		// Stored so the next frame can tell whether the animal is still turning.
		temp_attack_rotation = transform.rotation;

		if(!attack_flag)
		{
			if(check_time >= attack_time)
			{
				check_time = 0;

				Set_Animation(attackAnimation, attackAnimationSpeed);
				attack_flag = true;
				attack_Check_flag = false;

				GetComponent<AudioSource>().Play();
			}
		}

		if(target != null)
		{
			Vector3 distance = _transform.position - target.position;

			if(attack_flag && !attack_Check_flag)
			{
				// The hit lands at length divided by attack_damage_point; with the default 2 and a
				// 1.2 s clip, that is at 0.6 s. attack_Check_flag limits it to once per swing.
				if(_animation[attackAnimation.name].time >= _animation[attackAnimation.name].length/attack_damage_point)
				{	
					attack_Check_flag = true;

					if(multiple_Attack)
					{
						Check_Multiple_Attack ();
					}
					else
					{
						Debug.Log("distance.magnitude: "+distance.magnitude);
						Debug.Log("attack_Distance: "+attack_Distance);
						Debug.Log("Mathf.Abs( Angle(): "+Mathf.Abs(Angle()) + " / "+attack_range);

						// A hit needs both distance and a bearing within attack_range degrees on
						// either side of straight ahead.
						if(distance.magnitude <= attack_Distance && Mathf.Abs(Angle()) <= attack_range)
						{
							// Damage goes out through a Send_Damage message to this object, with
							// the victim as the argument.
							if(target)					
								gameObject.SendMessage("Send_Damage", target.gameObject);
						}
					}
				}
			}
			else if(!attack_flag)
			{
				if(distance.magnitude > attack_Distance)
				{
					Attack_End();
				}
			}
		}

		if(attack_flag)
		{
			if(_animation[attackAnimation.name].time >= _animation[attackAnimation.name].length || !_animation.IsPlaying(attackAnimation.name))
			{
				Attack_End();
			}
		}	
		
	}

	public virtual void Check_Multiple_Attack () {
		foreach (GameObject users in Player_Info.users_info) {
			if (users == null) {
				continue;
			}

			Vector3 distance = _transform.position - users.gameObject.transform.position;

			// The one-unit margin gives area attacks slightly more reach than single-target ones.
			if(distance.magnitude <= attack_Distance+1 && Mathf.Abs(Angle()) <= attack_range)
			{			
				gameObject.SendMessage("Send_Damage", users.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Returns to idle with a cleared timer, target and attack flags, so the next attack waits a
	/// full attack_time.
	/// </summary>
	public virtual void Attack_End () {
		status = 0;
		check_time = 0;

		target = null;
		attack_Check_flag = false;
		attack_flag = false;
	}

	public virtual void Damage (int _damage) {
		// A dead animal ignores further hits, so Death runs only once.
		if(status == -99)
			return;

		health -= _damage;
		passive_flag = true;

		// Same-kind animals within OtherAnimals_Distance have passive_flag cleared, which lets
		// them look for players while wandering.
		OtherAnimals();
		Blood();
		
		if(health <= 0)
		{
			status = -99;
			health = 0;

			Death();
		}
	}

	public virtual void Blood () {
		if(BloodEffect)
		{
			if(blood_position == null)
				blood_position = gameObject.transform;

			// Blood appears one unit below blood_position, which defaults to this object, and its
			// size value is capped at 8.
			GameObject blood = Instantiate(BloodEffect, blood_position.position + Vector3.down, Quaternion.identity) as GameObject;
			float _size_grade = size_grade;
			if(_size_grade > 8)
				_size_grade = 8;

			blood.SendMessage("Set_Blood", _size_grade, SendMessageOptions.DontRequireReceiver);
		}		
	}

	public virtual void Death () {

		Debug.Log("Death======================");	
		GetComponent<Rigidbody>().isKinematic = false;

		if(target)
			target.SendMessage("_TriggerExit", SendMessageOptions.DontRequireReceiver);
		
		gameObject.SendMessage("Last_Damage", SendMessageOptions.DontRequireReceiver);	
	
		Debug.Log("PhotonNetwork.isMasterClient: "+PhotonNetwork.isMasterClient);	

		// The ragdoll is spawned as a network scene object from the path Animals/ plus the prefab
		// name, then given this animal's size.
		GameObject ragdoll = PhotonNetwork.InstantiateSceneObject("Animals/"+this.ragdoll.name, _transform.position, _transform.rotation, 0 , null) as GameObject;
		ragdoll.SendMessage("Set_Size_Grade", size_grade, SendMessageOptions.DontRequireReceiver);


		PhotonNetwork.Destroy(gameObject);
	}

	/// <summary>
	/// The bearing comes from Atan2 on the target's local x and z: 0 is straight ahead and positive
	/// is to the right. Each frame's turn is clamped to rotateSpeed times deltaTime, for example
	/// 120 × 0.02 = 2.4 degrees. The unclamped bearing is returned.
	/// </summary>
	public virtual float RotateTowardsPosition (Vector3 targetPos, float rotateSpeed) {
		Vector3 point = transform.InverseTransformPoint(targetPos);
		float angle = Mathf.Atan2(point.x, point.z) * Mathf.Rad2Deg;
		float maxAngle = rotateSpeed * Time.deltaTime;
		float clampedAngle = Mathf.Clamp(angle, -maxAngle, maxAngle);
		transform.Rotate(0, clampedAngle, 0);
		return angle;
	}

	public virtual float Angle () {
		// Reads target directly, so callers must have a non-null target.
		Vector3 point = transform.InverseTransformPoint(target.position);
		return Mathf.Atan2(point.x, point.z) * Mathf.Rad2Deg;
		
	}

	public virtual void Set_Animation (AnimationClip animation_clip, float animation_speed) {
		_animation[animation_clip.name].speed = animation_speed;
		// Assigning the clip also makes it the component's default before the cross-fade.
		_animation.clip = animation_clip;
		_animation.CrossFade(animation_clip.name);
	}

	public virtual void OtherAnimals () {
		// Scans the whole scene on every hit.
		Attack_Animals[] attack_Animals = FindObjectsOfType(typeof(Attack_Animals)) as Attack_Animals[];
		foreach(Attack_Animals ua in attack_Animals)
		{
			if(ua.animal_kind == animal_kind)
			{
				if(ua.passive_flag == true)
				{
					Vector3 distance = ua.gameObject.transform.position - _transform.position;
					if(OtherAnimals_Distance >= distance.magnitude)
					{
						ua.passive_flag = false;
					}
				}
			}
		}
	}

	public virtual void OnDrawGizmosSelected () {
	}
}
