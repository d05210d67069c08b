using System;
using UnityEngine;
using DG.Tweening;

using Evmelio.Event;
using Evmelio.Api.User;

/// <summary>
/// Notice view class.
/// </summary>
public class NoticeMessageManager : Evmelio.View.BaseNGUIView
{
    /// <summary>
    /// The position of the show.
    /// </summary>
    private const float SHOW_POSITION_Y = 334;

    /// <summary>
    /// Position of the hide.
    /// </summary>
    private const float HIDE_POSITION_Y = 363;

    /// <summary>
    /// Tween delay.
    /// </summary>
    private const float TweenDelay = 3;

    /// <summary>
    /// The speed of the scroll.
    /// </summary>
    private const float SCROLL_SPEED = 30;

    /// <summary>
    /// The message text.
    /// </summary>
    public UILabel messageText;

    /// <summary>
    /// The position tween.
    /// </summary>
    private TweenPosition positionTween;

    /// <summary>
    /// The notices.
    /// </summary>
    private Evmelio.Api.Common.Notice[] _notices;

    /// <summary>
    /// The index of the current.
    /// </summary>
    private int currentIdx;

    /// <summary>
    /// The current link.
    /// </summary>
    private string currentLink;

    /// <summary>
    /// The width of the message text.
    /// </summary>
    private float _messageTextWidth;

    /// <summary>
    /// The common menu.
    /// </summary>
    [SerializeField]
    protected CommonMenuManagerForAll _commonMenu;

    ///<summary>
    /// 通知が返って来たです。
    /// </summary>
    private bool isGetIndexResp;

    /// <summary>
    /// The on animation done.
    /// </summary>
    public AnimationDoneEvent onAnimationDone = new AnimationDoneEvent();

    /// <summary>
    /// UI text start position.
    /// </summary>
    private Vector3 _uiTextStartPos = new Vector3(-300, -2);

    /// <summary>
    /// UI text end position.
    /// </summary>
    private float _uiTextEndPos = -310;

    /// <summary>
    /// UI text fadeout position.
    /// </summary>
    private float _uiTextFadeOutPos = -1500;

