/*
 * One gacha banner row whose tap plays a sound and opens the link that GashaPopup set.
 */
using UnityEngine;
using Evmelio.Common;
using FenvaTo;

public class GashaPopupCell : AbstractPopupCell
{
	public GameObject periodGameObject;		// 期間閲覧
	public GameObject medalGameObject;		// メダル獲得数閲覧
	
	public UISprite goldMedalSprite;	// 金メダル画像
	public UISprite silverMedalSprite;	// 銀メダル画像
	public UISprite bronzeMedalSprite;	// 銅メダル画像
	
	public UILabel periodLabel;		// 期間
	public UILabel goldMedalLabel;	// 金メダル数
	public UILabel silverMedalLabel;
	public UILabel bronzeMedalLabel;

	[HideInInspector]
	public string linkString;

	public void OnPressedCell()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_EVENT_AND_CAMPAIGN_CELL), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		// Without a link the tap only plays the sound; the cell keeps no read state.
		if (string.IsNullOrEmpty(linkString))
		{
			return;
		}
		LoadTargetControl.LoadTarget(this.linkString, false, true, true);
	}
}
