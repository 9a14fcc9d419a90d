/*
 * Plays one clip from an inspector-set array on the attached AudioSource, chosen by index, with
 * optional looping and pitch; an empty array or an index past the end makes the call do nothing.
 */
using UnityEngine;

[System.Serializable]
public class Effect_Sound : MonoBehaviour {

	public AudioClip[] sound_clip ;

	public virtual void  Start (){
	
	}
	
	public virtual void  Update (){}

	public virtual void Effect_Sound_Play(int num,bool loop=false){
		if(sound_clip.Length==0)return;
		if(num>=sound_clip.Length)return;
		GetComponent<AudioSource>().clip = sound_clip[num];
		GetComponent<AudioSource>().loop = loop;
		// Pitch is reset to 1 so a pitch left by the three-argument overload does not carry over.
		GetComponent<AudioSource>().pitch = 1;

		GetComponent<AudioSource>().Play();
	}
	public virtual void Effect_Sound_Play(int num,bool loop,float pitch){
		if(sound_clip.Length==0)return;
		if(num>=sound_clip.Length)return;
		GetComponent<AudioSource>().clip = sound_clip[num];
		GetComponent<AudioSource>().loop = loop;
		GetComponent<AudioSource>().pitch = pitch;
		
		GetComponent<AudioSource>().Play();
	}
	public virtual void Effect_Sound_Play_isPlaying(int num,bool loop){
		// Returns while any clip is still playing, so repeated calls do not restart a sound that
		// is already running.
		if(GetComponent<AudioSource>().isPlaying)return;
		Effect_Sound_Play(num,loop);
	}
	public virtual void Effect_Sound_Stop(){
		GetComponent<AudioSource>().Stop();
	}
	
}
