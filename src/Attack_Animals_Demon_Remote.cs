/*
 * Keeps one Demon monster in step across Photon clients. On the master client Set_Server gives
 * Attack_Animals_Demon control, solid collision and always-on animation, and OnPhotonSerializeView
 * writes its state. On other clients Set_Client takes control away and makes the body a trigger,
 * and the read branch applies the received animation, health and state and plays the matching
 * sound, camera shake and flame particles. Update smooths remote copies toward the last received
 * pose and re-runs Set_Server or Set_Client whenever the master role moves to or from this client.
 * The write and read branches must list the same values in the same order.
 */
using UnityEngine;

[System.Serializable]
public class Attack_Animals_Demon_Remote : MonoBehaviour
{
    public PhotonView _PhotonView;
    /// <summary>
    /// Becomes true after the first received packet; until then remote copies are not lerped and a
    /// health drop does not spawn blood.
    /// </summary>
    private bool first_flag;

    private Vector3 correctPlayerPos = Vector3.zero; // We lerp towards this
    private Quaternion correctPlayerRot = Quaternion.identity; // We lerp towards this
    
    public Attack_Animals_Demon attack_Animals;
    /// <summary>
    /// Which role was last applied; Update compares it with PhotonNetwork.isMasterClient so the
    /// role switch runs once when mastership changes.
    /// </summary>
    private bool isMaster;
    
    /// <summary>
    /// Health from the previous packet, used to tell that the monster was hit between packets.
    /// </summary>
    private float health;
    
    public Effect_Sound effect_Sound;
    /// <summary>
    /// Makes each state's entry sound play only once; it is cleared whenever the received state
    /// differs from the previous one.
    /// </summary>
    private bool effect_Sound_Flag;
    private bool effect_Sound_Flag_Temp;
    
    /// <summary>
    /// State from the previous packet, compared with the newly received state to detect a change.
    /// </summary>
    private Monster_States_Demon monster_States;
    
    private GameObject cameraShake;
    
    /// <summary>
    /// The role is applied before effect_Sound and cameraShake are looked up, so Set_Server and
    /// Set_Client cannot rely on them.
    /// </summary>
    public virtual void Start()
    {
        if (PhotonNetwork.isMasterClient)
           Set_Server();
        else
           Set_Client();
	
	    effect_Sound = (Effect_Sound) gameObject.GetComponent(typeof(Effect_Sound));
	    
	    cameraShake = GameObject.FindWithTag("CameraShake");
    }
    
