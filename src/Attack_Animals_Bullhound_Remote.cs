/*
 * Syncs an Attack_Animals_Bullhound over Photon. The master client runs the AI and physics and
 * streams pose, current clip and speed, health, status, attack type and tag. Other clients switch
 * the AI off, smooth toward the received pose, and replay blood, sounds, camera shake and death
 * from status changes. Update rechecks master status each frame and swaps roles when it changes.
 */
using UnityEngine;

public class Attack_Animals_Bullhound_Remote : MonoBehaviour
{

	public PhotonView _PhotonView;
	private bool first_flag=false;
	private Vector3 correctPlayerPos = Vector3.zero; //We lerp towards this 
	private Quaternion correctPlayerRot = Quaternion.identity; //We lerp towards this
	
	
	public Attack_Animals_Bullhound attack_Animals;
	private bool isMaster; 
	private float health;
	
	
	public Effect_Sound effect_Sound;
	private bool effect_Sound_Flag=false;
	private bool effect_Sound_Flag_Temp=false;
	private int status=0;
	
	private GameObject cameraShake;
	
	
	
	public void Awake() {
		_PhotonView = (PhotonView)GetComponent(typeof(PhotonView));
		// Only the master runs Check_State; clients get a trigger collider and animation culled
		// when not rendered.
		if(PhotonNetwork.isMasterClient)
			Set_Server();
		else
			Set_Client();
		cameraShake=GameObject.FindWithTag("CameraShake");
	}
	
	
	public void Set_Server() {
		isMaster=true;
		attack_Animals.isControll=true;
		GetComponent<Rigidbody>().useGravity=false;
		attack_Animals.body_collider.isTrigger = false;
		GetComponent<Animation>().cullingType=AnimationCullingType.AlwaysAnimate;
	}
	
	public void Set_Client() {
		isMaster=false;
		attack_Animals.isControll=false;
		attack_Animals.body_collider.isTrigger = true;
		GetComponent<Rigidbody>().useGravity=false;
		GetComponent<Animation>().cullingType=AnimationCullingType.BasedOnRenderers;
	}

	public void Update () {
		if(!PhotonNetwork.isMasterClient)
		{
			// Until the first packet arrives, the copy stays where it spawned.
			if(first_flag==true)
			{
				if(!isMaster)
				{
					// Closes a fraction of the remaining gap each frame: at 60 fps about 8% of
					// position and 17% of rotation.
					transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
					transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
				}
				else if(isMaster==true)
				{
					Set_Client();
				}
			}
		}
		else
		{
			// A client that becomes master takes over the AI; below y -100 the network object is
			// destroyed for everyone.
			if(!isMaster)
				Set_Server();
			if(transform.position.y<-100)
				PhotonNetwork.Destroy(gameObject);
		}
	}
	
	
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			// The receiving branch reads these eight values in this same order, so both sides must
			// change together.
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(GetComponent<Animation>().clip.name);
			stream.SendNext(GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed);
			stream.SendNext(attack_Animals.health);
			stream.SendNext(attack_Animals.status);
			stream.SendNext(attack_Animals.attack_type);
			stream.SendNext(gameObject.tag);
		}
		else
		{
			if(attack_Animals==null || effect_Sound==null)
				return;
			// Once local status reaches -99, later packets are ignored, so Death starts only once
			// and the pose freezes.
			if(attack_Animals.status==-99)
				return;
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
			var _name=stream.ReceiveNext();var anim_speed=stream.ReceiveNext();
			GetComponent<Animation>()[(string)_name].speed = System.Convert.ToSingle(anim_speed);
			GetComponent<Animation>().CrossFade((string)_name);
			float _health=System.Convert.ToSingle(stream.ReceiveNext());	
			// Blood replays when received health drops; the first packet is skipped because health
			// starts at 0.
			if(first_flag==true)
			{
				if(health>_health)
					attack_Animals.Blood();
			}
			health=_health;
			attack_Animals.health=health;
			attack_Animals.status=System.Convert.ToInt32(stream.ReceiveNext());
			attack_Animals.attack_type=System.Convert.ToInt32(stream.ReceiveNext());
			gameObject.tag=(string)stream.ReceiveNext();

			if(first_flag==false)
			{
				first_flag=true;
				transform.position=correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}
			// Sounds reset on each status change; effect_Sound_Flag then lets the branches below
			// start their sound once per status.
			if(status!=attack_Animals.status){
				effect_Sound.Effect_Sound_Stop();	
				effect_Sound_Flag=false;
				if(attack_Animals.status==3)
				{
					cameraShake.SendMessage("Start_Shake",SendMessageOptions.DontRequireReceiver);
					effect_Sound.Effect_Sound_Play(0,false);
				}
			}
			status=attack_Animals.status;
			if(attack_Animals.status==-99)
				StartCoroutine(attack_Animals.Death());	
			else if(attack_Animals.status==1 || attack_Animals.status==4)
			{
				if(!effect_Sound_Flag)
				{
					effect_Sound_Flag=true;
					effect_Sound.Effect_Sound_Play(1,false);
				}
			}
			else if(attack_Animals.status==7)
			{
				if(!effect_Sound_Flag)
				{
					effect_Sound_Flag=true;
					effect_Sound.Effect_Sound_Play(0,true);
				}
			}
			else if(attack_Animals.status==8)
			{
				if(!effect_Sound_Flag)
				{
					effect_Sound_Flag=true;
				effect_Sound.Effect_Sound_Play(1,true);
				if(attack_Animals.attack_type==3)
					cameraShake.SendMessage("Start_Shake",SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}//end=======OnPhotonSerializeView
}
