/*
 * Reads the BGM and SE checkbox preferences and applies them as mixer mutes, both when enabled
 * after start and on every application pause or resume.
 */
using UnityEngine;
using Evmelio.Common;

/// <summary>
/// サウンド設定をエフェクターに適用します
/// </summary>
class SoundSetting : SingletonMonoBehaviour<SoundSetting>
{
	//BGMの設定キー
	private const string BGM_SETTING_KEY = "checkbox_bgm";
	//SEの設定キー
	private const string SE_SETTING_KEY = "checkbox_se";

	public override void OnEnableAfterStart ()
	{
		// Each preference flag is inverted before being passed on, so a stored true leaves the
		// group audible and false mutes it; the single SE flag covers both battle and UI SE.
		CheckSettingAndApplyEffector ();
	}

	/// <summary>
	/// ポーズ時
	/// </summary>
	/// <param name="pauseStatus"></param>
	private void OnApplicationPause(bool pauseStatus)
	{
		CheckSettingAndApplyEffector();
	}

	/// <summary>
	/// 設定を確認してエフェクターに適応
	/// </summary>
	private void CheckSettingAndApplyEffector()
	{
		//BGMのフラグを取得
		bool isBGMMuted = SingletonMonoBehaviour<NativePreferences>.Instance.GetBool(BGM_SETTING_KEY);
		//SEのフラグを取得
		bool isSEMuted = SingletonMonoBehaviour<NativePreferences>.Instance.GetBool(SE_SETTING_KEY);
		//バトルSEのミュートを設定
		SoundEffector.Instance.SetGroupIsMuted(SoundType.BattleSE, !isSEMuted);
		
		//UISEのミュートを設定
		SoundEffector.Instance.SetGroupIsMuted(SoundType.UISE,!isSEMuted);
		//BGMのミュートを設定
		SoundEffector.Instance.SetGroupIsMuted(SoundType.BGM,!isBGMMuted);
	}
}
