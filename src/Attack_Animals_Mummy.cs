/*
 * Drives a mummy monster as a frame-by-frame state machine while isControll is set. Check_State
 * adds to check_time and dispatches on monster_States; only the Walking state scans
 * Player_Info.users_info for a target. Idle waits, then picks a random wander point. Walking
 * returns to Idle after walk_time, or switches to Chasing when a player is found. Chasing runs at
 * the target and enters Attack within attack_Distance. Attack plays a random run of attack clips
 * and hits players in a frontal cone halfway through each clip, and Attack_End resets the shared
 * attack fields. check_time is reset whenever the state changes, so each state times itself from
 * zero.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Death is terminal: Check_State has no branch for it, and Damage returns early once it is set.
/// </summary>
public enum Monster_States_Mummy
{
	Idle,
	Walking,
	Chasing,
	Attack,
	Death
}

[System.Serializable]
public class Attack_Animals_Mummy : MonoBehaviour {
	
	public float health=100;
    public float health_Max=100;
	
	/// <summary>
	/// Per-hit damage cap set in Start; it always works out to 10000/360, about 27.78, whatever
	/// health_Max is, as long as health_Max is not zero.
	/// </summary>
	private float damage_max;
	
	public float walk_speed=1;
	public float run_speed=3;
	public float attack_Distance=0.8f;
	
	public GameObject BloodEffect;		// 피
	public Transform blood_position;	// 피 위치
	
	/// <summary>
	/// Passed to the spawned effect's Set_Blood message.
	/// </summary>
	public int blood_size=5;
	
	private Transform _transform;		// 현재 내 위치
	public bool isControll;
	
	
	/// <summary>
	/// Public because the remote component overwrites it from the network on non-master clients.
	/// </summary>
	public float check_time;
	
	//========================================
	//  애니메이션
	//========================================
	public AnimationClip[] idleAnimation;	// 아이들 대기 1,2,3
	public int idleAnimation_type;
	public AnimationClip walkAnimation;	// 걷기 모션
	public AnimationClip runAnimation;	// 달리기 모션
	public AnimationClip[] attackAnimation;	// 공격 모션 1,2,3
	public float[] attackAnimation_speed;	// 공격 스피드1,2,3
	
	public AnimationClip deathAnimation;	// 죽었을때 애니매이션
	
	public float runAnimationSpeed=1;
	
	// 쉬는시간
	private float idle_time=3;
	private float walk_time=5;
	private float attack_time=1;
		
	private Vector3 freePosition;		// 이동 목표 좌표

	
	private Transform target;		// 타겟 좌표 
	
	/// <summary>
	/// attack_flag marks that the current clip has been started; attack_Check_flag marks that its
	/// hit has been applied.
	/// </summary>
	private bool attack_flag;			// 공격 상태중복 채크
	public int attack_type;			// 공격 타입 애니매이션 채크 1,2,3
	private bool attack_Check_flag;	// 공격 상태중복 채크
	
	
	
	// 애니메이션 사운드
	private Effect_Sound effect_Sound;
	private GameObject cameraShake;

	
	//========================================
	//  몬스터 작동 상태 관련 변수값 
	//========================================
	public Monster_States_Mummy monster_States;
	public int monster_pattern;

	public CapsuleCollider body_collider;
		
	/// <summary>
	/// Range of attackAnimation indices chosen when Attack is entered; attack_cur counts clips
	/// played past attack_min.
	/// </summary>
	private int attack_min;
	private int attack_max;
	private int attack_cur;
	
	public virtual void Start () {
		_transform = transform;
		cameraShake = GameObject.FindWithTag("CameraShake");
		effect_Sound = (Effect_Sound)gameObject.GetComponent(typeof(Effect_Sound));
		
		// Example: with health_Max 100 this is 100 / (36000 / 10000) = 100 / 3.6 ≈ 27.78.
		damage_max = health_Max / ((360 * health_Max) / 10000);
		
		// Physics must not tip the body over, so facing changes only through transform.Rotate.
		GetComponent<Rigidbody>().freezeRotation = true;
	}
	
	
	
	
	public virtual void Update () {
		// Only the instance with isControll runs the AI; the remote component sets it on the
		// master client.
		if(!isControll) return;
		Check_State();
	}

	// 상태 제어 on
	public virtual void Check_State () {
		
		check_time += Time.deltaTime;
		
		if (monster_States == Monster_States_Mummy.Idle)	Idle ();
		else if (monster_States == Monster_States_Mummy.Walking)	Warking();
		else if (monster_States == Monster_States_Mummy.Chasing)	Chase_Target ();
		else if (monster_States == Monster_States_Mummy.Attack)	Attack ();
		
		
		
		// 플레이어 조사
		if (monster_States == Monster_States_Mummy.Walking) Check_Players();
		
	}
	
	// 몬스터 패턴 : idle
	public virtual void Idle () 
	{
		// The rigidbody is kinematic while idle, so it cannot be pushed around.
		if(check_time < idle_time){
			Set_Animation(idleAnimation[idleAnimation_type],1);
			GetComponent<Rigidbody>().isKinematic =true;
		} else
		{
			// 다음상태 이동
			monster_States = Monster_States_Mummy.Walking;
			// Random.Range(int, int) excludes its upper bound, so each offset is from -10 to 9 on
			// the same height.
			freePosition = new Vector3 (_transform.position.x + Random.Range(-10, 10),
										_transform.position.y,
										_transform.position.z + Random.Range(-10, 10));
			check_time = 0;
			target = null;
			
			attack_flag = false;					// 공격 상태중복 채크
			attack_type = 0;					// 공격 타입 애니매이션 채크 1,2,3
			attack_Check_flag =false;			// 공격 상태중복 채크
			
			GetComponent<Rigidbody>().isKinematic =false;
			
			idleAnimation_type = 0;
		}
	
	}
	
	// 몬스터 패턴 : walking
	public virtual void Warking () {
		
		// The body turns at most 180 degrees per second toward freePosition, then steps along its
		// own forward axis at walk_speed.
		if(check_time < walk_time){

			// 걷기 애니매이션
			Set_Animation(walkAnimation,1);

		
			
			// 방황 
			RotateTowardsPosition(freePosition, 180);
			int _gravity = -5;
			
			 // The remote component turns rigidbody gravity off, so this constant downward
			 // velocity keeps the body falling, while MovePosition handles horizontal motion.
			 GetComponent<Rigidbody>().velocity = new Vector3(0, _gravity, 0);
			GetComponent<Rigidbody>().MovePosition(
                _transform.position + _transform.TransformDirection(Vector3.forward) * walk_speed * Time.deltaTime);
			
		} else {
			// 다음상태 대기
			monster_States = Monster_States_Mummy.Idle;
			check_time = 0;
			
		}
	
	}
	
	// 몬스터 상태 : attack
	public virtual void Attack () {
		if(target==null){
			Attack_End(Monster_States_Mummy.Idle);
			return;
			
		}
		
		// Once the current clip's length has elapsed, the next index in the chosen range plays.
		// Example: min 1, max 2 plays clip 1, then clip 2 (1+1 ≤ 2), then ends (1+2 > 2).
		if(check_time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length){	// 공격모션 다돌았는가
			
			attack_cur++;
			// 몇번째 모션까지 선정됬는지 채크
			if(attack_min+attack_cur > attack_max){
				Attack_End(Monster_States_Mummy.Idle);
				return;
			}
			
			check_time = 0;
			attack_type = attack_min+attack_cur;
			attack_flag = false;	// 공격 상태중복 채크
			attack_Check_flag =false;			// 공격 상태중복 채크
		}
	
		// Starting the clip, the sound and the facing snap happen once per clip.
		if(!attack_flag){
			attack_flag = true;
			
			// 애니매이션 관련 추가
			GetComponent<Animation>()[attackAnimation[attack_type].name].wrapMode = WrapMode.ClampForever;
			
			
			Set_Animation(attackAnimation[attack_type],attackAnimation_speed[attack_type]);
			
			// The integer range picks sound 4, 5 or 6.
			effect_Sound.Effect_Sound_Play(Random.Range(4,7),false);
			
			// 타겟 잡기 
			RotateTowardsPosition(target.position, 360);
			// Rotating by the remaining angle leaves the monster facing the target exactly within
			// this frame.
			_transform.Rotate(0,Angle(),0);
			
		} else {
			if(GetComponent<Animation>().IsPlaying(attackAnimation[attack_type].name) == false) {
				Attack_End(Monster_States_Mummy.Idle);
				
			}
			else if(!attack_Check_flag && GetComponent<Animation>()[attackAnimation[attack_type].name].time >= GetComponent<Animation>()[attackAnimation[attack_type].name].length/2){
				Debug.Log("Attack_Normal==============================");
				attack_Check_flag = true;
				Check_Multiple_Attack(20);
			}
		}
		
		
	}
	
	
	
	// damage 입을때 마다 채크
	public virtual void Damage (int _damage) {
		if (monster_States == Monster_States_Mummy.Death) return;
		
		
		
		
		// The int cast truncates, so a hit is capped at 27 points; 100 health needs at least four
		// capped hits.
		if(_damage > damage_max) _damage = (int) damage_max;
		
		health -= _damage;
		
		Blood();
		
		if(health <= 0){
			// Any other component on this object may react to Death_Boss; having no receiver is
			// not an error.
			gameObject.SendMessage("Death_Boss", SendMessageOptions.DontRequireReceiver);
			monster_States = Monster_States_Mummy.Death;
			check_time = 0;
			health = 0;
			
			StartCoroutine(Death());
		} 
		
		
	}
	
	/// <summary>
	/// Moves the body to the Ragdoll_No_Eat layer and Ragdoll tag and plays the death clip once at
	/// half speed. It waits the clip's length plus 3 seconds, then makes the rigidbody kinematic.
	/// </summary>
	public virtual IEnumerator Death () {
		Debug.Log("Death======================");
		
		gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
		gameObject.tag = "Ragdoll";
		
		effect_Sound.Effect_Sound_Play(3,false);
		
		// 애니매이션
		GetComponent<Animation>()[deathAnimation.name].wrapMode = WrapMode.Once;
		
		Set_Animation(deathAnimation,0.5f);
		yield return new WaitForSeconds(GetComponent<Animation>()[deathAnimation.name].length+3);

		// 리지드 바디 꺼주기
		GetComponent<Rigidbody>().isKinematic =true;
				
	}
	
	// 피 눈알 생성 
	public virtual void Blood () {
		// Spawns nothing when BloodEffect is unassigned; the spawn point falls back to this
		// object's own transform.
		if (BloodEffect) {
			if(blood_position==null) blood_position = gameObject.transform;
			GameObject clone;
			clone = (GameObject)Instantiate(BloodEffect, blood_position.position+Vector3.down, Quaternion.identity);
			
			clone.SendMessage("Set_Blood",blood_size,SendMessageOptions.DontRequireReceiver);
		}
	}

	// 몬스터 패턴 : 타겟 추격 체크
	public virtual void Chase_Target () {
		if(target == null){
			Attack_End(Monster_States_Mummy.Idle);
			return;
		}
		
		
		// 둘다 체크 
		
		// 달리기 애니매이션
		Set_Animation(runAnimation,runAnimationSpeed);
		
		
		
		{
			// directionWeight scales the forward step by how far off-target the monster faces: 0°
			// gives 1, 45° gives 0.5, 90° or more gives 0, so it turns in place.
			float angle = Mathf.Abs(RotateTowardsPosition(target.position, 360));
			
			float directionWeight = Mathf.Clamp01((90 - angle) / 90);
			
			Vector3 runVelocity = _transform.TransformDirection(Vector3.forward*directionWeight);

			int _gravity = -5;
			
			 GetComponent<Rigidbody>().velocity = new Vector3(0, _gravity, 0);
			GetComponent<Rigidbody>().MovePosition(
                _transform.position + runVelocity * run_speed * Time.deltaTime);
                

			
			
              
              
			Vector3 dist = (_transform.position - target.position);
			
			if(attack_Distance >= dist.magnitude){	//몬스터 패턴 : 타겟 공격
                monster_States = Monster_States_Mummy.Attack;
                
                // With 3 clips, attack_min is 0–2 and attack_max is attack_min–2, so every chosen
                // index stays in bounds.
                attack_min = Random.Range(0,attackAnimation.Length);
				attack_max = Random.Range(attack_min,attackAnimation.Length);
				attack_cur = 0;
                attack_type = attack_min;

                check_time = 0;
            	_transform.Rotate(0,Angle(),0);
            
			}
		}
	}

	// 플레이어 조사
	public virtual void Check_Players () {
		
		int check = 0;
		
		// Skips null entries and any object named like this one.
		foreach(GameObject user in Player_Info.users_info){	// 현재 접속 플레이어 배열의 수만큼 불러오기
			if(user == null) continue;
			if(user.gameObject.name == gameObject.name){			// 몬스터는 패스
			    continue;
			}
			
			// The first candidate becomes the target. Later ones, 8 times in 11 (rolls 0–7),
			// replace it only if nearer; otherwise they replace it outright.
			if(check > 0 && Random.Range(0,11)<8){
				target = Swap_Target(target.gameObject, user.gameObject);	//가까운 플레이어 선택  one or two
				
			} else {
				target = user.gameObject.transform;
			}
			
			// 타겟을 알아본다.
		
			check++;
			
			// 뒤에 있는 타겟 공격 할 확률 높임
			if(Random.Range(0,11)>5){
				break;
			}
		}
		
		
		// 타겟이 있을때 체킹 on
		if(check>0 && target != null){	// 타겟의 수나 target의 자기값이 있는지 채크
			monster_States = Monster_States_Mummy.Chasing;	// 추격 상태 전환
			
			check_time = 0;
		}
    		
	}
	
	/// <summary>
	/// Clears the target and every attack counter and flag, so the next Attack begins from a fresh
	/// random range. Sound 0 plays only when returning to Idle.
	/// </summary>
	public virtual void Attack_End (Monster_States_Mummy _status) {
		
		
		
		
		monster_States = _status;
		check_time = 0;
		
		target = null;
		attack_flag = false;
		attack_type = 0;
		attack_Check_flag =false;
		
		GetComponent<Rigidbody>().isKinematic =false;
		
		effect_Sound.Effect_Sound_Stop();
		
		attack_min = 0;
		attack_max = 0;
		attack_cur = 0;
		
		if(monster_States == Monster_States_Mummy.Idle) effect_Sound.Effect_Sound_Play(0,false);
		
	}
	
	//==============================================
	// 광범위 어택 
	//==============================================
	// 범위중심으로 각도 조사 해서 일정 범위안에 포함됬는지 조사!
	
	// 광범위 어택
	public virtual void Check_Multiple_Attack(int _attack_range){
		
		float Add_Range=0;
		// attack_cur reaches 3 only after three clip advances; later hits then reach
		// attack_Distance farther.
		if(attack_cur>=3)Add_Range=attack_Distance;
		
		foreach(GameObject user in Player_Info.users_info){	// 현재 접속 플레이어 배열의 수만큼 불러오기
			if(user == null) continue;
			if(user.gameObject.name == gameObject.name){			// 몬스터는 패스
			    continue;
			}
			
			
			Vector3 user_behind = _transform.position - user.gameObject.transform.position;
			
			// With the default attack_Distance of 0.8, reach is 5.8 units, or 6.6 with the bonus.
			if(user_behind.magnitude > attack_Distance+5+Add_Range){	// 범위에 벗어나면
				continue;
				
			}
			
			// 범위중심으로 각도 조사 해서 일정 범위안에 포함됬는지 조사!
			if(Mathf.Abs(Angle(user.transform)) > _attack_range){	// 범위에 벗어나면
				continue;
				
			}
			
			// Damage is passed on as a Send_Damage message to this object, with the hit player as
			// argument.
			gameObject.SendMessage("Send_Damage", user.gameObject);
			
			
			
		}
		
	}
	
	
	// 목표 가까운 오브젝트 선정 하기
	public virtual Transform Swap_Target(GameObject taget_0, GameObject taget_1){
		
		Vector3 distance_0 = _transform.position - taget_0.gameObject.transform.position;
		Vector3 distance_1 = _transform.position - taget_1.gameObject.transform.position;
		
		// On a tie, taget_0 is kept.
		GameObject nearestEnemy = distance_0.magnitude <= distance_1.magnitude ? taget_0 : taget_1;
		
		return nearestEnemy.transform;
	}

	// _target 로 몬스터가 바라보게 끔 회전!
	public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed)
	{
		
		var relative = transform.InverseTransformPoint(targetPos);
		// Atan2(x, z) on the local position gives a signed yaw, where 0 is straight ahead and
		// positive is to the right. Example: local (1, 0, 1) gives 45°.
		var angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
		
		//이동에 사용할변수
		var maxRotation = rotateSpeed * Time.deltaTime;
		//이동한만큼 회전한 각도를 계산
		var clampedAngle = Mathf.Clamp(angle, -maxRotation, maxRotation);
		//회전!!
		transform.Rotate(0, clampedAngle, 0);
	
		return angle;
	
	}

	// 타겟으로 각도 조사 하기!
	public virtual float Angle () {
		// Without a target, zero makes the callers' Rotate a no-op.
		if(target == null){
			
			return 0;
		}
		Vector3 dirToAngle = transform.InverseTransformPoint(target.position);
		float Angle = Mathf.Atan2(dirToAngle.x, dirToAngle.z) * Mathf.Rad2Deg;
				
		return Angle;
		
	}
	
	// 타겟으로 각도 조사 하기!
	public virtual float Angle (Transform _target) {
		
		if(_target == null){
			
			return 0;
		}
		Vector3 dirToAngle = transform.InverseTransformPoint(_target.position);
		float Angle = Mathf.Atan2(dirToAngle.x, dirToAngle.z) * Mathf.Rad2Deg;
				
		return Angle;
		
	}

	public virtual void Set_Animation(AnimationClip animation_clip, float animation_speed){
		GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
		
		// Setting clip is what the remote component reads to send the current animation name.
		GetComponent<Animation>().clip = animation_clip;
		GetComponent<Animation>().CrossFade(animation_clip.name);
		
	}
	
	/// <summary>
	/// Used on clients, where the name arrives over the network; it leaves clip unchanged.
	/// </summary>
	public virtual void Set_Animation(string animation_clip, float animation_speed){
		GetComponent<Animation>()[animation_clip].speed = animation_speed;
		
		GetComponent<Animation>().CrossFade(animation_clip);
		
	}
	
	public virtual void Main () {}
	
}
