/*
 * Runs a footer bar: it builds tab buttons from the cached user index, slides itself on and off
 * screen, and routes tab taps to the gacha, dock and menu panels or to scene loads. Gated handlers
 * check isBackgroundTweening. TweenBackground sets that flag while it fades in the background
 * panel, and the fade's completion clears it; ForceInputDelay sets it for one second. The gacha,
 * dock and menu handlers trim the back stack fully only in HomeScene. UpdateView refreshes badges
 * and the gacha manager from a new index, while the button grid is built once unless SetData is
 * forced.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Tutorial.StartBonus;
using Evmelio.Manager;
using Evmelio.Api.User;
using Evmelio.Common;
using UnityEngine.SceneManagement;
using Evmelio.Event;
using DG.Tweening;
using Evmelio.View;

public class CommonMenuManagerForAll : BaseNGUIView
{
	public delegate void OnClick(CommonMenuManager.MenuType type);
	/// <summary>
	/// Listeners receive the tab type; OnDestroy drops every subscription.
	/// </summary>
	public event OnClick onClick;

    /// <summary>
    /// Local y of the footer when shown and when hidden, 176 units lower; Show and SetVisible tween
    /// to these values.
    /// </summary>
    private const float SHOW_POSITION_Y = -556.0f;
    private const float HIDE_POSITION_Y = -732.0f;

    /// <summary>
    /// SetData expects the prefab to have a Title child with a UILabel and a MenuButton component,
    /// and _goMenuGrid to carry a UIGrid.
    /// </summary>
    public GameObject pfCommonMenuButton;

    public Transform _containerT;

    /// <summary>
    /// Raised with this game object once the Show slide completes.
    /// </summary>
    public AnimationDoneEvent onAnimationDone = new AnimationDoneEvent();

	public GashaManager gashaManager;
	public DockMenuManager dockMenuManager;
	public MenuManager menuManger;
	public CommonMenuManagerScript commomMenuManagerScript;

	public GameObject gashaEventGameobject;
	public GameObject dockEventGameobject;

	public GameObject	_goMenuGrid;

	/// <summary>
	/// True during the background fade or a forced delay; gated tab handlers drop taps until it
	/// clears.
	/// </summary>
	private bool isBackgroundTweening = false;

	private IList menuList;
	private IDictionary eventStatusDict;

	public UIWidget _uiBackgroundPanel;

    [SerializeField]
    private ScreenOptimizer screenOptimizer;


	/// <summary>
	/// Gacha, dock and menu ignore a tap on the tab already current; HideAllMenu resets this to
	/// NONE and the mission handler leaves it unchanged.
	/// </summary>
	private CommonMenuManager.MenuType currentType = CommonMenuManager.MenuType.NONE;
	public  CommonMenuManager.MenuType CurrentType
	{
		get { return currentType; }
	}

	private bool _hasData = false;
    /// <summary>
    /// Unforced calls build once: a null menu or an earlier build returns early. Forced calls
    /// rebuild and rely on menu_ being non-null and on _goMenues holding the previous build's
    /// buttons.
    /// </summary>
    public void SetData(Evmelio.Api.Common.Menu[] menu_, bool forceUpdate = false)
	{
		if(!forceUpdate)
        {
            if(menu_ == null || _hasData)
            {
                return;
            }
        }

        _hasData = true;

        UIGrid grid = _goMenuGrid.GetComponent<UIGrid>();
        GameObject gridGameObject = grid.gameObject;

        if(forceUpdate)
        {
            for (int i = 0; i < _goMenues.Length; i++ )
            {
                // DestroyImmediate removes the old buttons at once rather than at frame end, so
                // the Reposition call below lays out only the new ones.
                GameObject.DestroyImmediate(_goMenues[i]);
            }
        }

        // The array gets one slot per entry, index-aligned with menu_, so the next forced call can
        // destroy exactly these buttons.
        _goMenues = new GameObject[menu_.Length];
        for(int i = 0; i < menu_.Length; i++)
        {
            Evmelio.Api.Common.Menu item = menu_[i];

            GameObject menu = NGUITools.AddChild(gridGameObject, pfCommonMenuButton);
            menu.transform.Find("Title").GetComponent<UILabel>().text	= item.label;
            MenuButton menuButton = menu.GetComponent<MenuButton>();
            menuButton.target = item.link;
            menuButton.Enabled = item.enable;

            grid.AddChild(menu.transform);
            menu.transform.localScale = new Vector3(1,1,1);

            _goMenues[i] = menu;
        }

        grid.Reposition();
    }

    /// <summary>
    /// Moves only the container of the instance that GetInstance returns, over 0.4 seconds with an
    /// exponential ease-out: true targets y -556, false y -732. Nothing is activated or
    /// deactivated.
    /// </summary>
    public static void SetVisible(bool isVisible_)
    {
        float targetY = isVisible_ ? SHOW_POSITION_Y : HIDE_POSITION_Y;

        CommonMenuManagerForAll thisInstance = GetInstance<CommonMenuManagerForAll>();

        Sequence sequence = DOTween.Sequence();

        sequence.Insert(0, thisInstance._containerT.DOLocalMoveY(targetY, 0.4f).SetEase(Ease.OutExpo));
        sequence.Play();
    }

    /// <summary>
    /// A non-null root is first handed to the screen optimizer. The object is then activated and
    /// its own transform slides to the show height. The appended callback makes onAnimationDone
    /// fire only after the 0.4 second move ends.
    /// </summary>
    public void Show(UIRoot uiRoot = null)
    {
        if(uiRoot != null)
        {
            screenOptimizer.nguiRootObject = uiRoot;
            screenOptimizer.UIRootAfterSet();
        }

        gameObject.SetActive(true);

        Sequence sequence = DOTween.Sequence();

        sequence.Insert(0, this.transform.DOLocalMoveY(SHOW_POSITION_Y, 0.4f).SetEase(Ease.OutExpo));

        sequence.AppendCallback(() => {
            onAnimationDone.Invoke(this.gameObject);
        });

        sequence.Play();
    }

    /// <summary>
    /// Rebinds the screen optimizer like Show does, without activating or moving anything; a null
    /// root changes nothing.
    /// </summary>
    public void SetUIRoot(UIRoot uiRoot = null)
    {
        if(uiRoot != null)
        {
            screenOptimizer.nguiRootObject = uiRoot;
            screenOptimizer.UIRootAfterSet();
        }
    }

    protected override void OnStart()
    {
		// Matching is by prefix, so any scene whose name begins with a listed name, such as
		// DockSale followed by more characters, also gets the dock music.
		string sceneName = Application.loadedLevelName;
        if (sceneName.StartsWith("DockPartySetting") ||
            sceneName.StartsWith("DockMissionPartySetting") ||
            sceneName.StartsWith("DockDominatePartySetting") ||
            sceneName.StartsWith("MSList") ||
            sceneName.StartsWith("DockMSMix") ||
            sceneName.StartsWith("DockPRMix") ||
            sceneName.StartsWith("DockMSMixList") ||
            sceneName.StartsWith("DockMixResult") ||
            sceneName.StartsWith("DockSale") ||
            sceneName.StartsWith("DockPilotSale") ||
            sceneName.StartsWith("DockMSSelect") ||
            sceneName.StartsWith("DockPilotSelect") ||
            sceneName.StartsWith("TutorialDockPilotSelect")
            )
		{
			SoundManager.Instance.LoadAndPlayBGM(SoundDiv.BGM_DOCK.GetSoundName(), AudioClipLoader.Instance);
		}

        Evmelio.Api.User.Index userIndexCache = ApiManager.GetResponse<Evmelio.Api.User.Index>();

        if (userIndexCache != null)
        {
            // The grid is built here, so the SetData call inside UpdateView then returns at once
            // because _hasData is set; UpdateView only refreshes badges and the gacha manager.
            SetData(userIndexCache.menu);

            UpdateView(userIndexCache);
            
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Clearing the event after base teardown leaves the destroyed footer holding no references
        // to its listeners.
        onClick = null;
    }

    /// <summary>
    /// Expects an Evmelio.Api.User.Index. The menu is copied into a new array and passed unforced,
    /// so built buttons keep their first labels and states while badges refresh on every call.
    /// </summary>
    public override void UpdateView(object model_)
    {
        Evmelio.Api.User.Index index = model_ as Evmelio.Api.User.Index;
        Evmelio.Api.Common.Menu[] menues =  index.menu;

        var forceUpdate = false;

        List<Evmelio.Api.Common.Menu> listMenu = new List<Evmelio.Api.Common.Menu>();
        for (int i = 0; i < menues.Length; ++i)
        {
            listMenu.Add(menues[i]);
        }
        Evmelio.Api.Common.Menu[] newGawMenu = listMenu.ToArray();

        SetData(newGawMenu, forceUpdate);

        gashaEventGameobject.SetActive(index.footer_status.gacha == 1);
        dockEventGameobject.SetActive(index.footer_status.dock == 1);

        // フォーカスボタン有効無効
        gashaManager.UpdateView(index);
    }

	public void SetButtonEnable(bool isEnable, bool isFullscreen, bool isEnableBackButton = true)
	{
		// A missing grid skips only this dimming; disabled buttons fade text and icon to 0.5 and
		// the tab effect to 0.3 with its alpha tween stopped.
		Transform buttonsTransform = transform.Find("Foreground/Container/CommonMenuPanel/GridButtons");
		if(buttonsTransform)
		{
			for (int i = 0; i < buttonsTransform.childCount; i++)
			{
				buttonsTransform.GetChild(i).GetComponent<UIButton>().isEnabled = isEnable;
				buttonsTransform.GetChild(i).Find("Title").GetComponent<UILabel>().alpha = (isEnable) ? 1f : 0.5f;
				buttonsTransform.GetChild(i).Find("SubTitle").GetComponent<UILabel>().alpha = (isEnable) ? 1f : 0.5f;
				buttonsTransform.GetChild(i).Find("Icon").GetComponent<UISprite>().alpha = (isEnable) ? 1f : 0.5f;
				buttonsTransform.GetChild(i).Find("ef_tab").GetComponent<UISprite>().alpha = (isEnable) ? 1f : 0.3f;
				buttonsTransform.GetChild(i).Find("ef_tab").GetComponent<TweenAlpha>().enabled = (isEnable);
			}
		}

        // Every UIButton under the container, at any depth, takes the same enabled state.
        if(_containerT != null) //ここを通らない可能性あり
        {
            UIButton[] uiButtons = _containerT.GetComponentsInChildren<UIButton>();
            for(int i = 0; i < uiButtons.Length; ++i)
            {
                uiButtons[i].isEnabled = isEnable;
            }
        }

		 // Both objects are found by name without a null check, so they must exist when this runs;
		 // reload is off whenever isFullscreen is true.
		 GameObject.Find("back_button").GetComponent<UIButton>().isEnabled = isEnableBackButton;
		 GameObject.Find("ReloadBtn").GetComponent<UIButton>().isEnabled = !isFullscreen;
	}


	/// <summary>
	/// Home has no same-tab check and closes no popups; an accepted tap always clears the whole
	/// back stack, and the sound plays even for rejected taps.
	/// </summary>
	public void OnHomeBtnClick()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_COMMON_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		if (AbstractPopup.CheckIfPopupIsPlayingAnim() || isBackgroundTweening){ return; }
        currentType = CommonMenuManager.MenuType.HOME;
		BackButtonController.Instance.Clear();
        LoadTargetControl.LoadTarget("unity:HomeScene");
	}

	public void OnGachaBtnClick()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_COMMON_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		if (AbstractPopup.CheckIfPopupIsPlayingAnim() || isBackgroundTweening){ return; }
	    if (currentType == CommonMenuManager.MenuType.GACHA)
	    {
	        return;
	    }
	    // MPPORT_V 158967 ユーザーの遷移先が違う時は下部メニューのLISTをクリアしない
	    if (SceneManager.GetActiveScene ().name == "HomeScene")
	    {
	        BackButtonController.Instance.Clear ();
	    }
	    else
	    {
	        BackButtonController.Instance.ClearFooter ();
	    }
        currentType = CommonMenuManager.MenuType.GACHA;
        if (onClick != null)
        {
            onClick(CommonMenuManager.MenuType.GACHA);
        }
		TweenBackground();

		gashaManager.OnBtnGashaClick();

        // Reassigned after the gacha manager runs, so the value ends as GACHA even if a listener
        // or OnBtnGashaClick changed it meanwhile.
        currentType = CommonMenuManager.MenuType.GACHA;
	}


    
	/// <summary>
	/// Mission skips the popup and tween gates, leaves currentType unchanged and notifies listeners
	/// first; it then always calls ClearFooter and loads the title select scene.
	/// </summary>
	public void OnMissionBtnClick()
	{
        if (onClick != null)
        {
            onClick(CommonMenuManager.MenuType.MISSION);
        }
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_COMMON_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		TitleSceneScript.Reset();
		BackButtonController.Instance.ClearFooter();
        LoadTargetControl.LoadTarget("unity:TitleSelect0618");
	}

	public void OnDockBtnClick()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_COMMON_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		if (AbstractPopup.CheckIfPopupIsPlayingAnim() || isBackgroundTweening){ return; }
		if (currentType == CommonMenuManager.MenuType.DOCK){ return; }
		ShineUIController.sShineTriggered = false;
		currentType = CommonMenuManager.MenuType.DOCK;
		if (onClick != null){ onClick(CommonMenuManager.MenuType.DOCK); }
		TweenBackground();
		// MPPORT_V 158967 ユーザーの遷移先が違う時は下部メニューのLISTをクリアしない
		if (SceneManager.GetActiveScene ().name == "HomeScene") {
		    BackButtonController.Instance.Clear ();
		} else {
		    BackButtonController.Instance.ClearFooter ();
		}
		// The entry joins the scene name with the runtime type name of dockMenuManager, for
		// example unity:MSList:DockMenuManager, making the dock panel the newest back entry after
		// the trim.
		BackButtonController.Instance.Push("unity:" + Application.loadedLevelName + ":" + dockMenuManager.GetType().ToString());
		ClosePopup();
		dockMenuManager.Show();
        currentType = CommonMenuManager.MenuType.DOCK;
	}

	public void OnMenuClick()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_COMMON_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		if (AbstractPopup.CheckIfPopupIsPlayingAnim() || isBackgroundTweening){ return; }
		if (currentType == CommonMenuManager.MenuType.MENU){ return; }
		currentType = CommonMenuManager.MenuType.MENU;
		if (onClick != null){ onClick(CommonMenuManager.MenuType.MENU); }
		TweenBackground();
		// MPPORT_V 158967 ユーザーの遷移先が違う時は下部メニューのLISTをクリアしない
		if (SceneManager.GetActiveScene ().name == "HomeScene") {
		    BackButtonController.Instance.Clear ();
		} else {
		    BackButtonController.Instance.ClearFooter ();
		}
		  // WebViewに遷移した時点でMENUボタンの回復がスキップされてしまう不具合
		if (SceneManager.GetActiveScene ().name != "WebView") {
		    BackButtonController.Instance.Push ("unity:" + Application.loadedLevelName + ":" + menuManger.GetType ().ToString ());
		}
		ClosePopup();
		menuManger.Show();
        currentType = CommonMenuManager.MenuType.MENU;
	}

	/// <summary>
	/// Resetting to NONE lets the next tab tap through the same-tab check; the background panel
	/// shown by TweenBackground is hidden as well.
	/// </summary>
	public void HideAllMenu()
	{
		this.currentType = CommonMenuManager.MenuType.NONE;
		ClosePopup();
        _uiBackgroundPanel.gameObject.SetActive( false );
    }

    private void showMenu()
    {
        menuManger.Toggle();
    }

    /// <summary>
    /// Closes only the active AbstractPopup objects that report IsShowing.
    /// </summary>
    private void ClosePopup()
    {
        AbstractPopup[] popups = GameObject.FindObjectsOfType<AbstractPopup>();

        foreach(AbstractPopup popup in popups)
        {
            if(popup.IsShowing)
            {
                popup.Close();
            }
        }

    }

	/// <summary>
	/// The panel is shown and its alpha tweens from its current value to 1 over 0.6 seconds. Input
	/// stays blocked for the full 0.6 seconds even when alpha is already 1, until the completion
	/// callback clears the flag.
	/// </summary>
	private void TweenBackground()
	{
		isBackgroundTweening = true;
        _uiBackgroundPanel.gameObject.SetActive( true );

        Sequence sequence = DOTween.Sequence();

        sequence.Insert(0, DOTween.To(()=> _uiBackgroundPanel.alpha, x=> _uiBackgroundPanel.alpha = x, 1f, 0.6f));
        sequence.OnComplete(this.OnCompletedTweenBackground);
        sequence.Play();
    }

    /// <summary>
    /// No sound, events, gate checks or fade; the background panel is hidden, and only GACHA, DOCK
    /// and MENU open a panel.
    /// </summary>
    public void SetContent(CommonMenuManager.MenuType type)
    {
        currentType = type;
        SetBackgroundPosition( type );
        switch(type)
        {
            case CommonMenuManager.MenuType.GACHA:
                gashaManager.OnBtnGashaClick();
                break;
            case CommonMenuManager.MenuType.DOCK:
                dockMenuManager.Show();
                break;
            case CommonMenuManager.MenuType.MENU:
                menuManger.Show();
                break;
            default : break;
        }
    }

    /// <summary>
    /// No position is applied: the method logs the instance id and hides the background panel when
    /// one is assigned.
    /// </summary>
    public void SetBackgroundPosition(CommonMenuManager.MenuType type)
    {
        Debug.Log("this: " + this.GetInstanceID());

        //UIの背景色制御に変更、とりあえず非表示で対応
        if (_uiBackgroundPanel != null)
            _uiBackgroundPanel.gameObject.SetActive(false);
    }

    private Vector3 GetPosition(CommonMenuManager.MenuType type)
    {
        Vector3 localPos = new Vector3(-3, -0.88f, 3.1f);
        switch(type)
        {
            case CommonMenuManager.MenuType.HOME:
                break;
            case CommonMenuManager.MenuType.GACHA:
                localPos.x = -5;
                break;
            case CommonMenuManager.MenuType.DOCK:
                localPos.x = -6;
                break;
            case CommonMenuManager.MenuType.MENU:
                localPos.x = -7;
                break;
            case CommonMenuManager.MenuType.NONE:
                localPos.x = 1;
                break;

            default : break;
        }

        return localPos;
    }

    void OnCompletedTweenBackground()
    {
        isBackgroundTweening = false;
    }

	/// <summary>
	/// Blocks gated tab handlers for about one second without any fade.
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
		// A fade completion may have cleared the flag during the wait; it is cleared here in
		// either case.
		if (!isBackgroundTweening)
		{
			Debug.Log("Somebody got here first!");
		}
		isBackgroundTweening = false;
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
		// For prefix plus login?code=42, code is 42 and the target is /login/42. Without a query,
		// endPointStart outruns url, so code is empty and the target is /login/.
		string code   = startLen <= url.Length ? url.Substring(startLen, url.Length - startLen) : "";
		string target = "/" + endPoint + "/" + code;

		LoadTargetControl.LoadTarget("webview:" + target);
	}

    /// <summary>
    /// メニュー画像
    /// </summary>
    private GameObject[] _goMenues = null;
}
