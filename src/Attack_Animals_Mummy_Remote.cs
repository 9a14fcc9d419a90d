/*
 * Splits one mummy between Photon clients. The master client enables the AI and writes its state
 * each serialization tick. Other clients turn the AI off, make the body a trigger, apply the
 * received animation, health and state, and ease toward the received position and rotation. Update
 * rechecks the master role every frame, so a copy switches between server and client setup when
 * that role moves. Clients play sounds from received state changes instead of from the AI.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Attack_Animals_Mummy_Remote : MonoBehaviour {
	
	public PhotonView _PhotonView;
	
	//플레이어 동기이화!!
	private bool first_flag = false;
	private Vector3 correctPlayerPos = Vector3.zero;
	private Quaternion correctPlayerRot = Quaternion.identity;
	
	public Attack_Animals_Mummy attack_Animals;
	private bool isMaster;
	
	// 채력
	private float health;
	
	//애니매이션 사운드
	public Effect_Sound effect_Sound;
	
	private bool effect_Sound_Flag;
	private bool effect_Sound_Flag_Temp;
	
	//========================================
	//  몬스터 작동 상태 관련 변수값 
	//========================================
	private Monster_States_Mummy monster_States;
	private GameObject cameraShake;
	private bool Start_Shake_flag;
	private float Start_Shake_time;
	
	
	
	private float check_time;
	
	
	public virtual void Start () {
		if(PhotonNetwork.isMasterClient) Set_Server();
		else Set_Client();
		
		cameraShake = GameObject.FindWithTag("CameraShake");
		
	}

	public virtual void Set_Server () {
		isMaster = true;
		attack_Animals.isControll = true;
		
		// Gravity is off in both roles; the AI's downward velocity takes its place.
		GetComponent<Rigidbody>().useGravity = false;
		attack_Animals.body_collider.isTrigger = false;
		
		// The master animates even off-screen, because Attack depends on clip time and IsPlaying.
		GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
	}
	
	public virtual void Set_Client () {
		isMaster = false;
		attack_Animals.isControll = false;
		attack_Animals.body_collider.isTrigger = true;
		
		GetComponent<Rigidbody>().useGravity = false;
		
		GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;
		
	}
	
	public virtual void Update (){
		
		check_time += Time.deltaTime;
		if(!PhotonNetwork.isMasterClient){
		
			if(first_flag){
				if(!isMaster){
						
						// Each frame closes a fraction 5 × deltaTime of the gap, about 8% at 60
						// fps, so corrections look smooth.
						transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
						transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
					
					
				} else if(isMaster){	
					Set_Client();
				}
			}
		} else {
			
			
			if(!isMaster)Set_Server();
		
			// Only the master removes a monster that has fallen below -100, for every client at
			// once.
			if(transform.position.y < -100){
				PhotonNetwork.Destroy(gameObject);
				
				
			}
			
			
			
			
		}
	
	}
	
	
	
	
	public virtual void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info){
		if (stream.isWriting) {
			// The reading branch must take values in this exact order: check_time, position,
			// rotation, clip name, speed, health, state and attack type.
			stream.SendNext(attack_Animals.check_time);
			
			// 현재 위치 - 전송하기
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			
			// 캐릭터 애니매이션
			stream.SendNext(GetComponent<Animation>().clip.name);
			stream.SendNext(GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed);
			
			// 체력
			stream.SendNext(attack_Animals.health);
			
			
			stream.SendNext(attack_Animals.monster_States);
			stream.SendNext(attack_Animals.attack_type);
			
			
		} else {
			if(attack_Animals == null || effect_Sound == null) return;
			// After the first Death packet, later packets return here, so the Death coroutine
			// starts only once.
			if(attack_Animals.monster_States == Monster_States_Mummy.Death) return;
			
			attack_Animals.check_time = (float)stream.ReceiveNext();
			
			correctPlayerPos = (Vector3) stream.ReceiveNext();
			correctPlayerRot = (Quaternion) stream.ReceiveNext();
			
			
			// 공격 상태일때 변경으로 채크 해주어야 함....
			string anim_name = stream.ReceiveNext() as string;
			float speed_Anim = (float)stream.ReceiveNext();
			attack_Animals.Set_Animation(anim_name,speed_Anim);
			
			
			
			float _health = (float)stream.ReceiveNext();
			
			// Blood appears only when health drops after the first packet, not on joining.
			if(first_flag && health > _health) attack_Animals.Blood();
			
			health = _health;
			
			attack_Animals.health = health;
			
			
			attack_Animals.monster_States = (Monster_States_Mummy)stream.ReceiveNext();
			attack_Animals.attack_type = (int)stream.ReceiveNext();
			
			
			
			
			
			// 위치 조정... 처음들어 오면 위치초기화
			if(first_flag == false){
				first_flag = true;
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;				
			}
			
			// A new state re-arms the sound flag, so each entered state can play its sound again.
			if(monster_States != attack_Animals.monster_States){	// 상태 변경됬을때
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;
				check_time = 0;
				Start_Shake_time = 0;
				Start_Shake_flag = false;
				
			}
			
			monster_States = attack_Animals.monster_States;
			
			if(attack_Animals.monster_States == Monster_States_Mummy.Death){ // 죽는 상테 일때
				
				StartCoroutine(attack_Animals.Death());
							
			} else if(attack_Animals.monster_States == Monster_States_Mummy.Attack){	// 공격 상태일때
				
				// 사운드 딜레이...
				if(!effect_Sound_Flag){
					effect_Sound_Flag= true;
					effect_Sound.Effect_Sound_Play(Random.Range(4,7),false);
					StartCoroutine(sound_delay(1));
				}
				
				
			} else if(attack_Animals.monster_States == Monster_States_Mummy.Idle){	// 대기 상태일때
				
				// The idle sound plays once per entry into Idle.
				if(!effect_Sound_Flag){
					effect_Sound_Flag= true;
					effect_Sound.Effect_Sound_Play(0,false);
					
				}
				
				
			}
			
		}
	
	}
	
	public virtual IEnumerator sound_delay(float delay){
		yield return new WaitForSeconds(delay);
		
		if(attack_Animals.monster_States == Monster_States_Mummy.Attack)	effect_Sound_Flag = false;
		
	}
	
	public virtual void Main () {}
	
}
