using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Evmelio.Common;
using FenvaTo;
using FenvaTo.ServerRequest;

/// <summary>
/// サウンドのアセットバンドルからAudioClipを読み込むクラス
/// Each clip comes from its own bundle "Sound/(name).unity3d" and is kept once loaded, so a
/// second request for the same name is answered at once.
/// </summary>
public class AudioClipLoader : SingletonMonoBehaviour<AudioClipLoader>, ISoundLoader
{
	private readonly Dictionary<string, AudioClip> _audioClips = new Dictionary<string, AudioClip>();

	private readonly BundleFileRequest.Loader<AudioClip> _loader = BundleFileRequest.GenerateLoader<AudioClip>();

	/// <summary>
	/// 名前からAudioClipを読み込む
	/// </summary>
	public void LoadAudioClip(string audioName, Action<AudioClip> onLoaded)
	{
		AudioClip audioClip;
		if (_audioClips.TryGetValue(audioName, out audioClip))
		{
			onLoaded(audioClip);
			return;
		}
		StartCoroutine(_loader.DownloadAsset(audioName, BundleFileInfo.BundleType.Sound, (AudioClip loadedClip) => {
			_audioClips[audioName] = loadedClip;
			onLoaded(loadedClip);
		}));
	}

	/// <summary>
	/// 再生せずに読み込んでおく
	/// </summary>
	public void PreLoadAudioClip(string audioName, Action onLoaded)
	{
		LoadAudioClip(audioName, (AudioClip audioClip) => {
			if (onLoaded != null)
			{
				onLoaded();
			}
		});
	}

	/// <summary>
	/// チュートリアルで使うサウンドを読み込んでおく
	/// onLoaded runs once every tutorial sound has arrived.
	/// </summary>
	public void PreLoadTutorialAudioClips(Action onLoaded)
	{
		var audioNames = Enum.GetValues(typeof(SoundDiv)).Cast<SoundDiv>()
			.Where(soundDiv => soundDiv.ToString().Contains("TUTORIAL"))
			.Select(soundDiv => soundDiv.GetSoundName())
			.Distinct()
			.ToList();
		var restCount = audioNames.Count;
		foreach (var audioName in audioNames)
		{
			PreLoadAudioClip(audioName, () => {
				restCount--;
				if (restCount == 0 && onLoaded != null)
				{
					onLoaded();
				}
			});
		}
	}
}
