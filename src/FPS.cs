using System;
using UnityEngine;

[Serializable]
public class FPS : MonoBehaviour
{
	public float updateInterval ;
	float accum   ; // FPS accumulated over the interval
	int frames  ; // Frames drawn over the interval
	float timeleft; 

	public FPS ()
	{
		updateInterval = 0.5f ;
	}

	public virtual void  Start (){
		if( !GetComponent<GUIText>()){
			print ("FramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		// The countdown starts at one full interval, 0.5 seconds by default.
		timeleft = updateInterval;
		GetComponent<GUIText>().text = "" ;
	}

	public virtual void  Update (){
	}
	public virtual void Main (){}
}
