/*
 * Mirrors a chimera monster across a Photon room. The master client runs the AI on the attached
 * Attack_Animals_Chimera and streams its state. Every other client receives that state, eases its
 * transform toward it, and replays animation, blood and sound. Start picks the role, and Update
 * picks it again when master status changes. OnPhotonSerializeView writes and reads one fixed
 * sequence of values, and both sides must keep that sequence in the same order.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Attack_Animals_Chimera_Remote : MonoBehaviour
{
	public PhotonView _PhotonView;
	/// <summary>
	/// Set once the first state packet has arrived; until then the client neither interpolates nor
	/// spawns blood for health changes.
	/// </summary>
	bool first_flag;
	Vector3 correctPlayerPos = Vector3.zero;
	Quaternion correctPlayerRot = Quaternion.identity;

	public Attack_Animals_Chimera attack_Animals;

	/// <summary>
	/// Role this instance last configured itself for; it is compared with
	/// PhotonNetwork.isMasterClient each frame to catch a master switch.
	/// </summary>
	bool isMaster;
	
	float health;
	
	public Effect_Sound effect_Sound;
	bool effect_Sound_Flag;
	bool effect_Sound_Flag_Temp;
	
	/// <summary>
	/// State from the previous packet; a change stops the current sound so the new state can start
	/// its own.
	/// </summary>
	Monster_States_Chimera monster_States;

	GameObject cameraShake;
	bool Start_Shake_flag;

	int attack_type;

	public virtual void Start ()
	{
		if (PhotonNetwork.isMasterClient)
			Set_Server ();
		else
			Set_Client ();

		effect_Sound = (Effect_Sound)gameObject.GetComponent (typeof(Effect_Sound));
		cameraShake = GameObject.FindWithTag ("CameraShake");
	}

	/// <summary>
	/// Gives AI control to the local script and makes the body collider solid; AlwaysAnimate keeps
	/// clips advancing even when nothing renders them.
	/// </summary>
	public virtual void Set_Server ()
	{
		isMaster = true;
		attack_Animals.isControll = true;

		GetComponent<Rigidbody> ().useGravity = false;
		
		attack_Animals.body_collider.isTrigger = false;

		GetComponent<Animation> ().cullingType = AnimationCullingType.AlwaysAnimate;
	}

	/// <summary>
	/// Turns the local copy into a follower: the AI is off and the collider is a trigger, so
	/// position comes only from the network.
	/// </summary>
	public virtual void Set_Client ()
	{
		isMaster = false;
		attack_Animals.isControll = false;
		
		attack_Animals.body_collider.isTrigger = true;

		GetComponent<Rigidbody> ().useGravity = false;

		GetComponent<Animation> ().cullingType = AnimationCullingType.BasedOnRenderers;
	}

	public virtual void Update ()
	{
		// On a non-master, interpolation starts only after the first packet; an instance still
		// marked master here has lost that role and downgrades to client.
		if (!PhotonNetwork.isMasterClient) {
			if (first_flag || isMaster)
				if (!isMaster) {
					// Covers a fraction of the remaining gap each frame: at 60 fps, about 8% for
					// position and 17% for rotation.
					transform.position = Vector3.Lerp (transform.position, correctPlayerPos, Time.deltaTime * 5);
					transform.rotation = Quaternion.Lerp (transform.rotation, correctPlayerRot, Time.deltaTime * 10);
				} else if (isMaster)
					Set_Client ();

		} else {

			if (!isMaster)
				Set_Server ();

			// Only the master destroys the networked object, once it has fallen below -100 on y.
			if (transform.position.y < -100) {
				PhotonNetwork.Destroy (gameObject);
			}
		}
	}
	
	public virtual void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
		// Write order is check time, position, rotation, clip name, clip speed, health, state,
		// attack type; the read branch consumes them in exactly this order.
		if (stream.isWriting) {

			stream.SendNext (attack_Animals.check_time);

			stream.SendNext (transform.position);
			stream.SendNext (transform.rotation);
			
			stream.SendNext (GetComponent<Animation> ().clip.name);
			stream.SendNext (GetComponent<Animation> () [GetComponent<Animation> ().clip.name].speed);
			
			stream.SendNext (attack_Animals.health);

			stream.SendNext (attack_Animals.monster_States);

			stream.SendNext (attack_Animals.attack_type);
			
		} else {

			if (attack_Animals == null || effect_Sound == null)
				return;
			
			if (attack_Animals.monster_States == Monster_States_Chimera.Death)
				return;
			
			attack_Animals.check_time = (float)stream.ReceiveNext ();
			
			correctPlayerPos = (Vector3)stream.ReceiveNext ();
			correctPlayerRot = (Quaternion)stream.ReceiveNext ();
			
			string _animation_clip = (string)stream.ReceiveNext ();
			float _animation_speed = (float)stream.ReceiveNext ();
			attack_Animals.Set_Animation (_animation_clip, _animation_speed);

			float _health = (float)stream.ReceiveNext ();
			// Health lower than the previous packet means a hit, so blood is shown; it is skipped
			// until an earlier value exists.
			if (first_flag && health > _health) {
				attack_Animals.Blood ();
			}
			health = _health;
			attack_Animals.health = health;

			attack_Animals.monster_States = (Monster_States_Chimera)stream.ReceiveNext ();
			
			attack_Animals.attack_type = (int)stream.ReceiveNext ();
			
			// First packet snaps the transform to the received pose instead of sliding from the
			// spawn point.
			if (!first_flag) {
				first_flag = true;
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}

			if (monster_States != attack_Animals.monster_States) {
				effect_Sound.Effect_Sound_Stop ();
				effect_Sound_Flag = false;
			}

			monster_States = attack_Animals.monster_States;
			if (attack_Animals.monster_States == Monster_States_Chimera.Death) {
				attack_Animals.Death ();
			} else if (attack_Animals.monster_States == Monster_States_Chimera.Attack) {
				
				// Attack sound index is attack type plus one, so type 0 plays sound 1; the flag
				// blocks replays until sound_delay clears it after the clip's length.
				if (!effect_Sound_Flag) {
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play (attack_Animals.attack_type + 1, false);
					StartCoroutine (sound_delay (GetComponent<Animation> () [attack_Animals.attackAnimation [attack_Animals.attack_type].name].length));
				}
				attack_type = attack_Animals.attack_type;
				
			} else if (attack_Animals.monster_States == Monster_States_Chimera.Stomp_Attack) {
				// Random sound index from 1 up to, but not including, the number of attack clips.
				effect_Sound.Effect_Sound_Play_isPlaying (Random.Range (1, attack_Animals.attackAnimation.Length), false);
			} else if (attack_Animals.monster_States == Monster_States_Chimera.Idle) {
				if (!effect_Sound_Flag) {
					effect_Sound_Flag = true;
					effect_Sound.Effect_Sound_Play (0, false);
				}
			}
		}
	}

	/// <summary>
	/// Re-arms the attack sound only if the state is still Attack once the delay ends; any other
	/// state change already reset the flag.
	/// </summary>
	public virtual IEnumerator sound_delay (float delay)
	{
		yield return new WaitForSeconds (delay);
		if (attack_Animals.monster_States == Monster_States_Chimera.Attack)
			effect_Sound_Flag = false;
	}
}
