/*
 * Singleton that plays UI SE, battle SE and BGM clips through SoundController and routes each to
 * its mixer group from SoundEffector. It tracks every live controller in a list that each
 * controller's callback prunes. Only one BGM is current: a repeat request for the same clip name
 * returns it, and a new track crossfades with the old one using DOTween. The LoadAndPlay methods
 * first resolve a clip by name through an ISoundLoader, and the static helpers forward to
 * SoundManagerScript instead.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

/// <summary>
/// SE,BGMの管理を行うクラス
/// </summary>
public class SoundManager
{
	//シングルトンインスタンス
	private static SoundManager _instance = new SoundManager();

	//再生中のBGM格納用
	private SoundController _currentBGM;

	//再生中のサウンドコントローラー
	private List<SoundController> _soundControllerlist = new List<SoundController>();

	//=====================================================================================

	private SoundManager()
	{
	}

	/// <summary>
	/// シングルトン用インスタンス
	/// </summary>
	public static SoundManager Instance
	{
		get{return _instance;}
	}

	/// <summary>
	/// 再生中のサウンドコントローラー(読み取り専用)
	/// </summary>
	public ReadOnlyCollection<SoundController> SoundControllerList 
	{
		get{return _soundControllerlist.AsReadOnly();}
	}

	/// <summary>
	/// UISE再生
	/// </summary>
	/// <param name="audioClip"></param>
	public SoundController PlayUISE(AudioClip audioClip)
	{
		// A null clip, e.g. from a failed load, plays nothing and returns null.
		if (audioClip == null) 
		{		
			return null;
		}

		//UISEとして再生
		var controller = SoundController.Play(audioClip, SoundType.UISE, 
			SoundEffector.Instance.GetMixerGroup(SoundType.UISE), (soundController) => 
			{_soundControllerlist.Remove(soundController);});
				
		// The callback given to Play removes the controller from this list when SoundController
		// invokes it; this list is what StopFromSoundType searches.
		_soundControllerlist.Add(controller);
				
		return controller;
	}

	/// <summary>
	/// 名前からクリップ取得後UISE再生
	/// </summary>
	/// <param name="audioName"></param>
	/// <param name="soundLoader"></param>
	public void LoadAndPlayUISE(string audioName,ISoundLoader soundLoader)
	{
		//オーディオクリップの読み込み
		soundLoader.LoadAudioClip(audioName,
		(AudioClip audioClip) =>
		{				
			//UISE再生
			PlayUISE(audioClip);
		});
	}

	/// <summary>
	/// BattleSE再生
	/// </summary>
	/// <param name="audioClip"></param>
	public SoundController PlayBattleSE(AudioClip audioClip)
	{
		if (audioClip == null) 
		{		
			return null;
		}

		//BattleSEとして再生
		var controller = SoundController.Play(audioClip, SoundType.BattleSE, 
			SoundEffector.Instance.GetMixerGroup(SoundType.BattleSE), (soundController) => 
			{_soundControllerlist.Remove(soundController);});
		
		_soundControllerlist.Add(controller);
		
		return controller;
	}
	
	/// <summary>
	/// 名前からクリップ取得後BattleSE再生
	/// </summary>
	/// <param name="audioName"></param>
	/// <param name="soundLoader"></param>
	public void LoadAndPlayBattleSE(string audioName,ISoundLoader soundLoader)
	{
		//オーディオクリップの読み込み
		soundLoader.LoadAudioClip(audioName,
		                          (AudioClip audioClip) =>
		{				
			//BattleSE再生
			PlayBattleSE(audioClip);
		});
	}

	/// <summary>
	/// BGM再生
	/// </summary>
	/// <param name="audioClip"></param>
	public SoundController PlayBGM(AudioClip audioClip,float crossFadeTime = 1f)
	{
		if (audioClip == null) 
		{		
			return null;
		}

		//既に同じBGMが再生されているとき処理を抜ける
		if (_currentBGM != null && _currentBGM.SoundName == audioClip.name) 
		{
			return _currentBGM;
		}

		//BGMとして再生
		var controller = SoundController.Play(audioClip, SoundType.BGM, 
			SoundEffector.Instance.GetMixerGroup(SoundType.BGM), (soundController) => 
			{_soundControllerlist.Remove(soundController);}, true);

		// The old BGM is captured before _currentBGM is replaced, so the crossfade can fade it out
		// and stop it.
		SoundController lastBGMController = _currentBGM;

		//再生中BGMの切り替え
		_currentBGM = controller;
		
		_soundControllerlist.Add(controller);

		// Starting at 0 lets the crossfade raise the new track to full volume.
		controller.AudioVolume = 0f;

		//クロスフェードシーケンスストック
		Sequence fadeSequence = CreateCrossFadeSequence(controller, lastBGMController, crossFadeTime);
		
		fadeSequence.Play();

		return controller;
	}
	
	/// <summary>
	/// 名前からクリップ取得後BGM再生
	/// </summary>
	/// <param name="audioName"></param>
	public void LoadAndPlayBGM(string audioName,ISoundLoader soundLoader,float crossFadeTime = 1f)
	{
		//オーディオクリップの読み込み
		soundLoader.LoadAudioClip(audioName,
		(AudioClip audioClip) =>
		{				
			//BGM再生
			PlayBGM(audioClip, crossFadeTime);
		});
	}

	/// <summary>
	/// 指定したサウンドタイプのものを停止
	/// </summary>
	/// <param name="target"></param>
	public void StopFromSoundType(SoundType target)
	{
		// ToList copies the matches first, so enumeration stays valid if Stop removes a controller
		// from the list through its callback.
		foreach(var controller in SoundControllerList.Where(v => v.SoundType == target).ToList())
		{
			controller.Stop();
		}
	}

	/// <summary>
	/// BGM停止
	/// </summary>
	public void StopBGM()
	{
		//再生中BGMの停止	
		if (_currentBGM != null)
		{
			_currentBGM.Stop();
		}
		_currentBGM = null;
	}

	/// <summary>
	/// BGMフェードアウト
	/// </summary>
	/// <param name="fadeTime"></param>
	public void FadeOutBGM(float fadeTime = 1f,Action<bool> onStop = null)
	{		
		if (fadeTime <= 0)
		{
			// A zero or negative fade time stops at once and still reports completion through
			// onStop.
			if (_currentBGM != null)
			{
				_currentBGM.Stop();
			}
			_currentBGM = null;

			if (onStop != null)
			{
				onStop(false);
			}

			return;
		}

		// With no current BGM there is nothing to fade, so onStop is called at once.
		if (_currentBGM != null)
		{
			//止めるサウンドをキャッシュ
			var targetController = _currentBGM;
			
			//再生中BGMを空に
			_currentBGM = null;

			// Because _currentBGM was cleared above, a PlayBGM during this fade starts a new
			// controller, even for the same clip, rather than returning the fading one.
			var sequence = DOTween.Sequence();

			// Tweens the cached controller's volume from its current level to 0 over fadeTime, one
			// second by default.
			var fadeOutCoreTweener = DOTween.To(()=> targetController.AudioVolume,(float num) => targetController.AudioVolume = num,0f,fadeTime);

			//シーケンスに挿入
			sequence.Join(fadeOutCoreTweener);

			// The target is stopped only after the fade finishes, and onStop gets false here as in
			// the other branches.
			sequence.OnComplete(() => 
			{
				//BGM停止
				targetController.Stop();
			
				if (onStop != null)
				{
					onStop(false);
				}
			});
			
			sequence.Play();
		}
		else if (onStop != null)
		{
			onStop(false);
		}
	}
	
	/// <summary>
	/// BGMの一時停止
	/// </summary>
	public void PauseBGM()
	{
		if (_currentBGM != null)
		{
			_currentBGM.Pause();
		}
	}
	
	/// <summary>
	/// BGMの一時停止再開
	/// </summary>
	public void ReplayBGM()
	{
		if (_currentBGM != null)
		{
			_currentBGM.Replay();
		}
	}

	/// <summary>
	/// 名前からSE再生(設定とバンドル読み込みはSoundManagerScriptが行う)
	/// </summary>
	public static void playSE(string seName)
	{
		SoundManagerScript.Instance.PlaySE(seName);
	}

	/// <summary>
	/// 名前からBGM再生(BGMは常にループする)
	/// </summary>
	public static void setBGMtoPlay(string bgmName, int version, bool isLoop)
	{
		SoundManagerScript.Instance.PlayBGM(bgmName);
	}

	/// <summary>
	/// BGM停止
	/// </summary>
	public static void stopBGM()
	{
		SoundManagerScript.Instance.StopBGM();
	}

	/// <summary>
	/// クロスフェードシーケンスの作成
	/// </summary>
	/// <param name="fadeInTarget"></param>
	/// <param name="fadeOutTarget"></param>
	/// <param name="crossFadeTime"></param>
	/// <returns></returns>
	private Sequence CreateCrossFadeSequence(SoundController fadeInTarget,SoundController fadeOutTarget = null,float crossFadeTime = 1f)
	{	
		// Both tweens are joined so they run together: with crossFadeTime 1, the new track rises
		// from 0 to 1 while the old one falls to 0 over the same second.
		var sequence = DOTween.Sequence();

		if (fadeInTarget != null)
		{
			//エフェクトを作成
			var fadeInCoreTweener = DOTween.To(()=> fadeInTarget.AudioVolume,(float num) => fadeInTarget.AudioVolume = num,1f,crossFadeTime);

			//シーケンスに挿入
			sequence.Join(fadeInCoreTweener);
		}

		if (fadeOutTarget != null)
		{
			var fadeOutCoreTweener = DOTween.To(()=> fadeOutTarget.AudioVolume,(float num) => fadeOutTarget.AudioVolume = num,0f,crossFadeTime);

			//シーケンスに挿入
			sequence.Join(fadeOutCoreTweener);

			// Only the faded-out track is stopped on completion; with no previous BGM, no
			// completion handler is set.
			sequence.OnComplete(() => {fadeOutTarget.Stop(); } );
		}

		return sequence;
	}

}
