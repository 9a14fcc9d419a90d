/*
 * The first trigger entry by anything whose root is not tagged AttackAnimal starts Set_Idle on
 * every gorilla component and on the one king-kong component; enter_flag stops later entries.
 */
using UnityEngine;

[System.Serializable]
public class Gorilla_Range : MonoBehaviour {
	private bool enter_flag;
	
	public virtual void Start () {
	}

	public virtual void Update () {
	}

	public virtual void OnTriggerEnter (Collider other) {
		if(other.transform.root.tag == "AttackAnimal")
		{
			return;
		}

		if(enter_flag)
		{
			return;
		}		
		enter_flag = true;

		Attack_Animals_Gorilla[] attack_Animals_Gorilla = FindObjectsOfType(typeof(Attack_Animals_Gorilla)) as Attack_Animals_Gorilla[];
		foreach(Attack_Animals_Gorilla ua in attack_Animals_Gorilla)
		{
			// These coroutines run on this component, so they stop if it is disabled or destroyed.
			StartCoroutine(ua.Set_Idle());
		}

		Attack_Animals_Gorilla_KingKong attack_Animals_Gorilla_KingKong = FindObjectOfType(typeof(Attack_Animals_Gorilla_KingKong)) as Attack_Animals_Gorilla_KingKong;
		StartCoroutine(attack_Animals_Gorilla_KingKong.Set_Idle());
	}
}
