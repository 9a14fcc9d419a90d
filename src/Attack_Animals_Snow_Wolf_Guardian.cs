using UnityEngine;

/// <summary>
/// A guardian wolf that fights as the wild one does, with frost effects that its Remote spawns on
/// the clients. While other_self_flag is set it shows no health bar.
/// </summary>
[System.Serializable]
public class Attack_Animals_Snow_Wolf_Guardian : Attack_Animals_Wild_Wolf_Guardian
{
	public bool other_self_flag;

	public GameObject frostWave;
	public GameObject frostStakes;
	public GameObject snowBoomEffect;

	public virtual void Create_FrostWave ()
	{
		Instantiate(frostWave, transform.position, transform.rotation);
	}

	public virtual void Create_FrostStakes ()
	{
		Instantiate(frostStakes, transform.position, transform.rotation);
	}

	public virtual void Create_SnowBoomEffect ()
	{
		Instantiate(snowBoomEffect, transform.position, transform.rotation);
	}
}
