/*
 * Drives the home (my page) screen. Awake resets the back-button stack, shows a loading overlay
 * and requests the user index endpoint. On success PostProcessUserIndexDone either jumps to
 * another scene for error code 303, or passes the response through SetData to the child managers,
 * fetches unit data when flagged, then dismisses loading and sets isEnd. Button handlers and the
 * common menu callback build HOTween sequences with MakeHideMotion or MakeShowMotion, keep them in
 * the shared seq field, and kill an unfinished one before replacing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using FenvaTo;
using FenvaTo.ServerRequest;
using MiniJSON;
using Evmelio.Tutorial.StartBonus;
using Evmelio.Manager;
using Evmelio.Common;
using Holoville.HOTween;

/// <summary>
/// マイページ画面シーンマネージャ
/// </summary>
public class HomeSceneManager : AbstractSceneController
{
    /// <summary>
    /// エラー表示用ダイアログ
    /// </summary>
    public GameObject errorPopupPrefab = null;

    public NewsManager newsManager;
    public PvpView pvpView;
    public StartBonusPanel startBonusPanel;

    public MSPilotManager msPilotManager;
    public EventManager eventManager;
    public CampaignManager campaignManager;
    public GashaManager gashaManager;

    public NoticeMessageManager noticeMessage;

    [Serializable]
    public class HomeSceneResponse
    {
        public string nonce = null;
        public Error error = null;
    }
    [Serializable]
    public class Error
    {
        public int error_code;
        public string error_message = null;
    }

    /// <summary>
    /// Filled by PostProcessUserIndexDone with the nonce and the error block; the error code chosen
    /// here decides which branch the rest of that coroutine takes.
    /// </summary>
    private HomeSceneResponse m_response = null;
    /// <summary>
    /// Becomes true only at the very end of PostProcessUserIndexDone, so it stays false on the
    /// request-failure path and on the 303 redirect path that breaks out early.
    /// </summary>
    private bool isEnd = false;
    /// <summary>
    /// Set only by the request failure handler in Awake.
    /// </summary>
    private bool isError = false;

    public UIPanel myPageUiroot;
    public UIPanel mobileSuit;
    [SerializeField]
    protected GameObject _goTournamentParty;

    /// <summary>
    /// Shared by the click handlers, OnClickMenu and both motion builders; MakeHideMotion and
    /// MakeShowMotion overwrite it themselves as well as returning it.
    /// </summary>
    private Sequence seq;
    [SerializeField]
    private EventBanner eventBanner;
    [SerializeField]
    private OfficerBar officerBar;

    [SerializeField]
    private List<GameObject> hideObjects = null;
    [SerializeField]
    private DockRenderTextureManager dockRenderTextureManager = null;

    /// <summary>
    /// Holds the instance RenderTexturePreparation clones from the serialized
    /// dockRenderTextureManager prefab.
    /// </summary>
    private DockRenderTextureManager CreateDockRenderTextureManager = null;


    /// <summary>
    /// Lets other code poll whether the home data has been applied and the loading overlay removed.
    /// </summary>
    [SerializeField]
    public bool IsEnd() { return this.isEnd; }

    protected override void Awake()
    {
        base.Awake();

        string endpoint = "/api/user/index";
        // Subscribed before the request is sent, so menu presses during loading already reach
        // OnClickMenu.
        commonMenuManager.onClick += OnClickMenu;

        // Stops every running HOTween tween, so sequences left over from a previous scene cannot
        // keep moving objects while this screen builds.
        HOTween.Kill();

        // The stack is cleared and then given this scene as its only entry, making home the root
        // for back-button handling.
        SingletonMonoBehaviour<BackButtonController>.Instance.Clear();
        SingletonMonoBehaviour<BackButtonController>.Instance.Push("unity:HomeScene");

        // ローディング UI の表示
        SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);

        // The success handler hands the parsed dictionary to a coroutine; the failure handler
        // marks isError, removes the loading overlay and shows a request-failed error instead.
        var request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + endpoint, ResponseType.Text, 0, 30f, true);
        request.SuccessRequestEvent += (req, jsonResponse) => {
            StartCoroutine(this.PostProcessUserIndexDone(jsonResponse));
        };
        request.FailRequestEvent += (req, reason) => {
            this.isError = true;
            SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
            SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
        };

        // 303 and 101 are exactly the codes PostProcessUserIndexDone branches on, so they are
        // handed to SuppressError and handled there.
        request.SuppressError(new[] {
            303, 101
        });

        // Sent only after both handlers are attached, so neither outcome can be missed.
        StartCoroutine(request.Request());
    }

    private IEnumerator PostProcessUserIndexDone(IDictionary jsonResponse)
    {
        this.m_response = new HomeSceneResponse();
        this.m_response.error = new Error();

        this.m_response.nonce = jsonResponse["nonce"] as string;
        IDictionary error_info = jsonResponse["error"] as IDictionary;
        // MiniJSON parses whole numbers as long, so the boxed value is unboxed as long before
        // narrowing; unboxing straight to int would throw InvalidCastException.
        this.m_response.error.error_code = (int)(long)error_info["error_code"];
        this.m_response.error.error_message = (string)error_info["error_message"];

        // tutorial_status に応じて、チュートリアルシーンを表示
        if (this.m_response.error.error_code == 303)
        {
            // Code 303 means another scene must be shown first. A non-empty next_scene is loaded
            // and the coroutine stops; the cache-metadata reset flag is false only for
            // "unity:LoginBonusSpecial". If next_scene is null or empty, the code falls through to
            // the unit fetch and loading dismissal without calling SetData.
            string _nextScene = jsonResponse["next_scene"] as string;

            if (_nextScene != null && _nextScene != string.Empty)
            {
                bool isNotResetCacheMetaData = (!_nextScene.Equals("unity:LoginBonusSpecial"));
                LoadTargetControl.LoadTarget(_nextScene, true, isNotResetCacheMetaData);
                yield break; // ここで以下のコードを読み込まなくする様に、処理を中断
            }
        }
        else
        {
            // Only non-303 responses reach SetData. For code 101 the LoginBonus scene is then
            // loaded additively, and the coroutine waits until that load finishes before going on.
            this.SetData(jsonResponse);

            //ログインボーナスチェック
            if (this.m_response.error.error_code == 101)
            {
                // ログインボーナスシーン呼び出し
                yield return SceneManager.LoadSceneAsync("LoginBonus", LoadSceneMode.Additive);
            }
            
        }
       
        // Unit data is fetched only when DockResponseManager asks for it, and the coroutine waits
        // for that call before closing loading.
        if (DockResponseManager.needToGetUnitsData)
        {
            yield return ApiManager.GetUnitIndex();
        }

        // Loading indicators close only after every earlier step, including any additive
        // LoginBonus load and unit fetch, has finished.
        upperbarJson.CloseLoading();

        this.isEnd = true;
        SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
    }

    /// <summary>
    /// Pushes the user index response into OverallData, the upper bar, the pilot manager, the event
    /// badge, the start bonus panel and the footer event markers.
    /// </summary>
    private void SetData(IDictionary jsonResponse)
    {
        // ここでDeserializeしたレスポンスをセットする。
        SingletonMonoBehaviour<OverallData>.Instance.SetData(jsonResponse);
        if (jsonResponse.Contains("officer"))
        {
        }
        upperbarJson.SetDataFromJson(jsonResponse["user"] as IDictionary);
        msPilotManager.SetDataFromJson(jsonResponse["leader_info"] as IDictionary);

        EventBadgeCounter eventBadgeCounter = new EventBadgeCounter(jsonResponse);
        eventManager.SetBagdeCount(eventBadgeCounter.countEvent);

        IDictionary bonusTutorial = jsonResponse["bonus_tutorial"] as IDictionary;
        bool isShowStartBonusButton = false;

        // With bonus_tutorial present, the panel is shown if any of the six flags is false, and it
        // is opened automatically only when gacha or mission is not cleared. Example: only
        // dock_cleared false shows the panel without opening it.
        if (bonusTutorial != null)
        {

            if (!Convert.ToBoolean(bonusTutorial["gacha_cleared"]) ||
                !Convert.ToBoolean(bonusTutorial["mission_cleared"]) ||
                !Convert.ToBoolean(bonusTutorial["param_cleared"]) ||
                !Convert.ToBoolean(bonusTutorial["dock_cleared"]) ||
                !Convert.ToBoolean(bonusTutorial["battle_cleared"]) ||
                !Convert.ToBoolean(bonusTutorial["login_cleared"]))
            {
                startBonusPanel.gameObject.SetActive(true);
            }


            if (!Convert.ToBoolean(bonusTutorial["gacha_cleared"]) ||
                !Convert.ToBoolean(bonusTutorial["mission_cleared"]))
            {
                startBonusPanel.OnPressedStartBonusButton();
            }

            startBonusPanel.UseNewStartBonusTutorial = false;
        }
        else
        {
            // Without bonus_tutorial, each start_bonus entry becomes a StartBonus appended to the
            // static StartBonusRetentionData list. The id, url and cleared values live outside the
            // loop, so an item missing a key reuses the previous item's value.
            if (jsonResponse.Contains("start_bonus") && 
                jsonResponse["start_bonus"] != null)
            {
                isShowStartBonusButton = true;
                startBonusPanel.CheckBonusActivement(false);
                object startBonus = jsonResponse["start_bonus"];
                IList ii = startBonus as IList;
                int startBonusID = 0;
                string bonusURL = string.Empty;
                int isCleard = 0;

                foreach (IDictionary item in ii)
                {
                    if (item.Contains("start_bonus_id"))
                    {
                        // TryParse writes 0 when the text does not parse, so a bad value gives 0
                        // rather than carrying over the previous item's id.
                        Int32.TryParse(item["start_bonus_id"].ToString(), out startBonusID);
                    }
                    if (item.Contains("url"))
                    {
                        bonusURL = item["url"].ToString();
                    }
                    if (item.Contains("is_cleard"))
                    {
                        Int32.TryParse(item["is_cleard"].ToString(), out isCleard);
                    }

                    StartBonusPanel.StartBonus startBonusStruct = new StartBonusPanel.StartBonus(startBonusID, bonusURL, isCleard);
                    StartBonusRetentionData.listStartBonus.Add(startBonusStruct);
                }     
            }
            
            // Reached only when start_bonus was present and non-null; this path also switches the
            // panel to the new tutorial style.
            if (isShowStartBonusButton)            {
                startBonusPanel.gameObject.SetActive(true);
                startBonusPanel.UseNewStartBonusTutorial = true;
            }
        }


        // Each footer marker is shown only when its status is exactly 1; any other number hides
        // it.
        IDictionary footerStatus = jsonResponse["footer_status"] as IDictionary;

        if (footerStatus != null)
        {
            // ガシャ詳細のが降臨イベント中かのステータスかをチェック
            commonMenuManager.gashaEventGameobject.SetActive(Convert.ToInt32(footerStatus["gacha"]) == 1);
            commonMenuManager.dockEventGameobject.SetActive(Convert.ToInt32(footerStatus["dock"]) == 1);
        }

        if (GameConfig.CACHE_BATTLE_META && OptionScript.CurrentBattleMode != 2)
        {
        }
    }

    /// <summary>
    /// Plays the button sound, stops any unfinished motion, then hides the home parts. The root
    /// panel is made transparent and the campaign view opened only after the hide sequence
    /// finishes.
    /// </summary>
    public void OnClickCampaign() {

        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_EVENT_AND_CAMPAIGN_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        if (this.seq != null && !this.seq.isComplete) {
            this.seq.Kill();
        }

        this.seq = this.MakeHideMotion();
        this.seq.AppendCallback(() => {
            this.myPageUiroot.alpha = 0;
            this.campaignManager.Show();
        });

        this.seq.Play();
    }

    /// <summary>
    /// Same flow as OnClickCampaign, but it opens the event view when the hide sequence ends.
    /// </summary>
    public void OnClickEvent() {

        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_EVENT_AND_CAMPAIGN_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        if (this.seq != null && !this.seq.isComplete) {
            this.seq.Kill();
        }

        this.seq = this.MakeHideMotion();
        this.seq.AppendCallback(() => {
            this.myPageUiroot.alpha = 0;
            this.eventManager.Show();
        });

        this.seq.Play();
    }

    /// <summary>
    /// Leaves the home scene by target string; no hide motion runs first.
    /// </summary>
    public void OnClickChronicle() {
        LoadTargetControl.LoadTarget("unity:Chronicle");
    }

    public void OnClickTutorialNew() {
        LoadTargetControl.LoadTarget("unity:Tutorial_ugui");
    }

    public void OnClickTournament() {
        LoadTargetControl.LoadTarget("unity:DockTournamentPartySetting:0");
    }


    #region Callback
    /// <summary>
    /// Runs for every common menu press. MISSION stops any running motion and returns. HOME closes
    /// an open campaign or event view and plays the show motion. Every other type plays the hide
    /// motion only, so switching the content is left to other code such as SwitchContents.
    /// </summary>
    private void OnClickMenu(CommonMenuManager.MenuType type) {
        Debug.Log(string.Format("OnClickMenu {0}", type));

        if (this.seq != null && !this.seq.isComplete) {
            this.seq.Kill();
        }

        if (type == CommonMenuManager.MenuType.MISSION) { return; }

        // Animation開始 → 次画面へ 遷移
        if (type != CommonMenuManager.MenuType.HOME) {
            this.seq = this.MakeHideMotion();

        } else {
            //　画面を戻す時

            if (this.campaignManager.IsShow) {
                this.campaignManager.Dissmiss();
            }
            if (this.eventManager.IsShow) {
                this.eventManager.Dissmiss();
            }

            this.seq = this.MakeShowMotion();
        }
        this.seq.Play();
    }
    #endregion


    #region Motion
    /// <summary>
    /// 次ページに遷移するモーション
    /// </summary>
    /// <returns></returns>
    private Sequence MakeHideMotion() {
        // The officer bar, banner, button panel and pilot tweens all start at 0 and the bar and
        // panels take 0.2 s. The mobile suit fade starts at 0.1 s and ends at 0.4 s, which is the
        // sequence length.
        this.seq = new Sequence();

        this.seq.Insert(0f, HOTween.To(this.officerBar.transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(-1350f, 0)).Ease(EaseType.EaseInSine)));
        this.seq.Insert(0f, HOTween.To(this.eventManager.bannerPanel.transform, 0.2f, new TweenParms().Prop("localRotation", new Vector3(90f, 0)).Ease(EaseType.EaseInSine)));
        this.seq.Insert(0f, HOTween.To(this.eventManager.buttonPanel.transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(416f, 0)).Ease(EaseType.EaseInSine)));
        this.seq.Insert(0f, this.msPilotManager.HidePilot());

        this.seq.Insert(0.1f, HOTween.To(this.mobileSuit, 0.3f, new TweenParms().Prop("alpha", 0).Ease(EaseType.Linear)));
        return this.seq;
    }

    /// <summary>
    /// 遷移前のマイページに戻るモーション
    /// </summary>
    /// <returns></returns>
    private Sequence MakeShowMotion(float delay = 0.25f) {
        // The root panel is made visible at once; the parts were moved or faded out by
        // MakeHideMotion and are tweened back. The default delay of 0.25 s comes first, and
        // SwitchContents passes 0 for no delay.
        this.seq = new Sequence();
        this.myPageUiroot.alpha = 1;

        // スタート時にディレイをかける
        this.seq.AppendInterval(delay);

        // MSを表示する
        float msTiming = this.seq.Append(HOTween.To(this.mobileSuit, 0.3f, new TweenParms().Prop("alpha", 1).Ease(EaseType.Linear).Delay(0.5f)));

        // 他部分を表示する
        this.seq.Insert(msTiming, HOTween.To(this.officerBar.transform, 0.4f, new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseOutQuad)));
        // The banner, button panel and officer bar start relative to msTiming, the value Append
        // returned, with 0, 0.1 and 0.15 s offsets. The button panel returns to x 236 from the 416
        // it was hidden at.
        this.seq.Insert(msTiming + 0.15f, HOTween.To(this.eventManager.bannerPanel.transform, 0.2f, new TweenParms().Prop("localRotation", new Vector3(0f, 0)).Ease(EaseType.EaseOutQuad)));
        this.seq.Insert(msTiming + 0.1f, HOTween.To(this.eventManager.buttonPanel.transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(236f, 0)).Ease(EaseType.EaseOutQuad)));

        // The pilot starts at a fixed 0.2 s, so with the default 0.25 s delay it begins before the
        // delay interval ends.
        this.seq.Insert(0.2f, this.msPilotManager.ShowPilot());
        return this.seq;
    }
    #endregion

    // Use this for initialization
    void Start()
    {
        // Starts the home BGM and has the common menu delay its input once the scene starts.
        SoundManager.Instance.LoadAndPlayBGM(SoundDiv.BGM_MYPAGE.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        this.commonMenuManager.ForceInputDelay();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Sets the menu content and applies visibility directly: non-HOME types hide the suit and root
    /// panel with no animation. HOME makes both visible and plays the show motion with no delay. No
    /// unfinished sequence is killed here first.
    /// </summary>
    public void SwitchContents(CommonMenuManager.MenuType type) {
        this.commonMenuManager.SetContent(type);

        if (type != CommonMenuManager.MenuType.HOME) {
            this.mobileSuit.alpha = 0;
            this.myPageUiroot.alpha = 0;
        } else {
            this.mobileSuit.alpha = 1;
            this.myPageUiroot.alpha = 1;
            this.MakeShowMotion(0f).Play();
        }
    }

    #region 開発用
    /// <summary>
    /// 動作確認用メソッド
    /// </summary>
    private void SetForDev()
    {
        // Loads a bundled JSON text asset from Resources and feeds it to SetData, filling the
        // screen without a server call.
        object jsonResponseText = Resources.Load("Dummy/MyPage/mypage_dummy", typeof(TextAsset));
        TextAsset textScript = (TextAsset)jsonResponseText;

        IDictionary jsonResponse = Json.Deserialize(textScript.text) as IDictionary;

        SetData(jsonResponse);
    }
    #endregion

    #region SceneController Function
    /// <summary>
    /// 3Dレンダー描画オブジェクトの作成等の初期化処理を行う
    /// </summary>
    public void RenderTexturePreparation()
    {
        // Works on a fresh clone of the prefab; hideObjects and 0 are passed to its
        // initialisation.
        CreateDockRenderTextureManager = (DockRenderTextureManager)Instantiate(dockRenderTextureManager);
        CreateDockRenderTextureManager.InitRenderTextureView(hideObjects, 0);
    }
    #endregion
}
