/*
 * A networked animal carcass that a hunter can hold through a hinge joint, eat down, and finally
 * dissolve and destroy. The owner's check_time counts time without a hunter. Start_Destroy runs
 * when check_time reaches destroy_time or when eat falls to zero. It moves the bodies to
 * Ragdoll_No_Eat, enables the dissolve shaders and sets destroy_flag. Once a dissolve reaches 0.9,
 * the owner removes the object over the network. Non-owners send requests by RPC to the owner, or
 * to the master client for scene views, and take their state from OnPhotonSerializeView.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
[System.Serializable]
public class Ragdoll_Animals : MonoBehaviour{
	
	public float size_grade = 1f;
	
	/// <summary>
	/// Seconds spent without a hunter. Set_Hunter, Set_Eat and Net_Set_Hunter reset it, and remotes
	/// overwrite it from the stream.
	/// </summary>
	public float check_time = 0;
	public float destroy_time = 30;
	
	public float eat = 0;
	public float eat_max = 100;
	public GameObject hunter;
	/// <summary>
	/// The PhotonView viewID of the holder, or -1 when nobody holds the carcass.
	/// </summary>
	private int hunter_ID = -1;
	private bool destroy_flag;
	/// <summary>
	/// The last destroy_flag seen from the stream, so that remotes apply the layer and shader
	/// change only once.
	/// </summary>
	private bool destroy_flag_temp;
	public _ExtraShaders_Dissolve[] dissolve;
	private PhotonView _PhotonView;
	/// <summary>
	/// Stays false until the first packet arrives. That packet snaps the pose, and only after it do
	/// remotes smooth toward the owner's pose.
	/// </summary>
	private bool first_flag;
	private Vector3 correctPlayerPos = Vector3.zero;
	private Quaternion correctPlayerRot = Quaternion.identity;
	
	private bool isMaster;
	private object character_Info;
	public bool sound_flag;
	private bool destroy_completed_flag;
	public float velocity_magnitude = 2.0f;
	
	
	public Ragdoll_Animals(){
	}
	void  Start (){
		Set_Ragdoll();
		
		if(GetComponent<AudioSource>()){
			GetComponent<AudioSource>().playOnAwake = false;
			GetComponent<AudioSource>().minDistance = size_grade * 2;
			// Min distance is twice size_grade with a floor of 10: size 3 gives 6, which is raised
			// to 10, and size 8 gives 16.
			if(10 > GetComponent<AudioSource>().minDistance)
				GetComponent<AudioSource>().minDistance = 10;
		}
		
		
		_PhotonView = GetComponent(typeof(PhotonView))as PhotonView;
		
		// This setting is global to physics, so no two Ragdoll-layer bodies in the scene collide.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ragdoll"),LayerMask.NameToLayer("Ragdoll")); 
		Set_ExtraShaders_Dissolve(false);
		
		eat = eat_max;
		
		// The owner sets sound_flag so that its first serialized packet tells remotes to play the
		// sound too.
		if(_PhotonView.isMine){
			isMaster = true;
			sound_flag = true;
			if(GetComponent<AudioSource>()) GetComponent<AudioSource>().Play();
		}
		
		// Projection makes joints pull stretched limbs back when the joint error gets too large.
		Set_Joint_Projection();
	}
	public virtual void  Set_Joint_Projection (){
		
		
		foreach(CharacterJoint _CharacterJoint in gameObject.GetComponentsInChildren(typeof(CharacterJoint))){
			_CharacterJoint.enableProjection = true;
		}
	}
	public virtual void  Set_Size_Grade ( float  _size_grade  ){
		size_grade = _size_grade;
	}
	void  Update (){
		// After the network destroy has been issued, Update stops, so the destroy is not requested
		// again.
		if(destroy_completed_flag) return;
		if(destroy_flag){
			if(Get_ExtraShaders_Dissolve()){
				if(_PhotonView.isMine){
					
					PhotonNetwork.Destroy(gameObject);
					destroy_completed_flag = true;
				}
				
			}
		}else{
			
			
			if(!hunter){
				
				// Only the owner advances the timer, but remotes receive it from the stream and
				// may also reach Start_Destroy below.
				if(_PhotonView && _PhotonView.isMine) check_time += Time.deltaTime;	
				
				// When the hunter lets go, the bodies go back to Ragdoll so the carcass can be
				// grabbed and eaten again.
				if(LayerMask.LayerToName(gameObject.layer) == "Ragdoll_No_Eat"){
					Set_GameObject_Layer("Ragdoll");
				}	
				
			}
			if(check_time >= destroy_time){
				Start_Destroy();
			}
		}
		
		if(_PhotonView.isMine){
			
			
			if(!isMaster) isMaster = true;
			
		}else{
			
			// Remotes correct their pose only while nobody holds the carcass and it moves faster
			// than velocity_magnitude. At 60 fps the blend factor is about 0.083 per frame.
			if(first_flag && (!hunter && GetComponent<Rigidbody>().velocity.magnitude > velocity_magnitude)){
				transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
				transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5);
			}
		}
	}
	public virtual void  Start_Destroy (){
		Set_GameObject_Layer("Ragdoll_No_Eat");
		
		Set_ExtraShaders_Dissolve(true);
		destroy_flag = true;
	}
	public virtual bool  Get_ExtraShaders_Dissolve (){
		
		
		// With no dissolve components the carcass counts as finished at once. Otherwise it is
		// finished as soon as any one of them reaches 0.9.
		if(dissolve.Length == 0){
			return true;
		}else{
			for(int a=0;a<dissolve.Length;a++){
				
				if(dissolve[a].m_fTime >= 0.9f){
					
					return true;
				}
			}
		}
		return false;
	}
	public virtual void  Set_ExtraShaders_Dissolve ( bool  flag  ){
		
		for(int a=0;a<dissolve.Length;a++){
			if(dissolve[a]) dissolve[a].enabled = flag;
		}
	}
	public virtual void  Set_Hunter ( GameObject  _hunter  ){
		// The given hunter must have a PhotonView. The owner stores the hunter directly. Other
		// clients forward its viewID by RPC, and the joint is attached in the parameterless
		// Set_Hunter.
		hunter_ID = ((PhotonView)_hunter.GetComponent(typeof(PhotonView))).viewID;
		
		if(_PhotonView.isMine){
			
			hunter = _hunter;
			check_time = 0;
			
		}else if(_PhotonView.isSceneView){
			_PhotonView.RPC("Net_Set_Hunter",PhotonTargets.MasterClient,hunter_ID);
		}else{
			
			
			_PhotonView.RPC("Net_Set_Hunter",_PhotonView.owner,hunter_ID);
		}
	}
	public virtual void  Set_Destroy (){
		// Requests go to whoever can act on them: the local copy when owned, the master client for
		// scene views, otherwise the owner.
		if(_PhotonView.isMine){
			
			Net_Destroy();
			
		}else if(_PhotonView.isSceneView){
			_PhotonView.RPC("Net_Destroy",PhotonTargets.MasterClient);
		}else{
			
			_PhotonView.RPC("Net_Destroy",_PhotonView.owner);
		}
	}
	public virtual void  Reset_Hunter (){
		// Sending -1 through the same RPC makes the receiver detach the hunter.
		hunter_ID = -1;
		
		if(_PhotonView.isMine){
			hunter = null;
		}else if(_PhotonView.isSceneView){
			
			_PhotonView.RPC("Net_Set_Hunter",PhotonTargets.MasterClient,hunter_ID);
		}else{
			
			_PhotonView.RPC("Net_Set_Hunter",_PhotonView.owner,hunter_ID);
		}
	}
	public virtual void  Send_Eat ( float  _eat  ){
		// This always goes by RPC, even when this client is the owner.
		if(_PhotonView.isSceneView){
			_PhotonView.RPC("Net_Set_Eat",PhotonTargets.MasterClient, _eat);
		}else{
			
			_PhotonView.RPC("Net_Set_Eat",_PhotonView.owner, _eat);
		}
	}
	public virtual void  Set_Eat ( float  _eat  ){
		// Bites are ignored once the carcass is dissolving. With eat_max 100 and bites of 30, eat
		// falls to 70, 40, 10 and then -20, and the fourth bite starts the destroy.
		if(destroy_flag) return;
		eat -= _eat;
		
		// Each bite resets the idle timer, so a carcass being eaten is not removed.
		check_time = 0;
		
		if(eat <= 0){
			Debug.Log("Set_Eat=====================");
			Start_Destroy();
		}
	}
	void  OnPhotonSerializeView ( PhotonStream  stream  ,   PhotonMessageInfo  info  ){
		
		if(stream.isWriting){
			
			// The order of writes here must match the order of reads below exactly.
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(GetComponent<Rigidbody>().velocity);
			stream.SendNext(check_time);
			stream.SendNext(eat);
			stream.SendNext(hunter_ID);
			stream.SendNext(sound_flag);
			stream.SendNext(destroy_flag);
			stream.SendNext(size_grade);
			// sound_flag is sent as true only once, so clients that join later do not replay the
			// sound.
			sound_flag = false;
			
		}else{
			
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
			
			Vector3 RigVelocity = (Vector3)stream.ReceiveNext();
			
			// The velocity is taken only when the carcass is free and moving above the threshold,
			// so small jitters do not override local physics.
			if(!hunter && RigVelocity.magnitude > velocity_magnitude) GetComponent<Rigidbody>().velocity = RigVelocity;
			
			float tmp_check_time = (float)stream.ReceiveNext();
			float tmp_eat = (float)stream.ReceiveNext();
			int tmp_hunter = (int)stream.ReceiveNext();
			sound_flag = (bool)stream.ReceiveNext();
			destroy_flag = (bool)stream.ReceiveNext();
			
			
			// A changed holder ID re-runs the joint logic, which attaches or detaches this
			// carcass.
			if(hunter_ID != tmp_hunter){
				hunter_ID = tmp_hunter;
				Set_Hunter();
			}
			check_time = tmp_check_time;
			eat = tmp_eat;
			
			// size_grade is read last because it is written last.
			size_grade = (float)stream.ReceiveNext();
			
			// The first packet snaps straight to the owner's pose instead of lerping from the
			// spawn point.
			if(!first_flag){
				first_flag = true;
				transform.position = correctPlayerPos;
				transform.rotation = correctPlayerRot;
				
				if(GetComponent<AudioSource>()){
					GetComponent<AudioSource>().minDistance = size_grade * 2;
					if(10 > GetComponent<AudioSource>().minDistance)
						GetComponent<AudioSource>().minDistance = 10;
				}
				
				
				if(sound_flag && GetComponent<AudioSource>()) GetComponent<AudioSource>().Play();
			}
			
			// destroy_flag starts false, so this block runs when the owner's flag first turns
			// true.
			if(destroy_flag != destroy_flag_temp){
				destroy_flag_temp = destroy_flag;
				
				Set_GameObject_Layer("Ragdoll_No_Eat");
				Set_ExtraShaders_Dissolve(true);
				
			}
		}
	}
	public virtual void  Set_Hunter (){
		
		// An ID of -1 clears the hunter's hinge connection and restores the Ragdoll layer. Any
		// other ID links the CatchPoint child's Rigidbody to the hunter's hinge. If no view has
		// that ID, the method returns and the hunter stays null.
		if(hunter_ID == -1){
			if(hunter){
				HingeJoint _HingeJoint = hunter.GetComponentInChildren(typeof(HingeJoint))as HingeJoint;
				_HingeJoint.connectedBody = null;
				hunter = null;
				
				Set_GameObject_Layer("Ragdoll");
			}
		}else{
			hunter = Find_Player(hunter_ID);
			if(hunter == null) return;
			CatchPoint _CatchPoint = gameObject.GetComponentInChildren(typeof(CatchPoint))as CatchPoint;
			
			Set_GameObject_Layer("Ragdoll_No_Eat");
			
			HingeJoint _HingeJoint = hunter.GetComponentInChildren(typeof(HingeJoint))as HingeJoint;
			_HingeJoint.connectedBody = _CatchPoint.gameObject.GetComponent(typeof(Rigidbody))as Rigidbody;
		}
	}
	public virtual GameObject  Find_Player ( int  _hunter_ID  ){
		// The lookup is by viewID, and null means no such view is in the room.
		PhotonView _PhotonView = PhotonView.Find(_hunter_ID) as PhotonView;
		
		if( _PhotonView != null)
			return _PhotonView.gameObject;
		else
			return null;
	}
	public virtual void  Set_GameObject_Layer ( string  name  ){
		// Only children carrying a Rigidbody change layer; other children keep theirs.
		foreach(Rigidbody _Rigidbody in gameObject.GetComponentsInChildren(typeof(Rigidbody))){
			_Rigidbody.gameObject.layer = LayerMask.NameToLayer(name);
		}
	}
	public virtual void  Set_Ragdoll (){
		foreach(Rigidbody _Rigidbody in gameObject.GetComponentsInChildren(typeof(Rigidbody))){
			_Rigidbody.drag = 0.01f;
			_Rigidbody.angularDrag = 0.05f;
			// Sets max angular velocity on every body at start: Unity's default 7 rad/s, so the
			// parts can turn.
			_Rigidbody.maxAngularVelocity = 7;
		}
	}
	[PunRPC]
	public virtual void  Net_Set_Hunter ( int  _hunter_ID  ){
		Debug.Log(("hunter=========================")+( _hunter_ID));
		hunter_ID = _hunter_ID;
		// A new holder also restarts the idle timer.
		check_time = 0;
		
		Set_Hunter();
	}
	[PunRPC]
	public virtual void  Net_Set_Eat ( float  _eat  ){
		Set_Eat(_eat);
	}
	[PunRPC]
	public virtual void  Net_Destroy (){
		Debug.Log("Net_Destroy==============");
		Start_Destroy();
	}
}
