using UnityEngine;
using UnityEngine.Events;
using Index = Evmelio.Api.User.Index;

/// <summary>
/// Home-screen campaign button and its campaign panel. The badge shows how many campaigns are
/// unread; pressing the button raises onClick.
/// </summary>
public class CampaignManager : MonoBehaviour
{
	public UIButton uiButton;
	public UISprite uiBackground;
	public Color clrBgDefault;
	public Color clrBgActive;
	public Color clrFgDefault;
	public Color clrFgActive;
	public GameObject campaignPanel;	// キャンペーン一覧
	public EventBanner campaignBanner;	// キャンペーンバナー
	public GameObject badgeObj;
	public UILabel badgeCnt;

	public class ClickEvent : UnityEvent<GameObject> {}

	public ClickEvent onClick = new ClickEvent();

	public bool IsShow { get; private set; }

	public void UpdateView(Index model)
	{
		campaignBanner.UpdateView(model.campaigns);
	}

	public void SetBagdeCount(int count)
	{
		badgeCnt.text = count.ToString();
		badgeObj.SetActive(count > 0);
	}

	/// <summary>
	/// Same colour rule as the news button: the active pair while isFull_.
	/// </summary>
	public void SwapColors(bool isFull_)
	{
		Color clrFg = isFull_ ? clrFgActive : clrFgDefault;
		Color clrBg = isFull_ ? clrBgActive : clrBgDefault;
		uiBackground.color = clrBg;
		uiButton.defaultColor = clrFg;
		uiButton.pressed = clrFg;
	}

	public void OnBtnCampaignClick()
	{
		onClick.Invoke(gameObject);
	}

	public void Show()
	{
		campaignPanel.SetActive(true);
		IsShow = true;
	}

	public void Dissmiss()
	{
		campaignPanel.SetActive(false);
		IsShow = false;
	}
}
