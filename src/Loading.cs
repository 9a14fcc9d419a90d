/*
 * Draws an optional full-screen backdrop and cycles the centred loading frames, moving to the next
 * frame on each OnGUI call.
 */
using UnityEngine;

[System.Serializable]
public class Loading : MonoBehaviour {
	public Texture2D [] loading_Texture;
	public Texture2D fadeOutTexture;
	
	private int loading_count;
	private bool loading_flag;

	public virtual void Start () {
		this.transform.position = new Vector3(0.5f, 0.5f, 11);
		
		Loading_Scene();
	}

	public virtual	void OnGUI () {
		if(loading_Texture.Length <= 0)
			return;	
	
		// A depth of -100 draws this on top of GUI with higher depth values.
		GUI.depth = -100;

		if(fadeOutTexture)
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), fadeOutTexture);

		GUI.DrawTexture (new Rect (
			Screen.width/2 - loading_Texture[loading_count].width/2, 
			Screen.height/2 - loading_Texture[loading_count].height/2, 
			loading_Texture[loading_count].width, loading_Texture[loading_count].height), loading_Texture[loading_count]);

		// OnGUI can run several times per frame, so the frame rate of the animation follows GUI
		// events.
		loading_count++;
		if(loading_count >= loading_Texture.Length)
			loading_count = 0;
	}
	
	public virtual void Loading_Scene () {
	}

	public virtual void Move_Scene (string scene) {
	}
}
