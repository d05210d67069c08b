/*
 * Pilot selection screen of the dock. It loads unit and pilot data from the server or reuses
 * cached data, fills the status window for the unit stored under "dock_user_unit_id", and builds a
 * scrolling icon list. Awake shows the loading UI and sends /api/unit/index only when
 * DockResponseManager.needToGetUnitsData is set; otherwise Start fills the screen from the cache.
 * In both paths, StatusSetting then reads DockResponseManager and scene objects found by name.
 * Taps on icons store ids in PlayerPrefs and create the detail or selection popups. isEnd tells
 * callers when loading has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MiniJSON;
using Evmelio.Common;
using Evmelio.Util;
using FenvaTo;
using FenvaTo.ServerRequest;



public class PilotSelectDialog : MonoBehaviour {

    public ArrayList labelSortNameArr = new ArrayList();
    public ArrayList labelInfoNameArr = new ArrayList();
    public string user_unit_id;
    /// <summary>
    /// Stays empty unless StatusSetting finds a pilot equipped on the shown unit.
    /// </summary>
    public string up_pilot_id = string.Empty;

    /// <summary>
    /// Set once data is shown or the request succeeded, even with a server error. It stays false
    /// after a failed or timed-out request.
    /// </summary>
    protected bool isEnd = false;
    
    public GameObject msPilotDetailedPrefab;
    public GameObject pilotSelectPopPrefab;
    public GameObject sortPopPRPrefab;
    public GameObject dropIconPrefab;
    public GameObject ListManager;
    public IconManager iconManager;
    public SortManager sortManager;
    public UIDraggablePanel2 unitScrollView;
    public Transform dockRoot;
    public Transform statusWindow;
    public GameObject msFrame;
    public string ms_unit_id;
    public int ms_cost;
    public int pilot_cost;
    public IDictionary up_unit;
    public bool up_pilot;

    /// <summary>
    /// Fills the DockResponseManager fields from a bundled dummy JSON and builds a plain list with
    /// no extra leading slot.
    /// </summary>
    private void SetForDev()
    {
        // ダミーデータからダミー情報を取得する
        TextAsset jsonFile = (TextAsset)Resources.Load("Dummy/Tutorial/tutorial_dock", typeof(TextAsset));
        IDictionary dic = Json.Deserialize(jsonFile.text) as IDictionary;

        DockResponseManager.user = dic["user"] as IDictionary;
        DockResponseManager.units = dic["units"] as IList;
        DockResponseManager.party = dic["party"] as IList;
        DockResponseManager.pilots = dic["pilots"] as IList;
        StatusSetting();

        GameObject wManager;
        // --------------下部リスト表示部分-------------- //
        wManager = GameObject.Find("ListManager");

        UIDraggablePanel2 scrollView = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();
        IconManager iconManager = wManager.GetComponent<IconManager>();
        SortManager sortManager = wManager.GetComponent<SortManager>();

        // The item count passed to Init is fixed here, and the bounds guard below drops any slot
        // outside it.
        List<IDictionary> units_sorting_data = iconManager.GetUnitSortData().ToList();

        scrollView.Init(units_sorting_data.Count(),
            (UIListItem item, int index) =>
            {
            },
            (UIListItem item, int index) =>
            {
                if (0 > index || units_sorting_data.Count() <= index) return;

                iconManager.CreateMSIcon(units_sorting_data, item.Target, index);
            },
            () =>
            {
                scrollView.ResetPosition();
                sortManager.SetLabelSort();
                sortManager.SetLabelInfo();
            }
        );
        // --------------------------------------------- //

    }

	protected virtual void Awake () {
        // The tab preference key is prefixed with the scene name, so each scene keeps its own
        // value.
        PlayerPrefs.SetInt(Application.loadedLevelName + "ms_tab", 1);
        LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);

        if (!DockResponseManager.needToGetUnitsData)
        {
            // With cached data, Start fills the screen and dismisses the loading UI shown above.
            return;
        }

        ServerRequestJson request = CreateCommonRequest(GameConfig.ServerDomain + "/api/unit/index", ResponseType.Text,true);
        // Success handlers run in subscription order. The parsing handler added in
        // CreateCommonRequest runs first, so m_response is already set here, and the dismiss added
        // in AddCommonEvent runs last.
        request.SuccessRequestEvent += (ServerRequestJson req, IDictionary response) =>
        {
            // An error needs both a nonzero code and a non-empty message. A nonzero code with an
            // empty message is treated as success.
            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
            {
                ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, null);
            }
            else
            {
                StatusSetting();
            }
            isEnd = true;
        };

        this.AddCommonEvent(request);
        StartCoroutine(request.Request());
	}

    protected FenvaTo.ServerRequest.ServerRequestJson CreateCommonRequest(string url, FenvaTo.ServerRequest.ResponseType requestType, bool parseJson = true)
    {
        // No retries, a 30-second timeout, and retry on HTTP error.
        FenvaTo.ServerRequest.ServerRequestJson request = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest(url, requestType,
            0,  // max_retry_count
            30.0f,  // timeout_second
            true    // retry_on_httperror
        );
        request.SuccessRequestEvent += (ServerRequestJson req, IDictionary jsonResponse) =>
        {
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();
            IDictionary temp = jsonResponse["error"] as IDictionary;
            // MiniJSON yields integers as long. Unboxing straight to int would throw
            // InvalidCastException, so the value is unboxed as long first.
            DockResponseManager.m_response.error.error_code = (int)((long)temp["error_code"]);
            DockResponseManager.m_response.error.error_message = (string)temp["error_message"];

            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
            {
                ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, null);
            }
            else
            {
                DockResponseManager.SetData(jsonResponse);
                // Clearing the flag makes later screens skip the request and use the cached
                // DockResponseManager data.
                DockResponseManager.needToGetUnitsData = false;
            }
        };

        // Suppress all error message display process.
        request.SuppressAllError();

        return request;
    }
    /// <summary>
    /// Virtual, so subclasses can change the common handling. It must run after the other success
    /// handlers are added, so that dismissing comes last.
    /// </summary>
    protected virtual void AddCommonEvent(FenvaTo.ServerRequest.ServerRequestJson request)
    {
        // Add success process at last.
        request.SuccessRequestEvent += (ServerRequestJson req, IDictionary response) =>
        {
            // Hide loading UI.
            LoadingManager.Instance.Dismiss();
        };

        // Setup fail request event for error.
        request.FailRequestEvent += (IServerRequest loginRequest, string reason) =>
        {
            // Hide loading UI.
            LoadingManager.Instance.Dismiss();

            // Show error.
            ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null);
        };

        // Setup timeout request event for error.
        request.TimeoutEvent += (IServerRequest loginRequest) =>
        {
            // Hide loading UI.
            LoadingManager.Instance.Dismiss();

            // Show error.
            ErrorManager.Instance.ShowError(408, "Time out", null);
        };
    }

    /// <summary>
    /// Covers the cached-data path, where Awake returned early without a request.
    /// </summary>
    void Start() 
    {
        if (!DockResponseManager.needToGetUnitsData)
        {
            StatusSetting();
            LoadingManager.Instance.Dismiss();
            isEnd = true;
            return;
        }
    }

    // ユニットのステータスを読み込んで表示
    private void StatusSetting()
    {
        // With no stored id this is "0", and then no unit matches.
        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
        Transform root = GameObject.Find("DockRoot").transform;

        Transform statusWindowTransform = root.Find("StatusWindow");

		IDictionary dic;
        
        // Only the first unit with a matching user_unit_id is shown, because of the break at the
        // end. If none matches, the status window is left as it was, but the list is still built.
        foreach (IDictionary unit in DockResponseManager.units)
        {
            if (unit["user_unit_id"].ToString() == user_unit_id)
            {
                this.up_unit = unit;
                dic = new Dictionary<string, object>();
                dic.Add("unit_id", unit["unit_id"]);
                // Each pilot whose user_unit_id equals the unit's pilot_id adds "pilot_id".
                // Dictionary.Add throws if two pilots match.
                foreach (IDictionary pilot in DockResponseManager.pilots)
                {
                    if (pilot["user_unit_id"].ToString() == unit["pilot_id"].ToString())
                    {
                        dic.Add("pilot_id", pilot["unit_id"]);
                    }
                }

                GameObject msFrame = statusWindowTransform.Find("MSFrame").transform.gameObject;
                GameObject wManager;
                wManager = GameObject.Find("DockImageManager");
                DockImage dockImage = wManager.GetComponent<DockImage>();
                dockImage.SetDataFromJson(dic, msFrame, DockImage.For.BOTH);

                ms_unit_id = unit["unit_id"].ToString();

                statusWindowTransform.Find("Name").GetComponent<UILabel>().text = unit["ms_name"].ToString();

                int rarity = int.Parse(unit["rarity"].ToString());
                statusWindowTransform.Find("MSFrame/Rarity").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRarity(rarity);

                foreach (IDictionary pilot in DockResponseManager.pilots)
                {
                    if (pilot["user_unit_id"].ToString() == unit["pilot_id"].ToString())
                    {
                        up_pilot = true;
                        up_pilot_id= pilot["unit_id"].ToString();
                        // star1 stays when the pilot has no match entry for this unit, or when the
                        // match value is not 0, 2 or 3.
                        statusWindowTransform.Find("MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star1";
                        foreach (IDictionary match in (IList)pilot["pilot_matches"])
                        {
                            if (match["ms_id"].ToString() == unit["unit_id"].ToString())
                            {
                                switch (match["match"].ToString())
                                {
                                    case "0":
                                        statusWindowTransform.Find("MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star0";
                                        break;
                                    case "2":
                                        statusWindowTransform.Find("MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star2";
                                        break;
                                    case "3":
                                        statusWindowTransform.Find("MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star3";
                                        break;
                                }
                                // Stops at the first match entry for this unit. The outer break
                                // then stops at the first matching pilot.
                                break;
                            }
                        }
                        break;
                    }
                }

                statusWindowTransform.Find("Level").GetComponent<UILabel>().text = string.Format("{0}", unit["level"]) + "/" + string.Format("{0}", unit["max_level"]);
                // Exp 情報の評価
                int maxExp = 100;
                int currentExp = int.Parse(unit["exp"].ToString());
                UILabel nextLevelLabel = statusWindowTransform.Find("NextLevel").GetComponent<UILabel>();
                int nextLevelValue = (maxExp - currentExp);
                nextLevelLabel.text = nextLevelValue.ToString();
                statusWindowTransform.Find("NextLevelBar").GetComponent<UISlider>().value = (float)currentExp / maxExp;

                // limit over part
                string[] limitList = ImageUtil.GetLimitList(int.Parse(unit["limitover_part"].ToString()));
                // Limit sprites go to limit01, limit02 and so on, one for each name returned.
                for (int i = 0; i < limitList.Length; i++)
                {
                    statusWindowTransform.Find("limit0" + string.Format("{0}", i + 1)).GetComponent<UISprite>().spriteName = limitList[i];
                }

                // Status 2
                if (unit["pilot_attack"].ToString() != "0")
                {
                    statusWindowTransform.transform.Find("Attack").GetComponent<UILabel>().text = unit["attack"].ToString();
                    statusWindowTransform.transform.Find("Attack2").GetComponent<UILabel>().text = "(" + unit["ms_attack"].ToString() + "+" + unit["pilot_attack"].ToString() + ")";
                }
                else
                {
                    statusWindowTransform.transform.Find("Attack").GetComponent<UILabel>().text = unit["attack"].ToString();
                }

                if (unit["pilot_defense"].ToString() != "0")
                {
                    statusWindowTransform.transform.Find("Defense").GetComponent<UILabel>().text = unit["defense"].ToString();
                    statusWindowTransform.transform.Find("Defense2").GetComponent<UILabel>().text = "(" + unit["ms_defense"].ToString() + "+" + unit["pilot_defense"].ToString() + ")";
                }
                else
                {
                    statusWindowTransform.transform.Find("Defense").GetComponent<UILabel>().text = unit["defense"].ToString();
                }

                // field type
                switch (unit["field_type"].ToString())
                {
                    // Type 0 turns on both icons with their current sprites. Types 1 and 2 turn on
                    // only the first icon and set its ground or space sprite. Nothing here turns
                    // icons off.
                    case "0":
                        statusWindowTransform.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
                        statusWindowTransform.Find("FieldType/type2/Sprite").gameObject.SetActive(true);
                        break;
                    case "1":
                        statusWindowTransform.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
                        statusWindowTransform.Find("FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_ground_s";
                        break;
                    case "2":
                        statusWindowTransform.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
                        statusWindowTransform.Find("FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_space_s";
                        break;
                    default:
                        break;
                }

                // skills
                IList skills = unit["skills"] as IList;
                // skills must be a list: "as IList" gives null for a missing key, and Count then
                // throws.
                if (skills.Count > 0)
                {
                    int skillCount = 1;
                    // Only units of rarity 3 or more show skills, in at most three panels,
                    // SkillPanel1 to SkillPanel3.
                    if (rarity >= 3) //☆3以上からスキル表示
                    {
                        foreach (IDictionary skill in skills)
                        {
                            if (3 < skillCount)
                            {
                                break;
                            }

                            GameObject skillPanel = statusWindowTransform.Find("SkillPanel" + string.Format("{0}", skillCount)).gameObject;
                            skillPanel.SetActive(true);
                            statusWindowTransform.Find("SkillPanel" + string.Format("{0}", skillCount) + "/Skill").GetComponent<UILabel>().text = skill["name"].ToString() + "Lv" + skill["level"].ToString();
                            //ユニットのみの情報にはexot含まれない。パイロットに通信して切れ
                            if (skill["exp"] != null)
                            {
                                //  bar 最大値 (Lv * Lv ) * 10 + 1
                                double slidermaxExp = (Math.Pow(int.Parse(skill["level"].ToString()), 2) * 10) + 1;
                                //  残り (sliderのMaxEXP ー 現在EXP)
                                double skillcurrentExp = slidermaxExp - int.Parse(skill["exp"].ToString());
                                //  bar 戻り値
                                int skillnextLevelValue = int.Parse(skill["exp"].ToString());

                                statusWindowTransform.Find("SkillPanel" + string.Format("{0}", skillCount) + "/NextSkill").GetComponent<UILabel>().text = skillcurrentExp.ToString();
                                statusWindowTransform.Find("SkillPanel" + string.Format("{0}", skillCount) + "/SkillNextLevelBar").GetComponent<UISlider>().value = (float)(skillnextLevelValue / slidermaxExp);
                            }
                            skillCount++;
                        }
                    }
                }

                UILabel totalCostLabel = statusWindowTransform.Find("TotalCost").GetComponent<UILabel>();
				// The breakdown is shown only when pilot_cost is present and not "0". The
				// int.Parse below runs only when pilot_cost is present.
				if(unit["pilot_cost"] != null && !unit["pilot_cost"].ToString().Equals("0")){
                    totalCostLabel.text = string.Format("{0}", unit["total_cost"]) + "(" + string.Format("{0}", unit["ms_cost"]) + "+" + string.Format("{0}", unit["pilot_cost"]) + ")";
				}else{
					totalCostLabel.text = unit["total_cost"].ToString();
				}
                // If pilot_cost is missing, the field keeps whatever value an earlier call left in
                // it.
                this.ms_cost = int.Parse(unit["ms_cost"].ToString());
                if (unit["pilot_cost"] != null)
                {
                    this.pilot_cost = int.Parse(unit["pilot_cost"].ToString());
                }

                statusWindowTransform.Find("Movement").GetComponent<UILabel>().text = string.Format("{0}", unit["movement"]);
                statusWindowTransform.Find("MSFrame/Type").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(unit["ms_type"].ToString());
                // speed is optional in the unit data; without it, the Speed label keeps its old
                // text.
                if (unit.Contains("speed"))
                {
                    statusWindowTransform.Find("Speed").GetComponent<UILabel>().text = string.Format("{0}", unit["speed"]);
                }
                break;
            }
        }

        // Holds the equipped pilot's id, if any, and is passed to GetUnitSortData.
        List<string> nonSortPilotArr = new List<string>();
        if (this.up_pilot)
        {
            nonSortPilotArr.Add(this.up_pilot_id);
        }

        UIDraggablePanel2 scrollView = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();
        IconManager iconManager = GameObject.Find("ListManager").GetComponent<IconManager>();
        SortManager sortManager = GameObject.Find("ListManager").GetComponent<SortManager>();
        // These handlers receive taps and long presses on the list icons.
        iconManager.onSelect = OnPressedIconButton;
        iconManager.onLongSelect = OnLongPressedIconButton;
        List<IDictionary> units_sorting_data = iconManager.GetUnitSortData(nonSortPilotArr).ToList();
        int dataCount = 0;
        if (this.up_pilot)
        {
            // Slot 0 becomes the drop icon, so later data shifts by one: slot 3 shows
            // units_sorting_data[2].
            dataCount = units_sorting_data.Count() + 1; //フリーサイズアイコン追加
        }
        else
        {
            dataCount = units_sorting_data.Count();
        }

        scrollView.Init(dataCount,
            (UIListItem item, int index) =>
            {
                if (0 > index || dataCount <= index) return;

                if (this.up_pilot)
                {
                    // With an equipped pilot, slot 1 refreshes the info labels and slot 0 is
                    // replaced with a copy of the template.
                    if (index == 1)
                    {
                        sortManager.SetLabelInfo();
                    }
                    else if (index == 0)
                    {
                        // The copy takes the old target's position and scale before the old one is
                        // destroyed.
                        GameObject temp = NGUITools.AddChild(scrollView.gameObject, scrollView.TemplatePrefab);
                        temp.transform.localPosition = item.Target.transform.localPosition;
                        temp.transform.localScale = item.Target.transform.localScale;

                        NGUITools.Destroy(item.Target);
                        item.Target = temp;
                        return;
                    }
                    index--;
                }

            },
            (UIListItem item, int index) =>
            {
                if (0 > index || dataCount <= index) return;

                if (this.up_pilot)
                {
                    if (index == 0) //フリーサイズアイコン生成
                    {
                        // Only the local position is copied onto the drop icon, not the scale.
                        GameObject temp = NGUITools.AddChild(scrollView.gameObject, dropIconPrefab);
                        temp.transform.localPosition = item.Target.transform.localPosition;

                        NGUITools.Destroy(item.Target);
                        item.Target = temp;
                        return;
                    }
                    index--;
                }

                // Without an equipped pilot, slots map one to one onto units_sorting_data.
                iconManager.CreateMSIcon(units_sorting_data, item.Target, index);
            },
            () =>
            {
                scrollView.ResetPosition();
                sortManager.SetLabelSort();
                // The scene-keyed PilotInfoInt preference is set to 5 before SetLabelInfo runs.
                PlayerPrefs.SetInt(Application.loadedLevelName + "PilotInfoInt", 5);
                sortManager.SetLabelInfo();
            }
        );
    }

    /// <summary>
    /// Polled by callers to learn when loading has finished.
    /// </summary>
    public bool IsEnd()
    {
        return isEnd;
    }

    
    public void OnPressedPilotImage(GameObject obj)
    {

        // The tutorial step counter goes up on every press.
        MSPilotTutorial.currentStep++; 

        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
        // The id is read from the text of a child label named "user_unit_id".
        String text = obj.transform.Find("user_unit_id").GetComponent<UILabel>().text;
        PlayerPrefs.SetString("dock_user_unit_id", text);
        PlayerPrefs.SetInt(Application.loadedLevelName + "ms_tab", 1);
        GameObject.Instantiate(this.msPilotDetailedPrefab);
    }

    public void OnPressedBackButton()
    {

        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), AudioClipLoader.Instance);
        BackButtonController.Instance.Pop();
   }

    public void OnLongPressedIconButton(GameObject obj)
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MS_PILOT_ICON.GetSoundName(), AudioClipLoader.Instance);

        // A long press opens the detail view for that icon's unit and overwrites
        // dock_user_unit_id, the key StatusSetting reads.
        String text = obj.GetComponent<DockUnitIcon>().userUnitId;
        PlayerPrefs.SetString("dock_user_unit_id", text);
        GameObject.Instantiate(this.msPilotDetailedPrefab);
    }

    public void OnPressedIconButton(GameObject obj)
    {
        // Stores the tapped icon's id as the pilot and sets dock_user_unit_id back to this
        // screen's unit, which a long press may have overwritten. The popup then sees both ids.
        PlayerPrefs.SetString("dock_pilot_user_unit_id", obj.GetComponent<DockUnitIcon>().userUnitId);
        PlayerPrefs.SetString("dock_user_unit_id", this.user_unit_id);
        GameObject.Instantiate(this.pilotSelectPopPrefab);
    }
}
