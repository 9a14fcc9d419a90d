/*
 * Drives a companion wolf with a state machine on the owning client. Update first looks up the
 * object tagged Player, then runs the handler for pet_state, and Check_Player then switches states
 * based on the distance to the player and on what the player is attacking. Movement uses
 * Rigidbody.MovePosition with a fixed downward velocity, and clips are cross-faded through the
 * legacy Animation component. Grade and experience are stored in ObscuredPrefs for each save slot;
 * the grade scales size, speeds and distances from base values captured in Start.
 */
using UnityEngine;

/// <summary>
/// Death has no handler in Check_State; Pet_Wolf_Remote stops applying received updates once the
/// state is Death.
/// </summary>
public enum PET_WOLF
{
	Idle,
	Walking,
	Chasing_Player,
	Chasing_Target,
	Attack,
	Attack_Idle,
	Death
}

[System.Serializable]
public class Pet_Wolf : MonoBehaviour {

	
	public float health = 100.0f;			
	public float health_Max = 100.0f;		//체력

	public float walk_speed = 1.0f; //걷기 속도 
	public float run_speed = 3.0f; //달리기 속도

	public float attack_Distance = 0.8f;      //공격 가능 거리
	Transform _transform;

	/// <summary>
	/// Pet_Wolf_Remote sets this to true only on the owner, so only the owner runs the AI.
	/// </summary>
	public bool isControll;
	/// <summary>
	/// Seconds spent in the current state; each handler compares it to its own limit and resets it
	/// when the state changes.
	/// </summary>
	public float check_time;

	//동작 제어용 애니메이션 (이미들)
	public AnimationClip[] idleAnimation ;					// 동작 어씨메이션 (기본  이미들) 
	public int idleAnimation_type;

	public AnimationClip walkAnimation;					// 동작 어씨메이션 (걷기)
	public AnimationClip runAnimation;						// 동작 어씨메이션 (달리기)
	public AnimationClip[] attackAnimation;						// 동작 어씨메이션 (공격)
	public AnimationClip deathAnimation;					// 동작 어씨메이션 (죽음)
	public AnimationClip jump_AttackAnimation; // 동작 어씨메이션 (점프 공격)
	bool jump_AttackAnimation_flag;

	public float runAnimationSpeed = 1.0f; //달리기 애니메이션 가중치

	float idle_time=3.0f;
	float attack_idle_time=1.0f;
	float walk_time=5.0f;
	
	float attack_time=1.0f;

	/// <summary>
	/// Wander point picked when Idle turns into Walking.
	/// </summary>
	Vector3 freePosition;
	
	/// <summary>
	/// Current attack target, taken from the player's attackAnimal.
	/// </summary>
	Transform target;
	bool attack_flag;
	public int attack_type;
	bool attack_Check_flag;


	
	public PET_WOLF pet_state;
	public SphereCollider body_collider;


	
	public Transform player;
	
	/// <summary>
	/// Beyond min the pet runs to the player and stops once within half of min; while attacking, it
	/// only leaves for the player beyond max.
	/// </summary>
	public float player_distance_min=10;
	public float player_distance_max=30;

	public ThirdPersonController playerController;
	
	public float body_size=1.0f;
	/// <summary>
	/// Starts at -1 so the first Set_Grade_Data always differs and applies the stats, even for
	/// grade 0.
	/// </summary>
	public int grade=-1;

	/// <summary>
	/// Base values copied in Start; Set_Init adds grade bonuses to these, so repeated grade changes
	/// do not stack.
	/// </summary>
	float attack_Distance_temp;
	float player_distance_min_temp;
	float player_distance_max_temp;
	float walk_speed_temp;
	float run_speed_temp;
	public GameObject create_Effect;
	
	public PhotonView _PhotonView ;
	/// <summary>
	/// Read from prefs on the owner and streamed to remote copies; above 0 turns the fire effect
	/// on.
	/// </summary>
	public int fire_flag;
	
		public virtual void  Start (){
		GetComponent<AudioSource>().minDistance=10;
		// The spawn effect appears on every client, but the setup inside the isMine block runs
		// only for the owner.
		Instantiate(create_Effect,transform.position,transform.rotation);
		if (_PhotonView.isMine) {
			
			// Only the owner assigns _transform; remote copies never need it because isControll
			// stays false there and Update returns early.
			_transform = transform;
			
			attack_Distance_temp = attack_Distance;
			player_distance_min_temp = player_distance_min;
			player_distance_max_temp = player_distance_max;
			walk_speed_temp = walk_speed;
			run_speed_temp = run_speed;
			
			fire_flag = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("PET_FIRE_FLAG");
			Set_Init_Data ();
		}
		
	}
	
