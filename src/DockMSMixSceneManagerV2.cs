/*
 * Runs the screen where a base unit is upgraded by mixing in a material unit or by awakening it.
 * Awake or Start loads the unit list, and StatusSetting fills the status window from the entry
 * whose user_unit_id matches the "dock_user_unit_id" PlayerPrefs key. In the awake scene the code
 * then posts a preview request to /api/unit/awake; otherwise it builds the selectable icon list,
 * and a tap posts a preview to /api/unit/mix_ms. Both success paths store the response in fields
 * and open the confirmation popup through OnPressedDesitionBtn. The popup reads those fields from
 * this instance. Update blinks the type icon of units that carry special effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Evmelio.Dock;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Common;
using Evmelio;
using Evmelio.Manager;
using MiniJSON;
using Evmelio.Util;

/// <summary>
/// MS合成画面（ドックシーンマネージャー）
/// </summary>
public class DockMSMixSceneManagerV2 : AbstractDockSceneController
{
    [SerializeField]
    private UIDraggablePanel2 unitScrollView;

    /// <summary>
    /// Id of the base unit. It is reloaded from the "dock_user_unit_id" PlayerPrefs key in
    /// StatusSetting and RequestAwake, and tap selection writes it back to that key before a mix
    /// request.
    /// </summary>
    public string user_unit_id;

    /// <summary>
    /// Set true once the list has been set up, either in Start or after the unit index request
    /// succeeds; IsEnd reports it.
    /// </summary>
    protected bool isEnd = false;

    public GameObject msPilotDetailedPrefab;
    public SortPopV2 sortPopPRPrefab;

    public GameObject MixCheckPopPrefab;
    /// <summary>
    /// Confirmation popup currently shown, if any. OnClickMenu destroys it, and the back button
    /// closes it outside the awake scene.
    /// </summary>
    private GameObject mixCheckPop;

    public SrChkPopScriptV2 srMSChkPrefab;
    public GameObject srChkObj;

    /// <summary>
    /// 下部表示するステータスパネル
    /// </summary>
    public StatusWindowState160 statusWindow;

    /// <summary>
    /// ユニット一覧パネル
    /// </summary>
    [SerializeField]
    private UIDraggablePanel2 scrollView;
    public string ms_unit_id;

    /// <summary>
    /// 基本傭兵コスト
    /// </summary>
    public string base_pilot_cost;

    /// <summary>
    /// The ms cost.
    /// </summary>
    public int ms_cost;

    /// <summary>
    /// The pilot cost.
    /// </summary>
    public int pilot_cost;

    /// <summary>
    /// ソートパネル内用ユニットラベル.
    /// </summary>
    public ArrayList labelSortNameArr = new ArrayList();

    /// <summary>
    /// ユニット一覧パネル内用ユニットラベル.
    /// </summary>
    public ArrayList labelInfoNameArr = new ArrayList();

    /// <summary>
    /// The dumy_unit.
    /// </summary>
    public IDictionary dumy_unit;

    /// <summary>
    /// Entry from DockResponseManager.units that StatusSetting matched as the base unit.
    /// </summary>
    public IDictionary up_unit;

    /// <summary>
    /// Base unit entry as it was before the awake response, kept beside dumy_unit, which holds the
    /// unit returned by the server.
    /// </summary>
    public IDictionary awaked_unit;

    public IList awake_items;

    /// <summary>
    /// The yeen_cost.
    /// </summary>
    public long yeen_cost;

    /// <summary>
    /// Read from the "executable" key of the awake response; the popup consumes it.
    /// </summary>
    public int awake_executable;

    public string awake_message;

    /// <summary>
    /// After StatusSetting this holds the skill_id of the last skill it drew, because every loop
    /// pass overwrites it.
    /// </summary>
    public string origin_skill_id;

    public IList skills;

    public UILabel pageTitle;

    /// <summary>
    /// Page title restored when the confirmation popup is removed; confirm is the title shown while
    /// the popup is open.
    /// </summary>
    public string title;

    public string confirm;

    /// <summary>
    /// User unit id of the tapped material icon; RequestSelectingMSIcon sends it to
    /// /api/unit/mix_ms.
    /// </summary>
    public string material_user_unit_id = string.Empty;
    #region 点滅

    /// <summary>
    /// Set by StatusSetting when the unit has "special_effects". From then on Update blinks
    /// ShowSpecialEffetsIcon between the sly sprite and the sprite for ShowSpecialEffetsType.
    /// </summary>
    private bool showSpecialEffets = false;
    private GameObject ShowSpecialEffetsIcon = null;
    private string ShowSpecialEffetsType = string.Empty;

    /// <summary>
    /// Time.time at which the next blink swap is due. Awake seeds it, and each swap pushes it
    /// interval seconds ahead.
    /// </summary>
    private float nextTime;
    private float interval = 1f;

    /// <summary>
    /// Update this instance.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // Swaps the sprite at most once per interval, so with the default of 1 the icon alternates
        // every second.
        if (Time.time > nextTime && showSpecialEffets && ShowSpecialEffetsIcon != null)
        {
            if (ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName == "ico_type_sly")
            {
                ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName =
                    ImageUtil.GetSpriteNameByRangeType(ShowSpecialEffetsType);
            }
            else
            {
                ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = "ico_type_sly";
            }

            nextTime = Time.time + interval;
        }
    }

    #endregion

    /// <summary>
    /// Leaving through the common menu also destroys any open confirmation popup, so it does not
    /// outlive the navigation.
    /// </summary>
    protected override void OnClickMenu(CommonMenuManager.MenuType type)
    {
        base.OnClickMenu(type);

        if (mixCheckPop) { Destroy(mixCheckPop); }
    }

    /// <summary>
    /// Asks the server to preview one more awakening of the base unit. The request sends
    /// awake_count as the current count plus one, and on success it stores the result and opens the
    /// confirmation popup.
    /// </summary>
    private void RequestAwake()
    {
        IDictionary curUnit = null;

        // API_URL: /api/unit/awake
        // Method : POST
        // params : input={"execute":("true":INT),"user_unit_id":INT,"awake_count":INT}
        string url = GameConfig.ServerDomain + "/api/unit/awake";

        ServerRequestJson baseRequest = ServerRequest.NewJsonRequest(url,
                                                                     ResponseType.Text,
                                                                     0,
                                                                     30);

        // The error block is read from req.Error. error_code is unboxed as long first, because
        // MiniJSON parses integers as long. An error is shown only when the code is nonzero and
        // the message is non-empty.
        baseRequest.SuccessRequestEvent += (req, jsonResponse) =>
        {
            // エラーコードが返ってきたら表示
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();

            // リクエストからレスポンスデータ取得
            IDictionary jsonData = req.Error;
            DockResponseManager.m_response.error.error_code = (int)((long)jsonData["error_code"]);
            DockResponseManager.m_response.error.error_message = (string)jsonData["error_message"];

            Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);
            if ((DockResponseManager.m_response.error.error_code != 0) &&
                (DockResponseManager.m_response.error.error_message != string.Empty))
            {
                // ステータスエラー表示して終了
                ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code,
                                                DockResponseManager.m_response.error.error_message);
            }
            else
            {
                // Looks the base unit up again inside the callback, so awaked_unit points at the
                // entry in DockResponseManager.units at response time.
                this.user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");

                IList units = DockResponseManager.units;
                foreach (IDictionary u in units)
                {
                    if (u["user_unit_id"].ToString() == this.user_unit_id)
                    {
                        curUnit = u;
                        break;
                    }
                }

                this.dumy_unit = jsonResponse["unit"] as IDictionary;
                this.awaked_unit = curUnit;
                this.awake_items = jsonResponse["items"] as IList;
                this.awake_executable = GAWUtils.GetInt(jsonResponse, "executable");
                this.awake_message = GAWUtils.GetString(jsonResponse, "message");

                // Opens the confirmation popup, which reads dumy_unit, awake_items,
                // awake_executable and awake_message set just above.
                OnPressedDesitionBtn();
            }
        };
        baseRequest.FailRequestEvent += (loginRequest, reason) =>
        {
            ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
        };

        /// アップするユニットのアウェイク体数を取得
        Dictionary<string, object> dictionary = new Dictionary<string, object>();

        // Finds the base unit in DockResponseManager.units by comparing user_unit_id as strings.
        this.user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");

        foreach (IDictionary unit in DockResponseManager.units)
        {
            if (unit["user_unit_id"].ToString() == this.user_unit_id)
            {
                curUnit = unit;
                break;
            }
        }

        // A unit without an "awake_count" key counts as zero, so the request asks for awake_count
        // 1. A unit at 2 asks for 3.
        int curCount = curUnit.Contains("awake_count") ? GAWUtils.GetInt(curUnit, "awake_count") : 0;

        dictionary["execute"] = false;
        dictionary["user_unit_id"] = PlayerPrefs.GetString("dock_user_unit_id", "0");
        dictionary["awake_count"] = curCount + 1;
        string jsonString = MiniJSON.Json.Serialize(dictionary);

        WWWForm postData = new WWWForm();
        postData.AddField("post_nonce", ApiManager.Nonce);
        postData.AddField("input", jsonString);

        StartCoroutine(baseRequest.Request(postData));
    }

    /// <summary>
    /// In standalone mode the scene skips all loading. Otherwise the loading overlay is shown; when
    /// cached unit data is still valid, setup is left to Start, and when it is not, /api/unit/index
    /// is requested and the list is built on success.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (appMain.isStandAlone)
        {
            return;
        }

        PlayerPrefs.SetInt(Application.loadedLevelName + "ms_tab", 0);

        nextTime = Time.time;

        LoadingManager.Instance.Show();

        if(!DockResponseManager.needToGetUnitsData)
        {
            return;
        }

        ServerRequestJson baseRequest = CreateCommonRequest(GameConfig.ServerDomain + "/api/unit/index",
                                                            ResponseType.Text);

        baseRequest.SuccessRequestEvent += (req, response) => {
            // The check reads DockResponseManager.m_response, which this handler does not set; the
            // common events added below are registered on the same request.
            if ((DockResponseManager.m_response.error.error_code != 0) &&
                (DockResponseManager.m_response.error.error_message != string.Empty))
            {
                ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code,
                                                DockResponseManager.m_response.error.error_message);
            }
            else
            {
                SetupList();
            }
            this.isEnd = true;
        };
        this.AddCommonEvent(baseRequest);
        StartCoroutine(baseRequest.Request(null));
    }

    /// <summary>
    /// Start finishes setup only when Awake skipped the unit index request. Here it also dismisses
    /// the loading overlay that Awake showed.
    /// </summary>
    private void Start()
    {
        if (!DockResponseManager.needToGetUnitsData)
        {
            SetupList();
            LoadingManager.Instance.Dismiss();
            this.isEnd = true;
        }
    }

    /// <summary>
    /// StatusSetting runs first on both paths, because RequestAwake and the icon list depend on the
    /// base unit being resolved.
    /// </summary>
    private void SetupList()
    {
        if (Application.loadedLevelName == "DockMSAwake")
        {
            //ステータスの収集
            StatusSetting();

            RequestAwake();
        }
        else
        {
            //ステータスの収集
            StatusSetting();

            GameObject listManager = GameObject.Find("ListManager");
            IconManager iconManager = listManager.GetComponent<IconManager>();
            SortManager sortManager = listManager.GetComponent<SortManager>();
            iconManager.onSelect = OnClickIconButton;
            iconManager.onLongSelect = OnLongClickIconButton;

            // Snapshot of the sort data taken once; the scroll view reads it by index for every
            // item it builds.
            var units_sorting_data = iconManager.GetUnitSortData(null, 0).ToList();

            // The second callback builds the icon for a row and ignores indexes outside the
            // snapshot. The third resets the scroll position, refreshes the sort and info labels
            // and resets the "MsInfoInt" preference to 0.
            unitScrollView.Init(units_sorting_data.Count(),
                delegate(UIListItem item, int index) {
                },
                delegate(UIListItem item, int index) {
                    if (0 > index || units_sorting_data.Count() <= index)
                    {
                        return;
                    }
                    iconManager.CreateMSIcon(units_sorting_data, item.Target, index, 0);
                },
                delegate() {
                    unitScrollView.ResetPosition();
                    sortManager.SetLabelSort();
                    PlayerPrefs.SetInt(Application.loadedLevelName + "MsInfoInt", 0);
                    sortManager.SetLabelInfo();
                }
            );
        }
    }

    /// <summary>
    /// ステータス反映
    /// </summary>
    private void StatusSetting()
    {
        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");

        foreach (IDictionary u in DockResponseManager.units)
        {
            if (u["user_unit_id"].ToString() == this.user_unit_id)
            {
                this.up_unit = u;

                IDictionary msData = new Dictionary<string, object>();

                msData.Add("unit_id", u["unit_id"]);

                GameObject msFrame = this.statusWindow.msFrame;
                GameObject.Find("DockImageManager").GetComponent<DockImage>()
                    .SetDataFromJson(msData, msFrame, DockImage.For.MS);

                ms_unit_id = u["unit_id"].ToString();
                statusWindow.nameLabel.text = u["ms_name"].ToString();

                statusWindow.msFrameRarity.spriteName = ImageUtil.GetSpriteNameByRarity(
                    u["rarity"].ToString());

                statusWindow.LevelLabel.text = u["level"].ToString() +
                    "/" + u["max_level"];

                // exp is read as a percentage of the current level. With exp 30, the label shows
                // 70 remaining and the bar is at 0.3.
                int result = 100 - int.Parse(u["exp"].ToString());
                int exp = int.Parse(u["exp"].ToString());
                statusWindow.nextLevelLabel.text = result.ToString();

                statusWindow.nextLevelBar.value = exp / 100f;

                // リミテッド表示をクリア
                statusWindow.limmitList[0].spriteName = "ico_limit_none";
                statusWindow.limmitList[1].spriteName = "ico_limit_none";
                statusWindow.limmitList[2].spriteName = "ico_limit_none";
                statusWindow.limmitList[3].spriteName = "ico_limit_none";

                // Lights one sprite per limit-over part, numbered from v1. With limitover_part 2,
                // the first two sprites become ico_limit_v1 and ico_limit_v2, and the other two
                // stay ico_limit_none.
                for(int i = 0; i < int.Parse(u["limitover_part"].ToString()); i++)
                {
                    int num = i + 1;
                    statusWindow.limmitList[i].spriteName = "ico_limit_v" + num.ToString();
                }

                statusWindow.attackLabel.text = u["ms_attack"].ToString();
                statusWindow.defenseLabel.text = u["ms_defense"].ToString();

                if(u.Contains("speed"))
                {
                    statusWindow.speedLabel.text = u["speed"].ToString();
                }

                // Field type "0" turns on both field sprites as they are. "1" and "2" turn on only
                // the first sprite and set it to the ground or space icon. Any other value leaves
                // both untouched.
                switch(u["field_type"].ToString())
                {
                    case "0":
                        this.statusWindow.fieldTypeSprite1.gameObject.SetActive(true);
                        this.statusWindow.fieldTypeSprite2.gameObject.SetActive(true);
                        break;
                    case "1":
                        this.statusWindow.fieldTypeSprite1.gameObject.SetActive(true);
                        this.statusWindow.fieldTypeSprite1.spriteName = "ico_rand_ground_s";
                        break;
                    case "2":
                        this.statusWindow.fieldTypeSprite1.gameObject.SetActive(true);
                        this.statusWindow.fieldTypeSprite1.spriteName = "ico_rand_space_s";
                        break;
                }

                IList list = u["skills"] as IList;
                int max_skill = u.Contains("max_skill") ? GAWUtils.GetInt(u, "max_skill") : 0;

                // Opens empty panels for slots between the learned skills and max_skill. With one
                // skill and max_skill 3, panels 1 and 2 get open-slot info. Only the awake scene
                // gives them a label.
                if(list.Count < max_skill)
                {
                    for (int idx = list.Count + 1; idx <= max_skill; idx++)
                    {
                        Transform trans =
                            this.statusWindow.skillPanels[idx - 1].transform;

                        trans.gameObject.SetActive(true);

                        string skillName = Application.loadedLevelName == "DockMSAwake" ? "[00ffff]スキル枠開放" : string.Empty;
                        GAWUtils.SetSkillSlotOpenInfo(trans, skillName);
                    }
                }

                if (list.Count > 0)
                {
                    int idx_ = 0;

                    foreach (IDictionary skill in list)
                    {
                        // Only the first three skills are drawn, into panels 0 to 2.
                        if (idx_ > 2)
                        {
                            break;
                        }

                        Transform trans = this.statusWindow.skillPanels[idx_].transform;

                        trans.gameObject.SetActive(true);

                        int num = int.Parse(skill["slot"].ToString());
                        string skillName = string.Format("{0} Lv{1}",
                                                         skill["name"].ToString(),
                                                         skill["level"].ToString());

                        this.origin_skill_id = skill["skill_id"].ToString();

                        this.statusWindow.skillPanels[idx_].skilltextObject.SetActive(true);
                        this.statusWindow.skillPanels[idx_].skillLabel.gameObject.SetActive(true);
                        this.statusWindow.skillPanels[idx_].skillLabel.text = skillName;

                        if(skill["exp"] != null)
                        {
                            this.statusWindow.skillPanels[idx_].nextleveltextObject.SetActive(true);
                            this.statusWindow.skillPanels[idx_].skillNextLevelBar.gameObject.SetActive(true);
                            this.statusWindow.skillPanels[idx_].nextSkillLabel.gameObject.SetActive(true);

                            // Exp needed for the next skill level is level squared times ten plus
                            // one. At level 3 that is 91, so exp 40 shows 51 remaining and a bar
                            // of about 0.44.
                            var exnp_max = Math.Pow((int.Parse(skill["level"].ToString())), 2) * 10 + 1;
                            var nextExp = exnp_max - int.Parse(skill["exp"].ToString());

                            int skillExp = int.Parse(skill["exp"].ToString());
                            
                            this.statusWindow.skillPanels[idx_].skillNextLevelBar.value = (float)(skillExp / exnp_max);
                            this.statusWindow.skillPanels[idx_].nextSkillLabel.text = nextExp.ToString();
                        }

                        idx_++;
                    }
                }

                this.skills = list;

                this.statusWindow.totalCost.text = u["ms_cost"].ToString();
                this.ms_cost = int.Parse(u["ms_cost"].ToString());
                // The existing Japanese comment marks pilot_cost as the cost of the side that
                // receives the mix.
                this.pilot_cost = int.Parse(u["pilot_cost"].ToString()); //要られる側

                this.statusWindow.movementLabel.text = u["movement"].ToString();
                this.statusWindow.msFrameType.spriteName =ImageUtil.GetSpriteNameByRangeType(
                    u["ms_type"].ToString());

                // Only the presence of the key matters; its value is not read.
                if(u.Contains("special_effects"))
                {
                    this.showSpecialEffets = true;
                    this.ShowSpecialEffetsIcon = this.statusWindow.msFrameType.gameObject;
                    this.ShowSpecialEffetsType = u["ms_type"].ToString();
                }

                break;
            }
        }

    }

    public bool IsEnd()
    {
        return this.isEnd;
    }

    /// <summary>
    /// Chks the SR.
    /// </summary>
    public void ChkSR()
    {
        // Shows the rare-unit confirmation popup for this scene. Its Yes path is
        // SelectMSIcon_forSR.
        SrChkPopScriptV2 skillPop = Instantiate(srMSChkPrefab) as SrChkPopScriptV2;

        skillPop.PopInit(base.gameObject);
    }

    /// <summary>
    /// Raises the pressed desition button event.
    /// </summary>
    public void OnPressedDesitionBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),
                                              SingletonMonoBehaviour<AudioClipLoader>.Instance);
        this.pageTitle.text = confirm;
        mixCheckPop = Instantiate(MixCheckPopPrefab) as GameObject;

        var obj_list = new List<GameObject>();
        obj_list.Add(statusWindow.gameObject);

        mixCheckPop.transform.Find("Popup").GetComponent<MixCheckPopScriptV2>().PopInit(this, obj_list);
        mixCheckPop.transform.Find("Popup").GetComponent<MixCheckPopScriptV2>().onRemove +=
            delegate
        {
            this.pageTitle.text = title;
        };
    }

    public void OnPressedSortTabButton()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),
                                              SingletonMonoBehaviour<AudioClipLoader>.Instance);
        SortPopV2 skillPop = Instantiate(sortPopPRPrefab) as SortPopV2;

        skillPop.PopInit(scrollView);
    }

    /// <summary>
    /// 戻るボタンを押した時の処理
    /// ポップアップへ戻る際に決定を押して居たら解除するようにする ///
    /// </summary>
    public void OnPressedBackButton()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(),
                                              SingletonMonoBehaviour<AudioClipLoader>.Instance);

        // Outside the awake scene, back first closes an open confirmation popup and stays on the
        // screen. Only when no popup is open does it pop the previous screen.
        if ((Application.loadedLevelName != "DockMSAwake") && (mixCheckPop != null))
        {
            mixCheckPop.transform.Find("Popup").GetComponent<MixCheckPopScriptV2>().removeMenu();
            return;
        }

        BackButtonController.Instance.Pop();
    }

    /// <summary>
    /// Taps on blocked icons are ignored. SR, SR+ and UR material icons first go through the ChkSR
    /// confirmation; other icons request the mix preview at once.
    /// </summary>
    private void OnClickIconButton(GameObject obj)
    {
        DockUnitIcon script = obj.GetComponent<DockUnitIcon>();

        if (script.block.activeInHierarchy == true)
        {
            return;
        }

        this.material_user_unit_id = script.userUnitId;

        if (script.raritySprite.spriteName == "ico_rearity_sr" ||
            script.raritySprite.spriteName == "ico_rearity_srp" ||
            script.raritySprite.spriteName == "ico_rearity_ur")
        {
            this.ChkSR();
            return;
        }

        // Writes the base unit id back to the shared key, because RequestSelectingMSIcon reads
        // base_user_unit_id from it.
        PlayerPrefs.SetString("dock_user_unit_id", this.user_unit_id);

        this.RequestSelectingMSIcon();
    }

    private void OnLongClickIconButton(GameObject obj)
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MS_PILOT_ICON.GetSoundName(),
                                              SingletonMonoBehaviour<AudioClipLoader>.Instance);

        // Long press stores the pressed icon's unit in the shared "dock_user_unit_id" key and
        // opens the detail prefab for it.
        string user_unit_id = obj.GetComponent<DockUnitIcon>().userUnitId;
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);

        Instantiate(msPilotDetailedPrefab);
    }

    /// <summary>
    /// 確認ポップでYesを押した時の処理
    /// </summary>
    public void SelectMSIcon_forSR()
    {
        PlayerPrefs.SetString("dock_user_unit_id", this.user_unit_id);
        this.RequestSelectingMSIcon();
    }

    /// <summary>
    /// mix画面用アイコン選択
    /// Url: /api/unit/mix_ms
    /// Method: POST
    /// Param: input={"execute":true,"base_user_unit_id":INT, "material_user_unit_id":INT, "move_skill_slot":INT}
    /// </summary>
    private void RequestSelectingMSIcon()
    {
        string url = GameConfig.ServerDomain + "/api/unit/mix_ms";

        ServerRequestJson baseRequest = ServerRequest.NewJsonRequest(url,
                                                                     ResponseType.Text,
                                                                     0,
                                                                     30);

        baseRequest.SuccessRequestEvent += (req, jsonResponse) => {
            // エラーコードが返ってきたら表示
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();

            // リクエストからレスポンスデータ取得
            IDictionary jsonData = req.Error;
            DockResponseManager.m_response.error.error_code = (int)((long)jsonData["error_code"]);
            DockResponseManager.m_response.error.error_message = (string)jsonData["error_message"];

            Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);
            if((DockResponseManager.m_response.error.error_code != 0) &&
               (DockResponseManager.m_response.error.error_message != string.Empty))
            {
                // ステータスエラー表示して終了
                ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code,
                                                DockResponseManager.m_response.error.error_message);
            }
            else
            {
                // On success the response is also stored in DockResponseManager. yeen_cost is
                // unboxed as long, because MiniJSON returns integers as long.
                DockResponseManager.SetData(jsonResponse);

                this.dumy_unit = jsonResponse["unit"] as IDictionary;

                this.yeen_cost = (long)jsonResponse["yeen_cost"];

                this.OnPressedDesitionBtn();
            }

             // The overlay is dismissed on both success and failure, matching the Show before the
             // request starts.
             LoadingManager.Instance.Dismiss();
        };

        baseRequest.FailRequestEvent += (loginRequest, reason) => {
            ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
            LoadingManager.Instance.Dismiss();
        };

        Dictionary<string, object> dictionary = new Dictionary<string, object>();

        dictionary["execute"] = false;
        dictionary["base_user_unit_id"] = PlayerPrefs.GetString("dock_user_unit_id", "0");
        dictionary["material_user_unit_id"] = this.material_user_unit_id;
        dictionary["move_skill_slot"] = 0;
        string jsonString = MiniJSON.Json.Serialize(dictionary);

        WWWForm postData = new WWWForm();
        postData.AddField("post_nonce", ApiManager.Nonce);
        postData.AddField("input", jsonString);

        // Suppresses the request's built-in error display; errors are instead shown by the
        // handlers above, from req.Error or the failure reason.
        baseRequest.SuppressAllError();

       LoadingManager.Instance.Show();

        StartCoroutine(baseRequest.Request(postData));
    }
}

/// <summary>
/// Holds references to the status window widgets that StatusSetting fills. StatusSetting writes
/// four entries of limmitList, and skillPanels by slot, up to max_skill.
/// </summary>
public sealed class StatusWindowState160 : MonoBehaviour
{
    /// <summary>
    /// The ms frame.
    /// </summary>
    public GameObject msFrame;

    /// <summary>
    /// The name label.
    /// </summary>
    public UILabel nameLabel;

    /// <summary>
    /// The ms frame rarity.
    /// </summary>
    public UISprite msFrameRarity;

    /// <summary>
    /// The ms frame type.
    /// </summary>
    public UISprite msFrameType;

    /// <summary>
    /// レベルラベル
    /// X/100.
    /// </summary>
    public UILabel LevelLabel;

    /// <summary>
    /// レベルを上げるまでに必要な値.
    /// </summary>
    public UILabel nextLevelLabel;

    /// <summary>
    /// 次のレベルまでの差分
    /// 現在値/100.
    /// </summary>
    public UISlider nextLevelBar;

    /// <summary>
    /// 攻撃ラベル
    /// </summary>
    public UILabel attackLabel;

    /// <summary>
    /// 防御ラベル
    /// </summary>
    public UILabel defenseLabel;

    /// <summary>
    /// 速度ラベル
    /// </summary>
    public UILabel speedLabel;

    /// <summary>
    /// リミットスプライト.
    /// </summary>
    public List<UISprite> limmitList;

    /// <summary>
    /// フィールドタイプスプライト１.
    /// </summary>
    public UISprite fieldTypeSprite1;

    /// <summary>
    /// フィールドタイプスプライト２.
    /// </summary>
    public UISprite fieldTypeSprite2;

    /// <summary>
    /// The skill boxs.
    /// </summary>
    public List<SkillPanel> skillPanels;

    /// <summary>
    /// The total cost.
    /// </summary>
    public UILabel totalCost;

    /// <summary>
    /// The movement label.
    /// </summary>
    public UILabel movementLabel;

    /// <summary>
    /// MS合成パネル
    /// </summary>
    public GameObject msMixPanel;
}

/// <summary>
/// Has no members and adds nothing to MonoBehaviour.
/// </summary>
public class DockPilotSelectSceneManagerV2 : MonoBehaviour
{
}
