/*
 * Networks a troll monster over Photon. The master client simulates it and streams its timer,
 * pose, animation, health, state and attack type. Other clients move smoothly toward the received
 * pose and replay sounds and camera shakes. Start picks the server or client setup, and Update
 * re-runs that setup when master status changes, so a client that becomes master takes control. A
 * received state change resets the sound flag and the shake timer. The new state then picks the
 * sound and may arm a delayed shake, which Update fires through Start_Shake using check_time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Attack_Animals_Troll_Remote : MonoBehaviour {

    public PhotonView _PhotonView;
    /// <summary>
    /// Stays false until the first snapshot arrives; until then Update does no interpolation and a
    /// health drop does not call Blood.
    /// </summary>
    private bool first_flag = false;

    /// <summary>
    /// Target pose from the last snapshot, which non-master clients lerp toward in Update.
    /// </summary>
    Vector3 correctPlayerPos = Vector3.zero;
    Quaternion correctPlayerRot = Quaternion.identity;

    public Attack_Animals_Troll attack_Animals;

    /// <summary>
    /// Role last applied, compared with PhotonNetwork.isMasterClient in Update to detect a change
    /// of master.
    /// </summary>
    bool isMaster;
	
	/// <summary>
	/// Last received health, used to detect damage between snapshots.
	/// </summary>
	float health;
	
	public Effect_Sound effect_Sound;
	/// <summary>
	/// Set once a state's sound has played, so repeated snapshots in that state don't replay it;
	/// cleared on a state change or by sound_delay.
	/// </summary>
	bool effect_Sound_Flag;
	bool effect_Sound_Flag_Temp;
    Monster_States_Troll monster_States;

    GameObject cameraShake;
    /// <summary>
    /// Seconds since the shake was last armed or reset, advanced in Update.
    /// </summary>
    float check_time;
    bool Start_Shake_flag = false;
    float Start_Shake_time;

    public virtual void Start()
    {
        if (PhotonNetwork.isMasterClient)
            Set_Server();
        else
            Set_Client();

        cameraShake = GameObject.FindWithTag("CameraShake");
    }

    public virtual void Set_Server()
    {
        isMaster = true;
        attack_Animals.isControll = true;
        GetComponent<Rigidbody>().useGravity = false;
        attack_Animals.body_collider.isTrigger = false;
        // AlwaysAnimate keeps the master's animation running even when the troll is off screen.
        GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
    }

    public virtual void Set_Client()
    {
        isMaster = false;
        attack_Animals.isControll = false;
        attack_Animals.body_collider.isTrigger = true;
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;

    }

    public virtual void Update()
    {
        check_time += Time.deltaTime;
        Start_Shake();

        
        if (!PhotonNetwork.isMasterClient)
        {
            if (first_flag)
            {
                if (!isMaster) {
                    // Each frame closes a fixed fraction of the gap: at 60 fps, 5/60 is about 8%
                    // of the remaining distance. Rotation closes twice as fast.
                    transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
                    transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
                }
                else if (isMaster)
                    Set_Client();
            }
        }
        else
        {
            // A client that has just become master switches to the server setup.
            if (!isMaster)
                Set_Server();
            
    		// The master destroys the troll for everyone once it falls below y = -100.
    		if(transform.position.y < -100)
    			PhotonNetwork.Destroy(gameObject);
        }
    }

    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

        if (stream.isWriting)
        {
            // The eight values are written in the same order the reading branch reads them.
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
            if(attack_Animals == null || effect_Sound == null)
                return;

            // Once the local copy is dead, snapshots are ignored, so Death runs only once.
            if (attack_Animals.monster_States == Monster_States_Troll.Death)
                return;
			
            attack_Animals.check_time = (float)stream.ReceiveNext();
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();
            string animationName = (string)stream.ReceiveNext();
            float animationSpeed = (float)stream.ReceiveNext();
            attack_Animals.Set_Animation(animationName, animationSpeed);
            float receiveHealth = (float)stream.ReceiveNext();

			// Blood runs only when health drops, e.g. from 500 to 480. It is skipped on the first
			// snapshot, where the stored health is still 0.
			if (first_flag && health > receiveHealth)
				attack_Animals.Blood ();

			health = receiveHealth;
			attack_Animals.health = health;
			attack_Animals.monster_States = (Monster_States_Troll)stream.ReceiveNext();
            attack_Animals.attack_type = (int)stream.ReceiveNext();
            if (!first_flag)
            {
                first_flag = true;
                // The first snapshot sets the pose directly instead of lerping from the spawn
                // point.
                transform.position = correctPlayerPos;
                transform.rotation = correctPlayerRot;
            }
			// monster_States still holds the state from the previous snapshot here.
			if (monster_States != attack_Animals.monster_States) {
				effect_Sound.Effect_Sound_Stop ();
				effect_Sound_Flag = false;
                check_time = 0;
                Start_Shake_time = 0;
                Start_Shake_flag = false;
			}
            monster_States = attack_Animals.monster_States;
            if (attack_Animals.monster_States == Monster_States_Troll.Death)
            {
                attack_Animals.Death();
            }
			else if(attack_Animals.monster_States == Monster_States_Troll.Attack) {
				if(!effect_Sound_Flag) {
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play (Random.Range(1, 6), false);
                    // Clears the flag after the attack clip's length, so a repeated attack in the
                    // same state plays its sound again.
                    StartCoroutine(sound_delay(GetComponent<Animation>()[attack_Animals.attackAnimation[attack_Animals.attack_type].name].length));
                    // Attack types 0 and 2 arm a shake that fires 0.8 s later.
                    if (attack_Animals.attack_type == 0 || attack_Animals.attack_type == 2)
                    {
                        Set_Start_Shake(0.8f);
                    }
                }

			} else if(attack_Animals.monster_States == Monster_States_Troll.Stomp_Attack_Ready) {
				if(!effect_Sound_Flag) {
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play (8, false);
				}
				
			} else if(attack_Animals.monster_States == Monster_States_Troll.Stomp_Attack) {
				if(!effect_Sound_Flag) {
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play (2, false);
                    Set_Start_Shake(1);
                }
			}
            else if (attack_Animals.monster_States == Monster_States_Troll.Idle)
            {
                if (!effect_Sound_Flag)
                {
                    effect_Sound_Flag = true;
                    effect_Sound.Effect_Sound_Play(7, false);
                }
            }
		}
	}
	
    public virtual void Set_Start_Shake(float _Start_Shake_time)
    {
        check_time = 0;
        Start_Shake_time = _Start_Shake_time;
        Start_Shake_flag = true;
    }

    public virtual void  Start_Shake()
    {
        

        if (!Start_Shake_flag)
           return ;


        // For example, when armed with 1, the shake fires on the first Update where check_time
        // reaches 1 s, then disarms.
        if (check_time >= Start_Shake_time)
        {
            check_time = 0;
            Start_Shake_time = 0;
            Start_Shake_flag = false;
            cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);
            effect_Sound.Effect_Sound_Play(0, false);
        }
    }

    public virtual IEnumerator sound_delay(float delay) {
		yield return new WaitForSeconds (delay);
		
		// The flag is cleared only if the troll is still attacking.
		if( attack_Animals.monster_States == Monster_States_Troll.Attack)
			effect_Sound_Flag   = false; 
	}
}
