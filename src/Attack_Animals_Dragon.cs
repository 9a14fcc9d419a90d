using UnityEngine;

/// <summary>
/// A dragon's flame: it lasts until check_time, counted up each frame, reaches flame_time.
/// </summary>
[System.Serializable]
public class Attack_Animals_Dragon : MonoBehaviour
{
	public float flame_time;
	public float check_time;

	public virtual void Update ()
	{
		check_time += Time.deltaTime;
	}
}
