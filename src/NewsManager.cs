/*
 * Shows a news button with a count badge. UpdateView takes the home Index model, keeps its news
 * array and sets the badge. A click opens a fresh NewsPopup filled with that same array, and
 * SwapColors switches the button and background between two inspector-set palettes.
 */
using System;
using Evmelio.Api.User;
using Index = Evmelio.Api.User.Index;
using UnityEngine;
using Evmelio.Util;
using Evmelio.Manager;
using Evmelio.Api.Common;
using Evmelio.View;
using FenvaTo.ServerRequest;

public class NewsManager : BaseNGUIView
{
    private News[] _news;

    public UIButton uiButton;

    public UISprite uiBackground;

    public Color clrBgDefault;

    public Color clrBgActive;

    public Color clrFgDefault;

    public Color clrFgActive;

    public GameObject newsPopupPrefab;

    public GameObject badgeObj;

    public UILabel badgeCnt;

    /// <summary>
    /// Counts every delivered news entry; no read state is tracked here.
    /// </summary>
    public int unreadCount
    {
        get { return _news.Length; }
    }

    protected override void OnDestroy()
    {
    }

    public override void UpdateView(object model_)
    {
        Index model = model_ as Index;
        _news = model.news;
        var unreadCount = _news.Length;
        badgeCnt.text = unreadCount.ToString();
        // With no news only the badge is hidden and the button keeps its current active state. Any
        // news activates the button as well as the badge.
        if (unreadCount == 0)
        {
            badgeObj.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            badgeObj.SetActive(true);
        }
    }

    public void SwapColors(bool isFull_)
    {
        Color clrFg = isFull_ ? clrFgActive : clrFgDefault;
        Color clrBg = isFull_ ? clrBgActive : clrBgDefault;
        uiBackground.color = clrBg;
        uiButton.defaultColor = clrFg;
        uiButton.pressed = clrFg;
    }

    public void OnBtnNewsClick()
    {
        // The sound plays before the animation check, so it is heard even when the click is then
        // ignored.
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_EVENT_AND_CAMPAIGN_BUTTON.GetSoundName(),
            AudioClipLoader.Instance);

        if (AbstractPopup.CheckIfPopupIsPlayingAnim())
        {
            return;
        }
        // Each accepted click creates a new popup instance, and NewsPopup destroys itself after
        // closing.
        var newsObj = Instantiate(newsPopupPrefab);
        var newsPopup = newsObj.GetComponent<NewsPopup>();
        newsPopup.Show("新着情報", _news);
    }
}
