/*
 * Splits the skeleton between Photon clients. The master client runs the AI and physics, while
 * other clients disable the AI, make the body collider a trigger, and ease toward the streamed
 * position and rotation. OnPhotonSerializeView streams check_time, pose, current clip and speed,
 * health, state and attack type. Receivers copy these values onto the skeleton and replay blood,
 * sounds and camera shake when the state changes. Update switches roles when master-client status
 * changes, and the master destroys the skeleton if it falls below y = -100.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Attack_Animals_Skeleton_Remote : MonoBehaviour {
	public PhotonView _PhotonView;
	
	private bool first_flag;
	private Vector3 correctPlayerPos = Vector3.zero; 
	private Quaternion correctPlayerRot = Quaternion.identity; 
	public Attack_Animals_Skeleton attack_Animals;
	
	private	bool isMaster;
	
	private float health;
	public Effect_Sound effect_Sound;
	private bool effect_Sound_Flag;
	private bool effect_Sound_Flag_Temp;
	private Monster_States_Skeleton monster_States;
	
	 private	GameObject cameraShake;
	
	// Use this for initialization
	public virtual void Start () {
		if (PhotonNetwork.isMasterClient)
            Set_Server();
        else
			Set_Client();
		
		cameraShake = GameObject.FindWithTag("CameraShake");
	}
	
	public virtual void Set_Server(){
		isMaster = true;		
		attack_Animals.isControll = true;
		
		GetComponent<Rigidbody>().useGravity = false;
		attack_Animals.body_collider.isTrigger = false;
		// AlwaysAnimate keeps clip time and IsPlaying advancing off screen, which the master's AI
		// timing depends on.
		GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
	}
	
	public virtual void Set_Client(){
		isMaster = false;
		attack_Animals.isControll = false;
		attack_Animals.body_collider.isTrigger = true;
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;
	}
	
	public virtual void Update () {
		if (!PhotonNetwork.isMasterClient){ //seconde or more
			// Smoothing and demotion wait for the first received packet. The factors move position
			// about 8% and rotation about 17% of the remaining gap per frame at 60 fps.
			if(first_flag){
				if(!isMaster){				
					transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
					transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
				}else if(isMaster){
					Set_Client();
				}
			}
		}else{
			if(!isMaster)
				Set_Server();
			
			if(transform.position.y < -100 )
				PhotonNetwork.Destroy(gameObject);
		}
	}

    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
			// The read branch below takes the values back in this exact order, so both branches
			// must change together.
			stream.SendNext(attack_Animals.check_time);
			
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);

			stream.SendNext(GetComponent<Animation>().clip.name);
			stream.SendNext(GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed);
			stream.SendNext(attack_Animals.health);
			stream.SendNext(attack_Animals.monster_States);
			stream.SendNext(attack_Animals.attack_type);			
        }
        else
        {		
			// Once the local copy is in Death, further packets are ignored.
			if(attack_Animals == null || effect_Sound == null) return;
			if(attack_Animals.monster_States == Monster_States_Skeleton.Death) return;
			
			attack_Animals.check_time = (float)stream.ReceiveNext();
			
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();
			
            string animation_clip = (string)stream.ReceiveNext();
			float animation_speed = (float)stream.ReceiveNext();
			
			attack_Animals.Set_Animation(animation_clip,animation_speed);
			
			float _health = (float)stream.ReceiveNext();
			// Blood is shown only when health drops after the first packet, so joining mid-fight
			// does not spawn blood.
			if(first_flag && health > _health)
				attack_Animals.Blood();
			
			health = _health;
			attack_Animals.health = health;
			attack_Animals.monster_States = (Monster_States_Skeleton)stream.ReceiveNext();
				
			attack_Animals.attack_type = (int)stream.ReceiveNext();
			
			// The first packet places the skeleton directly instead of lerping from where it
			// spawned.
			if(!first_flag) {	
				first_flag = true;
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;	
            }	
						
			// Clearing the flag on each state change lets each state's sound or shake play once
			// per entry.
			if(monster_States != attack_Animals.monster_States) {
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;
			}
			
			monster_States = attack_Animals.monster_States;
		
			if(attack_Animals.monster_States == Monster_States_Skeleton.Death){				
				attack_Animals.Death();
			}else if(attack_Animals.monster_States == Monster_States_Skeleton.Attack){
				if(!effect_Sound_Flag){
					effect_Sound_Flag = true;
					// Attack types 2 and 5 get a camera shake after 0.6 s instead of the immediate
					// attack sound.
					if(attack_Animals.attack_type == 2 || attack_Animals.attack_type == 5) 
						StartCoroutine(Start_Shake(0.6f));
					else{
						effect_Sound.Effect_Sound_Play(0);		
						// Re-arming after the clip length lets each clip in a chain that stays in
						// Attack play its sound.
						StartCoroutine(sound_delay(GetComponent<Animation>()[attack_Animals.attackAnimation[attack_Animals.attack_type].name].length)); 
					}
				}
			}else if(attack_Animals.monster_States == Monster_States_Skeleton.Stomp_Attack_Ready){
				if(!effect_Sound_Flag){
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(1);	
				}
			}else if(attack_Animals.monster_States == Monster_States_Skeleton.Stomp_Attack){
				if(!effect_Sound_Flag){
					effect_Sound_Flag = true;
					// The one-second delay matches the master's wait before its stomp shake.
					StartCoroutine(Start_Shake(1));
				}
			}else if(attack_Animals.monster_States == Monster_States_Skeleton.Idle){
				if(!effect_Sound_Flag){
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play(4);	
				}
			}
        }
    }

	public virtual IEnumerator Start_Shake (float delay) {
		yield return new WaitForSeconds(delay);
		cameraShake.SendMessage("Start_Shake" ,SendMessageOptions.DontRequireReceiver );
		effect_Sound.Effect_Sound_Play(0);
	}

	public virtual IEnumerator sound_delay (float delay) {
		yield return new WaitForSeconds(delay);
		if(attack_Animals.monster_States == Monster_States_Skeleton.Attack) effect_Sound_Flag = false;			
	}
}
