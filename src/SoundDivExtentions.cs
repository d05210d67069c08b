/*
 * Maps each sound enum value to the clip name that the sound loaders look up, returning an empty
 * string for any value without a case. Many UI button sounds share one clip name, and some BGM
 * values share a track.
 */
using UnityEngine;
using Evmelio.Common;

/// <summary>
/// サウンド列挙型を拡張したメソッド群
/// </summary>
public static class SoundDivExtentions {
	
	/// <summary>
	/// SoundDiv取得
	/// </summary>
	/// <param name="soundDiv"></param>
	/// <returns></returns>
	public static string GetSoundName(this SoundDiv soundDiv)
	{
		// PlayBGM skips a clip whose name matches the current BGM. Switching between BGM values
		// that map to the same name here therefore keeps the track playing instead of restarting
		// it.
		switch(soundDiv)
		{
		case SoundDiv.SE_NAVIGATION:
		 	return "progress";
		case SoundDiv.SE_CANCEL:
		 	return "cancel";
		case SoundDiv.SE_PRESENT:
			return "direction_6";
		case SoundDiv.SE_WINDOW_IN:
			return "window_in";
		case SoundDiv.SE_EASY_BATTLE_IN:
			return "window_in";
		case SoundDiv.SE_PUSH_TOP_BUTTON:
			return "window_in";
		case SoundDiv.SE_PUSH_BACK_BUTTON:
			return "window_in";
		case SoundDiv.SE_PUSH_COMMON_MENU_BUTTON:
			return "window_in";
		case SoundDiv.SE_PUSH_MENU_BUTTON:
			return "window_in";
		case SoundDiv.SE_PUSH_LOGIN_BONUS_BUTTON:
			return "window_in";
		case SoundDiv.SE_CLOSE_POPUP:
			return "window_in";
		case SoundDiv.SE_PUSH_EVENT_AND_CAMPAIGN_BUTTON:
			return "window_in";
		case SoundDiv.SE_PUSH_NEWS_CELL:
			return "window_in";
		case SoundDiv.SE_PUSH_EVENT_AND_CAMPAIGN_CELL:
			return "window_in";
		case SoundDiv.SE_PUSH_MS_PILOT_ICON:
			return "window_in";
		case SoundDiv.SE_PUSH_SORT_SUBMIT_BUTTON:
		 	return "effect_down";
		case SoundDiv.SE_UPGRADE_UNIT:
			return "ms_rank_up";
		case SoundDiv.SE_UNIT_LEVELING_UP:
			return "effect_up";
		case SoundDiv.SE_START_MISSION:
			return "unit_joint_3";
		// The skill banner view uses this entry for its impact sounds, played through the battle
		// SE group.
		case SoundDiv.SE_HITIMPACT:
			return "hit_impact";
		case SoundDiv.SE_USER_LEVEUP:
			return "AW2_JGL04";
		case SoundDiv.SE_UNIT_LANDING:
			return "unit_landing";
		case SoundDiv.SE_GACHA_START_SFX:
			return "AW2_JGL01_1";
		case SoundDiv.SE_GACHA_FINISH_SFX:
			return "AW2_JGL01_2";
		case SoundDiv.BGM_TOP:
		 	return "AW2_BGM01";
		case SoundDiv.BGM_TUTORIAL_OPENING:
			return "AW2_BGM07";
		case SoundDiv.BGM_TUTORIAL_BRIEFING:
			return "AW2_BGM02";
		case SoundDiv.BGM_TUTORIAL_MISSION:
			return "AW2_BGM08";
		case SoundDiv.BGM_TUTORIAL_LEVEL_UP:
			return "AW2_JGL06";
		case SoundDiv.BGM_MYPAGE:
			return "AW2_BGM12";
		case SoundDiv.BGM_NEW_TUTORIAL:
			return "AW2_BGM02";
		case SoundDiv.BGM_DOCK:
			return "AW2_BGM04";
		case SoundDiv.BGM_BATTLE_YOUWIN:
			return "AW2_JGL02";
		case SoundDiv.BGM_BATTLE_YOULOSE:
			return "AW2_JGL03";
		case SoundDiv.BGM_MISSION:
			return "AW2_BGM08";
		case SoundDiv.BGM_RESULT:
			return "AW2_BGM10";
		// New enum values need their own case here, or they resolve to an empty clip name.
		default:
		 	return string.Empty;
		}
	}	
	
}
