using System;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// 再生中のサウンド1つを管理するクラス
/// Plays one clip on its own object that outlives scene loads; when the clip ends or is stopped
/// the finish callback runs and the object is destroyed.
/// </summary>
public class SoundController : MonoBehaviour
{
	private AudioSource _audioSource;
	private Action<SoundController> _onFinished;
	private bool _isPaused;
	private bool _isFinished;

	/// <summary>
	/// サウンドタイプ
	/// </summary>
	public SoundType SoundType { get; private set; }

	/// <summary>
	/// サウンド名(クリップ名)
	/// </summary>
	public string SoundName { get { return _audioSource.clip.name; } }

	/// <summary>
	/// 音量(0～1)
	/// </summary>
	public float AudioVolume
	{
		get { return _audioSource.volume; }
		set { _audioSource.volume = value; }
	}

	/// <summary>
	/// 再生
	/// </summary>
	public static SoundController Play(AudioClip audioClip, SoundType soundType, AudioMixerGroup mixerGroup, Action<SoundController> onFinished, bool isLoop = false)
	{
		var soundObject = new GameObject("SoundController_" + audioClip.name);
		DontDestroyOnLoad(soundObject);
		var controller = soundObject.AddComponent<SoundController>();
		controller.SoundType = soundType;
		controller._onFinished = onFinished;
		controller._audioSource = soundObject.AddComponent<AudioSource>();
		controller._audioSource.clip = audioClip;
		controller._audioSource.outputAudioMixerGroup = mixerGroup;
		controller._audioSource.loop = isLoop;
		controller._audioSource.Play();
		return controller;
	}

	/// <summary>
	/// 停止
	/// </summary>
	public void Stop()
	{
		if (_isFinished)
		{
			return;
		}
		_audioSource.Stop();
		Finish();
	}

	/// <summary>
	/// 一時停止
	/// </summary>
	public void Pause()
	{
		_isPaused = true;
		_audioSource.Pause();
	}

	/// <summary>
	/// 一時停止からの再開
	/// </summary>
	public void Replay()
	{
		_isPaused = false;
		_audioSource.UnPause();
	}

	private void Update()
	{
		// A paused clip is not playing either, so only an unpaused one that stopped has ended.
		if (!_isPaused && !_audioSource.isPlaying)
		{
			Finish();
		}
	}

	private void Finish()
	{
		if (_isFinished)
		{
			return;
		}
		_isFinished = true;
		if (_onFinished != null)
		{
			_onFinished(this);
		}
		Destroy(gameObject);
	}
}
