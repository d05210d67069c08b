using FenvaTo.ServerRequest;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Evmelio.Event;
using Evmelio.Common;

/// <summary>
/// Now loading popup.
/// </summary>
public class NowLoadingPopup : AbstractPopup
{
    /// <summary>
    /// The timeout interval.
    /// </summary>
    public const int TIMEOUT_INTERVAL = 60;

    /// <summary>
    /// The header type.
    /// </summary>
    private HeaderType headerType;

    /// <summary>
    /// The type of the header.
    /// </summary>
    private enum HeaderType {
        NoHeader = 0,
        BackOnly = 1,
        BackAndReload = 2,
    }

    /// <summary>
    /// The back button object.
    /// </summary>
    public GameObject backBtnObj;

    /// <summary>
    /// The back reload button object.
    /// </summary>
    public GameObject backReloadBtnObj;

    /// <summary>
    /// All button disabled?
    /// </summary>
    private bool _allButtonDisabled;

    [SerializeField]
    private GameObject loadingBar;

    [SerializeField]
    private UIProgressBar progressBar;

    [SerializeField]
    private UISpriteAnimation haroAnimation;

    [SerializeField]
    private UILabel countdownLabel;

    [SerializeField]
    private UITweener countdownLabelTweener;

    private float _countdown;

    /// <summary>
    /// The countdown display threshold.
    /// </summary>
    [SerializeField]
    private float countdownDisplayThreshold = -1;

    /// <summary>
    /// The countdown.
    /// </summary>
    [SerializeField]
    private float countdown = TIMEOUT_INTERVAL;

    private UnityEvent timeoutEvent = new UnityEvent();

    /// <summary>
    /// Gets or sets a value indicating whether  is loading bar state.
    /// </summary>
    /// <value><c>true</c> if  is loading bar state; otherwise, <c>false</c>.</value>
    public bool LoadingBarState {
        get {
            return this.loadingBar.activeSelf;
        }
        set {
            this.loadingBar.SetActive(value);
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        // Buttons are only rechecked while both are hidden; once one is shown it stays until
        // something hides it.
        if (backBtnObj.activeInHierarchy == false && backReloadBtnObj.activeInHierarchy == false) {
            CheckLoadedScene();
        }
    }

    /// <summary>
    /// Sets the background visible.
    /// </summary>
    /// <param name="backgroundVisible_">If set to <c>true</c> background visible.</param>
    public void SetBackgroundVisible(bool backgroundVisible_ = true)
    {
        // The background is either 70 percent opaque or fully transparent.
        this.background.alpha = (backgroundVisible_ == true) ? 0.7f : 0f;
    }

    /// <summary>
    /// Checks the loaded scene.
    /// </summary>
    private void CheckLoadedScene()
    {
        // While all buttons are disabled no header button is shown, whatever scene is loaded.
        if (_allButtonDisabled == false) {
            this.ShowHeaderButton(Application.loadedLevelName);

            // During a level load both buttons stay hidden regardless of the scene's header type.
            if (Application.isLoadingLevel == true || this.headerType == HeaderType.NoHeader) {
                backBtnObj.SetActive(false);
                backReloadBtnObj.SetActive(false);
            }
            else if (Application.isLoadingLevel == false && this.headerType == HeaderType.BackOnly) {
                backBtnObj.SetActive(true);
                backReloadBtnObj.SetActive(false);
            }
            else if (Application.isLoadingLevel == false && this.headerType == HeaderType.BackAndReload) {
                backBtnObj.SetActive(false);
                backReloadBtnObj.SetActive(true);
            }

        }
    }

    /// <summary>
    /// Sets all button disabled.
    /// </summary>
    /// <param name="flag">If set to <c>true</c> flag.</param>
    public void SetAllButtonDisabled(bool flag)
    {
        if (flag == true) {
            _allButtonDisabled = true;
            backBtnObj.SetActive(false);
            backReloadBtnObj.SetActive(false);
        }
        else {
            _allButtonDisabled = false;
        }
    }

    /// <summary>
    /// Show the specified timeoutInterval_.
    /// </summary>
    /// <param name="timeoutInterval_">Timeout interval.</param>
    public void Show(int timeoutInterval_ = TIMEOUT_INTERVAL)
    {
        // A negative interval is stored but starts no countdown, so the popup can be shown without
        // a timeout.
        this.countdown = timeoutInterval_;
        this.isShowing = true;
        this.countdownLabel.enabled = false;
        this.haroAnimation.enabled = true;
        // _countdown is the working copy the coroutine decrements; countdown keeps the starting
        // value.
        _countdown = this.countdown;
        // Stopping coroutines first keeps a countdown from an earlier Show from running alongside
        // the new one.
        this.StopAllCoroutines();
        if (0 <= timeoutInterval_) {
            this.StartCoroutine(this.UpdateCountdown());
        }
    }

    /// <summary>
    /// Updates the loading bar.
    /// </summary>
    /// <param name="gaugeValue">Gauge value.</param>
    public void UpdateLoadingBar(float gaugeValue)
    {
        if (this.LoadingBarState) {
            this.progressBar.value = gaugeValue;
        }
    }

    /// <summary>
    /// Closes the now loading popup.
    /// </summary>
    protected void CloseNowLoadingPopup()
    {
        Close();
    }

    /// <summary>
    /// Shows the header button.
    /// </summary>
    /// <param name="sceneName">Scene name.</param>
    private void ShowHeaderButton(string sceneName)
    {
        //Android戻るボタン対応　画面を戻る際にHeaderのボタンを表示する
        switch (sceneName) {

            // Scenes not listed leave headerType at its previous value rather than resetting it.
            case "Login":
            case "LoginBonusSpecial":
            case "HomeScene":
            // These entry scenes get no back button so the player cannot go back from them.
            case "TutorialDockPilotSelect":   //start.jpからの場合は戻る禁止
            case "TutorialMSList":   //start.jpからの場合は戻る禁止
            case "WebView":   //start.jpからの場合は戻る禁止

                this.headerType = HeaderType.NoHeader;
                break;

            // Dock editing and mixing screens get only a back button; nothing here selects
            // BackAndReload.
            case "DockPartySetting":    //  郡制圧編成
            case "DockMissionPartySetting":     //  クリア報酬ミッション編成
            case "DockDominatePartySetting":    //  都市制圧Ｂ編成
            case "MSList":   //ドック強化画面
            case "DockMSSelect":   //機体合成素材選択
            case "DockPilotSelect":   //パイロット合成素材選択
            case "DockMSMix":    //機体合成
            case "DockMSMixList":   //機体合成選択
            case "DockMSMixResult":   //機体合成結果
            case "DockPRMix":   //パイロット合成
            case "MixAnimation":    //合成演出
            case "DockSale":   //売却画面
            case "DockPilotSale":   //パイロット売却

                this.headerType = HeaderType.BackOnly;
                break;

        }
    }

    /// <summary>
    /// Raises the pressed back button event.
    /// </summary>
    public void OnPressedBackButton()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        Evmelio.Common.SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
        // The back press pops the back stack first, then dismisses the loading screen.
        Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();    //LoadingManagerのオブジェクト削除

    }

