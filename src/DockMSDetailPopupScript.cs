/*
 * Fills the detail popup for one mobile suit from a unit dictionary. The dictionary is either
 * passed in through SetData before Start, or found in DockResponseManager.units by the user unit
 * id saved in PlayerPrefs. Start plays the open animation, then MSSetting writes the unit's stats
 * into labels and sprites found by path, and enables the 3D, remodeling, history and skill buttons
 * from the unit's fields. Units whose ms_type is 6 show only the header, and their buttons are
 * disabled. Button handlers open the history, 3D, remodeling and skill popups, and closing shows
 * the parent popup again and destroys this one.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Common;
using Evmelio.Controller.Common;
using Evmelio.Util;

/// <summary>
/// ダイアログスタッフ：機体情報詳細ダイアログ
/// </summary>
public class DockMSDetailPopupScript : Evmelio.Dock.AbstractDetailPopupController
{
	/// <summary>
	/// MSSetting overwrites this from PlayerPrefs, so any value set in the Inspector is replaced at
	/// Start.
	/// </summary>
	public string user_unit_id;
    public GameObject msDetailPrefab;
    public GameObject historyPrefab;
    public GameObject remodelingPrefab;
    public SkillListPopUp skillPrefab;
    public MSPilotManager msPilotManager;
    private IList units;
    private IList pilots;
    /// <summary>
    /// Set to the same dictionary as _unit, but only for units that are not enemies.
    /// OnPressed3DModelBtn passes it to the 3D viewer.
    /// </summary>
    public IDictionary selectedUnit;
    /// <summary>
    /// Decides which trigger Toggle sends next; it starts false, so the first call opens the popup.
    /// </summary>
    private bool isShowing;
    public Animator animator;
    public string pilot_id;       	//パイロットのid
    public string ms_id;           //機体idを格納

    public UILabel lbSeries;

    // 機体情報
    protected IDictionary _unit;

    // スキルPanel群
    [SerializeField]
    protected GameObject[] _goSkillPanels;

    // スキルOBJ群
    [SerializeField]
    protected GameObject[] _goSkills;

    // ステータス値群
    [SerializeField]
    protected UILabel[] _uiLabels;

    // 次のスキルLv表記群
    [SerializeField]
    protected UILabel[] _uiNextSkill;
    [SerializeField]
    protected UISlider[] _uiSlider;

    // ステータスDescription群
    [SerializeField]
    protected UILabel[] _descriptions;

    private int attack_priority;
    private int defense_priority;
    private string history_text;
    /// <summary>
    /// Holds unit_id as an int; TryParse leaves it at 0 when unit_id is not numeric.
    /// </summary>
    private int _unitIdInt;

    [SerializeField]
    private UIButton _go3D;
    [SerializeField]
    private UIButton _remodeling;
    [SerializeField]
    private GameObject _popup;

    /// <summary>
    /// Each of these three buttons carries the unit that is handed to the skill popup; MSSetting
    /// enables one button for each skill_type it finds.
    /// </summary>
    [SerializeField]
    private SkillButtonParameter _skill;
    [SerializeField]
    private SkillButtonParameter _boostSkill;
    [SerializeField]
    private SkillButtonParameter _leaderSkill;

    RemodelingSumScript sum = new RemodelingSumScript();

    /// <summary>
    /// モビルスーツの情報を調整する。
    /// </summary>
    void Start()
	{
        // Toggle runs first, so the popup is placed at the origin and starts animating while
        // MSSetting fills it.
        Toggle();
        MSSetting();
    }

    /// <summary>
    /// Asks the server for the unit's history text and enables or disables the history button from
    /// the reply. The request runs as a coroutine, so the button state is set only after Start has
    /// returned.
    /// </summary>
    private void HistorySet(string unit_id)
    {
        string path = "/api/user/index";//ダミー
        path = "/api/unit/text/" + unit_id;

        ServerRequestJson ana = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + path, ResponseType.Text, 0, 30.0f, true);
        ana.SuccessRequestEvent +=
            delegate(ServerRequestJson req, IDictionary jsonResponse)
            {
                DockResponse response = new DockResponse();
                response.error = new Error();
                // The error code and message are read from the request's Error dictionary, not
                // from jsonResponse; a non-zero code disables the history button.
                IDictionary errors = req.Error;
                response.error.error_code = (int)(long)errors["error_code"];
                response.error.error_message = (string)errors["error_message"];
                Debug.Log("errorCode: " + response.error.error_code);
                if (response.error.error_code != 0)
                {
                    SetEnableHistoryButton(false, -1);
                }
                else
                {
                    // 履歴：データ
                    // string が返ってくる
                    history_text = jsonResponse["text"] as string ?? string.Empty;

                    SetEnableHistoryButton(history_text.Length > 0, history_text.Length);
                }
            };
        // A transport failure shows the common request-failed error and leaves the history button
        // as it was.
        ana.FailRequestEvent +=
            delegate(IServerRequest loginRequest, string reason)
            {
                SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null);
            };
        StartCoroutine(ana.Request());
    }

    public void OnPressedHistoryBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        // Hides the inner Popup of the tagged MSDetailPopPanel instead of destroying it, so the
        // detail can be shown again after the history popup.
        GameObject MSDetailContainer = GameObject.FindGameObjectWithTag("MSDetailPopPanel").transform.Find("Popup").gameObject;
        MSDetailContainer.SetActive(false);

        GameObject popup = (GameObject)Instantiate(historyPrefab);
        HistoryPopManager managerScript = popup.GetComponentInChildren<HistoryPopManager>();
        managerScript.SetData(_unit);
    }
    public void OnPressed3DModelBtn()
    {
        MSViewController viewContainer = SingletonMonoBehaviour<MSViewController>.InitWithPrefab();
        viewContainer.InitToUnit(selectedUnit);
    }
    public void OnPressedRemodelingPartsBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject popup = (GameObject)Instantiate(remodelingPrefab);
    }
    /// <summary>
    /// スキルボタンの押下時
    /// </summary>
    /// <param name="param"></param>
    public void OnPressedSkillBtn(SkillButtonParameter param)
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        var popup = (SkillListPopUp)Instantiate(skillPrefab);
        popup.skillType = param.skillType;
        popup.unit = param.unit;
    }
    /// <summary>
    /// Must be called before Start to show a given unit; otherwise MSSetting looks the unit up
    /// itself.
    /// </summary>
    public void SetData(IDictionary unit_)
    {
        _unit = unit_;
    }

    /// <summary>
    /// 自機ないようの設定
    /// </summary>
    private void MSSetting(){
		// The saved id is compared as text against each unit's user_unit_id; "0" is used when no
		// value was stored.
		user_unit_id = PlayerPrefs.GetString("detail_dock_user_unit_id", "0");
        units = DockResponseManager.units;
        pilots = DockResponseManager.pilots;
        
        GameObject MSDetailContainer = GameObject.FindGameObjectWithTag("MSDetailContainer");
        Transform statusObject = MSDetailContainer.transform.Find("StatusWindow");
        Transform statusPanel = statusObject.Find("StatusPanel");
        Transform upperInfo = statusObject.Find("UpperInfo");

        // _unit が null だったら、ToDoListから持ってきた時だから、Partsで実行
        if(_unit == null){
            foreach (IDictionary e in units)
            {
                if (e["user_unit_id"].ToString() == user_unit_id)
                {
                    _unit = e;
                    break;
                }
            }
        }
        int rarity = int.Parse(_unit["rarity"].ToString());
        int range_type = int.Parse(_unit["ms_type"].ToString());
        bool isEnemy = range_type == 6; // 6は敵機体

        // Enemy units skip the history request, the 3D check, the series list and the remodeling
        // check.
        if (!isEnemy) {
            string unitId = _unit["unit_id"].ToString();
            int.TryParse(unitId, out _unitIdInt);
            HistorySet(unitId);

            selectedUnit = _unit;
            // When is_view_3d is absent, the 3D button keeps its current state.
            if (_unit.Contains("is_view_3d"))
            {
                // Accepts either a boolean or a number: "true" or "1", in any case, enables the
                // button, and anything else disables it.
                string view3D = _unit["is_view_3d"].ToString().ToLower();
                string _view3 = (view3D == "true" || view3D == "1") ? "1" : "0";
                int view3d = int.Parse(_view3);

                if (view3d == 1)
                {
                    _go3D.isEnabled = true;
                }
                else
                {
                    _go3D.isEnabled = false;
                }
            }
            // ここから関連作品のset
            if (_unit.Contains("series"))
            {
                IList series = _unit["series"] as IList;
                string seriesData = string.Empty;

                foreach (object item in series)
                {
                    IDictionary s = item as IDictionary;

                    // Only series whose series_id has four or more characters are listed, one per
                    // line. For example, ids "12" and "1001" list only the second name.
                    if (s["series_id"].ToString().Length >= 4)
                    {
                        seriesData += (s["name"] + "\n");
                    }
                }
                lbSeries.text = seriesData;
            }

            // A non-null remodeling_parts value enables the remodeling button.
            if (_unit["remodeling_parts"] != null)
            {
                _remodeling.isEnabled = true;
            }
            else
            {
                _remodeling.isEnabled = false;
            }
        } else {
            // For enemy units the history button is disabled and all three skill buttons are
            // turned off.
            SetEnableHistoryButton(false, 1);
            _go3D.isEnabled = false;
            _remodeling.isEnabled = false;
            _skill.skillButton.isEnabled = false;
            _boostSkill.skillButton.isEnabled = false;
            _leaderSkill.skillButton.isEnabled = false;
        }
        // The header fields are filled for enemy units as well.
        upperInfo.Find("Name").GetComponent<UILabel>().text = _unit["ms_name"].ToString();
        upperInfo.Find("Rarity").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRarity(rarity);
        upperInfo.Find("Type").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(range_type);

        if (!isEnemy) {
            statusPanel.Find("Level").GetComponent<UILabel>().text = String.Format("{0}", _unit["level"]) + "/" + String.Format("{0}", _unit["max_level"]);

            // Experience is treated as a percentage toward the next level. For example, exp 30
            // gives a NextLevel label of 70 and a bar value of 0.3.
            int nextExp = 100 - int.Parse(_unit["exp"].ToString());
            int exp = int.Parse(_unit["exp"].ToString());

            statusPanel.Find("NextLevel").GetComponent<UILabel>().text = nextExp.ToString();
            statusPanel.Find("NextLevelBar").GetComponent<UISlider>().value = ((float)exp/100);

            string[] limitCond;
            // Each entry returned for limitover_part goes to a sprite named limit01, limit02 and
            // so on, so the panel needs one such child per entry.
            limitCond = ImageUtil.GetLimitList(int.Parse(_unit["limitover_part"].ToString()));

            for (int i = 0; i < limitCond.Length; i++)
            {
                statusPanel.Find("limit0"+String.Format("{0}",i+1)).GetComponent<UISprite>().spriteName = limitCond[i];
            }

            // Runs on the unit before attack and defense are read from it below.
            sum.remodelingSum(_unit, null, null);

           // With a pilot bonus the label shows the total and its parts: attack 1200, ms_attack
           // 1000 and pilot_attack 200 give "1200(1000+200)". A bonus of "0" shows only the total.
           if(_unit["pilot_attack"].ToString() != "0"){
                statusPanel.Find("Attack").GetComponent<UILabel>().text = String.Format("{0}", _unit["attack"]) + "(" + String.Format("{0}", _unit["ms_attack"]) + "+" + String.Format("{0}", _unit["pilot_attack"]) + ")";
            }else{
                statusPanel.Find("Attack").GetComponent<UILabel>().text = String.Format("{0}", _unit["attack"]);
            }

            if(_unit["pilot_defense"].ToString() != "0"){
                statusPanel.Find("Defense").GetComponent<UILabel>().text = String.Format("{0}", _unit["defense"]) + "(" + String.Format("{0}", _unit["ms_defense"]) + "+" + String.Format("{0}", _unit["pilot_defense"]) + ")";
            }else{
                statusPanel.Find("Defense").GetComponent<UILabel>().text = String.Format("{0}", _unit["defense"]);
            }

            string field_type = _unit["field_type"].ToString();
            // Type 0 turns on both icons. Types 1 and 2 turn on only the first icon and swap its
            // sprite, and other values change nothing.
            switch (field_type)
            {
                case "0":// 陸・空
                    statusPanel.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
                    statusPanel.Find("FieldType/type2/Sprite").gameObject.SetActive(true);
                    break;
                case "1": // 陸専用
                    statusPanel.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
                    statusPanel.Find("FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_ground";
                    break;
                case "2": // 空専用
                    statusPanel.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
                    statusPanel.Find("FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_space";
                    break;
            }

            if (_unit.Contains("speed")) {
                statusPanel.Find("Speed").GetComponent<UILabel>().text = String.Format("{0}", _unit["speed"]);
            }

            IList skills = _unit["skills"] as IList;
            // All skill buttons start disabled, and only units with rarity above 2 can enable any
            // of them.
            _skill.skillButton.isEnabled = false;
            _boostSkill.skillButton.isEnabled = false;
            _leaderSkill.skillButton.isEnabled = false;

            if (rarity > 2)
            {
                // Each skill enables the button for its skill_type 1, 2 or 3. A skill without
                // skill_type counts as type 1, and other types are ignored.
                foreach (IDictionary item in skills)
                {
                    if (item.Contains("skill_type")) {
                        switch (int.Parse (item["skill_type"].ToString()))
                        {
                            case 1:
                                _skill.skillButton.isEnabled = true;
                                _skill.unit = _unit;
                                break;

                            case 2:
                                _boostSkill.skillButton.isEnabled = true;
                                _boostSkill.unit = _unit;
                                break;

                            case 3:
                                _leaderSkill.skillButton.isEnabled = true;
                                _leaderSkill.unit = _unit;
                                break;
                        }
                    } else {
                        _skill.skillButton.isEnabled = true;
                        _skill.unit = _unit;
                    }
                }
            }

            //総コストのデータあり
            statusPanel.Find("TotalCost").GetComponent<UILabel>().text = String.Format("{0}", _unit["total_cost"]);
            //移動力
            statusPanel.Find("Movement").GetComponent<UILabel>().text = String.Format("{0}", _unit["movement"]);
        }

        // Hands the unit and the status window's Image texture to the MSPilotManager found by
        // name, for enemy units too.
        GameObject MSManagerObj = GameObject.Find("MSPilotManager");
        MSPilotManager msManagerScript = MSManagerObj.GetComponent<MSPilotManager>();
        msManagerScript.msTexture = (UITexture)statusObject.Find("Image").GetComponent<UITexture>();
        msManagerScript.SetDataFromJson(_unit);
	}
	/// <summary>
    /// 機体情報Popupの表示
    /// </summary>
	public void Toggle(){
		// Opening moves the popup back to the origin, because removeMenu parks it at x 1000.
		if(!isShowing){
            this.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0);
            animator.SetTrigger("start");
            isShowing = true;
    	}
        else
        {
            // Closing only fires the animation; the object itself is removed by removeMenu.
            animator.SetTrigger("close");
            isShowing = false;
        }
    }
    /// <summary>
    /// //機体情報POPUPの削除
    /// </summary>
    public void removeMenu()
    {
        // Moves the popup off-screen, then destroys the object tagged MSDetailPopPanel.
        this.gameObject.transform.localPosition = new Vector3(1000.0f, 0.0f, 0);
        GameObject MSDetailContainer = GameObject.FindGameObjectWithTag("MSDetailPopPanel");
        Destroy(MSDetailContainer);
    }
	/// <summary>
	/// 閉じるボタンを押した時の処理
	/// </summary>
	public void OnPressedCloseBtn(){
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        // Makes the Popup child of the panel tagged DetailPopPanel active again before this popup
        // is removed.
        GameObject popup = GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject;
        popup.SetActive(true);
        removeMenu();
	}
}
