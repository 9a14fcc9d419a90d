/*
 * Mirrors a regular hellhound enemy across clients with Photon. The master streams pose, clip and
 * speed, health, status, tag and start_flag. Other clients smooth toward the pose in Update,
 * replay the animation, play the attack sound, and show blood on health loss. On death, clients
 * move the object to a ragdoll layer and tag. Role handling follows the same pattern: Awake picks
 * the role, and Update switches it whenever isMasterClient changes.
 */
using UnityEngine;

[System.Serializable]
public class Attack_Animals_Hellhound_Remote : MonoBehaviour {

	public PhotonView _PhotonView;
	bool first_flag;
	Vector3 correctPlayerPos = Vector3.zero;
	Quaternion correctPlayerRot = Quaternion.identity;
	
	public Attack_Animals_Hellhound attack_Animals;
	
	bool isMaster;
	float health;
	public Effect_Sound effect_Sound;

	
	// Use this for initialization
	public virtual void Awake () {
		_PhotonView = (PhotonView)GetComponent( typeof( PhotonView ) );
		if (PhotonNetwork.isMasterClient)
			Set_Server ();
		else
			Set_Client();

	}

	public virtual void Set_Server()
	{
		isMaster=true;
		attack_Animals.isControll=true;
		GetComponent<Rigidbody>().useGravity=false;
		// The master animates even off screen, because clients copy its current clip and speed.
		GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
		
	}
	
	public virtual void Set_Client()
	{
		isMaster=false;
		attack_Animals.isControll=false;
		GetComponent<Rigidbody>().useGravity=false;
		GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;
		
	}
	
	
	// Update is called once per frame
	public virtual void Update () {
	
		if (!PhotonNetwork.isMasterClient) {
			if (first_flag==true)
				if (!isMaster) {
		        	// The factors 5 and 10 scale with frame time, so smoothing runs at a fixed
		        	// rate per second.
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
			
			// Only the master removes an enemy that fell below y -100, for all clients.
			if (transform.position.y<-100)
				PhotonNetwork.Destroy(gameObject);
			
		}

	}
	

	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// The SendNext order must match the ReceiveNext order in the else branch field for field.
		if (stream.isWriting) {
			//	    Server→Client
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(GetComponent<Animation>().clip.name);
			stream.SendNext(GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed);
			stream.SendNext(attack_Animals.health);
			stream.SendNext(attack_Animals.status);
			stream.SendNext(gameObject.tag);
			stream.SendNext(attack_Animals.start_flag);
		} 
		else {
			//	    Client←Server
			if (attack_Animals==null||effect_Sound==null) return;
			// Once dead, further packets are skipped, so the death handling below runs only once.
			if (attack_Animals.status==-99) return;
			
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
			var clip = stream.ReceiveNext();
			var speed = (float)stream.ReceiveNext();
			
			GetComponent<Animation>()[(string)clip].speed = speed;
			GetComponent<Animation>().CrossFade((string)clip);
			
			// Sound 0 plays when the received clip is the attack clip and its state time reads 0.
			if (attack_Animals.attackAnimation.name==(string)clip)
			{
				if (GetComponent<Animation>()[(string)clip].time==0)
				{
					effect_Sound.Effect_Sound_Play(0,false);
			
				}
			}
			
			
			var health_temp=(float)stream.ReceiveNext();
			// Blood plays only on a health drop after the first packet.
			if (first_flag && health>health_temp)
				attack_Animals.Blood();
			health=health_temp;
			
			attack_Animals.health=health;
			attack_Animals.status=(int)stream.ReceiveNext();
			gameObject.tag=(string)stream.ReceiveNext();
			attack_Animals.start_flag=(bool)stream.ReceiveNext();
			
			// The ragdoll tag overrides the tag just received, and the layer change applies from
			// this packet onward.
			if (attack_Animals.status==-99)
			{
				gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
				gameObject.tag = "Ragdoll";
				effect_Sound.Effect_Sound_Play(1,false);
			}
			// The first packet places the enemy directly at the received pose.
			if (!first_flag)
			{
				first_flag = true;
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}
			
		}
	}
	
	
}
