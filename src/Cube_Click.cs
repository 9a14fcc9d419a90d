/*
 * On each left mouse press, casts a ray from the main camera through the cursor for up to 100
 * units against the layers in hit_layer. It draws a debug line to the hit point and logs the
 * object hit.
 */
using System;
using UnityEngine;

[Serializable]
public class Cube_Click : MonoBehaviour
{
	public   LayerMask hit_layer;
	public PhotonView _PhotonView ;
		
		public virtual void Start (){
		// Starts with the bits of the four player layers combined.
		hit_layer = (1 << LayerMask.NameToLayer("Player")) + (1 << LayerMask.NameToLayer("Player_1")) + (1 << LayerMask.NameToLayer("Player_2")) + (1 << LayerMask.NameToLayer("Player_3"));
	}
	
	public virtual void Set_LayerMask ( string layer_name  ){
		// Removes the named layer by subtracting its bit, so this assumes the bit is currently set
		// in hit_layer.
		hit_layer =((LayerMask) ((LayerMask)hit_layer.value - (1 << LayerMask.NameToLayer(layer_name) )));
	
	}
	
	public virtual void Check_InputPosition (){
	}
	
	public virtual void Update (){
		if ( Input.GetMouseButtonDown(0) )
		{
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition );
			
			RaycastHit  hit;
			hit = new RaycastHit();
			if(Physics.Raycast (ray, out hit, 100.0f, hit_layer ))
			{
				Debug.DrawLine (ray.origin , hit.point );
				 
				Debug.Log("hit: "+hit.collider.gameObject);
			}
		}
	}
	public virtual void Main (){}
}