    /// <summary>
    /// Gets the menu.
    /// </summary>
    public CommonMenuManagerForAll Menu {
        get {
            return _commonMenu;
        }
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    protected override void OnDestroy()
    {

    }

    /// <summary>
    /// Raises the start event.
    /// </summary>
    protected override void OnStart()
    {   
        var res = Evmelio.Manager.ApiManager.GetResponse<Evmelio.Api.User.Index>();
        if (null != res) {
            UpdateView(res);
        }
    }

    /// <summary>
    /// Updates the view.
    /// </summary>
    /// <param name="model_">Model.</param>
    public override void UpdateView(object model_)
    {
        // The first call with an Index model wins and every later call returns at once, so a newer
        // Index response never replaces the notices already cycling.
        if ( isGetIndexResp ) {
            return;
        }

        isGetIndexResp = model_ is Evmelio.Api.User.Index;

        Evmelio.Api.User.Index res = model_ as Evmelio.Api.User.Index;

        // A null or non-Index model leaves _notices as it was, which on the first call is null and
        // hides the label.
        if (null != res ){
            _notices = res.notices;
        }

        if (null != _notices && 0 < _notices.Length) {
            // This reassignment only repeats the one above, and it relies on res being non-null
            // because _notices can only be set from res here.
            _notices = res.notices;
            messageText.gameObject.SetActive(true);
               // currentIdx starts at 0 and is only advanced by OnFadeOutDone, so this shows the
               // first notice on the first call.
               Evmelio.Api.Common.Notice notice = _notices[currentIdx];
            messageText.text = notice.text;
            messageText.alpha = 0;
            currentLink = notice.link;
            FadeInBegin();
        }
        else {
            messageText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Show this instance.
    /// </summary>
    public void Show()
    {
        //ポジションを下に持ってきておく。
        transform.localPosition = Vector3.up * HIDE_POSITION_Y;

        Sequence s = DOTween.Sequence();
        s.Insert(0, transform.DOLocalMoveY(SHOW_POSITION_Y, 0.2f).SetEase(Ease.OutExpo));
        s.Play().AppendCallback(()=>
        {
            onAnimationDone.Invoke(gameObject);
        });
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    public void Init()
    {
        // Only these three scenes get the tween; anywhere else the bar is hidden so it does not
        // show inside dialogs.
        if (Application.loadedLevelName == "HomeScene" ||
           Application.loadedLevelName == "WebView" ||
            Application.loadedLevelName == "Rebuild") {
            positionTween = messageText.GetComponent<TweenPosition>();
        }
        else {
            gameObject.SetActive(false);   //枠オブジェクトがダイアログ内で表示されないようにする
        }

        var idxRes = Evmelio.Manager.ApiManager.GetResponse<Evmelio.Api.User.Index>();
        UpdateView(idxRes);
    }

    //通知メニュー
    public void OnClick()
    {
        // An empty link or the bare "webview:" value opens nothing.
        if (!string.IsNullOrEmpty(currentLink) && !currentLink.Equals("webview:")) {

            LoadTargetControl.LoadTarget(currentLink, false, true, true);
        }
    }

    /// <summary>
    /// Fades the in begin.
    /// </summary>
    private void FadeInBegin()
    {
        //触れるメニュー画面(HomeSceneとRebuildとWebViewに対応)

        messageText.transform.localPosition = _uiTextStartPos;
        messageText.alpha = 0;
        Sequence s = DOTween.Sequence();
        s.Insert(0, messageText.transform.DOLocalMoveX(_uiTextEndPos, 0.4f).SetEase(Ease.OutQuad));
        // Alpha is tweened through a getter and setter so the label fades in over the same 0.4 s
        // as the slide.
        s.Insert(0, DOTween.To(() => messageText.alpha, (float val) => { messageText.alpha = val; }, 1.0f, 0.4f).SetEase(Ease.OutQuad));
        // After the slide and fade-in, the text holds for TweenDelay (3 s) before it scrolls or
        // fades out.
        s.Play().AppendInterval(TweenDelay).AppendCallback(OnFadeInDone);
    }

    /// <summary>
    /// Scrolls the begin.
    /// </summary>
    private void ScrollBegin()
    {

             //触れるメニュー画面(HomeSceneとRebuildとWebViewに対応)
        _messageTextWidth = messageText.width;

        float scroll_widthskip = 330;

        // Distance moved left is the overflow past 640 plus 330, so a 1000-wide label travels 1000
        // - 640 + 330 = 690.
        float move_x = _messageTextWidth - 640 + scroll_widthskip;
        // This is a duration, not a speed: the 1000-wide label takes (1000 - 640) / 30 = 12 s, so
        // wider text scrolls for longer.
        float scroll_speed = (_messageTextWidth - 640) / SCROLL_SPEED;

        Sequence s = DOTween.Sequence();
        s.Insert(0, messageText.transform.DOLocalMoveX(-move_x, scroll_speed).SetEase(Ease.Linear));
        s.Play().AppendInterval(TweenDelay).OnComplete(OnScrollDone);
    }

    /// <summary>
    /// Fades the out begin.
    /// </summary>
    private void FadeOutBegin()
    {
             Sequence s = DOTween.Sequence();
        s.Insert(0, messageText.transform.DOLocalMoveX(_uiTextFadeOutPos, 0.4f).SetEase(Ease.InSine));
        s.Insert(0, DOTween.To(() => messageText.alpha, (float val) => { messageText.alpha = val; }, 0, 0.3f).SetEase(Ease.InSine));
        s.Play().AppendCallback(OnFadeOutDone);
    }

    /// <summary>
    /// Raises the fade in done event.
    /// </summary>
    private void OnFadeInDone()
    {
            //触れるメニュー画面

        if (messageText.width > 640) {
            // Text wider than 640 scrolls even when there is only one notice, and then fades out
            // and fades back in.
            ScrollBegin();
        }
        else if (_notices.Length > 1) {
            // A single notice that fits stays on screen and the cycle stops here.
            FadeOutBegin();
        }
    }

    /// <summary>
    /// Raises the fade out done event.
    /// </summary>
    private void OnFadeOutDone()
    {
                 //触れるメニュー画面

        currentIdx++;
        if (null != _notices) {
            // Wrapping by Length makes the index loop back to 0 after the last notice.
            currentIdx %= _notices.Length;
                   Evmelio.Api.Common.Notice notice = _notices[currentIdx];
            messageText.text= notice.text;
            currentLink= notice.link;          
            FadeInBegin();
        }
    }

    /// <summary>
    /// Raises the scroll done event.
    /// </summary>
    private void OnScrollDone()
    {
            //触れるメニュー画面

        FadeOutBegin();
    }

}
