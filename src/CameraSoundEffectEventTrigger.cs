/*
 * Plays a named UI sound effect through SoundManager, ignoring null or empty clip names.
 */
using UnityEngine;
using Evmelio.Common;

public class CameraSoundEffectEventTrigger : MonoBehaviour {
	private void sound_start(string audioClipName)
	{
		if(!string.IsNullOrEmpty(audioClipName)) {
			SoundManager.Instance.LoadAndPlayUISE(audioClipName, AudioClipLoader.Instance);
		}
	}
}
