/*
 * Maps UI actions and screens to sound asset names and plays them through SoundManager after
 * loading each clip from an AssetBundle. Each request builds a URL from GameConfig.SoundAssetHome
 * and runs LoadBundle, which downloads the bundle when it is not cached. The callback then takes
 * the bundle's mainAsset as an AudioClip, hands it on, and unloads the bundle. Sound effects and
 * music are gated by two boolean preferences read at call time. The most recent BGM name is
 * remembered so PlayBGMLastPlayed can replay it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Evmelio.Common;
using Evmelio.ApiData;
using AssetDownload;
using FenvaTo;

public class SoundManagerScript : SingletonMonoBehaviour<SoundManagerScript>
{
	/// <summary>
	/// Several constants share one asset name; changing a value alters only the methods that use
	/// that constant.
	/// </summary>
	private const string SE_PUSH_TOP_BUTTON               = "window_in";
	private const string SE_PUSH_BACK_BUTTON              = "window_in";
	private const string SE_PUSH_COMMON_MENU_BUTTON       = "window_in";
	private const string SE_PUSH_MENU_BUTTON              = "window_in";
	private const string SE_PUSH_LOGIN_BONUS_BUTTON       = "window_in";
	private const string SE_CLOSE_POPUP                   = "window_in";
	private const string SE_PUSH_EVENT_AND_CAMPAIGN_BUTTON= "window_in";
	private const string SE_PUSH_NEWS_CELL                = "window_in";
	private const string SE_PUSH_EVENT_AND_CAMPAIGN_CELL  = "window_in";
	private const string SE_PUSH_MS_PILOT_ICON            = "window_in";
	private const string SE_PUSH_SORT_SUBMIT_BUTTON       = "effect_down";
	                                                    
	private const string SE_UPGRADE_UNIT                  = "ms_rank_up";
	private const string SE_UNIT_LEVELING_UP              = "effect_up";
	
	private const string BGM_TOP                          = "AW2_BGM01";
	private const string BGM_TUTORIAL_BRIEFING            = "AW2_BGM02";
	private const string BGM_TUTORIAL_MISSION             = "AW2_BGM08";
	private const string BGM_TUTORIAL_LEVEL_UP            = "AW2_JGL06";
	private const string BGM_MYPAGE                       = "AW2_BGM12";
	private const string BGM_DOCK                         = "AW2_BGM04";
	
	/// <summary>
	/// Read from preferences on every play call, so a toggled setting applies from the next call.
	/// </summary>
	protected string bgmSettingKey = "checkbox_bgm";
	protected string seSettingKey = "checkbox_se";
	
	protected NativePreferences preferences;
	
	public bool IsBGMPlayeing
	{
		// Set true by the one-argument PlayBGM once its clip reaches SoundManager and reset only
		// by StopBGM; the fade overload leaves it unchanged.
		get { return this.isBGMPlaying; }
	}
	
	private WWW www;
	
	private float m_bgmVolume = 0;
	private float m_deltaTime = 0.0f;
	
	private bool isBGMPlaying = false;
	private string currentBGM;
	
	private void Awake()
	{
		preferences = NativePreferences.Instance;
	}
	
	private void Start()
	{
	}
	
	public bool IsBGMSettingEnable()
	{
		return preferences.GetBool(bgmSettingKey);
	}
	
	public bool IsSESettingEnable()
	{
		return preferences.GetBool(seSettingKey);
	}
	
	public void PlaySEonName(string seName)
	{
		PlaySE(seName);
	}
	
	public void PlaySEonPushTopButton()
	{	
		PlaySE(SE_PUSH_TOP_BUTTON);
	}
	
	public void PlaySEonPushBackButton()
	{
		PlaySE(SE_PUSH_BACK_BUTTON);
	}
	
	public void PlaySEonPushCommonMenuButton()
	{
		PlaySE(SE_PUSH_COMMON_MENU_BUTTON);
	}
	
	public void PlaySEonPushInnerMenuButton()
	{
		PlaySE(SE_PUSH_MENU_BUTTON);
	}
	
	public void PlaySEonPushEventButton()
	{
		PlaySE(SE_PUSH_EVENT_AND_CAMPAIGN_BUTTON);
	}
	
	public void PlaySEonPushNewsCell()
	{
		PlaySE(SE_PUSH_NEWS_CELL);
	}
	
	public void PlaySEonPushEventCell()
	{
		PlaySE(SE_PUSH_EVENT_AND_CAMPAIGN_CELL);
	}
	
	public void PlaySEonClosePopup()
	{
		PlaySE(SE_PUSH_EVENT_AND_CAMPAIGN_CELL);
	}
	
	public void PlaySEonPushLoginBonusButton()
	{
		PlaySE(SE_PUSH_LOGIN_BONUS_BUTTON);
	}
	
	public void PlaySEonPushMSPilotIcon()
	{
		PlaySE(SE_PUSH_MS_PILOT_ICON);
	}
	
	public void PlayBGMLastPlayed()
	{
		// No-op until some PlayBGM call has stored a name.
		if(string.IsNullOrEmpty(currentBGM)) return;
		PlayBGM(currentBGM);
	}
	
	public void PlayBGMonName(string bgmName)
	{
		PlayBGM(bgmName);
	}
	
	public void PlayBGMonTop()
	{
		PlayBGM(BGM_TOP);
	}
	
	public void PlayBGMonTutorialBriefing()
	{
		PlayBGM(BGM_TUTORIAL_BRIEFING);
	}
	
	public void PlayBGMonTutorialMission()
	{
		PlayBGM(BGM_TUTORIAL_MISSION);
	}
	
	public void PlayBGMonTutorialLevelUp()
	{
		// Goes through PlaySE, so it is gated by the SE setting and played as a UI sound effect.
		PlaySE(BGM_TUTORIAL_LEVEL_UP);
	}
	
	public void PlayBGMonMain()
	{
		PlayBGM(BGM_MYPAGE);
	}
	
	public void PlayBGMonDock()
	{
		PlayBGM(BGM_DOCK);
	}
	
	public void PlayBGMonMain(float fadeTime)
	{
		PlayBGM(BGM_MYPAGE, fadeTime);
	}
	
	public void PlaySEonPushSortSubmit()
	{
		PlaySE(SE_PUSH_SORT_SUBMIT_BUTTON);
	}
	
	public void PlaySEwhileUpgradingUnit()
	{
		PlaySE(SE_UPGRADE_UNIT);
	}

	public void PlaySEonUpgradedUnitLevelsUp()
	{
		PlaySE(SE_UNIT_LEVELING_UP);
	}

	public void PlaySE(string targetSE)
	{
		if(IsSESettingEnable()){
			// Example: "effect_up" loads SoundAssetHome + "/Sound/effect_up.unity3d"; the same url
			// and version 1 are passed to Unload afterwards.
			var url = GameConfig.SoundAssetHome + "/Sound/" + targetSE + ".unity3d";
			StartCoroutine(LoadBundle(url, 1, delegate(AssetBundle bundle)
			                          {
				AudioClip audio = bundle.mainAsset as AudioClip;
				// If mainAsset is not an AudioClip, nothing plays and the bundle is not unloaded
				// here.
				if(audio != null){
					SoundManager.Instance.PlayUISE(audio);
					// The bundle is released only after the clip has been handed to SoundManager.
					AssetsBundleManager.Unload(url,1,false);
				}
				return;
			}));
		}
	}
	
	public void PlayBGM(string targetBGM)
	{
		// Stored before the setting check, so a muted request is still what PlayBGMLastPlayed
		// replays.
		currentBGM = targetBGM;
		if(IsBGMSettingEnable()){
			
			var url = GameConfig.SoundAssetHome + "/Sound/" + targetBGM + ".unity3d";
			StartCoroutine( LoadBundle(url, 1, delegate(AssetBundle bundle)
			                           {
				if (bundle == null)
				{
					return;
				}
				
				AudioClip audio = bundle.mainAsset as AudioClip;
				if(audio != null){
					isBGMPlaying = true;
					SoundManager.Instance.PlayBGM(audio);
					AssetsBundleManager.Unload(url, 1, false);
				}
				return;
			}));
		}
	}

	public void PlayBGM(string targetBGM, float fadeTime)
	{
		currentBGM = targetBGM;
		
		// Unlike the one-argument overload, this plays regardless of the BGM setting.
		var url = GameConfig.SoundAssetHome + "/Sound/" + targetBGM + ".unity3d";
		StartCoroutine( LoadBundle(url, 1, delegate(AssetBundle bundle)
		                           {
			AudioClip audio = bundle.mainAsset as AudioClip;
			if(audio != null){
				SoundManager.Instance.PlayBGM(audio, fadeTime);
				AssetsBundleManager.Unload(url, 1, false);
			}
			return;
		}));
	}
	
	public void StopBGM()
	{
		isBGMPlaying = false;
		SoundManager.Instance.StopBGM();
	}
	
	public void StopSE()
	{
		// Stops UI sound effects only when the SE setting is on.
		if(IsSESettingEnable()){
			SoundManager.Instance.StopFromSoundType(SoundType.UISE);
		}
	}
	
	/// <summary>
	/// Calls back only with a non-null bundle; if the download fails, the callback never runs and
	/// the caller is not told.
	/// </summary>
	public IEnumerator LoadBundle(String url, int version, Action<AssetBundle> callback)
	{
		while (!Caching.ready) yield return null;
		
		AssetBundle bundle = AssetsBundleManager.getAssetBundle(url, version);
		if (bundle == null)
		{
			// Bundleを持っていない
			yield return StartCoroutine(AssetsBundleManager.DownloadAssetBundle(url, version));
			
			// リトライ
			bundle = AssetsBundleManager.getAssetBundle(url, version);
			
			// ダウンロード失敗
			if (bundle == null)
			{
				yield break;
			}
		}
		
		// Exceptions from LoadAll or from the callback are caught and logged with url and version,
		// ending the coroutine without rethrowing.
		try
		{
			bundle.LoadAll();
			callback(bundle);
		}
		catch (Exception e)
		{
			Debug.Log("[url] : " + url + "\n[ver] : " + version + "\n" + e);
		}
	}
}