	public virtual void  Update (){
		if(!isControll)return;
		
		
		// The player search runs before the state handler so the handler sees the current player
		// reference.
		Search_Player();
		Check_State();
		

	}
	
	public virtual void  Check_State (){
		check_time+=Time.deltaTime;


		if(pet_state==PET_WOLF.Idle){
			Idle();
		}
		
		else if(pet_state==PET_WOLF.Walking){
			Warking();
		}

		else if(pet_state==PET_WOLF.Chasing_Player){
			Chasing_Player();
		}
		
		else if(pet_state==PET_WOLF.Chasing_Target){
			Chasing_Target ();
		}
		else if(pet_state==PET_WOLF.Attack){
			Attack ();
		}

		else if(pet_state==PET_WOLF.Attack_Idle){
			

			Attack_Idle();
		}

			// Check_Player runs after the handler, so any transition it makes takes effect on the
			// next frame.
			Check_Player();
	}
	
	public virtual void  Set_Idle (){
		
		pet_state=PET_WOLF.Idle;
		check_time=0;
	}
	
	public virtual void  Check_Player (){

		if(player==null){
			Set_Idle();
		}
		else{
			
			Vector3 dir_0 = _transform.position - player.transform.position;
			
			
			if(pet_state==PET_WOLF.Idle||pet_state==PET_WOLF.Walking){
				if(dir_0.magnitude>=player_distance_min){
					pet_state=PET_WOLF.Chasing_Player;
				}
				else if(playerController._characterState == CharacterState.Attack&&playerController.attackAnimal){
					target = playerController.attackAnimal.gameObject.transform;
					pet_state=PET_WOLF.Chasing_Target;
				}
			}
			else if(pet_state==PET_WOLF.Chasing_Player){
				// Half of min gives hysteresis: with min 10 the pet starts running at 10 units
				// away and stops once within 5.
				if(dir_0.magnitude<=player_distance_min/2){
					pet_state=PET_WOLF.Idle;
				}
			}
			else if(pet_state==PET_WOLF.Attack||pet_state==PET_WOLF.Attack_Idle){
				
				if(dir_0.magnitude>=player_distance_max){
					pet_state=PET_WOLF.Chasing_Player;
				}else if(playerController!=null){
					// If the player no longer has an attackAnimal, the pet drops out of the fight;
					// otherwise it follows the player's current target.
					if(playerController.attackAnimal==null){
						pet_state=PET_WOLF.Idle;
					}else
					target = playerController.attackAnimal.gameObject.transform;
				}
			}
			
			// Idle and Attack_Idle make the body kinematic, so collisions and gravity do not move
			// it while it stands; the other states need a dynamic body.
			if(pet_state==PET_WOLF.Idle||pet_state==PET_WOLF.Attack_Idle){
				GetComponent<Rigidbody>().isKinematic=true;
			}else {
				GetComponent<Rigidbody>().isKinematic=false;
			}
			
			
		}
	}
	
	public virtual void  Idle (){
		
		// After idle_time (3 s) the pet starts wandering and clears its target and attack flags.
		if (check_time >= idle_time) {
			pet_state=PET_WOLF.Walking;
			// Random.Range with int arguments excludes the maximum, so each offset runs from -10
			// to 9.
			freePosition = new Vector3 (_transform.position.x + Random.Range (-10, 10), _transform.position.y, _transform.position.z + Random.Range (-10, 10));

			check_time=0;
			target = null;

			attack_flag=false;
			attack_type=0;
			attack_Check_flag=false;
			
			
		} else {
			Set_Animation(idleAnimation[idleAnimation_type],1 );
		}

	}

	public virtual void  Attack_Idle (){
		
		// After the one-second pause the pet goes back to chasing the same target, which can lead
		// to another swing.
		if (check_time >= attack_idle_time) {
			pet_state=PET_WOLF.Chasing_Target;
			check_time=0;
		} else {
			Set_Animation(idleAnimation[idleAnimation_type],1);
		}
	}




	
	public virtual void  Warking (){

		if (check_time >= walk_time) {
			Set_Idle();
		}else {
			
			Set_Animation(walkAnimation,1);
			
			
			// Turns at most 180 degrees per second toward the wander point while stepping forward
			// at walk_speed.
			RotateTowardsPosition(freePosition,180);
			int y = -5;
			GetComponent<Rigidbody>().velocity =  new Vector3(0,y,0);
			GetComponent<Rigidbody>().MovePosition(_transform.position+ _transform.TransformDirection(Vector3.forward)*walk_speed*Time.deltaTime);
		}
	}


	
	public virtual void  Chasing_Player (){

		Set_Animation(runAnimation,runAnimationSpeed);
		
		float angle = 0; //0~180
		Vector3 dir = new Vector3(0,0,0);
		// RotateTowardsPosition returns the full signed angle before clamping, so its absolute
		// value runs from 0 to 180.
		angle = Mathf.Abs( RotateTowardsPosition(player.position,360));
		// Forward speed fades with heading error: 0 degrees gives weight 1, 45 gives 0.5, and 90
		// or more gives 0, so the pet turns in place before it runs.
		float weight = Mathf.Clamp01((90 - angle) / 90);
		dir =  _transform.TransformDirection(Vector3.forward * weight);
		
		
		int y = -5;
		GetComponent<Rigidbody>().velocity =  new Vector3(0,y,0);
		GetComponent<Rigidbody>().MovePosition(_transform.position+ dir*run_speed*Time.deltaTime);

	}
	