    public virtual void Set_Server()
    {
        isMaster = true;
        
        attack_Animals.isControll = true;
        
        GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
        
        attack_Animals.body_collider.isTrigger = false;
        
        // If mastership is taken over in the middle of a charge, collisions between this layer and
        // the four player layers are turned off; IgnoreLayerCollision applies to every object on
        // these layers, not only this monster.
        if(attack_Animals.monster_States == Monster_States_Demon.Running_Attack_Ready || attack_Animals.monster_States == Monster_States_Demon.Running_Attack)
        {
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player"), true);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_1"), true);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_2"), true);
            Physics.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Player_3"), true);
        }
        
        GetComponent<Rigidbody>().useGravity = false;
    }
    
    public virtual void Set_Client()
    {
        isMaster = false;
        
        attack_Animals.isControll = false;
        
        GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;
        
        // As a trigger the remote copy does not push players physically; its position comes only
        // from received packets.
        attack_Animals.body_collider.isTrigger = true;
        
        GetComponent<Rigidbody>().useGravity = false;
    }
    
    public virtual void Update()
    {
        
        //로그인 안했을때 멀리 존재하는 몬스터는 클라이언트에서 처리 되기때문에 클라이언트역활을 해줌
        if(!PhotonNetwork.isMasterClient)
        {
            if(first_flag || isMaster)
            {
                if(isMaster == false)
                {
                    // Moves a fixed share of the remaining gap each frame: at 60 frames per second
                    // deltaTime * 5 is about 0.083, so position closes about 8% of the gap per
                    // frame and rotation, with factor 10, about 17%.
                    transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
                    transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
                }
                else if(isMaster)
                {
                    // This client held the master role and has lost it, so it turns itself into a
                    // remote copy once; the next frame takes the lerp branch.
                    Set_Client();
                }
            }
        }
        else
        {
            // Taking over as master: control is handed to the local AI once, on the first frame
            // where isMaster is still false.
            if(isMaster == false)
                Set_Server();
            
            // A monster that has fallen below y = -100 is removed for all clients through the
            // network destroy.
            if(transform.position.y < -100)
                PhotonNetwork.Destroy(gameObject);
        }
    }
    
    /// <summary>
    /// Networking player smooth movement
    /// </summary>
    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) 
    {
        // Twelve values are written; the read branch consumes them in exactly this order and with
        // matching types, so adding or moving a value means changing both branches.
        if (stream.isWriting)
        {
            //내가 제어하는 몬스터는 정보를 송신
            stream.SendNext(attack_Animals.check_time);
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(GetComponent<Animation>().clip.name);
            stream.SendNext(GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed);
            stream.SendNext(attack_Animals.health);
            stream.SendNext(attack_Animals.monster_States);
            
            stream.SendNext(attack_Animals.idleAnimation_type);
            
            stream.SendNext(attack_Animals.running_attack_count);
            stream.SendNext(attack_Animals.running_attack_count_temp);
            stream.SendNext(attack_Animals.running_attack_ready_flag);
            stream.SendNext(attack_Animals.running_attack_check_time);
        }
        else
        {
            // Both early returns happen before any value is read from the stream.
            if(attack_Animals == null || effect_Sound == null)
                return;
            
            if(attack_Animals.monster_States == Monster_States_Demon.Death)//이상태는 더이상 신뢰하지 않음. 사망 상태
                return;
            
            attack_Animals.check_time = System.Convert.ToSingle(stream.ReceiveNext());
            
            //마지막으로 보낸 정보를 가져옴
            correctPlayerPos = (Vector3)stream.ReceiveNext(); //Vector3
            correctPlayerRot = (Quaternion)stream.ReceiveNext(); //Quaternion
            
            string animation_name = stream.ReceiveNext().ToString(); //애니메이션 이름
            float animation_speed = System.Convert.ToSingle(stream.ReceiveNext()); //애니메이션 속도
            attack_Animals.Set_Animation(animation_name, animation_speed); //애니메이션 전환
            
            //피
            float health_temp = System.Convert.ToSingle(stream.ReceiveNext());
            // Blood spawns only for a drop after the first packet: a previous health of 80 and a
            // received 70 spawns blood, while a first packet of 70 does not.
            if(first_flag && health > health_temp)
                attack_Animals.Blood();
            health = health_temp;
            attack_Animals.health = health;
            
            //몬스터 상태정보
            attack_Animals.monster_States = (Monster_States_Demon)stream.ReceiveNext();
            
            //무한 루프 돌기시 발동
            attack_Animals.idleAnimation_type = System.Convert.ToInt32(stream.ReceiveNext());
            
            attack_Animals.running_attack_count = System.Convert.ToInt32(stream.ReceiveNext());
            attack_Animals.running_attack_count_temp = System.Convert.ToInt32(stream.ReceiveNext());
            attack_Animals.running_attack_ready_flag = System.Convert.ToBoolean(stream.ReceiveNext());
            attack_Animals.running_attack_check_time = System.Convert.ToSingle(stream.ReceiveNext());
            
            // The first packet snaps to the received pose instead of lerping in from wherever the
            // object was spawned.
            if(first_flag == false)
            {
                first_flag = true;
                transform.position = correctPlayerPos;
                transform.rotation = correctPlayerRot;
            }
            
            if(monster_States != attack_Animals.monster_States)//상태 변경시 실행
            {
                effect_Sound.Effect_Sound_Stop();
                effect_Sound_Flag = false;
                
                // Leaving End_Flame clears the flame particles by passing a time of 0.
                if(monster_States == Monster_States_Demon.End_Flame)
                    attack_Animals.Set_flame_ParticleSystems(0);
                
                //이펙트 끝안내 되었을 경우 쉐이크 강제 종료
                cameraShake.SendMessage("Set_Shake", false, SendMessageOptions.DontRequireReceiver);
            }
            // Stored only after the change check, so the block above runs once per state change.
            // Death is applied once, because the next packet hits the Death check at the top of
            // the read branch and returns early.
            monster_States = attack_Animals.monster_States;
            
            //상태별 기능 처리
            if(attack_Animals.monster_States == Monster_States_Demon.Death)
                attack_Animals.Death();
            else if(attack_Animals.monster_States == Monster_States_Demon.Attack)
            {
                if(effect_Sound_Flag == false)
                {
                    effect_Sound_Flag = true;
                    // Random.Range with integer arguments excludes the upper bound, so this picks
                    // sound 2 or 3.
                    effect_Sound.Effect_Sound_Play(Random.Range(2, 4), false);
                }
            }
            else if(attack_Animals.monster_States == Monster_States_Demon.Running_Attack)
            {
                if(effect_Sound_Flag == false)
                {
                    effect_Sound_Flag = true;
                    // The charge sound loops and the camera shake starts with it; both are stopped
                    // by the state-change block when the state moves on.
                    effect_Sound.Effect_Sound_Play(0, true);
                    cameraShake.SendMessage("Set_Shake", true, SendMessageOptions.DontRequireReceiver);
                }
            }
            else if(attack_Animals.monster_States == Monster_States_Demon.Jump_Attack)
            {
                if(effect_Sound_Flag == false)
                {
                    effect_Sound_Flag = true;
                    effect_Sound.Effect_Sound_Play(4, false);
                }
            }
            else if(attack_Animals.monster_States == Monster_States_Demon.Flame)
            {
                // Runs on every packet while in Flame, passing the full length of the flame clip
                // each time.
                attack_Animals.Set_flame_ParticleSystems(GetComponent<Animation>()[attack_Animals.flameAnimation.name].length);
                
                if(effect_Sound_Flag == false)
                {
                    effect_Sound_Flag = true;
                    effect_Sound.Effect_Sound_Play(1, false);
                }
            }
            else if(attack_Animals.monster_States == Monster_States_Demon.End_Flame)
            {
                // Remaining flame time, floored at 0: a 3-second flame clip with check_time 1.2
                // gives 1.8, and check_time 4 gives 0.
                float particle_time = GetComponent<Animation>()[attack_Animals.flameAnimation.name].length - attack_Animals.check_time;
                
                if(0 > particle_time)
                    particle_time = 0;
                
                attack_Animals.Set_flame_ParticleSystems(particle_time);
            }
            else if(attack_Animals.monster_States == Monster_States_Demon.Idle)
            {
                if(effect_Sound_Flag == false)
                {
                    effect_Sound_Flag = true;
                    effect_Sound.Effect_Sound_Play(5, false);
                }
            }
        }
    }
}
