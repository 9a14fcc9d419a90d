/*
 * Keeps a Tree Ent monster in step across a Photon room. The master client writes check time,
 * position, rotation, current clip name and speed, health, state and attack type on each
 * serialization, and other clients read them back in the same order. Clients ease toward the
 * received transform in Update, replay the animation, bleed when health drops, and start one sound
 * or camera shake per state entry. Start picks the server or client setup, and Update reapplies it
 * when the master role moves.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Attack_Animals_Tree_Ent_Remote:MonoBehaviour
{

    //서버-클라이언트로 공격 담당
    public PhotonView _PhotonView;
    /// <summary>
    /// Stays false until the first packet is read, so Update does not ease toward the zero defaults
    /// and the first packet snaps the transform.
    /// </summary>
    bool first_flag=false;

    /// <summary>
    /// Target pose from the latest packet, which Update eases toward on clients.
    /// </summary>
    Vector3 correctPlayerPos = Vector3.zero;
    Quaternion correctPlayerRot = Quaternion.identity;

    public Attack_Animals_Tree_Ent attack_Animals;
    /// <summary>
    /// Records which setup was last applied, so Update can tell when the master role has changed
    /// hands.
    /// </summary>
    bool isMaster=false;


    //체력변수
    float health;

    //Effect 사운드
    public Effect_Sound effect_Sound;
    /// <summary>
    /// Set once the current state's sound or shake has started, and cleared on a state change or by
    /// sound_delay, so each state fires its effect only once per entry.
    /// </summary>
    bool effect_Sound_Flag = false;
    bool effect_Sound_Flag_Temp = false;
    /// <summary>
    /// Last state seen by the reader, compared with each new packet to detect a change.
    /// </summary>
    Monster_States_Tree_Ent monster_States;

    //카메라 쉐이크
    GameObject cameraShake;
    bool Start_Shake_flag = false;


    public virtual void Start()
    {

        //마스터일 때
        if (PhotonNetwork.isMasterClient)
        {
            Set_Server();
        }
        else
            Set_Client();


        // Replaces any inspector value with the component on this object; the reader returns early
        // while it is null.
        effect_Sound = this.gameObject.GetComponent<Effect_Sound>();

        // Start_Shake sends its message to this tagged object.
        cameraShake = GameObject.FindWithTag("CameraShake");
    }

    //서버 설정
    public virtual void Set_Server()
    {
        isMaster = true;

        attack_Animals.isControll = true;
        GetComponent<Rigidbody>().useGravity = false;
        attack_Animals.body_collider.isTrigger = false;
        // The master's clip and speed are what clients copy, so it keeps animating even when not
        // rendered.
        GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;

    }

    //클라이언트 설정
    public virtual void Set_Client()
    {
        isMaster = false;
        attack_Animals.isControll = false;
        // Clients only mirror the master, so their body collider is a trigger and their animation
        // may be culled.
        attack_Animals.body_collider.isTrigger = true;
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;

    }


    //실질적인 클라이언트에 따라 움직임
    public virtual void Update()
    {


        //서버가 아니라면
        if (!PhotonNetwork.isMasterClient)
        {
            //최초 수신 후라면
            if (first_flag)
                //마스터가 아니라면
                if (!isMaster)
                {
                    // Eases a fraction of the remaining gap each frame; at 60 fps, 5 × 1/60 ≈
                    // 0.083 of the distance, with rotation closing twice as fast.
                    transform.position = Vector3.Lerp(transform.position, this.correctPlayerPos, Time.deltaTime * 5);
                    transform.rotation = Quaternion.Lerp(transform.rotation, this.correctPlayerRot, Time.deltaTime * 10);

                }



                //내가 서버라면
                else if (isMaster)
                    Set_Client();
        }
        //나는 서버라면
        else
        {

            // This client has just become master, so it takes over the server setup.
            if (!isMaster)
                Set_Server();

            //y축이 -100보다 작을때 파괴
            if (transform.position.y < -100)
                PhotonNetwork.Destroy(this.gameObject);
        }


    }


    //서버의 정보를 클라이언트에 넘김
    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

        //나라면
        if (stream.isWriting)
        {
            // The reader casts values in this exact order, so both sides must change together.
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

            if (attack_Animals == null || effect_Sound == null)
                return;

            // Once dead, later packets are ignored, so Death is applied only once through this
            // path.
            if (attack_Animals.monster_States == Monster_States_Tree_Ent.Death)
                return;

            attack_Animals.check_time = (float)stream.ReceiveNext();

            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();
            string animation_Name = (string)stream.ReceiveNext();

            float animation_Speed = (float)stream.ReceiveNext();

            attack_Animals.Set_Animation(animation_Name, animation_Speed);

            // For example, 100 then 80 triggers Blood; the first packet is skipped so its starting
            // value is not taken as damage.
            float health_Temp = (float)stream.ReceiveNext();

            //최초가 아니면 피깍임
            if (first_flag == true)
                //체력이 까이면
                if (health > health_Temp)
                    attack_Animals.Blood();

            health = health_Temp;

            attack_Animals.health = health;

            attack_Animals.monster_States = (Monster_States_Tree_Ent)stream.ReceiveNext();
            attack_Animals.attack_type = (int)stream.ReceiveNext();

            //최초라면
            if (first_flag == false)
            {
                first_flag = true;

                // Snaps on the first packet instead of easing from the spawn pose.
                transform.position = correctPlayerPos;
                transform.rotation = correctPlayerRot;
            }


            //모션 상태가 바뀌었을 때
            if (monster_States != attack_Animals.monster_States)
            {
                // A new state stops the sound still playing and re-arms the flag for the new
                // state's effect.
                effect_Sound.Effect_Sound_Stop();
                effect_Sound_Flag = false;



            }

            monster_States = attack_Animals.monster_States;


            //상태에 따른
            if (attack_Animals.monster_States == Monster_States_Tree_Ent.Death)
            {

                attack_Animals.Death();

            }
            // Attack 사운드
            else if (attack_Animals.monster_States == Monster_States_Tree_Ent.Attack)
            {

                //처음으로 정상적으로 대입될 때
                if (effect_Sound_Flag == false)
                {
                    effect_Sound_Flag = true;



                    //돌진 공격일 때
                    if (attack_Animals.attack_type == 2)
                    {

                        //카메라쉐이크 전송
                        StartCoroutine( Start_Shake(1));


                    }
                    else
                    {
                        //공격 효과 사운드 시작
                        effect_Sound.Effect_Sound_Play(Random.Range(2, 7), false);

                        //해당 애니매이션이 끝나면 false로 설정해 계속해서 공격 사운드 생성
                        StartCoroutine(sound_delay(GetComponent<Animation>()[attack_Animals.attackAnimation[attack_Animals.attack_type].name].length) );




                    }
                }

            }

            // 돌진 찍기 준비 사운드
            else if (attack_Animals.monster_States == Monster_States_Tree_Ent.Stomp_Attack_Ready)
            {
                //처음으로 정상적으로 대입될 때
                if (effect_Sound_Flag == false)
                {
                    effect_Sound_Flag = true;

                    effect_Sound.Effect_Sound_Play(1, false);
                }


            }


            //돌진 찍기 사운드
            else if (attack_Animals.monster_States == Monster_States_Tree_Ent.Stomp_Attack)
            {

                //처음으로 정상적으로 대입될 때
                if (effect_Sound_Flag == false)
                {
                    effect_Sound_Flag = true;

                    //카메라쉐이크 전송
                    StartCoroutine(Start_Shake(1));

                }




            }

            else if (attack_Animals.monster_States == Monster_States_Tree_Ent.Idle)
            {
                if (effect_Sound_Flag == false)
                {
                    effect_Sound_Flag = true;

                    // Idle plays sound 7 once per entry into the state.
                    effect_Sound.Effect_Sound_Play(7, false);
                }
            }


        }


    }



    // 카메라 쉐이크
    public virtual IEnumerator Start_Shake(float delay )
    {

        Start_Shake_flag = true;

        yield return new WaitForSeconds(delay);

        // No error if the tagged object has no Start_Shake receiver.
        cameraShake.SendMessage("Start_Shake", SendMessageOptions.DontRequireReceiver);

        //공격 효과 사운드 시작
        effect_Sound.Effect_Sound_Play(0, false);

        yield break;
    }



    //이펙트 사운드용 코루틴
    public virtual IEnumerator sound_delay(float delay)
    {

        yield return new WaitForSeconds(delay);

        // If the state has moved on, the change branch in the reader has already reset the flag.
        if (attack_Animals.monster_States == Monster_States_Tree_Ent.Attack)
            effect_Sound_Flag = false;

        yield break;
    }
}
