using UnityEngine;

/// <summary>
/// トゥイーンを同時に鳴らせるサウンド再生
/// </summary>
public class UIPlaySoundWithTween : UIPlaySound
{
	public UITweener[] tweener;
	public AudioClip reverseAudioClip;
	private AudioClip fowardAudioClip;
	
	private float time;
	
	
	void Awake()
	{
		// Keeps the clip from the inspector, because PlaySound overwrites audioClip with either
		// the forward or the reverse clip.
		fowardAudioClip = audioClip;
	}
	
	void Start () {
		if (tweener.Length > 0 && tweener[0].enabled)
		{
			Start(tweener[0].delay, true);
		}
	}
	
	void Update()
	{
		
		if(time > 0)
		{
			// Counts down in scaled time unless the first tween ignores time scale, so the sound
			// stays in step with that tween.
			time -= (tweener.Length > 0 && ! tweener[0].ignoreTimeScale)? Time.deltaTime : RealTime.deltaTime;
			if( time <= 0)
			{
				PlaySound();
			}
		}
		
	}
	
	/// <summary>
	/// Sets every tween's delay and plays it from its beginning in the chosen direction; the sound
	/// follows after the same delay.
	/// </summary>
	public void Start(float _delay, bool foward=true)
	{
		foreach(var tween in tweener)
		{
			tween.delay = _delay;
			tween.Play(foward);
			tween.ResetToBeginning();
		}
		// A zero or negative delay plays the sound at once.
		if(_delay > 0)
		{
			time = _delay;
		}else{
			PlaySound();
		}
	}

	
	void PlaySound()
	{
		time = 0;
		// 逆再生しなおかつ、逆再生の音が設定されていたら音を入れ替える
		if( reverseAudioClip == null || tweener.Length <= 0 || tweener[0].direction == AnimationOrTween.Direction.Forward)
		{
			audioClip = fowardAudioClip;
		}else{
			audioClip = reverseAudioClip;
		}
		if (audioClip != null)
		{
			Debug.Log ("サウンドプレイ"+audioClip.name);
			SoundManager.Instance.PlayUISE(audioClip);
		}

	}
	
}
