using System;
using UnityEngine;

/// <summary>
/// Finds an audio clip by its name and hands it to a callback.
/// </summary>
public interface ISoundLoader
{
	void LoadAudioClip(string audioName, Action<AudioClip> onLoaded);
}
