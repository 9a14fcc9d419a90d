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
		timeleft -= Time.deltaTime;
		accum += 1.0f/Time.deltaTime;
		++frames;
		// Interval over: show the average rate and start again
		if( timeleft <= 0.0f ){
			GetComponent<GUIText>().text = (accum/frames).ToString("F2") + " FPS";
			timeleft += updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
	public virtual void Main (){}
}