	public virtual void  Chasing_Target (){
		
	
		if(target==null)Set_Idle();
		else{
			Set_Animation(runAnimation, runAnimationSpeed);
			
			float angle = 0; //0~180
			Vector3 dir = new Vector3(0,0,0);
			angle = Mathf.Abs( RotateTowardsPosition(target.position,360));
			float weight = Mathf.Clamp01((90 - angle) / 90);
			dir =  _transform.TransformDirection(Vector3.forward * weight);
			
			int y; // Vertical velocity
			y = -5;
			GetComponent<Rigidbody>().velocity =  new Vector3(0,y,0);
			GetComponent<Rigidbody>().MovePosition(_transform.position+ dir*run_speed*Time.deltaTime);
			


			Vector3 dir_0 = _transform.position - target.position;
			
			
			// Once the target is within attack_Distance, the Attack handler runs on the next
			// frame.
			if(attack_Distance>=dir_0.magnitude)pet_state=PET_WOLF.Attack;
		}
	}
	
	public virtual void  Attack (){
		if(target==null)Set_Idle();
		else{
			
			// A new swing starts only when the clip is not playing: the pet snaps to face the
			// target, Send_Damage is sent once and the sound plays.
			if(!GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name)){
				check_time =0;
				// ClampForever holds the last frame, so IsPlaying stays true and the swing does
				// not restart while the timer runs.
				GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
				float angle = Angle(target);
				_transform.Rotate(0,angle,0);

				gameObject.SendMessage("Send_Damage",target.gameObject);
				GetComponent<AudioSource>().Play();
			} 
			Set_Animation(attackAnimation[attack_type],1);
			// Once the clip's length has passed since the swing began, the pet pauses in
			// Attack_Idle.
			if(check_time>=GetComponent<Animation>()[attackAnimation[attack_type].name].length){

				check_time = 0;
				pet_state = PET_WOLF.Attack_Idle;
				
			}
			
		}
	}
	

	/// <summary>
	/// Rotates by at most rotateSpeed degrees per second and returns the unclamped signed angle,
	/// positive when the point lies to the right.
	/// </summary>
	public virtual float RotateTowardsPosition (Vector3 targetPos, float rotateSpeed) {
		Vector3 relative = this.transform.InverseTransformPoint (targetPos);
		float angle = Mathf.Atan2 (relative.x, relative.z) * Mathf.Rad2Deg;
		float maxRotation = rotateSpeed * Time.deltaTime;
		float clampedAngle = Mathf.Clamp(angle, -maxRotation, maxRotation);
		this.transform.Rotate(0, clampedAngle, 0);
		return angle;
	}
	
	public virtual float Angle (){
		if(target==null)return 0;
		Vector3 relative = this.transform.InverseTransformPoint (target.position);
		float angle = Mathf.Atan2 (relative.x, relative.z) * Mathf.Rad2Deg;
		
		return angle;
	}
	
	public virtual float Angle (Transform _target){
		if(_target==null)return 0;
		Vector3 relative = this.transform.InverseTransformPoint (_target.position);
		float angle = Mathf.Atan2 (relative.x, relative.z) * Mathf.Rad2Deg;
		
		return angle;
	}

	
	
	public virtual void  Search_Player (){
		// The lookup runs only while no player is cached.
		if(player)return;
		GameObject _object = GameObject.FindGameObjectWithTag("Player");
		if(_object){
			player = (Transform) _object.GetComponent(typeof(Transform));
			playerController = (ThirdPersonController) _object.GetComponent(typeof(ThirdPersonController));
			// A Player-tagged object without a ThirdPersonController is rejected, so the search
			// repeats on the next frame.
			if(playerController==null)player=null;
			else{
				
					// The pet takes the player's layer and registers itself with the player
					// through Set_Pet.
					gameObject.layer = player.gameObject.layer;
				
				player.SendMessage("Set_Pet",gameObject,SendMessageOptions.DontRequireReceiver);
			}

		}
		
		
		if(player==null)pet_state=PET_WOLF.Idle;
		
	}

	public virtual void  Set_Init_Data (){
		// The slot number is START_CHARACTER minus one and is appended to the PET_GRADE_ and
		// PET_EXP_ keys.
		int _selected_file_num =  CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("START_CHARACTER") - 1;
		int grade = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("PET_GRADE_" + _selected_file_num);
		Set_Grade_Data (grade);
		
		// Example: grade 10 gives 3 + 3 * 1 = 6, which is passed to Set_Pet_Damage.
		float max_hp = 3 + 3*(grade * 0.1f);

		
		gameObject.SendMessage("Set_Pet_Damage",max_hp,SendMessageOptions.DontRequireReceiver);
	}

	
	
	public virtual void  Set_Grade_Data ( int _grade ){
		// Does nothing when the grade is unchanged; Pet_Wolf_Remote calls this on every received
		// update.
		if(_grade != grade){
			grade = _grade;				
			Set_Init(grade);
		}
	}
	public virtual void  Set_Init (int grade){
		

		// Size grows by 0.018 per grade and is capped at 7; for example, grade 100 gives 2.8.
		body_size=1+(grade*0.018f);
		if(body_size>7)body_size=7;
		Set_Scale(body_size);
		gameObject.SendMessage("Set_Effect_Wolf_Fire",(fire_flag>0?true:false),SendMessageOptions.DontRequireReceiver);
		// Integer division: grades 0 to 2 give fire size 0, and grades 3 to 5 give 1.
		int fire_size = grade/3;
		gameObject.SendMessage("Set_Effect_Wolf_Fire_Size",fire_size,SendMessageOptions.DontRequireReceiver);
		
		// Example: grade 50 adds 3 to attack_Distance and to both player distances, 0.5 to
		// walk_speed and 1.5 to run_speed.
		attack_Distance = attack_Distance_temp+(grade*0.06f);
		player_distance_min = player_distance_min_temp+(grade*0.06f);
		player_distance_max = player_distance_max_temp+(grade*0.06f);
		walk_speed = walk_speed_temp+(grade*0.01f);
		run_speed = run_speed_temp+(grade*0.03f);
	}
	public virtual void  Set_Scale (float size ){
		// The object only grows: a size at or below the current x scale is ignored.
		if(size<=transform.localScale.x)return;

		if(size>7)size=7;

		transform.localScale = new Vector3(size,size,size);
		
		
	}
	
	public virtual void  Set_Animation (AnimationClip animation_clip ,float animation_speed ){
		GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
		// The clip is set here because Pet_Wolf_Remote streams Animation.clip's name to remote
		// copies.
		GetComponent<Animation>().clip = animation_clip;
		GetComponent<Animation>().CrossFade (animation_clip.name);	
	}
	
	/// <summary>
	/// Used by remote copies, which receive only the clip name.
	/// </summary>
	public virtual void  Set_Animation (string animation_clip ,float animation_speed ){
		GetComponent<Animation>()[animation_clip].speed = animation_speed;
		GetComponent<Animation>().CrossFade (animation_clip);	
	}
	
	public virtual void Set_EXP (float _exp){
		Debug.Log("================Pet Wolf Set_EXP: " + _exp);
		int _selected_file_num =  CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("START_CHARACTER") - 1;
		float pet_exp = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat ("PET_EXP_" + _selected_file_num);
		pet_exp += _exp;
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat ("PET_EXP_" + _selected_file_num,pet_exp);
		
		bool upgrade_flag = false;

		int grade = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt ("PET_GRADE_" + _selected_file_num);
		Debug.Log("PET_GRADE : " + grade);
		
		float pet_exp_next = GetNeedExp(grade+1);
		Debug.Log("Pet Wolf pet_exp_next: " + pet_exp_next);
		
		// One award can raise several grades; leftover exp carries into the next grade, and both
		// values are saved on each step.
		while (pet_exp >= pet_exp_next) {
			
			pet_exp -= pet_exp_next;
			
			grade += 1;
			
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat ("PET_EXP_" + _selected_file_num,pet_exp);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt ("PET_GRADE_" + _selected_file_num,grade);
			
			pet_exp_next = GetNeedExp(grade+1);
			Debug.Log("Pet Wolf pet_exp_next: " + pet_exp_next);
			
			upgrade_flag = true;
		}
		// Stats are refreshed only after a level-up, by rereading the saved grade.
		if(upgrade_flag)			Set_Init_Data ();
		
	}
	public virtual float GetNeedExp(int grade){
		// Cubic curve: GetNeedExp(1) = 5 * (4 + 5 + 25 + 6) = 200, and GetNeedExp(2) = 5 * (32 +
		// 20 + 50 + 6) = 540.
		float exp=5*(4*(grade*grade*grade)+5*(grade*grade)+25*grade+6);
		
		return exp;
	}
	
}
