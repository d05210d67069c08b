/*
 * Drives the in-mission HUD: the attack/stand order toggle, the turn counter, the option and
 * unit-info popups, the drop counters and mission sounds. Awake wires the result and quick-battle
 * buttons to the scene singleton, and Start subscribes OnDropEvent to its drop events. Order
 * changes come either directly through SetActionType or queued through the OrderType setter, which
 * Update applies once both action buttons are active. Update also records each frame whether the
 * pointer is over the active-area box. Suspend disables the HUD buttons while popups are open and
 * makes SetActionType return without changes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using DG.Tweening;
using Evmelio.Event;

using Evmelio.Common;
using Evmelio.Manager;

/// <summary>
/// ミッション実行時のメインUIを制御する.
/// </summary>
public class UIMissionMainScript : MonoBehaviour
{

    /// <summary>
    /// Each value's position indexes m_audioSourceName, so the two lists must stay in the same
    /// order.
    /// </summary>
    public enum SE_MISSION
    {
        SE_MISSION_SATRT,        // ソング名.
        SE_MISSION_COMPLETED,        // ソング名.
        SE_MISSION_FAILED,              // ソング名.
        SE_APPEARANCE,              // ソング名.
        SE_ITEM_GET,              // ソング名.
        SE_TURN_NUMBER,              // ソング名.
        SE_TURN_UPDATE,              // ソング名.
    }

    /// <summary>
    /// 基地UI.
    /// </summary>
    public GameObject m_mainGameFrame;
    /// <summary>
    /// 出撃ボタン.
    /// </summary>
    public UIButton m_singunButton;
    /// <summary>
    /// タイプ1:アタック.
    /// </summary>
    public GameObject m_actionAttackButton;
    /// <summary>
    /// タイプ2:スタンド.
    /// </summary>
    public GameObject m_actionStandButton;
    /// <summary>
    /// オプションボタン.
    /// </summary>
    public UIButton m_optionButton;
    /// <summary>
    /// オプション表示用プレハブ.
    /// </summary>
    public OptionScript m_optionPrefab;
    /// <summary>
    /// ユニット表示用プレハブ.
    /// </summary>
    public UnitInfoScript m_userInfoPrefab;
    // ターン情報
    public UIInfoTurnScript m_uiInfoTurn;
    public UIButton m_resultButton;
    public UIButton m_easyBattleButton;

    /// <summary>
    /// Update raycasts against this box every frame, and EnableMissionMainUI turns it off while the
    /// HUD is hidden.
    /// </summary>
    public BoxCollider m_ActiveAreaBox = null;

    /// <summary>
    /// ミッションのターンを表示するためのコンテナ.
    /// </summary>
    public GameObject goTurnRoot;
    /// <summary>
    /// ミッションのターンの数字を表示するためのコンテナ.
    /// </summary>
    public GameObject goTurnNumDisplay;
    /// <summary>
    /// 現在ターン表示ラベル.
    /// </summary>
    public UILabel m_currentTurnLabel;
    /// <summary>
    /// 現在ターンなんターン
    /// </summary>
    public UILabel m_turnSeparator;
    /// <summary>
    /// 最大ターン表示ラベル.
    /// </summary>
    public UILabel m_totalTurnLabel;

    [SerializeField]
    protected Transform _dropIndicatorT;
    [SerializeField]
    protected Transform _dropRareT;
    [SerializeField]
    protected Transform _dropNormalT;
    [SerializeField]
    protected UILabel _lbDropRareCount;
    [SerializeField]
    protected UILabel _lbDropNormalCount;
    [SerializeField]
    protected GameObject _pfContainerRare;
    [SerializeField]
    protected GameObject _pfContainerNormal;
    /// <summary>
    /// Drop counters, increased in OnDropAnimationEnd and shown as "x N" on the matching label.
    /// </summary>
    protected int _dropRareCount = 0;
    protected int _dropNormalCount = 0;
    private readonly string[] m_audioSourceName = new[] {
        "unit_joint_1", //SE_MISSION_SATRT
        "AW2_JGL04", //SE_MISSION_COMPLETED
        "AW2_BGM11", //SE_MISSION_FAILED
        "AW2_JGL05", //SE_APPEARANCE
        "decide_title_2", //SE_ITEM_GET
        "briefing_zoom_in", //SE_TURN_NUMBER
        "briefing_point_b", //SE_TURN_UPDATE
    };


    /// <summary>
    /// 0 is attack and 1 is stand in SetActionType; OrderType and the game board see the same value
    /// plus one.
    /// </summary>
    public int m_orderType;


    /// <summary>
    /// A total of 0 is shown as "∞". UpdateTurnNum divides by m_totalTurn - 1 when it colors the
    /// turn labels.
    /// </summary>
    private int m_totalTurn = 99;
    private int m_currentTurn;

    protected bool m_isSuspend;
    protected bool m_isActiveArea;

    /// <summary>
    /// Runs the sound as a coroutine because GetSE may have to wait for the cache to become ready.
    /// </summary>
    public void SeOn(SE_MISSION seno)
    {
        StartCoroutine(GetSE(seno));
    }

    /// <summary>
    /// Fades out the BGM over one second whichever cue is passed, since completed and failed are
    /// the cues played on the BGM channel.
    /// </summary>
    public void SeStop(SE_MISSION seno)
    {
        SoundManager.Instance.FadeOutBGM(1.0f);
    }

    /// <summary>
    /// Waits one frame at a time until Caching.ready, then plays the name at the enum's index.
    /// Completed and failed go to the BGM channel, all other cues to the battle SE channel.
    /// </summary>
    public IEnumerator GetSE(SE_MISSION seno)
    {
        // 準備が整うまでまつ
        while (!Caching.ready)
            yield return null;

        if (seno == SE_MISSION.SE_MISSION_FAILED || seno == SE_MISSION.SE_MISSION_COMPLETED)
            //BGMについては特殊処理
            SoundManager.Instance.LoadAndPlayBGM(m_audioSourceName[(int)(seno)], Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        else
            SoundManager.Instance.LoadAndPlayBattleSE(m_audioSourceName[(int)(seno)], Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

    }

    /// <summary>
    /// The getter is 1-based. The setter does not change the order at once; it queues value - 1 in
    /// m_changeOrder for Update, so OrderType = 2 queues order 1.
    /// </summary>
    public int OrderType
    {
        get { return m_orderType + 1; }
        set { m_changeOrder = value - 1; }
    }

    /// <summary>
    /// Setting the turn redraws the turn label right away; the value is 0-based and is shown plus
    /// one.
    /// </summary>
    public int CurrentTurn
    {
        set
        {
            m_currentTurn = value;
            UpdateTurnNum();
        }
        get { return m_currentTurn; }
    }

    public int TotalTurns
    {
        set
        {
            m_totalTurn = value;
            if (m_totalTurnLabel != null)
            {
                if (m_totalTurn == 0)
                {
                    m_totalTurnLabel.text = "∞";
                }
                else
                {
                    m_totalTurnLabel.text = m_totalTurn.ToString();
                }
            }
        }
        get
        {
            return m_totalTurn;
        }
    }

    /// <summary>
    /// True disables the sortie, option and both action buttons and suspends the turn info; false
    /// enables all of them again, whatever they were before.
    /// </summary>
    public virtual bool Suspend
    {
        set
        {
            m_isSuspend = value;
            m_singunButton.isEnabled = !value;
            m_optionButton.isEnabled = !value;
            m_actionAttackButton.GetComponent<UIButton>().isEnabled = !value;
            m_actionStandButton.GetComponent<UIButton>().isEnabled = !value;
            m_uiInfoTurn.Suspend(value);
        }
        get { return m_isSuspend; }
    }

    /// <summary>
    /// Update overwrites this field every frame, so a value set from outside lasts only until the
    /// next Update.
    /// </summary>
    public virtual bool IsActiveArea
    {
        set
        {
            m_isActiveArea = value;
        }
        get { return m_isActiveArea; }
    }

    /// <summary>
    /// Spawns a drop indicator that grows and rises by 100. Unless missionStatus is 1, it then
    /// flies to the gold or normal counter and bumps it. For example, with baseTime 0.25 it scales
    /// to 2 in 0.25 s and rises over 0.85 s, then from 0.85 s moves to the counter and shrinks to
    /// 0.5 in 0.6 s, ending at 1.45 s.
    /// </summary>
    protected void OnDropEvent(Vector3 worldPosition_, ContainerDropType dropType_, int missionStatus)
    {
        Transform targetT = _dropRareT;
        GameObject pfIndicator = _pfContainerRare;
        worldPosition_.z = 0f;

        // GOLD drops use the rare counter and indicator; every other drop type uses the normal
        // ones.
        if (dropType_ != ContainerDropType.GOLD)
        {
            targetT = _dropNormalT;
            pfIndicator = _pfContainerNormal;
        }

        GameObject target = (GameObject)Instantiate(pfIndicator);
        Transform tr = target.transform;
        tr.SetParent(transform, false);
        tr.position = Vector3.zero;
        tr.localScale = Vector3.one * 0.5f;

        float dampRand = UnityEngine.Random.Range(2f, 3f);
        float baseTime = UnityEngine.Random.Range(0.2f, 0.3f);

        float growTime = baseTime + 0.6f;
        float movingTime = baseTime + 0.6f;

        // The counter position is converted into this HUD's local space because the tweens below
        // move the indicator in local coordinates.
        Vector3 targetPos = transform.InverseTransformPoint(targetT.position);
        Sequence moveSequence = DOTween.Sequence();

        // リザルト表示(WIN)の場合はカウンターのアニメーションをしない
        if (missionStatus == 1)
        {
            // With missionStatus 1 there is no flight to the counter and no completion handler, so
            // the counters stay unchanged.
            moveSequence
                .Insert(0f, tr.DOScale(2f, baseTime).SetEase(Ease.Linear))
                .Insert(0f, tr.DOLocalMoveY(100f, growTime).SetEase(Ease.OutCirc))
                .Play();
        }
        else
        {
            moveSequence
                .Insert(0f, tr.DOScale(2f, baseTime).SetEase(Ease.Linear))
                .Insert(0f, tr.DOLocalMoveY(100f, growTime).SetEase(Ease.OutCirc))
                .Insert(movingTime, tr
                    .DOLocalMoveX(targetPos.x, 0.6f)
                    .SetEase(Ease.OutQuad))
                .Insert(movingTime, tr
                    .DOLocalMoveY(targetPos.y, 0.6f)
                    .SetEase(Ease.InOutQuad))
                .Insert(movingTime, tr
                    .DOScale(0.5f, 0.6f)
                    .SetEase(Ease.Linear))
                .OnComplete(() =>
                {
                    // The counter is bumped only when the flight finishes, and then the indicator
                    // is destroyed.
                    OnDropAnimationEnd(dropType_);
                    Destroy(target);
                })
                .Play();
        }
    }

    private void OnDropAnimationEnd(ContainerDropType dropType_)
    {
        if (dropType_ == ContainerDropType.GOLD)
        {
            _dropRareCount++;
            _lbDropRareCount.text = string.Format("x {0}", _dropRareCount);
        }
        else
        {
            _dropNormalCount++;
            _lbDropNormalCount.text = string.Format("x {0}", _dropNormalCount);
        }
    }

    //ゲーム開始時1回のみ実行される処理です.
    void Awake()
    {
        //リザルトボタンのイベントハンドラを追加
        var resultButtonEvents = new List<EventDelegate>();
        // The handler is bound by method name on the scene singleton, and assigning the new list
        // replaces any onClick entries set earlier. SceneMissionScript.Instance must already exist
        // when Awake runs.
        var resultButtonDelegate = new EventDelegate();
        resultButtonDelegate.target = SceneMissionScript.Instance;
        resultButtonDelegate.methodName = "ResultButtonCB";
        resultButtonEvents.Add(resultButtonDelegate);
        m_resultButton.onClick = resultButtonEvents;


        //簡易戦闘ボタンのイベントハンドラを追加
        var easyBattleButtonEvents = new List<EventDelegate>();
        var easyBattleButtonDelegate = new EventDelegate();
        easyBattleButtonDelegate.target = SceneMissionScript.Instance;
        easyBattleButtonDelegate.methodName = "EasyBattleCB";
        easyBattleButtonEvents.Add(easyBattleButtonDelegate);
        m_easyBattleButton.onClick = easyBattleButtonEvents;

    }
    void OnEnable()
    {

    }

    protected virtual void Start()
    {
        // From here on, every drop event raised by the scene spawns an indicator through
        // OnDropEvent.
        SceneMissionScript.Instance.AddDropEventListener(OnDropEvent);
    }

    /// <summary>
    /// Pending order from the OrderType setter; -1 means nothing is queued.
    /// </summary>
    public int m_changeOrder = -1;
    // Update is called once per frame
    void Update()
    {
        // A queued order that differs from the current one waits until both action buttons are
        // active in the hierarchy. A queued order equal to the current one is simply cleared.
        if (m_changeOrder >= 0)
        {
            if (m_changeOrder != m_orderType)
            {
                if (m_actionStandButton.activeInHierarchy && m_actionAttackButton.activeInHierarchy)
                {
                    // Passing manual = true plays both toggle tweens and re-enables the newly idle
                    // button right away.
                    SetActionType(m_changeOrder, true);
                    m_changeOrder = -1;
                }
            }
            else
            {
                m_changeOrder = -1;
            }
        }

        // While the turn gauge is dragged, the active area is forced off; otherwise a ray from
        // this HUD's child camera through the mouse is tested against m_ActiveAreaBox.
        if (!m_uiInfoTurn.IsDragging())
        {
            // TurnInfoゲージをドラッグしていないときは、
            // 当たり判定エリアのcollider判定を行う
            Camera cam = GetComponentInChildren<Camera>();

            RaycastHit hitInfo;
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);

            m_isActiveArea = m_ActiveAreaBox.Raycast(ray, out hitInfo, float.PositiveInfinity);
        }
        else
        {
            m_isActiveArea = false; // TurnInfoゲージをドラッグ中は強制的にオフ
        }
    }

    /// <summary>
    /// アクションの種類表示を変更し、選択UIの描画も切り替える.
    /// </summary>
    public virtual void SetActionType(int type, bool manual)
    {
        // While suspended, order changes are ignored, and a queued change from Update is still
        // cleared.
        if (m_isSuspend)
        {
            return;
        }

        if (m_orderType != type)
        {
            m_orderType = type;
            // Any value above 1 wraps to 0. For example, ChangeActionType with order 1 passes 2,
            // which becomes 0 and toggles back to attack.
            if (m_orderType > 1) m_orderType = 0;
            switch (m_orderType)
            {
                case 0:
                    // 入力の制御
                    m_actionStandButton.GetComponent<UIButton>().isEnabled = false;
                    m_actionAttackButton.GetComponent<UIButton>().isEnabled = false;
                    // アニメーションの同期
                    m_actionAttackButton.GetComponent<UIPlayTween>().Play(true);
                    if (manual)
                    {
                        m_actionStandButton.GetComponent<UIPlayTween>().Play(true);
                        m_actionAttackButton.GetComponent<UIButton>().isEnabled = !m_isSuspend;
                    }
                    break;
                case 1:
                    // 入力の制御
                    m_actionStandButton.GetComponent<UIButton>().isEnabled = false;
                    m_actionAttackButton.GetComponent<UIButton>().isEnabled = false;
                    // アニメーションの同期
                    m_actionStandButton.GetComponent<UIPlayTween>().Play(true);
                    if (manual)
                    {
                        m_actionAttackButton.GetComponent<UIPlayTween>().Play(true);
                        m_actionStandButton.GetComponent<UIButton>().isEnabled = !m_isSuspend;
                    }
                    break;
            }
            // Units receive the 1-based order, matching what the OrderType getter returns.
            SceneMissionScript.Instance.m_gameBoard.AdoptCurrentOrderToUnits(m_orderType + 1);
        }
    }

    /// <summary>
    /// アクションの種類を切り替える. アニメーションする.
    /// </summary>
    public void ChangeActionType()
    {
        SetActionType(m_orderType + 1, false);
    }

    /// <summary>
    /// アクションボタンの制御中断.
    /// </summary>
    public virtual void ResumeActionTypeButtonCB()
    {
        // Enables both action buttons again unless suspended, so it has no effect while a popup
        // holds Suspend.
        if (m_isSuspend)
        {
            return;
        }
        m_actionStandButton.GetComponent<UIButton>().isEnabled = true;
        m_actionAttackButton.GetComponent<UIButton>().isEnabled = true;
    }

    /// <summary>
    /// オプションボタン押下時用コールバック.
    /// </summary>
    public void OptionButtonCB()
    {
        // ユーザー情報をポップアップ表示させる.
        OptionScript op = (OptionScript)Instantiate(m_optionPrefab);
        // The close callback lifts the suspension; the HUD is suspended as soon as the popup has
        // been opened.
        op.OpenOption(() =>
        {
            Suspend = false;
        });

        Suspend = true;
    }

    public void UpdateTurn(List<FenvaTo.GameUnit> units)
    {
        m_uiInfoTurn.UpdateTurn(units);
    }

    public void UpdateTurnNumber(List<FenvaTo.GameUnit> units)
    {
        m_uiInfoTurn.UpdateTurnNumber(units);
    }

    Color32 _clrTurnRemainWarningNormal = new Color32(255, 255, 255, 255);
    Color32 _clrTurnRemainWarningAlert = new Color32(220, 10, 10, 255);

    public void UpdateTurnNum(int num = -1)
    {
        if (num == -1) num = m_currentTurn;

        // The turn is stored 0-based and shown 1-based, so num 0 appears as "1".
        m_currentTurnLabel.text = (num + 1).ToString();

        if (TitleSceneScript.mRaidType > 0) // レイド時以外は赤くしない
        {
            UILabel editLabel = m_currentTurnLabel;
            // Color32.Lerp clamps t to 0..1. With 99 total turns and num 50, t = 49/98 = 0.5,
            // giving a color halfway between white and the alert red.
            Color turnColor = (Color32.Lerp(_clrTurnRemainWarningNormal, _clrTurnRemainWarningAlert, (float)(num - 1) / ((float)m_totalTurn - 1)));

            m_totalTurnLabel.color = turnColor; // Colorは構造体でDirty判定とかもあるので、あえてColorで一旦ためてからセットする
            m_currentTurnLabel.color = turnColor;
            m_turnSeparator.color = turnColor;
        }

    }

    public void ClearSPGauge(FenvaTo.GameUnit unit)
    {
        m_uiInfoTurn.ClearSPGauge(unit);
    }

    public void TurnOrderUnitCB(object param)
    {
        Suspend = true;
        // The parameter must be a boxed int unit ID; any other type makes the cast throw.
        int GameUnitID = (int)param;
        FenvaTo.GameUnit curGameUnit = SceneMissionScript.Instance.m_gameBoard.GetGameUnit(GameUnitID);

        UnitInfoScript userInfo = (UnitInfoScript)Instantiate(m_userInfoPrefab);
        userInfo.OpenUnitInfo(curGameUnit, () =>
        {
            // 生成したユーザー情報自身を破棄する.
            Destroy(userInfo.gameObject);
            // 操作遷移可能状態にする.
            Suspend = false;
            // Closing the popup reverses each step taken when it opened: the scene flag, the
            // suspension and the hidden HUD.
            SceneMissionScript.Instance.m_isViewUnitInfo = false;
            EnableMissionMainUI(true);
        });
        // The scene flag is set and the HUD is slid away only after the popup is created, and they
        // stay so until its close callback runs.
        SceneMissionScript.Instance.m_isViewUnitInfo = true;
        EnableMissionMainUI(false);
    }

    ///////////////////////////////////////////
    /// ミッションのメインUIの表示切り替え
    ///////////////////////////////////////////
    public void EnableMissionMainUI(bool sw) {
        EnableBottomMissionMainUI (sw);
        EnableUpMissionMainUI (sw);
        // The active-area collider is switched with the HUD, so the pointer never counts as inside
        // the active area while the HUD is hidden.
        m_ActiveAreaBox.enabled = sw;
    }

    public void EnableBottomMissionMainUI(bool enable) {
        // Finds the bottom bar by the path Camera/MainGameFrame/base_root under the scene's main
        // UI, then tweens it to 0 to show it or 200 lower to hide it, over 0.2 s.
        var objBottomUI = SceneMissionScript.Instance.m_missionMainUI.transform.Find("Camera").transform.Find("MainGameFrame").transform.Find("base_root").gameObject;
        TweenPosition.Begin(
            objBottomUI,
            0.2f,
            enable ? Vector3.zero : new Vector3(0, -200, 0)
        );
    }

    public void EnableUpMissionMainUI(bool enable) {
        Vector3 tTGT = Vector3.zero, tTNO = new Vector3(0, 300, 0),
                tNGT = new Vector3(252, 265, 0), tNNO = new Vector3(752, 265, 0);

        // In raid mode both the shown and hidden positions of the turn widgets are raised by 50.
        if (TitleSceneScript.mRaidType > 0) // レイド時ならば
        {
            tTGT += new Vector3(0, 50, 0);
            tTNO += new Vector3(0, 50, 0);
            tNGT += new Vector3(0, 50, 0);
            tNNO += new Vector3(0, 50, 0);
        }

        // The turn root and the turn number move together over 0.2 s; hiding raises the root by
        // 300 and shifts the number right by 500.
        TweenPosition.Begin(
            goTurnRoot,
            0.2f,
            enable ? tTGT : tTNO
        );
        TweenPosition.Begin(
           goTurnNumDisplay,
           0.2f,
           enable ? tNGT : tNNO
       );
    }
}
