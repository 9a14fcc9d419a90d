/*
 * When another collider enters this trigger while the trigger's own collider is enabled, sends
 * Send_Damage to this object's root with the entered object's root, but only for player layers or
 * wolf tags.
 */
using UnityEngine;

[System.Serializable]
public class Attack_Trigger : MonoBehaviour {
	
		public virtual void  Start (){
		
	}
	public virtual  void  OnTriggerEnter ( Collider  other ){
		if(!GetComponent<Collider>().enabled) return;
		
		string layer = LayerMask.LayerToName(other.gameObject.layer);
		
		if(layer=="Player"||layer=="Player_1"||layer=="Player_2"||other.tag=="OurWolf"||other.tag=="EnemyWolf")
		gameObject.transform.root.gameObject.SendMessage("Send_Damage",other.gameObject.transform.root.gameObject);
	}
}