    /// <summary>
    /// Raises the pressed refresh button event.
    /// </summary>
    public void OnPressedRefreshButton()
    {
    }

    /// <summary>
    /// Raises the pressed close button event.
    /// </summary>
    public override void OnPressedCloseButton()
    {
        // Empty method
    }

    /// <summary>
    /// Raises the open animation finished event.
    /// </summary>
    public override void OnOpenAnimationFinished()
    {
        base.OnOpenAnimationFinished();
    }

    /// <summary>
    /// Raises the close animation finished event.
    /// </summary>
    public override void OnCloseAnimationFinished() {
        base.OnCloseAnimationFinished();
        // ロード画面から出て行ったのでデフォルトの位置に戻してやる。
        gameObject.transform.localPosition = new Vector3(1000, 0, 0);
    }

    /// <summary>
    /// Updates the countdown.
    /// </summary>
    /// <returns>The countdown.</returns>
    private IEnumerator UpdateCountdown()
    {
        // The loop runs while the count is still at or above 0, so it ends on the first frame it
        // goes negative.
        while (this._countdown >= 0) {
            this._countdown -= Time.deltaTime;
            // Mathf.Max keeps the shown value from going below 0 on the final frame.
            this.countdownLabel.text = string.Format("タイムアウト\n{0:N}", Mathf.Max(this._countdown, 0));

            // With the default threshold of -1 the label only appears if the count goes below -1,
            // which the loop ends before reaching, so by default it stays hidden.
            if (this._countdown < this.countdownDisplayThreshold && this.countdownLabel.enabled == false) {
                this.countdownLabel.enabled = true;
                this.countdownLabel.alpha = 0;
                this.countdownLabelTweener.PlayForward();
            }

            // Yielding any non-null value waits one frame, so the count falls by real frame time.
            yield return 1;
        }
        this.countdownLabel.text = string.Format("タイムアウト\n{0:N}", 0f);

        // ロード画面が出ているのにタイムアウトになってしまったときはそのままエラー。
        if (this.isShowing) {
            this.countdownLabelTweener.PlayReverse();
            this.timeoutEvent.Invoke();

            // On the Login scene the error callback also dismisses the loading screen.
            if(Application.loadedLevelName == "Login") {
                Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, string.Empty, "タイムアウトしました。\nタイトル画面に戻ります。\n電波の良い所で再度試して\nください。", () => {
                    Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
                });
            }
            else {
                Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, "タイムアウトしました。\nタイトル画面に戻ります。\n電波の良い所で再度試して\nください。", string.Empty, string.Empty);
            }
        }
    }

    public void SetTimeoutEvent(UnityAction timeout)
    {
        // Null listeners are skipped.
        if (timeout != null) {
            this.timeoutEvent.AddListener(timeout);
        }
    }
}
