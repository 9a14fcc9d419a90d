/*
 * Rescales this object's GUITexture pixelInset once at start from a 480 by 320 reference layout to
 * the current screen. Height and y scale by the height ratio. Width either fills the screen or
 * scales by the width ratio, and x is set to minus half the width. For example, a width of 100 on
 * a 960-wide screen becomes 200 with x -100.
 */
using System;
using UnityEngine;

[Serializable]
public class Drag_Texture : MonoBehaviour
{
	public bool check_screen_width = false ;
		
		public virtual void Start (){
		
		Rect inset = GetComponent<GUITexture>().pixelInset;
		
		if(check_screen_width)
		{
			inset.width = Screen.width; 
			inset.x = -Screen.width/2;
		}else
		{
		   inset.width    = inset.width*(Screen.width/480F);
		   inset.x      = -inset.width/2;
		}
			
		  inset.height   = inset.height*(Screen.height/320F);
		  inset.y      = inset.y*(Screen.height/320F);
		  
		  GetComponent<GUITexture>().pixelInset = inset;
	}
	public virtual void Main (){}
}
