/*
 * Decides the mission outcome when an object whose root is tagged OurWolf enters this trigger. If
 * the Player-tagged and OurWolf-tagged objects, cached in Start, are closer than distance, it
 * succeeds at once. Otherwise Update keeps checking: they must come closer within delay_time
 * seconds, or the game is over.
 */
using UnityEngine;

[System.Serializable]
public class Finish : MonoBehaviour {
	private Transform target_0;
	private Transform target_1;
	public float distance;

	private bool finish_flag;
	public float delay_time;
	private float finish_time = 0;
	
	public Finish()
	{
		this.distance =  13.0f;
		this.delay_time =  10.0f;
	}
	
	public virtual void Start () {
		target_0 = (GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Transform)) as Transform);
		target_1 = (GameObject.FindGameObjectWithTag("OurWolf").GetComponent(typeof(Transform)) as Transform);
	}

	public virtual void OnTriggerEnter (Collider other) {
		if(other.transform.root.gameObject.tag == "OurWolf")
		{
			if(distance > Distance())		{
				Camera.main.SendMessage("Mission_Accomplished",SendMessageOptions.DontRequireReceiver);
			}
			else
			{	
				finish_flag = true;
				finish_time = Time.time;
			}
		}
	}

	public virtual void Update () {		
		if(finish_flag == true)
		{
			if(distance > Distance())
			{
				Camera.main.SendMessage("Mission_Accomplished",SendMessageOptions.DontRequireReceiver);
				finish_flag = false;
			}
			else if(Time.time > finish_time + delay_time)
			{
				// At exactly distance apart neither branch fires, and checking continues.
				if(distance < Distance())
				{	
					Camera.main.SendMessage("Set_GameOver", true, SendMessageOptions.DontRequireReceiver);
					finish_flag = false;
				}
			}
		}
	}

	public virtual float Distance () {
		return (target_0.position - target_1.position).magnitude;
	}
}
