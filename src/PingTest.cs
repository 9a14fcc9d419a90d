/*
 * Starts a Unity Ping to the configured address in Start, waits frame by frame until it finishes,
 * and logs the measured time.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PingTest : MonoBehaviour {
	public string address = "203.0.113.10";

	// Use this for initialization
	public virtual void  Start (){
		StartCoroutine(PingGoogle());
	}
	
	public virtual IEnumerator  PingGoogle (){
		Ping googPing = new Ping(address);
		while (!googPing.isDone)
			yield return null;
		Debug.Log(googPing.time);
	}
}
