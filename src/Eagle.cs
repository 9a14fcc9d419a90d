/*
 * Any Damage call kills the eagle regardless of the amount. Death reports type to the object named
 * "Info" through Hunt, sends _TriggerExit to the player, spawns the ragdoll, and destroys the
 * eagle.
 */
using System;
using UnityEngine;

[Serializable]
public class Eagle : MonoBehaviour
{
	public int type ;
	bool death_flag;
	public GameObject ragdoll ;
	
	GameObject player;
	
	public Eagle ()
	{

	}
	
	public virtual void Start (){
		player = GameObject.FindWithTag("Player");
		
	}
	
	public virtual void Damage ( int _damage  ){
		
		Debug.Log("Damage: "+_damage);
		
		Death () ;
		
	}
	
	public virtual void Death (){
		// Destroy takes effect only after the frame, so this flag keeps repeated hits in the same
		// frame from reporting the hunt and spawning ragdolls more than once.
		if(death_flag)return;
		
		death_flag = true;
		if(GameObject.Find("Info")) GameObject.Find("Info").SendMessage("Hunt",type, SendMessageOptions.DontRequireReceiver) ;

		if(player) player.SendMessage("_TriggerExit", SendMessageOptions.DontRequireReceiver) ;
		Instantiate ( ragdoll, transform.position,transform.rotation ) ;
		Destroy (gameObject ) ;
	}
	public virtual void Main (){}
}
