/*
 * Mirrors a boss enemy across clients with Photon. The master client runs attack_Animals and
 * streams its pose, animation clip and speed, health, status, transparency fields, attack type and
 * tag. Other clients smooth toward the received pose in Update and replay the animation. They also
 * fire blood, shader swaps, sounds and camera shake when the received values change. Awake picks
 * the role, and Update reapplies it whenever isMasterClient no longer matches isMaster.
 */
using UnityEngine;

[System.Serializable]
public class Attack_Animals_Hellhound_Boss_Remote : MonoBehaviour {

	public PhotonView _PhotonView;
	/// <summary>
	/// Set once the first packet is read; it gates smoothing in Update and suppresses blood on the
	/// initial health value.
	/// </summary>
	bool first_flag;
	Vector3 correctPlayerPos = Vector3.zero;
	Quaternion correctPlayerRot = Quaternion.identity;
	
	public Attack_Animals_Hellhound_Boss attack_Animals;
	
	bool isMaster;
	/// <summary>
	/// Last received health, compared with the next packet to detect damage.
	/// </summary>
	float health;
	public Effect_Sound effect_Sound;
	/// <summary>
	/// True once the sound for the current status has started; it is cleared only when the status
	/// changes.
	/// </summary>
	bool effect_Sound_Flag;
	bool effect_Sound_Flag_Temp;
	/// <summary>
	/// Last received status, used to detect status changes between packets.
	/// </summary>
	int status;
	
	/// <summary>
	/// Last received transparent_state, so the shader is swapped only when it changes.
	/// </summary>
	int transparent_state;
	
	GameObject cameraShake;

	// Use this for initialization
	public virtual void Awake () {
		_PhotonView = (PhotonView)GetComponent( typeof( PhotonView ) );
		if (PhotonNetwork.isMasterClient)
			Set_Server ();
		else
			Set_Client();
		
		
		// Status 3, and status 8 with attack_type 3, send Start_Shake to this object.
		cameraShake=GameObject.FindWithTag("CameraShake");
	}
	
	public virtual void Set_Server()
	{
		isMaster=true;
		attack_Animals.isControll=true;
		GetComponent<Rigidbody>().useGravity=false;
		// The body collider is solid on the master and a trigger on clients, so collision response
		// happens only where the boss is simulated.
		attack_Animals.body_collider.isTrigger=false;
		// The master keeps animating even when off screen, because its clip and speed are what
		// clients receive.
		GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
		
	}
	
	public virtual void Set_Client()
	{
		isMaster=false;
		attack_Animals.isControll=false;
		attack_Animals.body_collider.isTrigger=true;
		GetComponent<Rigidbody>().useGravity=false;
		GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;
		
	}
	
	
	// Update is called once per frame
	public virtual void Update () {
	
		if (!PhotonNetwork.isMasterClient) {
			// Position closes about 5 times the frame time of the gap per frame, e.g. roughly 8%
			// at 60 fps; rotation closes twice as fast.
			if (first_flag==true)
				if (!isMaster) {
		        	transform.position = Vector3.Lerp (transform.position, correctPlayerPos, Time.deltaTime * 5);
					transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
				}
				
				else if (isMaster==true) 
					Set_Client();
		} 
		else {
			if (!isMaster) {
				Set_Server ();
			}
			
			// Only the master destroys a boss that fell below y -100, removing it for everyone.
			if (transform.position.y<-100)
				PhotonNetwork.Destroy(gameObject);
			
		}

	}
	

	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// The SendNext order here must exactly match the ReceiveNext order below; a new field goes
		// in the same position in both.
		if (stream.isWriting) {
			//	    Server→Client
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(GetComponent<Animation>().clip.name);
			stream.SendNext(GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed);
			stream.SendNext(attack_Animals.health);
			stream.SendNext(attack_Animals.status);
			stream.SendNext(attack_Animals.transparent_flag);
			stream.SendNext(attack_Animals.transparent_state);
			stream.SendNext(attack_Animals.transparent_check_time);
			stream.SendNext(attack_Animals.attack_type);
			stream.SendNext(gameObject.tag);
		} 
		else {
			//	    Client←Server

			if (attack_Animals==null||effect_Sound==null) return;
			// After death, later packets are ignored, so the Death coroutine below starts only
			// once.
			if (attack_Animals.status==-99) return;
			
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
			var clip = stream.ReceiveNext();
			var speed = (float)stream.ReceiveNext();
			
			GetComponent<Animation>()[(string)clip].speed = speed;
			GetComponent<Animation>().CrossFade((string)clip);
			
			
			var health_temp=(float)stream.ReceiveNext();
			// For example, health 100 then 80 plays Blood, while the first packet never does.
			if (first_flag && health>health_temp)
				attack_Animals.Blood();
			health=health_temp;
			
			attack_Animals.health=health;
			attack_Animals.status=(int)stream.ReceiveNext();
			attack_Animals.transparent_flag=(bool)stream.ReceiveNext();
			attack_Animals.transparent_state=(int)stream.ReceiveNext();
			// Only when transparency is on and the state differs from the previous packet: state 1
			// selects shader 1, state 2 selects shader 0, and other values change nothing.
			if (attack_Animals.transparent_flag && transparent_state!=attack_Animals.transparent_state) {
				if (attack_Animals.transparent_state==1)
					attack_Animals.change_shader.Set_Shader(1);
				else if (attack_Animals.transparent_state==2)
					attack_Animals.change_shader.Set_Shader(0);
			}
			transparent_state=attack_Animals.transparent_state;
			attack_Animals.transparent_check_time=(float)stream.ReceiveNext();
			attack_Animals.attack_type=(int)stream.ReceiveNext();
			gameObject.tag=(string)stream.ReceiveNext();
			
			// The first packet snaps directly to the pose instead of lerping from the spawn point.
			if (!first_flag)
			{
				first_flag = true;
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}
			
			// A status change stops the current sound and re-arms effect_Sound_Flag so the new
			// status can start its own sound once.
			if (status!=attack_Animals.status)
			{
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;
				if (attack_Animals.status==3)
				{
					cameraShake.SendMessage("Start_Shake",SendMessageOptions.DontRequireReceiver);
					effect_Sound.Effect_Sound_Play(0,false);
				}

			}
			
			status=attack_Animals.status;
			
			if (attack_Animals.status==-99)
			{
				StartCoroutine(attack_Animals.Death());
			}
			
			else
			{
							// Statuses 1 and 4 play sound 1 with false, status 7 plays sound 0
							// with true, and status 8 plays sound 1 with true.
							if (attack_Animals.status==1 || attack_Animals.status==4)
							{
								if (!effect_Sound_Flag)
								{
									effect_Sound_Flag = true;
									effect_Sound.Effect_Sound_Play(1,false);
								}
							}
							else if (attack_Animals.status==7)
							{
								if (!effect_Sound_Flag)
								{
									effect_Sound_Flag = true;
									effect_Sound.Effect_Sound_Play(0,true);
								}
			
							}
							else if (attack_Animals.status==8)
							{
								if (!effect_Sound_Flag)
								{
									effect_Sound_Flag = true;
									effect_Sound.Effect_Sound_Play(1,true);
									if (attack_Animals.attack_type==3)
										cameraShake.SendMessage("Start_Shake",SendMessageOptions.DontRequireReceiver);
			
								}
			
							}
			}
			
		}
	}
}
