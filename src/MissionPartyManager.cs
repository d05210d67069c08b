/*
 * Runs a party-formation screen in a Unity scene. On enable, StartRequest fetches dock data from
 * the server, fills a virtual scroll list of unit icons, and builds icons into each party's front
 * (Slot_A) and back (Slot_B) grids. It also records each party's leader id and power. The panel
 * centered in the upper scroll view is held as the 1-based party_flag; Update reruns RefreshUI and
 * SetParty whenever that panel changes, and TotalCostSet then shows that party's stats on the
 * console. Much of the state lives in scene tags: icons tagged "AtkIcon" sit inside a PartyN
 * hierarchy, "MSListIcon" marks free list icons, and "AtkIcon_Set" marks list icons whose unit is
 * already placed. The static helpers reach the leader array through the Instance set in Awake, and
 * a leader id of "0" means the party has none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Api;
using Evmelio.Common;
using Evmelio.Dock;
using Evmelio.Event;
using Evmelio.Util;
using Evmelio.Manager;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Calls the base class's Awake and Update before its own work, and its OnDestroy after clearing
/// Instance.
/// </summary>
public class MissionPartyManager : AbstractDockSceneController {
    public static int LoopMaxCount = 3;

    /// <summary>
    /// Holds one leader user-unit id string per party, indexed by party number minus one. Entries
    /// start empty, ResetLeaderIds sets them all to "0", and SetPartyLeaderUnitIdStr can grow the
    /// array, which leaves null in the new slots.
    /// </summary>
    protected string[] _leaderUnitIds = {string.Empty, string.Empty, string.Empty};

    /// <summary>
    /// Holds power per party, indexed like the leader array. SetPartyInfoData replaces it with a
    /// zeroed array sized to the server's mission_parties count. The scroll-view setup then fills
    /// it from each party's "power", and TotalCostSet overwrites the entry for the shown party with
    /// the summed power of its icons.
    /// </summary>
    protected int[] _powers = new int[3];

    /// <summary>
    /// Seconds between sprite swaps of the blinking icon in Update.
    /// </summary>
    private float interval = 1;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. Every static helper dereferences it, so those helpers
    /// throw while no instance is alive.
    /// </summary>
    public static MissionPartyManager Instance;

    //ドラッグ＆ドロップするための親オブジェクト
    [SerializeField] protected UIDragDropRoot _dragDropRoot = null;

    //コンソールのインスペクター
    [SerializeField]
    protected DockMissionPartyConsole console;

    //上アイコンプレファブ
    public GameObject upIconPrefab;

    //MS詳細プレファブ
    public GameObject msPilotDetailedPrefab;

    //パーティ解散時ポップアッププレファブ
    public GameObject dimissedCheckedPopupPrefab;

    //編成確定時ポップアッププレファブ
    public GameObject confirmCheckedPopupPrefab;

    //自動編成時ポップアッププレファブ
    public GameObject autoSetCheckedPopupPrefab;

    //ポップアッププレファブ
    public GameObject popupPrefab;

    //ボタン
    public UIButton dissolveButton;
    public UIButton saveButton;

    /// <summary>
    /// Set by PartyChangeFlgTrue and CheckPartyHasChanged. While true, CheckPartyHasChanged enables
    /// saving as long as the cost is within the limit.
    /// </summary>
    bool partyChanged;

    public UIScrollView upperScrollView;
    public UIScrollView bottomScrollView;

    /// <summary>
    /// Sum of total_cost over every party icon whose unit is known, written by TotalCostSet.
    /// CheckTotalCostIsOkay checks it against the user's attack_energy_max.
    /// </summary>
    public int totalCost = 0;

    /// <summary>
    /// UpperIconSettig adds each party's forward and back icon counts to these two fields.
    /// CheckPartyHasChanged compares the live slot counts against them.
    /// </summary>
    public int originalFrontCount = 0;
    public int originalBackCount = 0;

    /// <summary>
    /// A path beginning with "/api" is used as is; any other path gets "/api/dock" prepended. For
    /// example, "/mission" becomes "/api/dock/mission".
    /// </summary>
    [SerializeField]
    protected string apiPathIndex = "/mission";

    /// <summary>
    /// Target of both the confirm and the dismiss POSTs, resolved with the same "/api" prefix rule.
    /// </summary>
    [SerializeField]
    protected string apiPathUnit = "/mission_unit";
    
    /// <summary>
    /// The {0} is always filled with 1, so the default value resolves to
    /// "/api/dock/mission_auto_order/1".
    /// </summary>
    [SerializeField]
    protected string apiPathAuto = "/mission_auto_order/{0}";
    
    /// <summary>
    /// Scene name with three uses: Start compares it with the active scene to set isMissionPage,
    /// SendConfirmRequest loads it on success, and SendDismissRequest reloads it through a "unity:"
    /// target.
    /// </summary>
    [SerializeField]
    protected string levelAfter = "DockMissionPartySetting";

    public GameObject origin_icon;

    /// <summary>
    /// Update blinks ShowSpecialEffetsIcon only while this flag is true and the icon is not null.
    /// ShowSpecialEffetsType picks the sprite that alternates with "ico_type_sly".
    /// </summary>
    private bool showSpecialEffets = false;
    private GameObject ShowSpecialEffetsIcon;
    private string ShowSpecialEffetsType;

    /// <summary>
    /// Time.time after which Update may swap the blinking sprite again. Start initialises it to the
    /// current time.
    /// </summary>
    private float nextTime;


    /// <summary>
    /// Filled in Start with the objects named Party1, Party2 and so on, in order, stopping at the
    /// first missing name (ten at most). SendConfirmRequest numbers parties by their position here.
    /// </summary>
    protected GameObject[] _parties;

    /// <summary>
    /// 1-based number of the party currently shown. Code indexes the per-party arrays with
    /// party_flag - 1, so a value of 0 or one above the array length would throw.
    /// </summary>
    public int party_flag = 1;

    /// <summary>
    /// Becomes true once the start request's success handler has run, whether or not the server
    /// reported an error. Until then, Update ignores panel centering.
    /// </summary>
    protected bool _inited;
    
    /// <summary>
    /// The last total-cost text from TotalCostSet, which is passed to the dissolution popup.
    /// </summary>
    private string costText;
    
    private SortManager sortManager;
    

    /// <summary>
    /// User unit ids of the icons currently in any party. DownIconSetting rebuilds it, and
    /// SetBlockToIcon locks every list icon whose id appears here.
    /// </summary>
    protected List<string> partyUserUnitIds = new List<string>();

    /// <summary>
    /// Invoked with the raw response text after a successful, error-free start request.
    /// </summary>
    protected RawResponseEvent<string> _onRawResponse = new RawResponseEvent<string>();
    /// <summary>
    /// Invoked from the error popup's close callback when a non-common error carries no link. It
    /// receives the Error decoded from the raw response.
    /// </summary>
    protected ErrorResponseEvent _onStartRequestError = new ErrorResponseEvent();


    //ミッションのセットページかどうかを確認
    private bool isMissionPage = false;
    
    //ページがPVPかどうか
    [SerializeField]
    private bool pvpPage = false;

    /// <summary>
    /// センタリングされることになっているUIパネル
    /// </summary>
    protected UICenterOnChild _gridCenter = null;

    /// <summary>
    /// Name of the centered panel that Update last handled. It starts as "none", so the first
    /// centered panel always triggers RefreshUI.
    /// </summary>
    protected string _lastCenteredObjectName = "none";

    /// <summary>
    /// Unit選択UIを左にスワイプの促音矢印
    /// </summary>
    [SerializeField]
    protected GameObject _arrowSpriteL = null;

    /// <summary>
    /// Unit選択UIを右にスワイプの促音矢印
    /// </summary>
    [SerializeField]
    protected GameObject _arrowSpriteR = null;

    /// <summary>
    /// Shows the current party number; RefreshUI writes to it when the party changes.
    /// </summary>
    private UILabel _consoleLabel = null;

    protected DockMissionPartyConsole _dockMissionPartyConsole = null;

    /// <summary>
    /// Properties for party 1, 2 and 3 wrap leader indexes 0, 1 and 2.
    /// </summary>
    public string party1_reader_unit_id {
        get { return GetPartyLeaderUnitIdStr(0); }
        set { SetPartyLeaderUnitIdStr(0, value); }
    }

    public string party2_reader_unit_id {
        get { return GetPartyLeaderUnitIdStr(1); }
        set { SetPartyLeaderUnitIdStr(1, value); }
    }

    public string party3_reader_unit_id {
        get { return GetPartyLeaderUnitIdStr(2); }
        set { SetPartyLeaderUnitIdStr(2, value); }
    }


    /// <summary>
    /// Returns true when the id equals any party's leader entry by string comparison. So "0"
    /// matches whenever some party has no leader.
    /// </summary>
    public static bool HasPartyLeaderUnitId(string val_) {
        foreach (string unitIdStr in Instance._leaderUnitIds) {
            if (unitIdStr == val_) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the index of the first party whose leader equals the id, or -1 when none does.
    /// </summary>
    public static int GetPartyIndexByUnitIdStr(string val_) {
        for(int i = 0; i < Instance._leaderUnitIds.Length; ++i) {
            string unitIdStr = Instance._leaderUnitIds[i];
            if (unitIdStr == val_) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Clears only the first party whose leader matches the id, by setting it to "0". Any later
    /// duplicates are left unchanged.
    /// </summary>
    public static void ResetPartyLeaderUnitId(string val_) {
        for(int i = 0; i < Instance._leaderUnitIds.Length; ++i) {
            string unitIdStr = Instance._leaderUnitIds[i];
            if (unitIdStr == val_) {
                Instance._leaderUnitIds[i] = "0";
                return;
            }
        }
    }

    /// <summary>
    /// Sets every leader entry to "0" and keeps the array length.
    /// </summary>
    public static void ResetAllPartyLeaderUnitId() {
        for(int i = 0; i < Instance._leaderUnitIds.Length; ++i) {
            Instance._leaderUnitIds[i] = "0";
        }
    }

    /// <summary>
    /// The party count is the leader array's length: 3 at first, but SetPartyLeaderUnitIdStr can
    /// grow it and ResetLeaderIds rebuilds it at the same size.
    /// </summary>
    public static int GetPartyCount() {
        return Instance._leaderUnitIds.Length;
    }

    protected override void OnDestroy() {
        // Cleared before the base teardown; static helper calls made after this point throw.
        MissionPartyManager.Instance = null;
        base.OnDestroy();
    }


    /// <summary>
    /// An out-of-range index is logged and clamped instead of failing. With three entries, index 5
    /// returns entry 2 and index -1 returns entry 0. An empty array would throw again inside the
    /// catch.
    /// </summary>
    public string GetPartyLeaderUnitIdStr(int index_) {
        try {
            return this._leaderUnitIds[index_];

        } catch(Exception e) {
            Debug.LogWarning(e);
            index_ = Mathf.Clamp(index_, 0, this._leaderUnitIds.Length - 1);
            return this._leaderUnitIds[index_];
        }
    }
    
    /// <summary>
    /// An index past the end grows the array to index + 1; with length 3 and index 4, slots 3 and 4
    /// appear and slot 3 stays null. A negative index throws. Returns true only when the stored
    /// value actually changed.
    /// </summary>
    public bool SetPartyLeaderUnitIdStr(int index_, string val_) {
        bool ret= false;
        if (index_ > this._leaderUnitIds.Length - 1) {
            System.Array.Resize(ref this._leaderUnitIds, index_ + 1);
        }

        if (this._leaderUnitIds[index_] != val_) {
            this._leaderUnitIds[index_] = val_;
            ret = true;
        }

        return ret;
    }

    /// <summary>
    /// Subscribers receive the raw response text each time a start request succeeds without a
    /// server error.
    /// </summary>
    public virtual void AddRawResponseListener(UnityAction<string> action_) {
        this._onRawResponse.AddListener(action_);
    }

    public virtual void AddStartRequestErrorListener(UnityAction<Error> action_) {
        this._onStartRequestError.AddListener(action_);
    }

    /// <summary>
    /// The base version returns 0, so icons built here get pilot id 0 unless a subclass overrides
    /// this method.
    /// </summary>
    protected virtual long GetPilotIdByUnit(IDictionary unit_) {
        return 0;
    }


    protected virtual void Start() {
        // isMissionPage is true only when the active scene's name equals levelAfter.
        string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        if(sceneName == levelAfter){
            isMissionPage = true;
        } else {
            isMissionPage = false;
        }
        
        // Needs an object at "MissionPartySettingRoot/Console" that carries a
        // DockMissionPartyConsole. Otherwise GetComponent is called on null and throws.
        _dockMissionPartyConsole = GameObject.Find("MissionPartySettingRoot/Console").GetComponent<DockMissionPartyConsole>();
        nextTime = Time.time;
        var partyList = new List<GameObject>();
        // Collects Party1 through Party10 and stops at the first gap. If Party3 is missing, Party4
        // and later are never collected.
        for(int i = 1; i <= 10; ++i) {
            var partyObject = GameObject.Find("Party" + i);
            if (partyObject != null) {
                partyList.Add(partyObject);
            } else {
                break;
            }
        }
        this._parties = partyList.ToArray();

        // Looks for the drag-drop root starting from the bottom scroll view's parent, so
        // bottomScrollView must be assigned in the inspector.
        _dragDropRoot = NGUITools.FindInParents<UIDragDropRoot> (this.bottomScrollView.transform.parent);
    }

    protected virtual void OnEnable() {
        // Unity calls OnEnable after Awake and before Start, so every enable, including the first,
        // sends a fresh request for the dock data.
        this.StartRequest();
    }

    protected override void Update() {
        base.Update();

        // Nothing happens until some panel is centered and the start request has finished.
        if (this._gridCenter.centeredObject == null || !this._inited) {
            return;
        }

        if (this._gridCenter.centeredObject.name != this._lastCenteredObjectName) {
            string indexedStr = this._gridCenter.centeredObject.name;
            // The panel name with "Party" removed, minus one, gives the index. "Party2" gives 1,
            // and any other name shape makes int.Parse throw.
            int targetIndex = int.Parse(indexedStr.Replace("Party", string.Empty)) - 1;
            this.RefreshUI(targetIndex);

            this._lastCenteredObjectName = this._gridCenter.centeredObject.name;
        }


        //特殊アイコンの点滅処理
        if(Time.time > nextTime && showSpecialEffets && ShowSpecialEffetsIcon != null){
            // Each time the interval passes, the sprite swaps between "ico_type_sly" and the
            // sprite for ShowSpecialEffetsType.
            if(ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName == "ico_type_sly"){
                ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(ShowSpecialEffetsType);
            } else {
                ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = "ico_type_sly";
            }
            nextTime = Time.time + interval;
        }

    }

    /// <summary>
    /// UI更新する。これ終わるまでボタンとか触れない
    /// </summary>
    /// <param name="partyIndex_"></param>
    protected void RefreshUI(int partyIndex_) {
        // コンソールに戦闘力メーター更新
        // UI更新
        int current_ = partyIndex_ + 1;
        // The arrow flags are computed below from the 1-based current_ number.
        bool left = false;
        bool right = false;

        int partyCount = GetPartyCount();
        // Shows the stored power for the party straight away. An index past the end of _powers
        // throws here.
        this._dockMissionPartyConsole.power = this._powers[partyIndex_];

        //同じPartyを二回押されてきた場合の処理解除
        if (party_flag != current_) {
            string partyReaderUnitId = MissionPartyManager.Instance.GetPartyLeaderUnitIdStr(partyIndex_);
            // Runs only when the shown party actually changes. isSliderMove tells
            // PartyChangeFlgTrue, called from SetParty, not to count the switch itself as an edit.
            this.party_flag = current_;
            this._consoleLabel.text = current_.ToString();

            this.isSliderMove = true;
            this.SetParty();
        }


        // Left shows unless the first party is shown, and right shows unless the last one is; both
        // stay hidden with a single party. With three parties, party 2 shows both arrows and party
        // 3 shows only left.
        left = current_ > 1 && partyCount > 1;
        right = current_ < partyCount && partyCount > 1;

        this._arrowSpriteL.SetActive(left);
        this._arrowSpriteR.SetActive(right);
    }

    /// <summary>
    /// For indexes 0–2, the button is needed when that party has a leader. Any other index reads
    /// the trailing number of the centered panel's name and checks that party; for example,
    /// "Party2" gives 2, which recurses with index 1. Numbers 4 and above return false.
    /// </summary>
    protected virtual bool CheckNeedForDissolveButton(int partyIndex = -1) {
        switch(partyIndex) {
        case 0:
            return this.party1_reader_unit_id != "0";
        case 1:
            return this.party2_reader_unit_id != "0";
        case 2:
            return this.party3_reader_unit_id != "0";
        default:
            {
                //3パーティ以下用
                GameObject centeredObj = GameObject.Find("UpperScrollView/Grid").GetComponent<UICenterOnChild>().centeredObject;
                string indexedStr = centeredObj.name;
                int targetIndexJustify5 = GetEndInt(indexedStr);
                if (targetIndexJustify5 < 4) {
                    return CheckNeedForDissolveButton(targetIndexJustify5 - 1);
                } else {
                    return false;
                }
            }
        }
    }

    protected override void Awake() {
        // Setting Instance here makes the static helpers usable by other components from their
        // Start onward.
        base.Awake();
        MissionPartyManager.Instance = this;

        // Caches the center-on-child component and the console label. It also hides both swipe
        // arrows until RefreshUI decides which to show.
        this._gridCenter = GameObject.Find("UpperScrollView/Grid").GetComponent<UICenterOnChild>();
        this._arrowSpriteL = GameObject.Find("UnitPanel").transform.Find("ArrowSpriteL").gameObject;
        this._arrowSpriteR = GameObject.Find("UnitPanel").transform.Find("ArrowSpriteR").gameObject;
        this._consoleLabel = GameObject.Find("MissionPartySettingRoot/Console/Label").GetComponent<UILabel>();
        this._arrowSpriteL.SetActive(false);
        this._arrowSpriteR.SetActive(false);


        if (appMain.isStandAlone) {
            return;
        }
    }

    protected virtual void StartRequest(){
        // Stores this scene as the last visited dock scene and resets its MS tab preference. It
        // also hides the left arrow and disables saving until the data arrives.
        PlayerPrefs.SetString("dock_scene_last_visited", Application.loadedLevelName);
        GameObject.Find("UnitPanel").transform.Find("ArrowSpriteL").gameObject.SetActive(false);
        SetEnabledMissionButton(this.saveButton, false);
        PlayerPrefs.SetInt(Application.loadedLevelName + "ms_tab", 0);

        string url = "/api/user/index";
        // The initial value is always overwritten. With the default apiPathIndex, the URL becomes
        // "/api/dock/mission".
        url = apiPathIndex.StartsWith("/api", StringComparison.CurrentCulture) ? apiPathIndex : "/api/dock" + apiPathIndex;

        // After a response that carried mission_parties, SetPartyInfoData clears
        // needToGetUnitsData. Later requests then append "?with_units=0&with_pilots=0".
        if (!DockResponseManager.needToGetUnitsData) {
            url += "?with_units=" + 0 + "&with_pilots=" + 0;
        }

        ServerRequestJson request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + url,
            ResponseType.Text,
            0, 30f, true);
        request.SuccessRequestEvent += (req, jsonResponse) => {
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error=new Error();
            IDictionary jsonObject = req.Error;

            // error_code is cast through long, so the JSON value must be an integer number. A
            // missing key or a different type throws inside the handler.
            DockResponseManager.m_response.error.error_code = (int)(long)jsonObject["error_code"];
            DockResponseManager.m_response.error.error_message = (string)jsonObject["error_message"];

            if(jsonObject.Contains("error_title")) {
                DockResponseManager.m_response.error.error_title = jsonObject["error_title"].ToString();
            }
            if(jsonObject.Contains("link")) {
                DockResponseManager.m_response.error.link = jsonObject["link"].ToString();
            }

            // A server error is shown only when the code is non-zero and the message is non-empty.
            // Common errors show with their link. Others show a title, and on close either raise
            // the start-error event or load the link.
            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
                if (ErrorManager.HasCommonError(DockResponseManager.m_response.error.error_code)) {
                    ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, DockResponseManager.m_response.error.link, string.Empty);
                } else {
                    ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_title, DockResponseManager.m_response.error.error_message, () => {
                        if(string.IsNullOrEmpty(DockResponseManager.m_response.error.link)) {
                            Error e = Evmelio.Api.Utils.DecodeJson<Error>(req.RawResponse);
                            this._onStartRequestError.Invoke(e);
                        } else {
                            LoadTargetControl.LoadTarget(DockResponseManager.m_response.error.link, true, false, true);
                        }
                    });
                }
            } else {
                // Stores the response and resets party info, which also sizes _powers. It then
                // builds the active pilot list from mission parties, or from league parties on the
                // PvP page.
                DockResponseManager.SetData(jsonResponse);
                this.SetPartyInfoData(jsonResponse);

                IList mission_parties = DockResponseManager.mission_parties;
                if (this.pvpPage) {
                    mission_parties = DockResponseManager.league_parties;
                }

                DockResponseManager.BuildActivePilotList(mission_parties);
                
                _onRawResponse.Invoke(req.RawResponse);
                
                // Achievements are replaced only when the response contains them; otherwise the
                // earlier value stays.
                if (jsonResponse.Contains("achievements")) {
                    DockResponseManager.achievements = jsonResponse["achievements"] as IList;
                }
                
                
                
                UIDraggablePanel2 scrollView = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();
                IconManager iconManager = GameObject.Find("ListManager").GetComponent<IconManager>();
                sortManager = GameObject.Find("ListManager").GetComponent<SortManager>();

                // Gets the unit rows in sorted order. On the PvP page with a segment, those rows
                // are filtered by the segment's limits before the list is built.
                List<IDictionary> units_sorting_data = iconManager.GetUnitSortData(null, 0).ToList();

                if (this.pvpPage && DockResponseManager.SegmentName != null) {
                    units_sorting_data = MissionPartyManager.UnitLimitedCondition(units_sorting_data);
                }
              
                // Sets up the virtual list with one item per row. The second callback builds the
                // icon for a row index, skipping indexes outside the list, and then locks it if
                // its unit is in a party. The last, argument-free callback rebuilds the parties.
                scrollView.Init(units_sorting_data.Count(), (item, index) => {
                }, (item, index) => {
                    if (0 > index || units_sorting_data.Count() <= index) {
                        return;
                    }

                    long pilotId = 0;
                    IDictionary unit = units_sorting_data[index];
                    pilotId = this.GetPilotIdByUnit(unit);

                    iconManager.CreateMSIcon(units_sorting_data, item.Target, index, pilotId);
                    SetBlockToIcon(item.Target);
                }, () => {

                    //パーティごとの無駄なループ処理
                    foreach (IDictionary party_ in DockResponseManager.party) {
                        // A missing party_no becomes an empty string, and int.Parse then throws.
                        // Party numbers must also fit within _powers, which SetPartyInfoData
                        // sized.
                        string leaderUnit = party_.Contains("leader_unit") ? party_["leader_unit"].ToString() : string.Empty;
                        string party_no = party_.Contains("party_no") ? party_["party_no"].ToString() : string.Empty;
                        int index_ = int.Parse(party_no) - 1;
                        if (party_.Contains("power")) {
                            _powers [index_] = int.Parse(party_ ["power"].ToString());
                        }
                        this.SetPartyLeaderUnitIdStr(index_, leaderUnit);
                    }


                    // Order matters here. Party icons must exist before DownIconSetting collects
                    // their ids to lock list icons, and before TotalCostSet sums their stats.
                    UpperIconSettig();
                    DownIconSetting();
                    TotalCostSet();
                    scrollView.ResetPosition();
                    
                    sortManager.SetLabelSort();//ソートのリセット
                    sortManager.SetLabelInfo();
                });

                // Copies the shown party's stored power to the console's attack value.
                _dockMissionPartyConsole.attack = _powers [party_flag - 1];
            }
            // Set on both the error path and the data path, so Update starts reacting to the
            // centered panel either way.
            this._inited = true;

        };
        this.AddCommonEvent(request);
        StartCoroutine(request.Request());
    }
    
    /// <summary>
    /// PvPページでは、制限条件（シリーズ・レアリティ）に合致しないユニットを除外する。
    /// </summary>
    /// <param name="units_sorting_data"></param>
    /// <returns></returns>
    public static List<IDictionary> UnitLimitedCondition(List<IDictionary> units_sorting_data) {
        // Filters the list in place and returns that same list. Walking backwards keeps RemoveAt
        // from skipping the next row. A null LimitedConditions leaves every row in the list.
        IDictionary limitedConditions = DockResponseManager.LimitedConditions;
        if (limitedConditions != null) {
            for (int i = units_sorting_data.Count - 1; i >= 0; --i) {
                IDictionary unit = units_sorting_data[i];
                bool hasEqualSeries = false;
                bool hasEqualRarity = false;
                // A unit passes the series test when any of its series matches series_id. It
                // passes the rarity test when its rarity is in the rarity list. A limit key that
                // is absent always passes. With {series_id: 5, rarity: [3, 4]}, a unit in series
                // [2, 5] with rarity 4 stays, and one with rarity 2 is removed.
                if (limitedConditions.Contains("series_id")) {
                    foreach (IDictionary series in unit["series"] as IList) {
                        int unitSeriesId = int.Parse(series["series_id"].ToString());
                        int limitedSeriesId = -1;
                        limitedSeriesId = int.Parse(limitedConditions["series_id"].ToString());
                        // A series limit of -1 never matches, so with it every unit fails the
                        // series test and is removed.
                        if (limitedConditions.Contains("series_id") && limitedSeriesId != -1 && unitSeriesId == limitedSeriesId) {
                            hasEqualSeries = true;
                            break;
                        }
                    }
                } else {
                    hasEqualSeries = true;
                }

                if (limitedConditions.Contains("rarity")) {
                    foreach (var i_limitedRarity  in limitedConditions["rarity"] as IList) {
                        if (int.Parse(unit["rarity"].ToString()) == int.Parse(i_limitedRarity.ToString())) {
                            hasEqualRarity = true;
                            break;
                        }
                    }
                } else {
                    hasEqualRarity = true;
                }


                if (!hasEqualSeries || !hasEqualRarity) {
                    units_sorting_data.RemoveAt(i);
                }
            }
        }
        
        return units_sorting_data;
    }
    
    protected virtual void TotalCostSet(){
        // The per-party accumulators are fixed at three entries, one each for Party1 to Party3.
        int[] valueArrayCost_1 = new int[3];
        int[] valueArrayPower_1 = new int[3];
        float[] valueArrayMovementCost = new float[3];

        int[] valueArrayDefense_1 = new int[3];
        int[] valueArraySpeed_1 = new int[3];
        float[] valueArrayMovementRate_1 = new float[3];


        //初期値として"なし"を設定
        GameObject.Find("MapWeapon/Label").GetComponent<UILabel>().text = "なし";
        // Both skill labels are first reset to the default text. They keep it unless the shown
        // party's leader has a force skill, or its pilot has a pilot skill.
        GameObject.Find("LeaderSkill/Label").GetComponent<UILabel>().text = "なし";

        int total_cost = 0;

        // Every icon in any party is summed. Its third ancestor's name decides which party's entry
        // receives the stats.
        GameObject[] unitIcons = GameObject.FindGameObjectsWithTag("AtkIcon");

        //選択肢になってるアイコンのステをすべて足して値をそれぞれ配列に
        foreach (GameObject unitIcon in unitIcons) {
            DockUnitIcon dui_ = unitIcon.GetComponent<DockUnitIcon>();
            IDictionary unit_ = DockResponseManager.GetUnitByUnitUserId(dui_.userUnitId);
            // Icons whose unit is not in the dock data add nothing. An icon whose unit is found
            // but sits outside Party1–3 still adds to the overall total_cost.
            if (unit_ != null) {
                //PartyIDを判別し、配列に格納する
                if (unitIcon.transform.parent.parent.parent.name == "Party1") {
                    valueArrayCost_1[0] += int.Parse(unit_["total_cost"].ToString());
                    valueArrayMovementCost[0] += float.Parse(unit_["movement"].ToString());
                    valueArrayPower_1[0] += int.Parse(unit_["power"].ToString());
                    valueArrayDefense_1[0] += int.Parse(unit_["defense"].ToString());
                    valueArraySpeed_1[0] += int.Parse(unit_["speed"].ToString());
                    valueArrayMovementRate_1[0] += float.Parse(unit_["movement"].ToString());
                } else if (unitIcon.transform.parent.parent.parent.name == "Party2") {
                    valueArrayCost_1[1] += int.Parse(unit_["total_cost"].ToString());
                    valueArrayMovementCost[1] += float.Parse(unit_["movement"].ToString());
                    valueArrayPower_1[1] += int.Parse(unit_["power"].ToString());
                    valueArrayDefense_1[1] += int.Parse(unit_["defense"].ToString());
                    valueArraySpeed_1[1] += int.Parse(unit_["speed"].ToString());
                    valueArrayMovementRate_1[1] += float.Parse(unit_["movement"].ToString());
                } else if (unitIcon.transform.parent.parent.parent.name == "Party3") {
                    valueArrayCost_1[2] += int.Parse(unit_["total_cost"].ToString());
                    valueArrayMovementCost[2] += float.Parse(unit_["movement"].ToString());
                    valueArrayPower_1[2] += int.Parse(unit_["power"].ToString());
                    valueArrayDefense_1[2] += int.Parse(unit_["defense"].ToString());
                    valueArraySpeed_1[2] += int.Parse(unit_["speed"].ToString());
                    valueArrayMovementRate_1[2] += float.Parse(unit_["movement"].ToString());
                }

                total_cost += int.Parse(unit_["total_cost"].ToString());
            }

            // Every icon, found or not, adds 0.000001 to all three movement sums. The Math.Floor
            // used for the movement label then drops that small offset; for example, 3 plus two
            // offsets still shows 3.
            valueArrayMovementCost[0] += 0.000001f;
            valueArrayMovementCost[1] += 0.000001f;
            valueArrayMovementCost[2] += 0.000001f;

        }

        //mapWeapon & leaderSkill set
        if (party_flag == 1) {
            // Finds the leader's unit row and shows its force skill name. When the unit has a
            // pilot, it finds the pilot row whose user_unit_id equals the unit's pilot_id and
            // shows that pilot's skill name.
            foreach (IDictionary unit_ in DockResponseManager.units) {
                if (unit_["user_unit_id"].ToString() == this.party1_reader_unit_id) {
                    if(unit_["force_skill"] != null){
                        IDictionary skill_ = unit_["force_skill"] as IDictionary;
                        GameObject.Find("MapWeapon/Label").GetComponent<UILabel>().text = skill_["name"].ToString();
                    }
                    if(unit_["pilot_id"].ToString() != "0"){
                        foreach(IDictionary pilot_ in DockResponseManager.pilots){
                            if(unit_["pilot_id"].ToString() == pilot_["user_unit_id"].ToString()){
                                if(pilot_["pilot_skill"] != null){
                                    IDictionary pilotSkill_ = pilot_["pilot_skill"] as IDictionary;
                                    GameObject.Find("LeaderSkill/Label").GetComponent<UILabel>().text = pilotSkill_["name"].ToString();
                                }
                                break;
                            }
                        }
                    }
                    break;
                }
            }
            // Replaces the stored power of the shown party with the summed power of its icons.
            // That new value is what RefreshUI later shows.
            this._powers[0] = valueArrayPower_1[0];
        } else if (party_flag == 2) {
            foreach (IDictionary unit_ in DockResponseManager.units) {
                if (unit_["user_unit_id"].ToString() == this.party2_reader_unit_id) {
                    if(unit_["force_skill"] != null){
                        IDictionary skill_ = unit_["force_skill"] as IDictionary;
                        GameObject.Find("MapWeapon/Label").GetComponent<UILabel>().text = skill_["name"].ToString();
                    }
                    if(unit_["pilot_id"].ToString() != "0"){
                        foreach(IDictionary pilot_ in DockResponseManager.pilots){
                            if(unit_["pilot_id"].ToString() == pilot_["user_unit_id"].ToString()){
                                if(pilot_["pilot_skill"] != null){
                                    IDictionary pilotSkill_ = pilot_["pilot_skill"] as IDictionary;
                                    GameObject.Find("LeaderSkill/Label").GetComponent<UILabel>().text = pilotSkill_["name"].ToString();
                                }
                                break;
                            }
                        }
                    }
                    break;
                }
            }
            this._powers[1] = valueArrayPower_1[1];

        } else if (party_flag == 3) {
            foreach (IDictionary unit_ in DockResponseManager.units) {
                if (unit_["user_unit_id"].ToString() == this.party3_reader_unit_id) {
                    if(unit_["force_skill"] != null){
                        IDictionary skill_ = unit_["force_skill"] as IDictionary;
                        GameObject.Find("MapWeapon/Label").GetComponent<UILabel>().text = skill_["name"].ToString();
                    }
                    if(unit_["pilot_id"].ToString() != "0"){
                        foreach(IDictionary pilot_ in DockResponseManager.pilots){
                            if(unit_["pilot_id"].ToString() == pilot_["user_unit_id"].ToString()){
                                if(pilot_["pilot_skill"] != null){
                                    IDictionary pilotSkill_ = pilot_["pilot_skill"] as IDictionary;
                                    GameObject.Find("LeaderSkill/Label").GetComponent<UILabel>().text = pilotSkill_["name"].ToString();
                                }
                                break;
                            }
                        }
                    }
                    break;
                }
            }
            this._powers[2] = valueArrayPower_1[2];
        }
        

        // Every accumulator has three entries, so a party_flag outside 1–3 throws here.
        GameObject.Find("Cost/Label").GetComponent<UILabel>().text = string.Format("{0}", valueArrayCost_1[party_flag - 1]);
        GameObject.Find("MovementRate/Label").GetComponent<UILabel>().text = string.Format("{0}", Math.Floor(valueArrayMovementCost[party_flag - 1]));


        //コスト以外の各種情報インスペクターに表示
        this._dockMissionPartyConsole.power = valueArrayPower_1[party_flag - 1];
        this._dockMissionPartyConsole.defense = valueArrayDefense_1[party_flag - 1];
        this._dockMissionPartyConsole.speed = valueArraySpeed_1[party_flag - 1];
        this._dockMissionPartyConsole.cost = valueArrayCost_1[party_flag - 1];
        this._dockMissionPartyConsole.move = valueArrayMovementRate_1[party_flag - 1];



        this.totalCost = total_cost;
        string tempCostText;
        // An allowed total reads like "120/150". A total over the limit, or a total of zero, is
        // wrapped in red markup, as in "[ff0000]180[-]/150". The same text goes to all three party
        // headers.
        if (this.CheckTotalCostIsOkay()) {
            tempCostText = total_cost.ToString() + "/" + DockResponseManager.user["attack_energy_max"];
        } else {
            tempCostText = "[ff0000]" + total_cost.ToString() + "[-]/" + DockResponseManager.user["attack_energy_max"];
        }
        GameObject.Find("Party1/CommandRate/total_cost").GetComponent<UILabel>().text = tempCostText;
        GameObject.Find("Party2/CommandRate/total_cost").GetComponent<UILabel>().text = tempCostText;
        GameObject.Find("Party3/CommandRate/total_cost").GetComponent<UILabel>().text = tempCostText;

        this.costText = tempCostText;
    }

    public virtual void UpperIconSettig(){
        
        // Stops every coroutine that this behaviour started before the party icons are rebuilt.
        this.StopAllCoroutines();
        this.partyUserUnitIds.Clear();

        List<List<GameObject>> forwardSlotGrids = new List<List<GameObject>>();
        // For each party, forward ids fill Slot_A1, Slot_A2 and so on in order, and back ids fill
        // Slot_B1 and onward; party 2's first forward unit goes to "Party2/Slot_A1/Grid". The ids
        // are cast to long, so they must arrive as integer JSON numbers.
        foreach (IDictionary party_ in DockResponseManager.party) {
            string party_no = party_["party_no"].ToString();
            int partyAUnitCount = 0;
            int partyBUnitCount = 0;

            IDictionary units_ = party_["units"] as IDictionary;
            List<GameObject> tempList = new List<GameObject>();
            foreach (long user_unit_id in units_["forward"] as IList) {
                string Path = string.Format("Party{0}/Slot_A{1}/Grid", party_no, partyAUnitCount + 1);
                GameObject upGrid = GameObject.Find(Path);
                CreateIcon(upGrid, user_unit_id.ToString());
                this.partyUserUnitIds.Add(user_unit_id.ToString());
                partyAUnitCount++;
                tempList.Add(upGrid);
            }
            // One list of forward grids is kept per party, in server order, and passed to the
            // console's SetSlot.
            forwardSlotGrids.Add(tempList);
            foreach (long user_unit_id in units_["back"] as IList) {
                string Path = string.Format("Party{0}/Slot_B{1}/Grid", party_no, partyBUnitCount + 1);
                GameObject upGrid = GameObject.Find(Path);
                CreateIcon(upGrid, user_unit_id.ToString());
                this.partyUserUnitIds.Add(user_unit_id.ToString());
                partyBUnitCount++;
            }

            this.originalFrontCount += partyAUnitCount;
            this.originalBackCount += partyBUnitCount;

        }


        // The console receives only the forward grids; back grids are not passed.
        this._dockMissionPartyConsole.SetSlot(forwardSlotGrids);
    }


    /// <summary>
    /// Searches the unit rows linearly for the id. When no row matches, no icon is created.
    /// </summary>
    protected virtual void CreateIcon(GameObject upGrid, string user_unit_id){
        foreach (IDictionary unit_ in DockResponseManager.units) {
            if (unit_["user_unit_id"].ToString() == user_unit_id) {
                GameObject iconObj = Instantiate(upIconPrefab);
                Vector3 upper_icon_size = iconObj.transform.localScale;
                DockUnitIcon dui_ = iconObj.GetComponent<DockUnitIcon>();
                long userPilotId = 0;
                userPilotId = this.GetPilotIdByUnit(unit_);

                // Assigning transform.parent keeps the world transform and so alters localScale.
                // Restoring the prefab's own scale afterwards keeps the icon at its designed size.
                iconObj.transform.parent = upGrid.transform;
                iconObj.transform.localScale = upper_icon_size;
                dui_.CreateMSIcon(unit_, null, null, userPilotId);
                dui_.frameSprite.spriteName = "frm_unit_sht_v2";

                // The leader frame goes on when the unit leads any party, not only the party of
                // this grid.
                if (HasPartyLeaderUnitId(dui_.userUnitId)) {
                    dui_.frameSprite.spriteName = "frm_unitleader_sht_v2";
                }
                
                // The grid is repositioned after each added icon, so the grid's children stay laid
                // out.
                upGrid.transform.gameObject.GetComponent<UIGrid>().Reposition();

                break;
            }
        }
    }

    /// <summary>
    /// Order matters here. The party ids are gathered first, every locked list icon is freed, and
    /// then each list icon is checked again against the new ids.
    /// </summary>
    public void DownIconSetting(){

        partyUserUnitIds.Clear();

        GameObject[] dockIconObjects = GameObject.FindGameObjectsWithTag("AtkIcon");
        foreach (GameObject dockIconObj in dockIconObjects) {
            DockUnitIcon dui_ = dockIconObj.GetComponent<DockUnitIcon>();
            partyUserUnitIds.Add(dui_.userUnitId);
        }

        //状態をもどく
        GameObject[] originalAtkIconBlockObjects = GameObject.FindGameObjectsWithTag("AtkIcon_Set");
        foreach (GameObject originalAtkIconObj in originalAtkIconBlockObjects) {
            // A free list icon and one freed here both end up tagged "MSListIcon", so the next
            // search sees all of them.
            originalAtkIconObj.transform.tag = "MSListIcon";
        }


        GameObject[] msListIconObjects = GameObject.FindGameObjectsWithTag("MSListIcon");
        foreach (GameObject msListIconObj in msListIconObjects) {
            SetBlockToIcon(msListIconObj);
        }
    }

    /// <summary>
    /// First resets the icon to a free, draggable list icon. If its unit is in a party, dragging is
    /// then disabled and the tag becomes "AtkIcon_Set", with the leader frame when that unit leads
    /// any party.
    /// </summary>
    public void SetBlockToIcon(GameObject msListIcon) {
        DockUnitIcon dui_ = msListIcon.GetComponent<DockUnitIcon>();
        dui_.frameSprite.spriteName = "frm_unit_sht_v2";
        dui_.GetComponent<DragAndDropDockIconManager>().enabled = true;
        dui_.transform.tag = "MSListIcon";
        dui_.SetPartyBlockInfo(this.partyUserUnitIds, null);

        string userUnitId = dui_.userUnitId;
        foreach(string unitId in partyUserUnitIds) {
            if (unitId != null && userUnitId == unitId.ToString()) {
                dui_.GetComponent<DragAndDropDockIconManager>().enabled = false;
                dui_.transform.tag = "AtkIcon_Set";

                if (HasPartyLeaderUnitId(userUnitId)) {
                    dui_.frameSprite.spriteName = "frm_unitleader_sht_v2";
                }
                break;
            }
        }
    }

    /// <summary>
    /// Reads the id from the icon's "user_unit_id" label and stores it under the
    /// "dock_user_unit_id" preference. It then opens the detail prefab.
    /// </summary>
    public void OnPressedMSButton(GameObject obj){

        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        string user_unit_id = obj.transform.Find("user_unit_id").GetComponent<UILabel>().text;
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        GameObject popUp = Instantiate(msPilotDetailedPrefab);
    }

    //パーティ解散
    public virtual void ClearParty() {
        // Clears whichever party is currently shown.
        this.ClearParty(this.party_flag);
    }

    /// <summary>
    /// Removes only the icons whose third ancestor is named "Party" plus the number. Untagging
    /// first stops tag searches in the same frame from finding them, because Unity destroys objects
    /// only at the end of the frame.
    /// </summary>
    public void ClearParty(int partyFlg) {
        GameObject[] dockIconObjects = GameObject.FindGameObjectsWithTag("AtkIcon");
        foreach (GameObject dockIconObj in dockIconObjects) {
            GameObject currentParty1 = dockIconObj.transform.parent.parent.parent.gameObject;
            if (currentParty1.name == "Party" + partyFlg) {
                dockIconObj.tag = "Untagged";
                NGUITools.Destroy(dockIconObj);
            }
        }
        // Resets the leaders of every party, not just the cleared one. A later LeaderChk then
        // picks new leaders from the icons that remain.
        this.ResetLeaderIds();
    }

    private void ResetLeaderIds() {
        // Keeps the current party count while replacing every entry with "0".
        int PARTY_MAX = GetPartyCount();
        this._leaderUnitIds = new string[GetPartyCount()];
        for (int i = 0; i < PARTY_MAX; ++i) {
            this._leaderUnitIds[i] = "0";
        }
    }

    //スクロールビューの切り替え
    public virtual void SetParty() {
        // LeaderChk gives a leader to each party that has none. CheckPartyHasNoMS then clears
        // leaders of empty parties, after which stats, list locks, slot overlays, the change flag
        // and the save button are refreshed.
        LeaderChk();
        CheckPartyHasNoMS();
        TotalCostSet();
        DownIconSetting();


        //現在設定されているパーティをグレー表示に＋既にユニットが入っているパーティは編成したらまたグレーに
        ResetSlots();
        InvalidateSlots();
        InvalidateImpossible();

        // Runs after TotalCostSet, so the console power it checks is the shown party's freshly
        // summed power.
        this.PartyChangeFlgTrue();

        SetEnabledMissionButton(this.saveButton, this.CheckPartyHasChanged());
    }
    
    private bool isSliderMove = false;
    /// <summary>
    /// With non-zero power, a real edit marks the party as changed, while a panel switch leaves the
    /// flag as it was. Zero power always clears the flag. The slider-move marker is used up in
    /// either case.
    /// </summary>
    protected void PartyChangeFlgTrue(){
        if(_dockMissionPartyConsole.power != 0 && !this.isSliderMove){
            this.partyChanged = true;
        } else if (_dockMissionPartyConsole.power == 0) {
            this.partyChanged = false;
        }
        this.isSliderMove = false;
    }


    public void SendDismissRequest() {
        string url = "/api/user/index";
        // With the default path, the URL resolves to "/api/dock/mission_unit", the same endpoint
        // the confirm request uses.
        url = this.apiPathUnit.StartsWith("/api", StringComparison.CurrentCulture) ? this.apiPathUnit : "/api/dock"
            + this.apiPathUnit;
        ServerRequestJson request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + url,
            ResponseType.Text,
            0, 30f, true);
        request.SuccessRequestEvent += (req, jsonResponse) => {
            Debug.Log(req.RawResponse);
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error=new Error();
            IDictionary jsonObject = req.Error;

            DockResponseManager.m_response.error.error_code = (int)(long)jsonObject["error_code"];
            DockResponseManager.m_response.error.error_message = (string)jsonObject["error_message"];

            // Shows the error without a link when the code is non-zero and the message is
            // non-empty. Otherwise it reloads the formation scene.
            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
                ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, null, string.Empty);

            } else {
                //成功したら部隊再読込
                LoadTargetControl.LoadTarget("unity:" + this.levelAfter, false, true, true);
            }

        };
        request.FailRequestEvent += (loginRequest, reason) => {
            //サーバ接続失敗
            ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
        };

        // Sends one party entry with no leader and an empty formation, roughly
        // [{"party_no":2,"leader_unit":0,"formation":[]}] when party 2 is shown. It is posted in
        // the "input" field together with the nonce.
        List<object> requestList = new List<object>();

        Dictionary<string, object> _outerlist = new Dictionary<string, object>();

        _outerlist["party_no"] = this.party_flag;
        _outerlist["leader_unit"] = 0;
        _outerlist["formation"] = new List<object>();
        requestList.Add(_outerlist);
        string inputstr = MiniJSON.Json.Serialize(requestList);
        WWWForm form = new WWWForm();
        form.AddField("post_nonce", ApiManager.Nonce);
        form.AddField("input", inputstr);

        StartCoroutine(request.Request(form));
    }


    public virtual void SendConfirmRequest() {
        // The loading overlay is dismissed on connection failure. On a successful server response,
        // the next scene is loaded.
        SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);

        string url = "/api/user/index";
        url = this.apiPathUnit.StartsWith("/api", StringComparison.CurrentCulture) ? this.apiPathUnit : "/api/dock" + this.apiPathUnit;
        ServerRequestJson request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + url, ResponseType.Text, 0, 30f, true);
        request.SuccessRequestEvent += (req, jsonResponse) => {
            Debug.Log("req: " + req.RawResponse);
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error=new Error();
            IDictionary jsonObject = req.Error;
            DockResponseManager.m_response.error.error_code = (int)(long)jsonObject["error_code"];
            DockResponseManager.m_response.error.error_message = (string)jsonObject["error_message"];

            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
                ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, null, string.Empty);

            } else if (!string.IsNullOrEmpty(this.levelAfter)) {
                //成功したらlevelAfterの画面に飛ぶ
                Application.LoadLevel(this.levelAfter);
            }
        };
        request.FailRequestEvent += (loginRequest, reason) => {
            //サーバ接続失敗
            SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
            ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
        };

        List<object> requestList = new List<object>();

        int i = 0;
        // Builds one entry per collected party object, numbered by its position. _leaderUnitIds
        // must have at least as many entries as there are party objects.
        foreach (GameObject party in this._parties) {
            PartyUnitCounterScript partyUnitCounter_ = party.GetComponent<PartyUnitCounterScript>();
            DockIconUnitData[] unitDatas = partyUnitCounter_.GetDockIconUnitDatas();

            int j = 0;
            List<object> formationList = new List<object>();
            // Position is the slot's index plus one, and empty slots still advance it. Slots [A,
            // empty, B] give positions 1 and 3. A pilot is included only when its id is non-zero.
            foreach (DockIconUnitData unitData in unitDatas) {
                Dictionary<string, long> _innerInnerList = new Dictionary<string, long>();
                if (unitData != null) {
                    _innerInnerList.Add("position", j + 1);
                    _innerInnerList.Add("ms", unitData.userUnitId);
                    if (unitData.userPilotId != 0) {
                        _innerInnerList.Add("pilot", long.Parse(unitData.userPilotId.ToString()));
                    }
                }
                if (_innerInnerList.Count>0) {
                    formationList.Add(_innerInnerList);
                }
                j++;
            }

            Dictionary<string, object> _partyList = new Dictionary<string, object>();
            // An empty leader becomes "0" in the stored array too, so long.Parse can read it.
            if (this._leaderUnitIds[i] == string.Empty) {
                this._leaderUnitIds[i] = "0";
            }
            _partyList["party_no"] = i + 1;
            _partyList["leader_unit"] = long.Parse(this._leaderUnitIds[i]);
            _partyList["formation"] = formationList;
            requestList.Add(_partyList);
            i++;
        }

        string inputstr = MiniJSON.Json.Serialize(requestList);
        Debug.Log(inputstr);

        WWWForm form = new WWWForm();
        form.AddField("post_nonce", ApiManager.Nonce);
        form.AddField("input", inputstr);

        StartCoroutine(request.Request(form));
    }


    public virtual void SendAutoOrderRequest() {
        SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
        string url = "/api/user/index";
        // Always asks for auto order number 1.
        url = this.apiPathAuto.StartsWith("/api", StringComparison.CurrentCulture) ? string.Format(this.apiPathAuto, 1) : "/api/dock"
            + string.Format(this.apiPathAuto, 1);

        ServerRequestJson request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + url,
            ResponseType.Text,
            0, 30f, true);
        request.SuccessRequestEvent += (req, jsonResponse) => {
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error=new Error();
            IDictionary jsonObject = req.Error;

            DockResponseManager.m_response.error.error_code = (int)(long)jsonObject["error_code"];
            DockResponseManager.m_response.error.error_message = (string)jsonObject["error_message"];

            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
                ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, null, string.Empty);

            } else {
                // Replaces the party and user data with the auto-ordered result and resets all
                // leaders. It then destroys every party icon before AutoSet rebuilds them.
                DockResponseManager.party = jsonResponse["party"] as IList;
                DockResponseManager.user = jsonResponse["user"] as IDictionary;

                this.ResetLeaderIds();

                GameObject[] dockIconObjects = GameObject.FindGameObjectsWithTag("AtkIcon");
                foreach (GameObject dockIconObj in dockIconObjects) {
                    NGUITools.Destroy(dockIconObj);
                }
                // AutoSet(0) waits frame by frame until the destroyed icons are gone from tag
                // searches. Rebuilding earlier would count the old icons as well.
                StartCoroutine(AutoSet(0));
            }
        };
        request.FailRequestEvent += (loginRequest, reason) => {
            //サーバ接続失敗
            SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
            ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
        };

        StartCoroutine(request.Request());
    }



    public virtual void OnPressedAutoOrder() {
        // Asks for confirmation first; only a yes sends the auto-order request.
        CommonYesNoPopup.OpenPopup("部隊を自動編成します。\nよろしいですか？",
            "[FF0000]※手動で編成した部隊が再編成されます。",
            this.SendAutoOrderRequest);
    }

    public virtual void OnPressedDelPartyBtn() {
        // The popup receives the shown party, the cost text and the party objects. Its first
        // callback gets the party number to dissolve, clears and refreshes it, and wipes the
        // console only when that party is the shown one. The second callback refreshes the sort
        // label info.
        DockDissolutionPopup.OpenPopup(this.party_flag, costText, this._parties, (n) => {
            this.ClearParty(n);
            this.SetParty();

            if (n == this.party_flag && console != null) {
                console.ClearInfo();
            }
        }, () => {
            this.sortManager.SetLabelInfo();
        });

    }

    public void OnPressedPartySetBtn() {
        // Asks for confirmation before sending every party's formation.
        CommonYesNoPopup.OpenPopup("部隊を確定します。\nよろしいですか？",
            string.Empty,
            this.SendConfirmRequest);
    }

    [Obsolete]
    protected virtual void InvalidateSlots()
    {
        // Covers a fixed set of 18 slots, A1–A3 and B1–B3 for Party1–3. Each empty slot has its
        // "Impossible" overlay hidden, while filled slots are left untouched. Any missing slot
        // object makes its chain throw.
        if (GameObject.Find("Party1/Slot_A1").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party1/Slot_A1").transform.Find("Impossible").gameObject.SetActive(false);
        }
        if (GameObject.Find("Party1/Slot_A2").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party1/Slot_A2").transform.Find("Impossible").gameObject.SetActive(false);
        }
        if (GameObject.Find("Party1/Slot_A3").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party1/Slot_A3").transform.Find("Impossible").gameObject.SetActive(false);
        }
        if (GameObject.Find("Party2/Slot_A1").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party2/Slot_A1").transform.Find("Impossible").gameObject.SetActive(false);
        }
        if (GameObject.Find("Party2/Slot_A2").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party2/Slot_A2").transform.Find("Impossible").gameObject.SetActive(false);
        }
        if (GameObject.Find("Party2/Slot_A3").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party2/Slot_A3").transform.Find("Impossible").gameObject.SetActive(false);
        }
        if (GameObject.Find("Party3/Slot_A1").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party3/Slot_A1").transform.Find("Impossible").gameObject.SetActive(false);
        }
        if (GameObject.Find("Party3/Slot_A2").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party3/Slot_A2").transform.Find("Impossible").gameObject.SetActive(false);
        }
        if (GameObject.Find("Party3/Slot_A3").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party3/Slot_A3").transform.Find("Impossible").gameObject.SetActive(false);
        }

        if (GameObject.Find("Party1/Slot_B1").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party1/Slot_B1").transform.Find("Impossible").gameObject.SetActive(false);
        }
        if (GameObject.Find("Party1/Slot_B2").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party1/Slot_B2").transform.Find("Impossible").gameObject.SetActive(false);
        }
        if (GameObject.Find("Party1/Slot_B3").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party1/Slot_B3").transform.Find("Impossible").gameObject.SetActive(false);
        }
        if (GameObject.Find("Party2/Slot_B1").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party2/Slot_B1").transform.Find("Impossible").gameObject.SetActive(false);
        }
        if (GameObject.Find("Party2/Slot_B2").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party2/Slot_B2").transform.Find("Impossible").gameObject.SetActive(false);
        }
        if (GameObject.Find("Party2/Slot_B3").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party2/Slot_B3").transform.Find("Impossible").gameObject.SetActive(false);
        }
        if (GameObject.Find("Party3/Slot_B1").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party3/Slot_B1").transform.Find("Impossible").gameObject.SetActive(false);
        }
        if (GameObject.Find("Party3/Slot_B2").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party3/Slot_B2").transform.Find("Impossible").gameObject.SetActive(false);
        }
        if (GameObject.Find("Party3/Slot_B3").transform.Find("Grid").transform.childCount == 0)
        {
            GameObject.Find("Party3/Slot_B3").transform.Find("Impossible").gameObject.SetActive(false);
        }
    }

    [Obsolete]
    protected virtual void ResetSlots()
    {

        // Makes every grid visible and hides every "Impossible" overlay across the same fixed 18
        // slots.
        GameObject.Find("Party1/Slot_A1").transform.Find("Grid").gameObject.SetActive(true);
        GameObject.Find("Party1/Slot_A2").transform.Find("Grid").gameObject.SetActive(true);
        GameObject.Find("Party1/Slot_A3").transform.Find("Grid").gameObject.SetActive(true);
        GameObject.Find("Party2/Slot_A1").transform.Find("Grid").gameObject.SetActive(true);
        GameObject.Find("Party2/Slot_A2").transform.Find("Grid").gameObject.SetActive(true);
        GameObject.Find("Party2/Slot_A3").transform.Find("Grid").gameObject.SetActive(true);
        GameObject.Find("Party3/Slot_A1").transform.Find("Grid").gameObject.SetActive(true);
        GameObject.Find("Party3/Slot_A2").transform.Find("Grid").gameObject.SetActive(true);
        GameObject.Find("Party3/Slot_A3").transform.Find("Grid").gameObject.SetActive(true);

        GameObject.Find("Party1/Slot_B1").transform.Find("Grid").gameObject.SetActive(true);
        GameObject.Find("Party1/Slot_B2").transform.Find("Grid").gameObject.SetActive(true);
        GameObject.Find("Party1/Slot_B3").transform.Find("Grid").gameObject.SetActive(true);
        GameObject.Find("Party2/Slot_B1").transform.Find("Grid").gameObject.SetActive(true);
        GameObject.Find("Party2/Slot_B2").transform.Find("Grid").gameObject.SetActive(true);
        GameObject.Find("Party2/Slot_B3").transform.Find("Grid").gameObject.SetActive(true);
        GameObject.Find("Party3/Slot_B1").transform.Find("Grid").gameObject.SetActive(true);
        GameObject.Find("Party3/Slot_B2").transform.Find("Grid").gameObject.SetActive(true);
        GameObject.Find("Party3/Slot_B3").transform.Find("Grid").gameObject.SetActive(true);

        GameObject.Find("Party1/Slot_A1").transform.Find("Impossible").gameObject.SetActive(false);
        GameObject.Find("Party1/Slot_A2").transform.Find("Impossible").gameObject.SetActive(false);
        GameObject.Find("Party1/Slot_A3").transform.Find("Impossible").gameObject.SetActive(false);
        GameObject.Find("Party2/Slot_A1").transform.Find("Impossible").gameObject.SetActive(false);
        GameObject.Find("Party2/Slot_A2").transform.Find("Impossible").gameObject.SetActive(false);
        GameObject.Find("Party2/Slot_A3").transform.Find("Impossible").gameObject.SetActive(false);
        GameObject.Find("Party3/Slot_A1").transform.Find("Impossible").gameObject.SetActive(false);
        GameObject.Find("Party3/Slot_A2").transform.Find("Impossible").gameObject.SetActive(false);
        GameObject.Find("Party3/Slot_A3").transform.Find("Impossible").gameObject.SetActive(false);

        GameObject.Find("Party1/Slot_B1").transform.Find("Impossible").gameObject.SetActive(false);
        GameObject.Find("Party1/Slot_B2").transform.Find("Impossible").gameObject.SetActive(false);
        GameObject.Find("Party1/Slot_B3").transform.Find("Impossible").gameObject.SetActive(false);
        GameObject.Find("Party2/Slot_B1").transform.Find("Impossible").gameObject.SetActive(false);
        GameObject.Find("Party2/Slot_B2").transform.Find("Impossible").gameObject.SetActive(false);
        GameObject.Find("Party2/Slot_B3").transform.Find("Impossible").gameObject.SetActive(false);
        GameObject.Find("Party3/Slot_B1").transform.Find("Impossible").gameObject.SetActive(false);
        GameObject.Find("Party3/Slot_B2").transform.Find("Impossible").gameObject.SetActive(false);
        GameObject.Find("Party3/Slot_B3").transform.Find("Impossible").gameObject.SetActive(false);
    }


    public void InvalidateImpossible()
    {
        // Has the same effect as ResetSlots but loops over the current party count and three slots
        // each. It skips any A slot that is missing, but expects the matching B slot whenever the
        // A slot exists.
        int PARTY_MAX = GetPartyCount();
        for (int i = 1; i <= PARTY_MAX; i++){
            for(int j = 1; j <= 3; j++){
                GameObject AParty = GameObject.Find(string.Format("Party{0}/Slot_A{1}", i, j));
                if (AParty == null){
                    continue;
                }
                Transform AFront = AParty.transform;
                Transform AImpossibleTransform = AFront.Find("Impossible");
                Transform AGridTransform = AFront.Find("Grid");

                Transform BFront = GameObject.Find(string.Format("Party{0}/Slot_B{1}", i, j)).transform;
                Transform BImpossibleTransform = BFront.Find("Impossible");
                Transform BGridTransform = BFront.Find("Grid");

                AImpossibleTransform.gameObject.SetActive(false);
                AGridTransform.gameObject.SetActive(true);
                BImpossibleTransform.gameObject.SetActive(false);
                BGridTransform.gameObject.SetActive(true);
            }
        }
    }

    protected virtual IEnumerator AutoSet(int count = 0) {
        // Yields one frame at a time until no more than count icons remain tagged "AtkIcon". Auto
        // order passes 0, so it waits for every old icon to be destroyed.
        while(GameObject.FindGameObjectsWithTag("AtkIcon").Length > count) {
            yield return null;
        }

        this.ResetSlots();

        // Assigns leaders by list position, not by party_no, so the server's party order decides
        // which index each leader lands in.
        int partyIndex = 0;
        foreach(IDictionary party_ in DockResponseManager.party) {
            this.SetPartyLeaderUnitIdStr(partyIndex, party_["leader_unit"].ToString());
            partyIndex++;
        }

        this._dockMissionPartyConsole.ClearInfo();

        this.UpperIconSettig();
        this.DownIconSetting();
        this.TotalCostSet();

        // SetParty recomputes totals and sets the save button. The next line then overrides the
        // button, enabling it when the cost is above zero or when count is above zero.
        this.SetParty();

        //最低でも一つ以上MSを編成していたら、リセットにして戻したときに保存ボタンを押せるように
        SetEnabledMissionButton(this.saveButton, this.totalCost > 0 || count > 0);

        sortManager.SetLabelInfo();
        
        // The loading overlay shown by SendAutoOrderRequest is dismissed here only after the
        // rebuild finishes.
        SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
    }

    public virtual void OnPressedRightBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        // Moves one panel right: from Party1 to Party2, or from Party2 to Party3. On any other
        // panel it does nothing; Update then handles the newly centered panel.
        if(GameObject.Find("UpperScrollView/Grid").GetComponent<UICenterOnChild>().centeredObject.name == "Party1"){
            GameObject.Find("UpperScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("UpperScrollView/Grid/Party2").transform);
        } else if (GameObject.Find("UpperScrollView/Grid").GetComponent<UICenterOnChild>().centeredObject.name == "Party2") {
            GameObject.Find("UpperScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("UpperScrollView/Grid/Party3").transform);
        }

    }

    public virtual void OnPressedLeftBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        // Moves one panel left: from Party3 to Party2, or from Party2 to Party1. On any other
        // panel it does nothing.
        if (GameObject.Find("UpperScrollView/Grid").GetComponent<UICenterOnChild>().centeredObject.name == "Party3")
        {
            GameObject.Find("UpperScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("UpperScrollView/Grid/Party2").transform);
        }
        else if (GameObject.Find("UpperScrollView/Grid").GetComponent<UICenterOnChild>().centeredObject.name == "Party2") {
            GameObject.Find("UpperScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("UpperScrollView/Grid/Party1").transform);
        }
    }

    public void OnPressedBackButton() {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        // Plays the button sound, then pops the back-button stack.
        SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
    }

    protected void CheckPartyHasNoMS(){

        // Counts icons per party by their third ancestor's name. A party with none gets leader
        // "0". Only Party1–3 are checked.
        int party1IconNum = 0;
        int party2IconNum = 0;
        int party3IconNum = 0;
        GameObject[] unitIcons = GameObject.FindGameObjectsWithTag("AtkIcon");
        foreach(GameObject unitIcon in unitIcons){
            UILabel user_unit_id_label = unitIcon.transform.Find("user_unit_id").GetComponent<UILabel>();
            UISprite sprite = unitIcon.GetComponent<UISprite>();

            Transform party = unitIcon.transform.parent.parent.parent;
            if (party.name == "Party1") {
                party1IconNum++;
            }
            else if (party.name == "Party2") {
                party2IconNum++;
            }
            else if (party.name == "Party3") {
                party3IconNum++;
            }
        }

        if(party1IconNum == 0){
            this.party1_reader_unit_id = "0";
        }
        if (party2IconNum == 0) {
            this.party2_reader_unit_id = "0";
        }
        if (party3IconNum == 0) {
            this.party3_reader_unit_id = "0";
        }
        
    }

    protected void LeaderChk(){

        // For each party icon, a party whose leader is "0" takes this icon's unit as its leader.
        // So the first of its icons in the search result becomes leader. The frame is then
        // recomputed from whether the unit leads any party.
        GameObject[] unitIcons = GameObject.FindGameObjectsWithTag("AtkIcon");
        foreach (GameObject unitIcon in unitIcons) {
            string user_unit_id = unitIcon.transform.Find("user_unit_id").GetComponent<UILabel>().text;
            Transform party = unitIcon.transform.parent.parent.parent;
            // The third ancestor must be named "PartyN"; other names make int.Parse throw.
            int index_ = int.Parse(party.name.Replace("Party", string.Empty)) - 1;
            string partyLeaderUnitIdStr = Instance.GetPartyLeaderUnitIdStr(index_);
            if(partyLeaderUnitIdStr == "0"){
                Instance.SetPartyLeaderUnitIdStr(index_, user_unit_id);
                unitIcon.GetComponent<UISprite>().spriteName = "frm_unitleader_sht_v2";
            }

            unitIcon.GetComponent<UISprite>().spriteName = "frm_unit_sht_v2";
            string userUnitId = unitIcon.transform.Find("user_unit_id").GetComponent<UILabel>().text;
            if(HasPartyLeaderUnitId(userUnitId)) {
                unitIcon.GetComponent<UISprite>().spriteName = "frm_unitleader_sht_v2";
            }
        }
    }


    /// <summary>
    /// Returns false whenever the cost is outside the allowed range. Otherwise it returns true when
    /// an edit was recorded or the front or back counts differ from the counts loaded. In that case
    /// it also marks the party as changed.
    /// </summary>
    protected bool CheckPartyHasChanged() {
        GameObject[] atkIcons = GameObject.FindGameObjectsWithTag("AtkIcon");

        int counta = 0;
        int countb = 0;

        foreach (GameObject atkObj in atkIcons) {
            // Character 5 of the slot name picks the row: "Slot_A1".Substring(5, 1) is "A". Any
            // other slot name counts as back.
            if (atkObj.transform.parent.parent.name.Substring(5, 1) == "A") {
                counta++;
            } else {
                countb++;
            }
        }
        
        bool returnVal;
        if (!this.CheckTotalCostIsOkay()) {
            return false;
        }

        if (this.partyChanged || counta != this.originalFrontCount || countb != this.originalBackCount) {
            
            Debug.Log("HG - atkIcons is " + atkIcons.Length.ToString() + "   unitscount = " + (this.originalFrontCount + this.originalBackCount));
            this.partyChanged = true;
            returnVal = this.CheckTotalCostIsOkay();
            
        } else {
            returnVal = false;
        }
        return returnVal;
    }
    
    protected virtual bool CheckTotalCostIsOkay() {
        // The cost is accepted only when 0 < totalCost <= attack_energy_max. With a maximum of
        // 150, 150 passes, while 151 and 0 fail.
        if (this.totalCost > int.Parse(DockResponseManager.user["attack_energy_max"].ToString()) || this.totalCost <= 0) {
            return false;
        } else {
            return true;
        }
    }

    /// <summary>
    /// Disabling also dims the button's first child label to half alpha, and enabling restores it
    /// to full.
    /// </summary>
    public void SetEnabledMissionButton(UIButton myButton, bool enabled){
        UILabel myButtonLabel = myButton.GetComponentInChildren<UILabel>();
        if(enabled){
            myButton.isEnabled = true;
            myButtonLabel.alpha = 1f;
        } else {
            myButton.isEnabled = false;
#pragma warning disable 618
            myButtonLabel.alpha = 0.5f;
#pragma warning restore 618
        }

    }


    //indexedStrの末尾に続いている数を全部取って返す(indexの後ろに数字以外が来た場合のarguments exception)
    private int GetEndInt(string indexedStr) {
        // Walks back from the end while the characters are digits. "Party12" gives 12. The index
        // must stay above 0, so an all-digit string such as "12" throws, just as a name with no
        // trailing digits does.
        int indexHead = -1;
        for(int i = indexedStr.Length - 1; i >= 0; --i) {
            if (char.IsDigit(indexedStr[i])) {
                indexHead = i;
            } else {
                break;
            }
        }
        if (indexHead > 0) {
            return int.Parse(indexedStr.Substring(indexHead));
        } else {
            throw new System.ArgumentException("No viable index in string (" + indexedStr + ")");
        }
    }

    /// <summary>
    /// When the response contains mission_parties, they are stored and the next request skips units
    /// and pilots. _powers is also resized to the party count, with every entry zeroed. Without
    /// mission_parties, the next request asks for full unit data again.
    /// </summary>
    protected virtual void SetPartyInfoData(IDictionary jsonResponse) {
        // 表示用のパーティ情報再設定(aliasパラメータ込み)
        if (jsonResponse.Contains("mission_parties")) {
            DockResponseManager.mission_parties = jsonResponse["mission_parties"] as IList;
            
            DockResponseManager.needToGetUnitsData = false;
            var partyList = DockResponseManager.mission_parties;
            int partyCount = partyList.Count;
            this._powers = new int[partyCount];
        } else {
            DockResponseManager.needToGetUnitsData = true;
        }
    }
}
