/*
 * Plays one clip at a time, picked by index from audio_clip, on the AudioSource that this
 * component requires. SetAudioPlay plays it flat at full volume, while SetAudioPlay2 uses the
 * stored volume and a spatial blend passed in by the caller. Both hand the clip to AudioPlay.
 * Check_AudioPlay starts, stops or restarts a clip depending on what is already loaded.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
[System.Serializable]
[UnityEngine.RequireComponent(typeof(AudioSource))]
public class PlayerSound : MonoBehaviour{
	public AudioClip[] audio_clip;
	public float audio_volume;
	public float audio_pitch;
	public PlayerSound(){
		audio_volume = 1f;
		audio_pitch = 1f;
	}
	void  Start (){
		
	}
	public virtual void  Set_Audio_Distance ( float  _distance  ){
		// Min distance is three times the argument, so 5 gives 15.
		GetComponent<AudioSource>().minDistance = _distance + _distance*2;
	}
	public virtual void  SetAudioPlay2 ( int  num , bool  loop , int  panLevel  ){
		GetComponent<AudioSource>().pitch = audio_pitch;
		GetComponent<AudioSource>().volume = audio_volume;
		// The int is used as the blend, so 0 is fully 2D and 1 is fully 3D.
		GetComponent<AudioSource>().spatialBlend = panLevel;
		
		// Plays only when num is a valid index: with 3 clips, num 2 plays and num 3 is skipped.
		if(audio_clip.Length>=num+1){
			
			AudioPlay(audio_clip[num],loop);
		}
	}
	public virtual void  SetAudioPlay ( int  num , bool  loop  ){
		GetComponent<AudioSource>().pitch = audio_pitch;
		// Unlike SetAudioPlay2, this ignores audio_volume and spatial settings.
		GetComponent<AudioSource>().volume = 1;
		GetComponent<AudioSource>().spatialBlend = 0;
		if(audio_clip.Length>=num+1){
			
			AudioPlay(audio_clip[num],loop);
		}
	}
	public virtual void  AudioPlay ( AudioClip  clip , bool  loop  ){
		// While the AudioSource is disabled, every play request does nothing.
		if( !GetComponent<AudioSource>().enabled )
			return;
		GetComponent<AudioSource>().clip = clip;
		GetComponent<AudioSource>().loop = loop;
		GetComponent<AudioSource>().Play();	
	}
	public virtual void  AudioStop (){
		GetComponent<AudioSource>().Stop();
	}
	public virtual void  Check_AudioPlay ( int  num , bool  loop , bool  flag  ){
		// Clips are compared by name. A different or empty clip starts the requested one. The same
		// clip stops when flag is false, and when flag is true it restarts only if it has
		// finished.
		if(GetComponent<AudioSource>().clip == null || GetComponent<AudioSource>().clip.name != audio_clip[num].name){
			SetAudioPlay(num,loop);
		}else{
			if( !flag ){
				GetComponent<AudioSource>().Stop();
			}else{
				if(!GetComponent<AudioSource>().isPlaying){
					SetAudioPlay(num,loop);
				}
			}
		}
	}
}
