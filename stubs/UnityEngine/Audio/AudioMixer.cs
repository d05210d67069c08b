// Part of the Unity engine stand-in: a mixer that keeps the values set on it; nothing is played.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float> ();
		readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup> ();

		public AudioMixer ()
		{
			groups.Add (new AudioMixerGroup { name = "Master", audioMixer = this });
		}

		public AudioMixerGroup[] FindMatchingGroups (string subPath)
		{
			return groups.FindAll (g => g.name.Contains (subPath)).ToArray ();
		}

		public bool SetFloat (string name, float value)
		{
			values [name] = value;
			return true;
		}

		public bool GetFloat (string name, out float value) { return values.TryGetValue (name, out value); }
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer { get; internal set; }
	}
}
