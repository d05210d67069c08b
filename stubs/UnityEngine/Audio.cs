// Part of the Unity engine stand-in: audio sources keep their clip and settings; nothing is heard (a clip, having no samples, ends at once unless it loops).
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		bool paused;

		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1f;

		public bool loop { get; set; }

		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		public bool isPlaying { get { return playing && !paused && loop; } }

		public void Play ()
		{
			playing = clip != null;
			paused = false;
		}

		public void Stop ()
		{
			playing = false;
			paused = false;
		}

		public void Pause () { paused = playing; }

		public void UnPause () { paused = false; }

		public static void PlayClipAtPoint (AudioClip clip, Vector3 position) { }
	}

	public class AudioListener : Behaviour
	{
	}
}
