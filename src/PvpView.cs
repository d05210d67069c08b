/*
 * Shows PvP league progress: UpdateView reads pvp_info from the Index model, lights the first
 * league_point sprites and stores the link. A click opens that link when it is a web-view target.
 */
using System;
using Evmelio.Api.Common;
using Evmelio.Api.User;
using Index = Evmelio.Api.User.Index;
using UnityEngine;
using Evmelio.View;
using Evmelio.Util;

public class PvpView : BaseNGUIView
{
    public UIButton uiButton;

    public UISprite uiBackground;

    public Color clrBgDefault;

    public Color clrBgActive;

    public Color clrFgDefault;

    public Color clrFgActive;
    
    [SerializeField] 
    protected UIButton _button;

    [SerializeField] 
    protected UISprite[] _sprites;

    private int _leaguePoint;
    private string _link;

    protected override void OnDestroy()
    {
    }

    public override void UpdateView(object model_)
    {
        Index model = model_ as Index;

        PvpInfo pvpInfo = model.pvp_info;

        // All sprites are hidden first, so a lower point total after a refresh does not leave
        // extra sprites lit.
        for (int i = 0; i < _sprites.Length; i++)
        {
            _sprites[i].gameObject.SetActive(false);
        }

        _leaguePoint = pvpInfo.league_point;
        _link = pvpInfo.link;

        // A league_point of 3 lights sprites 0 to 2. The value must not exceed _sprites.Length, or
        // the indexing throws.
        for (int i = 0; i < _leaguePoint; i++)
        {
            _sprites[i].gameObject.SetActive(true);
        }

        gameObject.SetActive(true);
    }

    public void SwapColors(bool isFull_)
    {
        Color clrFg = isFull_ ? clrFgActive : clrFgDefault;
        Color clrBg = isFull_ ? clrBgActive : clrBgDefault;
        uiBackground.color = clrBg;
        uiButton.defaultColor = clrFg;
        uiButton.pressed = clrFg;
    }

    public void OnClickPVP()
    {
        // Links without the webview: prefix are ignored silently, with no sound.
        if (!string.IsNullOrEmpty(_link) &&
            _link.StartsWith("webview:"))
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),
                AudioClipLoader.Instance);
            LoadTargetControl.LoadTarget(_link);
        }
    }
}
