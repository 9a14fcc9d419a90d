/*
 * Waits 2 seconds after Start, then spawns the particle prefab at this object's position and
 * rotation every 1.3 seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LoadParticle : MonoBehaviour {
	public GameObject particle;	
	private bool load_flag;

	private float load_time = 1.3f;
	private float create_time;

	public virtual IEnumerator Start () {
		create_time = Time.time;
		
		yield return new WaitForSeconds(2);

		load_flag = true;
	}

	public virtual void Update () {
		if(load_flag)
		{
			// create_time still holds the start time, so the first spawn happens as soon as the 2
			// second wait ends.
			if(Time.time >= create_time + load_time)
			{
				Instantiate(particle, this.transform.position, this.transform.rotation);
				create_time = Time.time;
			}
		}
	}
}
