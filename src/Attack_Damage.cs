using UnityEngine;

/// <summary>
/// Receives Send_Damage from the attacker's own scripts and deals its damage to the target's Damage.
/// Pet_Wolf sets the amount with Set_Pet_Damage.
/// </summary>
[System.Serializable]
public class Attack_Damage : MonoBehaviour
{
	public int damage = 10;

	public virtual void Send_Damage (GameObject target)
	{
		target.SendMessage("Damage", damage, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Set_Pet_Damage (float _damage)
	{
		damage = (int)_damage;
	}
}
