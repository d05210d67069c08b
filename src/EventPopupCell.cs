/*
 * One event banner row: EventPopup fills its fields, and a tap plays a sound, marks the banner
 * read and opens its link.
 */
using UnityEngine;
using Evmelio.Common;

public class EventPopupCell : AbstractPopupCell
{
	public GameObject badgeObject;		// バッジイメージ
	public GameObject periodGameObject;	// 期間
	public GameObject medalGameObject;	// メダル獲得数

	public UISprite goldMedalSprite;	// 金メダル画像
	public UISprite silverMedalSprite;	// 銀メダル画像
	public UISprite bronzeMedalSprite;	// 銅メダル画像

	public UILabel statusLabel;		// 開催中 or 終了 or 告知
	public UILabel periodLabel;		// 期間
	public UILabel goldMedalLabel;	// 金メダル数
	public UILabel silverMedalLabel;
	public UILabel bronzeMedalLabel;

	[HideInInspector]
	public string linkString;

	public string bannerId;

	public void OnPressedCell()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		// A tap on a cell with no link still plays the sound, but the badge stays unread and
		// nothing opens.
		if (string.IsNullOrEmpty(linkString))
		{
			return;
		}
		// The banner is marked read before navigation starts, using the id that EventPopup set.
		EventBadgeCounter.setRead(EventBadgeCounter.BannerType.EventObject, bannerId);
		LoadTargetControl.LoadTarget(linkString, false, true, true);
	}
}
