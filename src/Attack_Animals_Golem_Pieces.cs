/*
 * Drives a golem-pieces object whose animation follows its state on the master client. While Idle,
 * a trigger hit from an object whose root is on a player layer switches it to IntoGolem and plays
 * sound 0. When that clip's time reaches its length, it finds the scene's controller, has it spawn
 * the golem here and destroys itself over the network. The controller's Destroy_Golem reaches
 * Set_monster_States by SendMessage, and other clients get the state, clip name and speed each
 * serialization and replay them.
 */
using UnityEngine;

public enum Monster_States_Golem_Pieces
{
	Idle,
	IntoPices,
	IntoGolem
}

[System.Serializable]
public class Attack_Animals_Golem_Pieces : MonoBehaviour
{
	public Effect_Sound			effect_Sound;

	public AnimationClip    	idleAnimation;
	public AnimationClip    	intoGolemAnimation;
	public AnimationClip    	intoPiecesAnimation;

	public Attack_Animals_Golem_Controller	 	attack_Animals_Golem_Controller;
	public Monster_States_Golem_Pieces		 	monster_States;
	/// <summary>
	/// Last received state, compared on non-master clients to spot a state change.
	/// </summary>
	public Monster_States_Golem_Pieces			monster_States_temp;

	/////////////////

	private bool effect_Sound_Flag;

	public virtual void Start ()
	{

	}

	public virtual void Update ()
	{
		if(!PhotonNetwork.isMasterClient)
			return;

		Check_State();
	}

	//상태 체크
	
	public virtual void Check_State (){
		if(monster_States == Monster_States_Golem_Pieces.Idle)
			Idle();
		else if(monster_States == Monster_States_Golem_Pieces.IntoGolem)
			IntoGolem();
		else if(monster_States == Monster_States_Golem_Pieces.IntoPices)
			IntoPices();
	}

	//상태

	public virtual void Idle (){
		Set_Animation(idleAnimation,	1);
	}

	public virtual void IntoGolem (){
		Set_Animation(intoGolemAnimation,	1);


		if( GetComponent<Animation>()[intoGolemAnimation.name].time >= GetComponent<Animation>()[intoGolemAnimation.name].length ){
			Search_Attack_Animals_Golem_Controller();
			
			// With no controller found, the state stays IntoGolem and the search repeats every
			// frame.
			if(attack_Animals_Golem_Controller != null){
				attack_Animals_Golem_Controller.Create_Golem(transform);

				PhotonNetwork.Destroy	(gameObject);

			}
		}
	}

	public virtual void IntoPices (){
		Set_Animation(intoPiecesAnimation,	0.5f);
	}


	public virtual void OnTriggerEnter(Collider other) {
		if(!PhotonNetwork.isMasterClient)
			return;

		if(monster_States != Monster_States_Golem_Pieces.Idle)
			return;

		// Checks the root object's layer, so a collider on any child of a player counts.
		if(	other.transform.root.gameObject.layer == LayerMask.NameToLayer("Player") ||
			other.transform.root.gameObject.layer == LayerMask.NameToLayer("Player_1") ||
			other.transform.root.gameObject.layer == LayerMask.NameToLayer("Player_2") ||
			other.transform.root.gameObject.layer == LayerMask.NameToLayer("Player_3") )
		{
			monster_States = Monster_States_Golem_Pieces.IntoGolem;
			effect_Sound.Effect_Sound_Play(0, false);
		}
	}

	//컨트롤러 서치

	public virtual void Search_Attack_Animals_Golem_Controller (){
		attack_Animals_Golem_Controller				= (Attack_Animals_Golem_Controller)GameObject.FindObjectOfType(typeof(Attack_Animals_Golem_Controller));
	}

	//애니매이션 셋팅

	public virtual void Set_Animation(AnimationClip	animation_clip, float animation_speed){
		GetComponent<Animation>()[animation_clip.name].speed = animation_speed;
		// Storing the clip lets OnPhotonSerializeView read its name and speed.
		GetComponent<Animation>().clip = animation_clip;

		GetComponent<Animation>().CrossFade(animation_clip.name);
	}

	/// <summary>
	/// String form used by receivers; it leaves the component's clip unchanged.
	/// </summary>
	public virtual void Set_Animation(string	animation_clip, float animation_speed){
		GetComponent<Animation>()[animation_clip].speed = animation_speed;

		GetComponent<Animation>().CrossFade(animation_clip);
	}


	//서버

	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		if (stream.isWriting) {
			stream.SendNext(monster_States);
			stream.SendNext( GetComponent<Animation>().clip.name );
			stream.SendNext( GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed );

		} else {
			// Values are read in the same order they are written.
			monster_States		= (Monster_States_Golem_Pieces)stream.ReceiveNext();

			string Animation_clip				= (string)stream.ReceiveNext();
			float Animation_speed				= (float)stream.ReceiveNext();

			Set_Animation(Animation_clip, Animation_speed);

			// A state change stops the current sound and re-arms the flag, so IntoGolem's sound
			// plays once per entry.
			if( monster_States != monster_States_temp ){
				effect_Sound.Effect_Sound_Stop();
				effect_Sound_Flag = false;
			}

			monster_States_temp = monster_States;

			if(	monster_States == Monster_States_Golem_Pieces.IntoGolem	&& !effect_Sound_Flag){
				effect_Sound_Flag = true;
				effect_Sound.Effect_Sound_Play(0, false);
			}
		}
	}


	public virtual void Set_monster_States (Monster_States_Golem_Pieces	_monster_States){
		monster_States = _monster_States;

		// Sound 1 plays only when the pieces are told to break apart.
		if(monster_States == Monster_States_Golem_Pieces.IntoPices)
			effect_Sound.Effect_Sound_Play(1, false);
	}
}
