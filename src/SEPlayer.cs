/*
 * Wraps a single AudioSource on the singleton's GameObject: setSE adds or reuses the source and
 * assigns a clip, and playSE plays it at full volume. destory destroys the whole GameObject, not
 * just the source, once a source exists.
 */
using UnityEngine;
using Evmelio.Common;

public class SEPlayer : SingletonMonoBehaviour<SEPlayer> {
	private GameObject obj;
	AudioSource source;
	
	public SEPlayer(){
	}
	public void setSE(AudioClip seClip){
		if(seClip != null){
			obj = this.gameObject;
			if(obj.GetComponent<AudioSource>() == null){
				source = obj.AddComponent<AudioSource>();
			}
			else{
				source = obj.GetComponent<AudioSource>();
			}
			
			source.clip = seClip;
		}
		else{
			Debug.LogWarning("SE is not found.");
		}
	}
	
	public void destory(){
		if(source != null){
			Destroy(obj);
		}
	}
	
	public void playSE(){
		if(source != null){
			source.volume = 1.0f;
			source.Play();
		}
	}
}
