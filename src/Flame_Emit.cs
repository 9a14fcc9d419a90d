/*
 * Each frame sets the particle emission rate from how much of the dragon attack's flame time is
 * left, reading a component on the root object that is looked up once in Start.
 */
using UnityEngine;

[System.Serializable]
public class Flame_Emit : MonoBehaviour {
	
	Attack_Animals_Dragon _Attack_Animals_Dragon;
	public ParticleSystem _ParticleSystem;
	
	public virtual void  Start (){
		_Attack_Animals_Dragon = (Attack_Animals_Dragon) transform.root.gameObject.GetComponent(typeof(Attack_Animals_Dragon));
	}
	
	public virtual void  Update (){
		int rate = 0;
		// Example: flame_time 5 and check_time 1.4 give 3.6, truncated to 3; the cap below keeps
		// the rate at most 3.
		rate = (int)(_Attack_Animals_Dragon.flame_time - _Attack_Animals_Dragon.check_time);
		if (rate > 3) rate = 3;
		_ParticleSystem.emissionRate = rate;
	}
	
}
