/*
 * Synchronises a generic attacking animal across Photon, with the master client as the authority.
 * Start and Update call Set_Server or Set_Client to match the current master role. The server side
 * drives the controller, uses a solid collider and takes view ownership, while clients use a
 * trigger collider and ease toward the received pose. OnPhotonSerializeView writes pose, clip name
 * and speed, health and scale, and reads them back in the same order.
 */
using UnityEngine;
 
[System.Serializable]
public class Attack_Animals_Remote : MonoBehaviour
{
//	玩家动画相关
	public Animation _animation;
	PhotonView _PhotonView;
	bool first_flag = false;

	//	玩家移动相关
	Vector3 correctPlayerPos = Vector3.zero;
	Quaternion correctPlayerRot = Quaternion.identity;

	Attack_Animals attack_Animals;
	bool isMaster = false;
	
	float health = 0f;
	
	void Start()
	{
		if (_animation == null)
			_animation = GetComponent(typeof(Animation)) as Animation;

		_PhotonView = GetComponent<PhotonView>();
		attack_Animals = GetComponent<Attack_Animals>();

		if (PhotonNetwork.isMasterClient)
			Set_Server ();
		else
			Set_Client ();
	}

	public void Set_Server()
	{
		isMaster = true;

		attack_Animals.isControll = true;
		// The server keeps animating even when off-screen, whereas clients may cull animation
		// based on renderers.
		_animation.cullingType = AnimationCullingType.AlwaysAnimate;
		attack_Animals.body_collider.isTrigger = false;
		GetComponent<Rigidbody> ().useGravity = false;

		// Taking ownership makes this peer the writer of the serialized stream.
		_PhotonView.TransferOwnership (PhotonNetwork.masterClient);
	}
	
	public void Set_Client()
	{
		isMaster = false;

		attack_Animals.isControll = false;
		_animation.cullingType = AnimationCullingType.BasedOnRenderers;
		attack_Animals.body_collider.isTrigger = true;
		GetComponent<Rigidbody> ().useGravity = false;
	}
	
	void Update()
	{

		if (! PhotonNetwork.isMasterClient)
		{
			if (!isMaster)
			{
				transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
				transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 10);
			} 
			
			else if (isMaster && first_flag)
			{
				Set_Client ();
			}
		} 
		else 
		{
			if (!isMaster)
				Set_Server ();

			// An animal that falls below y = -100 is destroyed through PhotonNetwork.Destroy,
			// which removes it on every peer.
			if (transform.position.y < -100)
				PhotonNetwork.Destroy(gameObject);
		}
	}
	
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		//	这是防止切换关卡后，人物已被删除，但是仍然发送该信息告知模型位置。
		if (_animation == null) return;

		if (attack_Animals == null) return;

		//	用于发送
		if (stream.isWriting)
		{
			stream.SendNext (transform.position);
			stream.SendNext (transform.rotation);

			stream.SendNext (_animation.clip.name);
			stream.SendNext (_animation[_animation.clip.name].speed);

			stream.SendNext (attack_Animals.health);

			// Only the x scale is sent; the receiver applies it uniformly to all three axes.
			stream.SendNext(transform.localScale.x);
		} 
		//	用于获取
		else 
		{
			correctPlayerPos = (Vector3)stream.ReceiveNext ();
			correctPlayerRot = (Quaternion)stream.ReceiveNext ();

			string animationClipName = (string)(stream.ReceiveNext ());
			_animation[animationClipName].speed = (float)stream.ReceiveNext();

			// Setting the clip means that if this peer later becomes the writer, clip.name reports
			// the animation that is currently playing.
			_animation.clip = _animation.GetClip (animationClipName);

			_animation.CrossFade (animationClipName);

			if (attack_Animals.attackAnimation.name == animationClipName)
			{
				// The attack sound plays only when the attack clip is at time 0, i.e. when it is
				// starting.
				if (_animation[animationClipName].time == 0)
					GetComponent<AudioSource>().Play();
			}

			float tempHealth = (float)stream.ReceiveNext ();
			// As with the guardian, Blood fires only on a health drop after the first packet.
			if (first_flag && health > tempHealth)
				attack_Animals.Blood ();

			health = tempHealth;
			attack_Animals.health = health;

			float scale = (float)stream.ReceiveNext ();
			transform.localScale = new Vector3 (scale, scale, scale);
			
			if (!first_flag)
			{
				first_flag = true;
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
			}
		}
	}
}
