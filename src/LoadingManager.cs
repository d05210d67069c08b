/*
 * Shows one shared loading popup, with the number of overlapping loads tracked by a counter. Show
 * increments the counter and builds the popup from a Resources prefab only when none exists, and
 * only then registers the given callbacks. Dismiss decrements the counter and destroys the popup
 * at zero, then runs the dismiss listeners and drops the timeout ones. A popup timeout does the
 * reverse. ForceDismiss skips the counter. The clear-cache indicator is handled separately.
 */
using UnityEngine;
using UnityEngine.Events;
using Evmelio.Common;

/// <summary>
/// ローディングアニメーションマネージャ
///　マルチタスクで動作することを想定
/// </summary>
public class LoadingManager : SingletonMonoBehaviour<LoadingManager>
{

    private const string PATH_PREFAB_CLEAR_CACHE_INDICATOR = "Prefabs/Common/ClearCacheIndicator";
    private NowLoadingPopup nowLoadingPopup;


    private GameObject _clearCacheIndicator;
    /// <summary>
    /// Counts Show calls not yet matched by Dismiss, and never goes below zero.
    /// </summary>
    private int count = 0;
    UnityEvent dismissEvent = new UnityEvent();
    UnityEvent timeoutEvent = new UnityEvent();

    /// <summary>
    /// 現在ローディング中かどうか公開
    /// </summary>
    public bool IsLoading
    {
        get { return nowLoadingPopup != null; }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Awake()
    {
        // An adopted popup makes IsLoading true while count is still 0, so one Dismiss removes it.
        var lm = FindObjectOfType<NowLoadingPopup>();
        if (lm != null)
        {
            nowLoadingPopup = lm;
        }
    }

    /// <summary>
    /// カウンタをクリアする
    /// </summary>
    public void ResetCount()
    {
        count = 0;
    }

    /// <summary>
    /// ローディングアニメーション開始
    ///　すでにローディングアニメーションが走っている場合は,
    /// 重ねがけして動作
    /// </summary>
    /// <param name="dismisscallback">Dismiss時コールバック</param>
    /// <param name="timeoutcallback">タイムアウト時のコールバック</param>
    /// <param name="onLoadingBar">ローディングバーを表示するかどうか</param>
    /// <param name="isBackgroundVisible_">背景を表示するかどうか</param>
    public void Show(UnityAction dismisscallback = null, UnityAction timeoutcallback = null, string loadingPrefabPath = "Prefabs/Common/HaroNowLoadingPrefab", bool onLoadingBar = false, bool isBackgroundVisible_ = true, int timeoutInterval_ = 60)
    {
        // The clamp also turns an overflow past int.MaxValue into 0. For example, two Show calls
        // and one Dismiss leave count at 1, so the popup stays.
        count = Mathf.Max(0, count + 1);

        if (nowLoadingPopup == null)
        {
            GameObject prefab = Instantiate(Resources.Load(loadingPrefabPath)) as GameObject;
            nowLoadingPopup = prefab.GetComponent<NowLoadingPopup>();
            // A timeout raised by the popup reaches the listeners through InvokeTimeOutEvent.
            nowLoadingPopup.SetTimeoutEvent(InvokeTimeOutEvent);

            // Keeps the popup across scene loads.
            DontDestroyOnLoad(nowLoadingPopup);

            // Callbacks passed to a nested Show, while a popup already exists, are never
            // registered.
            if (dismisscallback != null)
            {
                dismissEvent.AddListener(dismisscallback);
            }

            if (timeoutcallback != null)
            {
                timeoutEvent.AddListener(timeoutcallback);
            }
        }

        // These settings are applied again on every Show, so the last caller's values win.
        nowLoadingPopup.SetBackgroundVisible(isBackgroundVisible_);
        nowLoadingPopup.Show(timeoutInterval_);
        nowLoadingPopup.LoadingBarState = onLoadingBar;
    }

    /// <summary>
    /// ローディングパネル表示中に出てくるすべてのボタンを押せなくするフラグ
    /// </summary>
    /// <param name="flag"></param>
    public void SetAllButtonDisabled(bool flag)
    {
        if (nowLoadingPopup != null)
        {
            nowLoadingPopup.SetAllButtonDisabled(flag);
        }
    }
    public void InvokeDismissEvent()
    {
        dismissEvent.Invoke();
        // After the dismiss listeners run, the timeout listeners are cleared so a later timeout
        // does not fire them.
        timeoutEvent.RemoveAllListeners();
    }

    private void InvokeTimeOutEvent()
    {
        dismissEvent.RemoveAllListeners();
        timeoutEvent.Invoke();
    }
    public void ShowClearCacheIndicator()
    {
        if(_clearCacheIndicator == null)
        {
            _clearCacheIndicator = Instantiate(Resources.Load(PATH_PREFAB_CLEAR_CACHE_INDICATOR)) as GameObject;
        }
    }

    public void DissmissClearCacheIndicator()
    {
        // The field still holds the destroyed object. Unity's overloaded null check then treats it
        // as null, so ShowClearCacheIndicator can create a new one.
        Destroy(_clearCacheIndicator);
    }

    /// <summary>
    /// ローディングアニメーション中にゲージの表示を更新する。
    /// </summary>
    public void UpdateLoadingBar (float gaugeValue)
    {
        if(IsLoading && nowLoadingPopup.LoadingBarState == true)
        {
            nowLoadingPopup.UpdateLoadingBar(gaugeValue);
        }
    }

    /// <summary>
    /// ローディング非表示にする
    ///　カウンタが0になったら非表示
    /// </summary>
    public void Dismiss()
    {
        count = System.Math.Max(0, count - 1);

        // The bar is switched off on every Dismiss, even while count stays above zero.
        if (IsLoading) nowLoadingPopup.LoadingBarState = false;

        if (nowLoadingPopup != null && count <= 0)
        {
            count = 0;
            Destroy(nowLoadingPopup.gameObject);
            nowLoadingPopup = null;
            InvokeDismissEvent();
        }
    }

    /// <summary>
    /// 強制的にローディング非表示にする
    /// </summary>
    public void ForceDismiss()
    {
        count = 0;
        if (nowLoadingPopup != null)
        {
            nowLoadingPopup.LoadingBarState = false;
            // DestroyImmediate removes the popup at once, not at the end of the frame.
            DestroyImmediate(nowLoadingPopup.gameObject);
            nowLoadingPopup = null;
        }
        // The dismiss listeners run even when no popup existed.
        InvokeDismissEvent();
    }
}
