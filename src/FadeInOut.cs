/*
 * Draws fadeOutTexture over the whole screen on every GUI pass with an alpha that moves toward 0
 * or 1 at fadeSpeed per second. Start begins fully opaque and fades in, and fadeOut reverses the
 * direction.
 */
using System;
using UnityEngine;

[Serializable]
public class FadeInOut : MonoBehaviour
{
	public Texture2D fadeOutTexture ;
	public float fadeSpeed = 0.3f ;
	public int drawDepth = 100 ;

	private float alpha = 1.0f ;
	private int fadeDir = -1 ;
	public FadeInOut ()
	{
	}
	public virtual void OnGUI (){
		// fadeDir picks the direction, and the clamp holds alpha at the end it reaches. At 0.3 per
		// second, a full fade takes about 3.3 seconds.
		alpha += fadeDir*fadeSpeed*Time.deltaTime;	
		alpha = Mathf . Clamp01 ( alpha) ;
			
		// Keeps the current GUI tint and changes only its alpha.
		GUI.color = new Color ( GUI.color.r ,GUI.color.g ,GUI.color.b ,alpha );
		GUI.DrawTexture ( new Rect ( 0 , 0 , Screen.width , Screen.height ), fadeOutTexture) ;
	}
	
	public virtual  void fadeIn ()
	{
		fadeDir = -1 ;
	}
	
	public virtual  void fadeOut ()
	{
		fadeDir = 1 ;
	}
	public virtual void Start (){
		alpha = 1;
		fadeIn (); 

	}
	public virtual void Main (){}
}
