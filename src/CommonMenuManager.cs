/*
 * Drives a footer tab bar: it builds menu buttons from the cached user index response and routes
 * each tab tap to a panel or a scene load. Gated handlers play a click sound and reject the tap
 * while a popup animates or isBackgroundTweening is set. Accepted taps record the tab in
 * currentType, notify onClick listeners and slide the parallax background. TweenBackground sets
 * that flag and its completion callback clears it. SetContent and SetBackgroundPosition apply the
 * same state instantly, without tweening or events, and HideAllMenu resets the tab to NONE so the
 * next tap is not rejected as a repeat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Evmelio.Tutorial.StartBonus;
using Evmelio.Manager;
using Evmelio.Api.User;
using Evmelio.Common;
using UnityEngine.SceneManagement;

public class CommonMenuManager : MonoBehaviour
{
    public delegate void OnClick(MenuType type);
    public event OnClick onClick;

    public enum MenuType
    {
        NONE,
        HOME,
        GACHA,
        MISSION,
        DOCK,
        MENU
    }

    public GashaManager gashaManager;
    public DockMenuManager dockMenuManager;
    public MenuManager menuManger;
    public CommonMenuManagerScript commomMenuManagerScript;
    public StartBonusPanel startBonusPanel;

    public GameObject gashaEventGameobject;
    public GameObject dockEventGameobject;

    /// <summary>
    /// SetData expects this object to carry a UIGrid, and the prefab to have a Title child with a
    /// UILabel and a MenuButton component on its root.
    /// </summary>
    public GameObject	_goMenuGrid;
    public GameObject	pfCommonMenuButton;

    /// <summary>
    /// True during a background slide or a forced delay; home, gacha, dock and menu taps are
    /// dropped until it clears.
    /// </summary>
    private bool isBackgroundTweening = false;

    private IList menuList;
    private IDictionary eventStatusDict;

    public GameObject parallaxBg;

    /// <summary>
    /// Gacha, dock and menu ignore a tap on the tab already current; the mission handler never
    /// changes this value.
    /// </summary>
    private MenuType currentType = MenuType.NONE;
    public  MenuType CurrentType
    {
        get { return currentType; }
    }

    void Start()
    {
        // Only the scenes listed here start the dock background music; other names make no music
        // call.
        string sceneName = SceneManager.GetActiveScene().name;
        switch (sceneName)
        {
            case "DockPartySetting":
            case "DockMissionPartySetting":
            case "DockDominatePartySetting":
            case "MSList":
            case "DockMSMix":
            case "DockPRMix":
            case "DockMSMixList":
            case "DockMixResult":
            case "DockSale":
            case "DockPilotSale":
            case "DockMSSelect":
            case "DockPilotSelect":
            case "TutorialDockPilotSelect":
            case "MSAwakeList":
            case "DockPvpPartySetting":
            case "Rebuild":
                SoundManager.Instance.LoadAndPlayBGM(SoundDiv.BGM_DOCK.GetSoundName(), AudioClipLoader.Instance);
                break;
        }

        // With no cached user index the grid stays empty until something else calls SetData; badge
        // objects are shown only when their footer flag equals 1.
        Evmelio.Api.User.Index userIndexCache = ApiManager.GetResponse<Evmelio.Api.User.Index>();

        if (userIndexCache != null)
        {
            SetData(userIndexCache.menu);

            gashaEventGameobject.SetActive(userIndexCache.footer_status.gacha == 1);
            dockEventGameobject.SetActive(userIndexCache.footer_status.dock == 1);

        }
    }

    /// <summary>
    /// One-shot guard: once a non-null menu is built, later calls return, so the grid never gets
    /// duplicate buttons.
    /// </summary>
    private bool _hasData = false;
    public void SetData(Evmelio.Api.Common.Menu[] menu_)
    {
        // A null menu returns before the guard is set, so a later call with real data can still
        // build the grid.
        if (menu_ == null || _hasData)
        {
            return;
        }

        _hasData = true;

        UIGrid grid = _goMenuGrid.GetComponent<UIGrid>();
        GameObject gridGameObject = grid.gameObject;

        foreach (Evmelio.Api.Common.Menu item in menu_)
        {
            // Each entry becomes a prefab clone: label to Title, link to the button target, enable
            // flag to Enabled; scale is then reset to 1.
            GameObject menu = NGUITools.AddChild(gridGameObject, pfCommonMenuButton);
            menu.transform.Find("Title").GetComponent<UILabel>().text = item.label;

            MenuButton menuButton = menu.GetComponent<MenuButton>();
            menuButton.target = item.link;
            menuButton.Enabled = item.enable;
            grid.AddChild(menu.transform);
            menu.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    /// <summary>
    /// Disabled buttons fade title, subtitle and icon to alpha 0.5 and the tab effect to 0.3, with
    /// its alpha tween stopped so the effect stays dim.
    /// </summary>
    public void SetButtonEnable(bool isEnable, bool isFullscreen, bool isEnableBackButton = true)
    {
        Transform buttonsTransform = transform.Find("Foreground/Container/CommonMenuPanel/GridButtons");

        if (buttonsTransform)
        {
            for (int i = 0; i < buttonsTransform.childCount; i++)
            {
                buttonsTransform.GetChild(i).GetComponent<UIButton>().isEnabled = isEnable;
                buttonsTransform.GetChild(i).Find("Title").GetComponent<UILabel>().alpha = (isEnable) ? 1f : 0.5f;
                buttonsTransform.GetChild(i).Find("SubTitle").GetComponent<UILabel>().alpha = (isEnable) ? 1f : 0.5f;
                buttonsTransform.GetChild(i).Find("Icon").GetComponent<UISprite>().alpha = (isEnable) ? 1f : 0.5f;
				buttonsTransform.GetChild(i).Find("ef_tab").GetComponent<UISprite>().alpha = (isEnable) ? 1f : 0.3f;
				buttonsTransform.GetChild(i).Find("ef_tab").GetComponent<TweenAlpha>().enabled = (isEnable);

                // Back and reload buttons are set inside the per-child loop, so they change only
                // when the grid has at least one child; reload is off whenever isFullscreen is
                // true.
                GameObject backBtn = GameObject.Find("back_button");
                if (backBtn != null)
                {
                    backBtn.GetComponent<UIButton>().isEnabled = isEnableBackButton;
                }
                GameObject reloadBtn = GameObject.Find("ReloadBtn");
                if (reloadBtn != null)
                {
                    reloadBtn.GetComponent<UIButton>().isEnabled = !isFullscreen;
                }
            }
        }
    }

    
    /// <summary>
    /// Home has no same-tab check, so tapping it while home still clears the back stack and reloads
    /// the home scene; the sound plays even for rejected taps.
    /// </summary>
    public void OnHomeBtnClick()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_COMMON_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
        if (AbstractPopup.CheckIfPopupIsPlayingAnim() || isBackgroundTweening)
        {
            return;
        }

        currentType = MenuType.HOME;
        BackButtonController.Instance.Clear();
		LoadTargetControl.LoadTarget ("unity:HomeScene");
    }

    public void OnGachaBtnClick()
    {
        // The frame rate is raised before the gate, so a rejected tap still leaves it at 60.
        Application.targetFrameRate = 60;
        Debug.Log("Application.targetFrameRate: " + Application.targetFrameRate);
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_COMMON_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        if (AbstractPopup.CheckIfPopupIsPlayingAnim() || isBackgroundTweening)
        {
            return;
        }

        if (currentType == MenuType.GACHA)
        {
            return;
        }
        currentType = MenuType.GACHA;
		 if (onClick != null)
        {
            onClick(MenuType.GACHA);
        }
        TweenBackground();

        gashaManager.OnBtnGashaClick();
    }

    /// <summary>
    /// Mission skips the popup and tween gates, leaves currentType unchanged and notifies listeners
    /// before the sound plays.
    /// </summary>
    public void OnMissionBtnClick()
    {
        if (onClick != null)
        {
            onClick(MenuType.MISSION);
        }

        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_COMMON_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        TitleSceneScript.Reset();

        // An uncleared mission start bonus sends navigation to the panel's bonus URL; with no
        // panel or a cleared bonus it loads the title select scene.
        if (startBonusPanel != null && !startBonusPanel.IsBonusCleared(STARTBONUS_TYPES.MISSION))
        {
            LoadTargetControl.LoadTarget(startBonusPanel.GetBonusURL(STARTBONUS_TYPES.MISSION));
        }
        else
        {
            LoadTargetControl.LoadTarget("unity:TitleSelect0618");
        }
    }

    public void OnDockBtnClick()
    {
        Application.targetFrameRate = 60;
        Debug.Log("Application.targetFrameRate: " + Application.targetFrameRate);
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_COMMON_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
        if (AbstractPopup.CheckIfPopupIsPlayingAnim() || isBackgroundTweening)
        {
            return;
        }

        if (currentType == MenuType.DOCK)
        {
            return;
        }
        ShineUIController.sShineTriggered = false;
        currentType = MenuType.DOCK;
        if (onClick != null)
        {
            onClick(MenuType.DOCK);
        }
        TweenBackground();

        BackButtonController.Instance.Clear();    //親シーンからBackしないので、ボタンはクリアにしないと後が迷惑
        // The entry joins the scene name with the runtime type name of dockMenuManager, for
        // example unity:HomeScene:DockMenuManager, and is the only back entry after the clear.
        BackButtonController.Instance.Push("unity:" + Application.loadedLevelName + ":" + dockMenuManager.GetType().ToString());

        ClosePopup();
        dockMenuManager.Show();
    }

    public void OnMenuClick()
    {
        Application.targetFrameRate = 60;
        Debug.Log("Application.targetFrameRate: " + Application.targetFrameRate);
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_COMMON_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
        if (AbstractPopup.CheckIfPopupIsPlayingAnim() || isBackgroundTweening)
        {
            return;
        }

        if (currentType == MenuType.MENU)
        {
            return;
        }
        currentType = MenuType.MENU;
        if (onClick != null)
        {
            onClick(MenuType.MENU);
        }
        TweenBackground();


        BackButtonController.Instance.Clear();    //親シーンからBackしないので、ボタンはクリアにしないと後が迷惑
        BackButtonController.Instance.Push("unity:" + Application.loadedLevelName + ":" + menuManger.GetType().ToString());

        ClosePopup();
        menuManger.Show();
    }

    //url: "gundamaw://mshorizon"
    public void ConnectBUNDAIID(string url)
    {
        if (url == null)
        {
            return;
        }
        // As many leading characters as the scheme prefix has are dropped; the endpoint is the
        // rest, up to the first ? or the end.
        int schemeLen = "gundamaw://".Length;
        string tmp    = url.Substring(schemeLen, url.Length - schemeLen);
        int paramPos  = tmp.IndexOf("?");
        if (paramPos < 0)
        {
            paramPos = tmp.Length;
        }
        string endPoint      = tmp.Substring(0, paramPos);
        string endPointStart = "gundamaw://" + endPoint + "?code=";
        int startLen  = endPointStart.Length;
        // For prefix plus login?code=42, code is 42 and the target is /login/42. With no query,
        // endPointStart is longer than url, so code is empty and the target is /login/.
        string code   = startLen <= url.Length ? url.Substring(startLen, url.Length - startLen) : "";
        string target = "/" + endPoint + "/" + code;

        LoadTargetControl.LoadTarget("webview:" + target);
    }

    private void showMenu()
    {
		menuManger.Toggle();
       
    }

    public void HideAllMenu()
    {
        this.currentType = MenuType.NONE;
        ClosePopup();
    }

    private void ClosePopup()
    {
        AbstractPopup[] popups = GameObject.FindObjectsOfType<AbstractPopup>();

        foreach (AbstractPopup popup in popups)
        {
            if (popup.IsShowing)
            {
                popup.Close();
            }
        }

    }

    /// <summary>
    /// The parallax background slides to the current tab's position over 0.7 seconds with a quartic
    /// ease-out, and the sequence completion clears the flag.
    /// </summary>
    private void TweenBackground()
    {
        isBackgroundTweening = true;
        Vector3 localposition = GetPosition(currentType);

        Sequence seq = new Sequence(new SequenceParms().OnComplete(OnCompletedTweenBackground));
     
        seq.Insert(0, HOTween.To(parallaxBg.transform, 0.7f, "localPosition", localposition, false, EaseType.EaseOutQuart, 0));

        seq.Play();
    }

    /// <summary>
    /// No sound, events or gating; HOME, MISSION and NONE only move the background, since no panel
    /// case matches them.
    /// </summary>
    public void SetContent(MenuType type)
    {
        currentType = type;
        SetBackgroundPosition(type);

        switch (type)
        {
            case MenuType.GACHA:
                gashaManager.OnBtnGashaClick();
                break;
            case MenuType.DOCK:
                dockMenuManager.Show();
                break;
            case MenuType.MENU:
                menuManger.Show();
                break;
            default: break;
        }
    }

    public void SetBackgroundPosition(MenuType type)
    {
        parallaxBg.transform.localPosition = GetPosition(type);
    }

    /// <summary>
    /// Only x differs per tab: home -3, gacha -5, dock -6, menu -7, NONE 1; MISSION hits default
    /// and keeps -3, with y -0.88 and z 3.1 shared.
    /// </summary>
    private Vector3 GetPosition(MenuType type)
    {
        Vector3 localPos = new Vector3(-3, -0.88f, 3.1f);
        switch (type)
        {
            case MenuType.HOME:
                break;
            case MenuType.GACHA:
                localPos.x = -5;
                break;
            case MenuType.DOCK:
                localPos.x = -6;
                break;
            case MenuType.MENU:
                localPos.x = -7;
                break;
            case MenuType.NONE:
                localPos.x = 1;
                break;

            default: break;
        }

        return localPos;
    }

    void OnCompletedTweenBackground()
    {
        isBackgroundTweening = false;
    }

	/// <summary>
	/// Blocks the gated tab handlers for about one second even when no tween is running.
	/// </summary>
	public void ForceInputDelay()
	{
		Debug.Log("Forcing input delay.");
		isBackgroundTweening = true;
		StartCoroutine(CycleBackgroundTweening());
	}

	private IEnumerator CycleBackgroundTweening()
	{
		yield return new WaitForSeconds(1);
		// A tween completion may have cleared the flag during the wait; it is cleared here in
		// either case.
		if (!isBackgroundTweening)
		{
			Debug.Log("Somebody got here first!");
		}
		isBackgroundTweening = false;
	}
}
