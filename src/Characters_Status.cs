/*
 * Holds a character's hit points. Each Damage call spawns BloodEffect at the character, subtracts
 * the amount, clamps hp at zero, and once hp is zero asks the main camera to run Set_GameOver.
 */
using System;
using UnityEngine;

[Serializable]
public class Characters_Status : MonoBehaviour
{
	public float hp ;
	public float hpmax ;
	public GameObject BloodEffect ;

	public Characters_Status ()
	{
		hp = 100.0f ;
		hpmax = 100.0f ;
	}

	public virtual  void Start (){
	}

	public virtual void Damage ( float damage  ){
		Instantiate (BloodEffect, transform.position , transform.rotation);
		hp = hp-damage;
		if(hp <=0)hp = 0;

		if(hp <=0)
		{
			Camera.main.SendMessage("Set_GameOver",true, SendMessageOptions.DontRequireReceiver);

		}
	}
	public virtual void Main (){}
}
