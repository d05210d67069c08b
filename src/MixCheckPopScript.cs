/*
 * Runs the confirmation popup shown before a dock mix, a skill inheritance or an awakening request
 * is sent to the server. Start opens the popup and hides objects tagged MixConfirmDisable. It then
 * picks what to fill from the scene name and a per-scene PlayerPrefs tab value: the awakening
 * panel, the MS status window (MSSetting with MSMaterialSetting or MSSkillPartsSetting), or the
 * pilot window (PilotSetting). Those setup methods record baseUnitId, materialUnitId and, when
 * skills can be inherited, materialUnitSkillMap keyed by slotId, which OnSkillSelected later
 * points at the chosen list item. ExecuteMixing and ExecuteAwake read that state, post a JSON
 * form, and on success update the shared DockResponseManager data and load an animation target.
 * removeMenu re-enables what Start hid and destroys the detail panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every scene object is looked up by name or tag at the moment it is needed. The MS paths need
/// DockMSMixSceneScript, the pilot paths need DockPRMixSceneScript, and most methods also need
/// DockImageManager and objects tagged DetailContainer and DetailPopPanel to exist when they run.
/// </summary>
public class MixCheckPopScript : MonoBehaviour {

    public delegate void OnRemove();
    
    /// <summary>
    /// Raised at the end of removeMenu, and only if a handler is attached.
    /// </summary>
    public event OnRemove onRemove;

    public string user_unit_id;

    public GameObject msDetailPrefab;
    public GameObject prDetailPrefab;
    /// <summary>
    /// ExecuteMixing instantiates this prefab to ask for confirmation before a picked material
    /// skill is sent for inheritance.
    /// </summary>
    public GameObject confirmSkillInheritPrefab;

	IList units; 
	IList pilots;

	/// <summary>
	/// Open state for Toggle. It is false on a new component, so the Toggle call in Start opens the
	/// popup and a second Toggle closes it.
	/// </summary>
	bool isShowing;

	/// <summary>
	/// Receives the "open" and "close" triggers from Toggle.
	/// </summary>
	public Animator animator;

    int attack_priority;
    int defense_priority;

    string baseUnitId;
    string materialUnitId;

    int slotId;

    public UILabel attackLabel2;
    public UILabel defenseLabel2;

    /// <summary>
    /// Seconds between sprite swaps in Update for the blinking type icons of units that carry
    /// special_effects.
    /// </summary>
    private float interval = 1f;

    /// <summary>
    /// Maps a popup-list position (the value of slotId when the item was added) to that material
    /// skill's dictionary. It is created as a Dictionary&lt;int, IDictionary&gt; but read through
    /// the non-generic IDictionary indexer, which returns null for a missing key instead of
    /// throwing. ExecuteMixing and OnSkillSelected rely on that null for list items without an
    /// entry and for positions past the end. The field stays null when no skill list was built, and
    /// ExecuteMixing then sends no inherited skill.
    /// </summary>
    IDictionary materialUnitSkillMap;

    /// <summary>
    /// Filled once in Start with the objects tagged MixConfirmDisable. removeMenu turns back on
    /// exactly these objects.
    /// </summary>
    GameObject[] disableTarget;

    /// <summary>
    /// Set by MSSetting when the preview unit has special_effects. Update then swaps the icon's
    /// sprite between "ico_type_sly" and the range-type sprite named by the stored ms_type.
    /// </summary>
    bool baseShowSpecialEffets;
    GameObject baseShowSpecialEffetsIcon;
    string baseShowSpecialEffetsType;

    /// <summary>
    /// Material-side counterpart of the base blink state. MSMaterialSetting sets it when the
    /// material unit has special_effects.
    /// </summary>
    bool materialShowSpecialEffets;
    GameObject materialShowSpecialEffetsIcon;
    string materialShowSpecialEffetsType;
    
    /// <summary>
    /// MSSetting uses sum for the preview unit and sum2 for the unit as it was before, and passes
    /// both the same remodeling label and panels.
    /// </summary>
    RemodelingSumScript sum = new RemodelingSumScript ();
    RemodelingSumScript sum2 = new RemodelingSumScript ();

    [SerializeField]
    private UILabel _skillInheritText;

    [SerializeField]
    private GameObject remodelingLabel;

    [SerializeField]
    private PartsPanel[] remodelingPanel;

    /// <summary>
    /// Supplies the skill-slot layout through TitleChange, and the type ids and title strings for
    /// boost and leader skills used in MSMaterialSetting.
    /// </summary>
    SkillTitleChange _skillTitleChange = new SkillTitleChange();

    /// <summary>
    /// The base unit's skill panels, handed to TitleChange so it can set up slot titles for the
    /// maximum skill count and awake count.
    /// </summary>
    [SerializeField]
    private SkillPanel[] _skillPanel;

    [SerializeField]
    private SkillDetailPopup skillDelPopPrefab;

    /// <summary>
    /// Material skill panels, indexed 0 to 4 for the first five listed material skills. Each
    /// panel's detail button is bound to OnPressedSkillDetailBtn.
    /// </summary>
    [SerializeField]
    private SkillPanel[] _mSkillPanel;

    /// <summary>
    /// These four strings are joined around a skill-type letter, "L" for skill_type 3 and "B" for
    /// skill_type 2. For example, SKILLINHERITTEXT + "L" + SKILLTEXT builds the heading, and
    /// SKILLINHERITDELBEFORETEXT + "L" + SKILLINHERITDELAFTERTEXT builds the confirmation sentence.
    /// </summary>
    const string SKILLINHERITTEXT = "継承";
    const string SKILLTEXT = "スキル";
    const string SKILLINHERITDELBEFORETEXT = "以下の";
    const string SKILLINHERITDELAFTERTEXT = "スキルを継承して強化します。\nよろしいですか？";

    /// <summary>
    /// Instantiates this popup's whole GameObject and returns the copy's component. The copy runs
    /// its own Start when it becomes active, so it fills itself from the scene state at that time.
    /// </summary>
    public MixCheckPopScript Clone()
    {
        // new Object by Original prefab
        GameObject go = (GameObject)Instantiate(base.gameObject);

        return go.GetComponent<MixCheckPopScript>();
    }

    /// <summary>
    /// Reads the readiness flag from the AwakePartsPanel under StatusWindow/AwakeItemsPanel of the
    /// tagged DetailContainer. Start uses it to enable AwakeBtn, and only after it has called
    /// Initialize on that panel with the awake items.
    /// </summary>
    public bool IsAwakeItemEnough
    {
        get
        {
            IDictionary dummy_unit = GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().awaked_unit;
            Transform _t = GameObject.FindGameObjectWithTag("DetailContainer").transform;
            GameObject item = _t.Find("StatusWindow/AwakeItemsPanel").gameObject;
            AwakePartsPanel panel = item.GetComponent<AwakePartsPanel>();

            return panel.IsAwakeItemEnough;
        }
    }

    /**
	 * Dock操作に基づいて素材MSのユニットデータを返却するメソッド.
	 */
    IDictionary GetDockMaterialUnit()
    {
        // Linear search through the dock's unit list for the entry whose user_unit_id matches the
        // manager's material_user_unit_id. It returns the first match, or null when none matches.
        IList dockUnits = DockResponseManager.units;

        foreach (IDictionary unit in dockUnits)
        {
            if (unit["user_unit_id"].ToString() == GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().material_user_unit_id)
            {
                return unit;
            }
        }

        return null;
    }

    void Start() {

		GameObject dockRoot = GameObject.Find ("DockRoot");

		// FindGameObjectsWithTag returns only active objects, so disableTarget holds just the
		// tagged objects that are active at this moment. Objects tagged later, or inactive now,
		// are not re-enabled by removeMenu.
		disableTarget = GameObject.FindGameObjectsWithTag ("MixConfirmDisable");
		SetDisableTargetActive (false);

        // isShowing starts false, so this call moves the popup to the origin and fires the "open"
        // trigger.
        Toggle ();
		
		Transform detailContainer = GameObject.FindGameObjectWithTag("DetailContainer").transform;
        // The awakening scene reuses the MS status window. It hides the mix and skill-parts panels
        // and the decision button, and shows the awake items panel with its own AwakeBtn, which
        // calls OnClickAwakeButton.
        if (Application.loadedLevelName == "DockMSAwake")
        {
            DockMSMixSceneManager mscript = GameObject.Find("DockMSMixSceneScript")
                .GetComponent<DockMSMixSceneManager>();

            detailContainer.Find("StatusWindow/MSMixPanel").gameObject.SetActive(false);
            detailContainer.Find("StatusWindow/MSSkillPartsPanel").gameObject.SetActive(false);

            GameObject buttonKessin = GameObject.FindGameObjectWithTag("DetailPopPanel").transform
                .Find("Popup/DesitionBtn").gameObject;
            buttonKessin.SetActive(false);

            // Passes awaked_unit as the before state, so MSSetting colors every value of the
            // preview that is higher than awaked_unit's value.
            MSSetting(mscript.awaked_unit);
            GameObject item = detailContainer.Find("StatusWindow/AwakeItemsPanel").gameObject;
            item.SetActive(true);
            AwakePartsPanel panel = item.GetComponent<AwakePartsPanel>();
            panel.Initialize(mscript.awake_items);

            var button = detailContainer.Find("StatusWindow/AwakeItemsPanel/AwakeBtn").gameObject.GetComponent<UIButton>();

            // The server reports whether awakening can run through awake_executable. Any value
            // above 0 counts as yes.
            var can_awake = mscript.awake_executable > 0;

            // AwakeBtn is enabled only when the items suffice and awakening can run. When it
            // cannot run, the next lines show awake_message in the awake_error label.
            button.isEnabled = IsAwakeItemEnough && can_awake;

            detailContainer.Find("StatusWindow/awake_error").gameObject.SetActive(!can_awake);
            if (!can_awake)
            {
                detailContainer.Find("StatusWindow/awake_error").gameObject.GetComponent<UILabel>().text = mscript.awake_message;
            }
        }
        else
        {
            detailContainer.Find("StatusWindow/CationText").gameObject.SetActive(true);
            detailContainer.Find("StatusWindow/awake_error").gameObject.SetActive(false);
            detailContainer.Find("StatusWindow/AwakeItemsPanel").gameObject.SetActive(false);

            GameObject buttonKessin = GameObject.FindGameObjectWithTag("DetailPopPanel").transform
                .Find("Popup/DesitionBtn").gameObject;
            buttonKessin.SetActive(true);

            // The tab value is stored under the scene name followed by "ms_tab", so a scene named
            // X reads key "Xms_tab". A missing key reads as 0, which selects the MS tab. A value
            // of 1 selects the pilot tab, and any other value fills neither window.
            if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 0)
            {

                // The material's skill_ms flag picks the layout. A missing key or 0 shows the
                // normal mix panel with the material's skills. Any other value shows the
                // skill-inheritance panel, where one material skill is chosen from a list.
                IDictionary dockMaterialUnit = GetDockMaterialUnit();
                int rangeType = GAWUtils.GetInt(dockMaterialUnit, "ms_type");
                int ms_skill_flag = dockMaterialUnit.Contains("skill_ms") ? GAWUtils.GetInt(dockMaterialUnit, "skill_ms") : 0; // MSスキル継承フラグ

                if (ms_skill_flag == 0) {
                    detailContainer.Find("StatusWindow/MSMixPanel").gameObject.SetActive(true);
                    detailContainer.Find("StatusWindow").gameObject.SetActive(true);
                    detailContainer.Find("PilotStatusWindow").gameObject.SetActive(false);
                    MSSetting();
                    MSMaterialSetting();

                } else {
                    detailContainer.Find("StatusWindow/CationText").gameObject.SetActive(false);
                    detailContainer.Find("StatusWindow/MSSkillPartsPanel").gameObject.SetActive(true);
                    detailContainer.Find("StatusWindow/MSMixPanel").gameObject.SetActive(false);
                    detailContainer.Find("StatusWindow").gameObject.SetActive(true);
                    detailContainer.Find("PilotStatusWindow").gameObject.SetActive(false);
                    MSSetting ();
                    // Repeats the material lookup and hands the first unit with the matching
                    // user_unit_id to MSSkillPartsSetting. If none matches, the skill-parts panel
                    // stays as the prefab left it.
                    IList units = DockResponseManager.units;
                    string material_user_unit_id = GameObject.Find ("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager> ().material_user_unit_id;
                    foreach(IDictionary unit in units) {
                        if(unit["user_unit_id"].ToString() == material_user_unit_id) {
                            MSSkillPartsSetting(unit);
                            break;
                        }
                    }
                }

            } else if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 1) {
				detailContainer.Find("StatusWindow").gameObject.SetActive(false);
				detailContainer.Find("PilotStatusWindow").gameObject.SetActive(true);
				PilotSetting ();
			}
        }

        // Starts the blink timer from now. The first icon swap in Update happens on a frame after
        // Time.time has moved past this value.
        nextTime = Time.time;
	}

    public void OnClickAwakeButton()
    {
        this.ExecuteAwake();
    }

    float nextTime = 0;

    /// <summary>
    /// When a blink flag is set and the shared timer has passed, the icon flips between
    /// "ico_type_sly" and its range-type sprite, and nextTime moves interval seconds ahead. Both
    /// the base and the material icon read and write the same nextTime.
    /// </summary>
    void Update()
    {
        if (Time.time > nextTime && baseShowSpecialEffets && baseShowSpecialEffetsIcon != null)
        {
            if (baseShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName == "ico_type_sly")
            {
                baseShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(baseShowSpecialEffetsType);
            }
            else
            {
                baseShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = "ico_type_sly";
            }
            nextTime = Time.time + interval;
        }

        if (Time.time > nextTime && materialShowSpecialEffets && materialShowSpecialEffetsIcon != null)
        {
            if (materialShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName == "ico_type_sly")
            {
                materialShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(materialShowSpecialEffetsType);
            }
            else
            {
                materialShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = "ico_type_sly";
            }
            nextTime = Time.time + interval;
        }
    }

    /**
     ************************
     * MSスキル継承画面表示 *
     ************************
     * スキル継承素材MSを表示
     * 引数:*skill_part → 素材MS
     * 戻り値:なし
     */
    void MSSkillPartsSetting(IDictionary skill_part)
    {

		// Fills the skill-inheritance panel for the material MS. It shows the image, name and
		// rarity, adds every material skill to the popup list, and shows the fund text, which
		// disables the decision button when funds run short.
		IList pilots = DockResponseManager.pilots;
		
		Transform detailContainer = GameObject.FindGameObjectWithTag("DetailContainer").transform;

        IDictionary dummy_unit = GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().dumy_unit;

        IList dummy_skills = dummy_unit["skills"] as IList;

        // Recorded for ExecuteMixing, which copies it to MixAnimationManager.materialUnitId.
        materialUnitId = skill_part["unit_id"].ToString();

        IDictionary param = new Dictionary<string, object>();

        param.Add("unit_id", skill_part["unit_id"]);

        GameObject MSFrame = detailContainer.Find("StatusWindow/MSSkillPartsPanel/m_MSFrame").transform.gameObject;

        // The image loader takes a dictionary with unit_id and the target frame, and
        // DockImage.For.MS selects the MS image kind.
        GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(param, MSFrame, DockImage.For.MS);

        detailContainer.Find("StatusWindow/MSSkillPartsPanel/m_Name").GetComponent<UILabel>().text = skill_part["ms_name"].ToString();

        UISprite spRarity = detailContainer.Find("StatusWindow/MSSkillPartsPanel/m_MSFrame/Rarity").GetComponent<UISprite>();
        spRarity.spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRarity(skill_part["rarity"].ToString());


        IList skill_parts = skill_part["skills"] as IList;
        if(skill_parts.Count > 0) {
            List<string> skillPartsItems = detailContainer.Find("StatusWindow/MSSkillPartsPanel/m_SkillPanel/SkillList").GetComponent<UIPopupList>().items;
            materialUnitSkillMap = new Dictionary<int, IDictionary>();

            bool addable = true;

            // Every material skill is listed here, with no check against the base unit's skills.
            // Whether the picked skill can be added is judged later in OnSkillSelected.
            foreach(IDictionary skill in skill_parts) {
                if(skill.Contains("skill_type")) {
                    // Only skill_type 3 and 2 change the heading, to the "L" and "B" forms. When
                    // several typed skills are listed, the last one of those two types sets the
                    // text, and other types leave it as it was.
                    switch(int.Parse(skill["skill_type"].ToString())) {
                    case 3:
                        _skillInheritText.text = SKILLINHERITTEXT + "L" + SKILLTEXT;
                        break;
                    case 2:
                        _skillInheritText.text = SKILLINHERITTEXT + "B" + SKILLTEXT;
                        break;
                    }
                }

                int slot = System.Convert.ToInt32(skill["slot"]);
                // The list text is the skill's own slot, name and level. A skill with slot 2,
                // level 3 and name N shows as "2. N Lv3".
                string showText = string.Format("{0}. {1} Lv{2}", skill["slot"].ToString(), skill["name"].ToString(), skill["level"].ToString());

                skillPartsItems.Add(showText);
                // The key is slotId, not the skill's slot. It matches the item's position in the
                // list only while the list started empty and slotId started at 0. After the loop
                // slotId is one past the last key, so a lookup before any selection finds no
                // entry.
                materialUnitSkillMap[slotId] = skill;
                slotId++;
            }

            if(skillPartsItems.Count <= 0 || !addable) {
                string text = "[ff0000]継承可能なスキルがありません。";
                if(!addable) {
                    text = "[ff0000]これ以上スキルを追加できません。";
                }

                detailContainer.transform.Find("StatusWindow/MSSkillPartsPanel/m_SkillPanel/Skill").GetComponent<UILabel>().text = text;
                detailContainer.transform.Find("StatusWindow/MSSkillPartsPanel/m_SkillPanel/SkillList").gameObject.SetActive(false);
                Transform buttonKessin = GameObject.FindGameObjectWithTag("DetailPopPanel").transform
                .Find("Popup/DesitionBtn");
                buttonKessin.GetComponent<UIButton>().isEnabled = false;
                buttonKessin.Find("Label").GetComponent<UILabel>().alpha = 0.5f;
            }
        } else {
            detailContainer.Find("StatusWindow/MSSkillPartsPanel/m_SkillPanel").gameObject.SetActive(false);
        }

        // The undiscounted price is derived back from the discounted one as cost / (1 -
        // mixed_discount_rate), rounded to a long. For example, a cost of 8000 at rate 0.2 gives
        // about 8000 / 0.8 = 10000, so isDiscounted is true and the old price is shown struck
        // through. A rate of 0 gives back the cost itself, and the plain layout is used.
        var cost = GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().yeen_cost;
        long yeenOriginal = System.Convert.ToInt64(
            GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().yeen_cost /
            (1f - DockResponseManager.mixed_discount_rate));

        // result is the balance after paying. A negative result switches to the shortage message
        // and disables the decision button.
        var result = (long)DockResponseManager.user["yeen"] - cost;
        var u_yeen = (long)DockResponseManager.user["yeen"];
        bool isDiscounted = yeenOriginal != cost;

        //合成する予定のMS/パイロットの消費資金。
        if (result >= 0)
        {
            //合成割引時の表示
            if (isDiscounted)
            {
                // Numbers use the "#,0" pattern, so 1234567 shows as 1,234,567. From 1,000,000,000
                // upward the arrow and the remaining balance move to their own line.
                if (u_yeen < 1000000000L)
                {
                    detailContainer.Find("StatusWindow/MSSkillPartsPanel/CationText/Label").GetComponent<UILabel>().text
                        = "強化資金 "
                        + string.Format("[ffffff][s]{0:#,0}[/s][-] → ", yeenOriginal)
                        + string.Format("[ffff00]{0:#,0}[-]", cost)
                        + "\n資金 "
                        + string.Format("{0:#,0}", u_yeen)
                        + " → "
                        + string.Format("[ff0000]{0:#,0}[-]", result) + "\n[ff0000]※利用したMSはいなくなります。[-]";
                }
                else
                {
                    detailContainer.Find("StatusWindow/MSSkillPartsPanel/CationText/Label").GetComponent<UILabel>().text
                    = "強化資金 "
                    + string.Format("[ffffff][s]{0:#,0}[/s][-] → ", yeenOriginal)
                    + string.Format("[ffff00]{0:#,0}[-]", cost)
                    + "\n資金 "
                    + string.Format("{0:#,0}", u_yeen) + "\n   → "
                    + string.Format("[ff0000]{0:#,0}[-]", result) + "\n[ff0000]※利用したMSはいなくなります。[-]";
                }

            //非割引時の表示
            } else {
                if (u_yeen < 1000000000L)
                {
                    detailContainer.Find("StatusWindow/MSSkillPartsPanel/CationText/Label").GetComponent<UILabel>().text
                    = "強化資金 "
                    + string.Format("{0:#,0}", cost)
                    + "\n資金 "
                    + string.Format("{0:#,0}", u_yeen)
                    + " → "
                    + string.Format("[ff0000]{0:#,0}[-]", result) + "\n[ff0000]※利用したMSはいなくなります。[-]";
                }
                else
                {
                    detailContainer.Find("StatusWindow/MSSkillPartsPanel/CationText/Label").GetComponent<UILabel>().text
                    = "強化資金 "
                    + string.Format("{0:#,0}", cost)
                    + "\n資金 "
                    + string.Format("{0:#,0}", u_yeen) + "\n   → "
                    + string.Format("[ff0000]{0:#,0}[-]", result) + "\n[ff0000]※利用したMSはいなくなります。[-]";
                }
            }
        }
        else
        {
            if (isDiscounted)
            {
                detailContainer.Find("StatusWindow/MSSkillPartsPanel/CationText/Label").GetComponent<UILabel>().text
                = "[ff0000]※強化資金が不足しています。[-]"
                + "\n所持資金 : " + string.Format("{0:#,0}", u_yeen)
                + "\n強化資金 "
                + string.Format("[ffffff][s]{0:#,0}[/s][-] → ", yeenOriginal)
                + string.Format("[ffff00]{0:#,0}[-]", cost);
            }
            else
            {
                detailContainer.Find("StatusWindow/MSSkillPartsPanel/CationText/Label").GetComponent<UILabel>().text
                = "[ff0000]※強化資金が不足しています。[-]"
                + "\n所持資金 : " + string.Format("{0:#,0}", u_yeen)
                + "\n強化資金 : "
                + string.Format("{0:#,0}", cost);
            }

            // The shortage branch disables the decision button and dims its label to half alpha,
            // so the mix cannot be started from this popup.
            Transform buttonKessin = GameObject.FindGameObjectWithTag("DetailPopPanel").transform
            .Find("Popup/DesitionBtn");
            buttonKessin.GetComponent<UIButton>().isEnabled = false;
            buttonKessin.Find("Label").GetComponent<UILabel>().alpha = 0.5f;
        }     
    }
    
    /**
     ************************
     * MS合成素材画面表示 *
     ************************
     * 素材MSを表示
     * 引数:なし
     * 戻り値:なし
     */
    void MSMaterialSetting()
    {

		// Fills the normal mix panel for the material MS, which the first unit with the matching
		// user_unit_id supplies. It sets materialUnitId, the image, name, rarity, type and level,
		// fills up to five skill panels with detail buttons, and then shows the fund text.
		IList units = DockResponseManager.units;
		
		Transform detailContainer = GameObject.FindGameObjectWithTag ("DetailContainer").transform;
		
		string material_user_unit_id = GameObject.Find ("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager> ().material_user_unit_id;

		foreach(IDictionary unit in units) {
			
			if(unit["user_unit_id"].ToString() == material_user_unit_id) {

                IDictionary param = new Dictionary<string, object>();
                
				param.Add("unit_id", unit["unit_id"]);
				
				materialUnitId = unit["unit_id"].ToString();

				GameObject MSFrame = detailContainer.Find("StatusWindow/MSMixPanel/m_MSFrame").transform.gameObject;
				GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(param, MSFrame, DockImage.For.MS);
				
				detailContainer.Find("StatusWindow/MSMixPanel/m_Name").GetComponent<UILabel>().text = unit["ms_name"].ToString();

				UISprite spRarity = detailContainer.Find("StatusWindow/MSMixPanel/m_MSFrame/Rarity").GetComponent<UISprite>();
                spRarity.spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRarity(unit["rarity"].ToString());
				UISprite _type = detailContainer.Find("StatusWindow/MSMixPanel/m_MSFrame/Type").GetComponent<UISprite> ();

                _type.spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(unit["ms_type"].ToString());

                // A material with special_effects makes its type icon blink in Update. The
                // range-type sprite is restored from the stored ms_type.
                if (unit.Contains("special_effects"))
                {
                    materialShowSpecialEffets = true;
                    materialShowSpecialEffetsIcon = detailContainer.Find("StatusWindow/MSMixPanel/m_MSFrame/Type").gameObject;
                    materialShowSpecialEffetsType = unit["ms_type"].ToString();
                }
                
                // Units with ms_type "6" get no level text. Their Level label keeps whatever it
                // held.
                if(unit["ms_type"].ToString() != "6") {
                    detailContainer.Find("StatusWindow/MSMixPanel/m_MSFrame/Level").GetComponent<UILabel>().text = "Lv." + unit["level"].ToString() +
						"/" + unit["max_level"].ToString ();
                }

				// Skills are gathered in passes from 0 to awake_count, and pass n adds the typed
				// skills whose skill_type is n + 1. With awake_count 2 and only typed skills, the
				// order is type 1, then type 2, then type 3.
				IList all_skills = unit["skills"] as IList;
                IList skills = new List<IDictionary>(); 
                int awake_count = 0; 
                if (unit.Contains("awake_count"))
                {
                    awake_count = int.Parse(unit["awake_count"].ToString());
                }
                for (int count = 0; count <= awake_count; count++)
                {   
                    foreach (IDictionary skill in all_skills)
                    {
                        if (skill.Contains("skill_type"))
                        {
                            if ((count + 1) == int.Parse(skill["skill_type"].ToString()))
                            {
                                skills.Add(skill);
                            }
                            else {
                                continue;
                            }
                        }
                        else
                        {
                            // An untyped skill sets awake_count to 0, which ends the passes after
                            // the first. So if any skill lacks skill_type, the result is every
                            // untyped skill plus the type-1 skills, in list order.
                            awake_count = 0;
                            skills.Add(skill);
                        }
                        
                    }     
                }
                // At most five skills are shown, into m_SkillPanel1 to m_SkillPanel5 and
                // _mSkillPanel[0] to [4]. The break on a sixth skill keeps the array index in
                // range.
                int COST_COUNTER = 1;
				foreach (IDictionary skill in skills) {
                    if (COST_COUNTER > 5) { break; }
                    detailContainer.Find("StatusWindow/m_SkillPanel" + string.Format("{0}", COST_COUNTER)).transform.gameObject.SetActive(true);
					detailContainer.Find("StatusWindow/m_SkillPanel" + string.Format("{0}", COST_COUNTER) + "/Skill").GetComponent<UILabel>().text = skill["name"].ToString() + "Lv" + skill["level"].ToString();
					detailContainer.Find("StatusWindow/m_SkillPanel" + string.Format("{0}", COST_COUNTER) + "/SkillExplain").GetComponent<UILabel>().text = skill["explain"].ToString();
                    
                    if (skill.Contains("skill_type"))
                    {                   
                        // Boost and leader skills get their titles from the type ids held by
                        // _skillTitleChange. Other types keep the panel's current title.
                        if (_skillTitleChange.boost_skill == int.Parse(skill["skill_type"].ToString()))
                        {
                            _mSkillPanel[COST_COUNTER - 1].skillText.text = _skillTitleChange.boost_skill_str + _skillTitleChange.skill_str;
                        }
                        else if (_skillTitleChange.leader_skill == int.Parse(skill["skill_type"].ToString()))
                        {
                            _mSkillPanel[COST_COUNTER - 1].skillText.text = _skillTitleChange.leader_skill_str + _skillTitleChange.skill_str;
                        }
                    }
                    // These locals are declared inside the loop, so each lambda below captures its
                    // own skill's values rather than those of the last skill.
                    string skillName = skill["name"].ToString();
                    string skillLevel = skill["level"].ToString();
                    string skillExp = skill["exp"].ToString();
                    string skillExplain = skill["explain"].ToString();
                    // EventDelegate.Set replaces the button's existing onClick handlers, so
                    // running this method again does not stack up handlers.
                    EventDelegate.Set(_mSkillPanel[COST_COUNTER - 1].skillDetail.onClick, () => {
                        OnPressedSkillDetailBtn(skillName, skillLevel, skillExp, skillExplain);
                    });

                    COST_COUNTER++;
                }
                // Stops after the first unit whose user_unit_id matches, even if more entries
                // carry the same id.
                break;
			}
		}

        // Same price and balance logic as the skill-inheritance panel, written into
        // StatusWindow/CationText instead.
        var cost = GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().yeen_cost;
        long yeenOriginal = System.Convert.ToInt64(
            GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().yeen_cost /
            (1f - DockResponseManager.mixed_discount_rate));

        var result = (long)DockResponseManager.user["yeen"] - cost;
        var u_yeen = (long)DockResponseManager.user["yeen"];
        bool isDiscounted = yeenOriginal != cost;

        //合成する予定のMS/パイロットの消費資金。
        if (result >= 0)
        {
            //合成割引時の表示
            if (isDiscounted)
            {
                if (u_yeen < 1000000000L)
                {
                    detailContainer.Find("StatusWindow/CationText/Label").GetComponent<UILabel>().text
                        = "強化資金 "
                        + string.Format("[ffffff][s]{0:#,0}[/s][-] → ", yeenOriginal)
                        + string.Format("[ffff00]{0:#,0}[-]", cost)
                        + "\n資金 "
                        + string.Format("{0:#,0}", u_yeen)
                        + " → "
                        + string.Format("[ff0000]{0:#,0}[-]", result) + "\n[ff0000]※素材に使用したMSはいなくなります。";
                }
                else
                {
                    detailContainer.Find("StatusWindow/CationText/Label").GetComponent<UILabel>().text
                    = "強化資金 "
                    + string.Format("[ffffff][s]{0:#,0}[/s][-] → ", yeenOriginal)
                    + string.Format("[ffff00]{0:#,0}[-]", cost)
                    + "\n資金 "
                    + string.Format("{0:#,0}", u_yeen) + "\n   → "
                    + string.Format("[ff0000]{0:#,0}[-]", result) + "\n[ff0000]※素材に使用したMSはいなくなります。";
                }

                //非割引時の表示
            } else {
                if (u_yeen < 1000000000L)
                {
                    detailContainer.Find("StatusWindow/CationText/Label").GetComponent<UILabel>().text
                    = "強化資金 "
                    + string.Format("{0:#,0}", cost)
                    + "\n資金 "
                    + string.Format("{0:#,0}", u_yeen)
                    + " → "
                    + string.Format("[ff0000]{0:#,0}[-]", result) + "\n[ff0000]※素材に使用したMSはいなくなります。";
                }
                else
                {
                    detailContainer.Find("StatusWindow/CationText/Label").GetComponent<UILabel>().text
                    = "強化資金 "
                    + string.Format("{0:#,0}", cost)
                    + "\n資金 "
                    + string.Format("{0:#,0}", u_yeen) + "\n   → "
                    + string.Format("[ff0000]{0:#,0}[-]", result) + "\n[ff0000]※素材に使用したMSはいなくなります。";
                }
            }
        }
        else
        {
            if(isDiscounted)
            {
                detailContainer.Find("StatusWindow/CationText/Label").GetComponent<UILabel>().text
                = "[ff0000]※強化資金が不足しています。[-]"
                + "\n所持資金 : " + string.Format("{0:#,0}", u_yeen)
                + "\n強化資金 "
                + string.Format("[ffffff][s]{0:#,0}[/s][-] → ", yeenOriginal)
                + string.Format("[ffff00]{0:#,0}[-]", cost);
            }
            else
            {
                detailContainer.Find("StatusWindow/CationText/Label").GetComponent<UILabel>().text
                = "[ff0000]※強化資金が不足しています。[-]"
                + "\n所持資金 : " + string.Format("{0:#,0}", u_yeen)
                + "\n強化資金 : "
                + string.Format("{0:#,0}", cost);
            }

            Transform buttonKessin = GameObject.FindGameObjectWithTag("DetailPopPanel").transform
            .Find("Popup/DesitionBtn");
            buttonKessin.GetComponent<UIButton>().isEnabled = false;
            buttonKessin.Find("Label").GetComponent<UILabel>().alpha = 0.5f;
        }
    }

    /**
     ************************
     * MS画面表示 *
     ************************
     * *up_unit:合成又は強化前のMSのユニットデータ
     * 戻り値:なし
     */
    void MSSetting(IDictionary up_unit = null) {
		
		// dumy_unit is the preview of the unit after the operation. up_unit, either the argument
		// or the manager's up_unit, is the same unit before it. Each value of the preview that is
		// higher is drawn in cyan with the [00ffff] color tag, or shown as "before -> after".
		IDictionary unit = GameObject.Find ("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager> ().dumy_unit;
		
        IDictionary param = new Dictionary<string, object>();
        
		param.Add("unit_id", unit["unit_id"]);
		
		baseUnitId = unit["unit_id"].ToString();
		
		// The image goes into the MSFrame under this popup's own Container, while all text is
		// written through the tagged DetailContainer.
		GameObject MSFrame = transform.Find("Container/StatusWindow/MSFrame").transform.gameObject;
		GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(param, MSFrame, DockImage.For.MS);
		
		Transform detailContainer = GameObject.FindGameObjectWithTag("DetailContainer").transform;
		
		if(up_unit == null) {
            up_unit = GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().up_unit;
		}
		
		detailContainer.Find("StatusWindow/Name").GetComponent<UILabel>().text = unit["ms_name"].ToString();

		UISprite spRarity = detailContainer.Find("StatusWindow/MSFrame/Rarity").GetComponent<UISprite>();
        spRarity.spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRarity(unit["rarity"].ToString());

		UISprite spType = detailContainer.Find("StatusWindow/MSFrame/Type").GetComponent<UISprite>();
        spType.spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(unit["ms_type"].ToString());

        // Same blink setup as the material side, using the preview unit's ms_type.
        if (unit.Contains("special_effects"))
        {
            baseShowSpecialEffets = true;
            baseShowSpecialEffetsIcon = detailContainer.Find("StatusWindow/MSFrame/Type").gameObject;
            baseShowSpecialEffetsType = unit["ms_type"].ToString();
        }
        
		// Unit experience runs on a scale of 100 per level. With exp 35, NextLevel shows 65 and
		// the bar is set to 0.35.
		int toNextExp = 100 - int.Parse(unit["exp"].ToString ());
		int currentExp = int.Parse(unit["exp"].ToString ());
		
		// A level gain colors both level and NextLevel. Without one, NextLevel is colored only if
		// exp rose, so a unit going from 20 to 35 exp at the same level shows a cyan 65.
		if(int.Parse(unit["level"].ToString()) > int.Parse(up_unit["level"].ToString())) {
			detailContainer.Find("StatusWindow/Level").GetComponent<UILabel>().text = "[00ffff]" + unit["level"].ToString() + "/" + unit["max_level"].ToString();
			detailContainer.Find("StatusWindow/NextLevel").GetComponent<UILabel>().text = "[00ffff]" + toNextExp.ToString();
		} else {
			detailContainer.Find("StatusWindow/Level").GetComponent<UILabel>().text = unit["level"].ToString() + "/" + unit["max_level"].ToString();
			if(int.Parse(unit["exp"].ToString()) > int.Parse(up_unit["exp"].ToString())) { 
				detailContainer.Find("StatusWindow/NextLevel").GetComponent<UILabel>().text = "[00ffff]" + toNextExp.ToString();
			} else {
				detailContainer.Find("StatusWindow/NextLevel").GetComponent<UILabel>().text = toNextExp.ToString();
			}
		}

		detailContainer.Find("StatusWindow/NextLevelBar").GetComponent<UISlider>().value = currentExp / 100f;
		
        // Each of the four limit icons gets its sprite from the limit-over count together with its
        // position, 1 to 4.
        int limitover_part = int.Parse(unit["limitover_part"].ToString());
        detailContainer.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByLimitCountAndTick(limitover_part, 1);
        detailContainer.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByLimitCountAndTick(limitover_part, 2);
        detailContainer.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByLimitCountAndTick(limitover_part, 3);
        detailContainer.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByLimitCountAndTick(limitover_part, 4);
        
		sum.remodelingSum (unit, remodelingLabel, remodelingPanel);
		sum2.remodelingSum (up_unit, remodelingLabel, remodelingPanel);

        // isAwakeMS becomes true when attack or defense rises. In the awakening scene that labels
        // the newly opened skill slot.
        bool isAwakeMS = false;
		// When attack rises, the label reads as "1200 [00ffff] -> 1350": the old value, then the
		// new one in cyan.
		if(int.Parse(unit["ms_attack"].ToString()) > int.Parse(up_unit["ms_attack"].ToString())) {
            isAwakeMS = true;
            detailContainer.Find("StatusWindow/Attack").GetComponent<UILabel>().text = up_unit["ms_attack"].ToString() + " [00ffff] -> " + unit["ms_attack"].ToString();
		} else {
            detailContainer.Find("StatusWindow/Attack").GetComponent<UILabel>().text = unit["ms_attack"].ToString();
		}



        if (int.Parse(unit["ms_defense"].ToString()) > int.Parse(up_unit["ms_defense"].ToString()))
        {
            isAwakeMS = true;
            detailContainer.Find("StatusWindow/Defense").GetComponent<UILabel>().text = up_unit["ms_defense"].ToString() + " [00ffff] -> " + unit["ms_defense"].ToString();
        }
        else
        {
            detailContainer.Find("StatusWindow/Defense").GetComponent<UILabel>().text = unit["ms_defense"].ToString();
        }

		// Field type "0" turns on both type sprites with their current names, "1" shows type1 with
		// the ground icon, and "2" shows type1 with the space icon. Other values change nothing.
		switch (unit ["field_type"].ToString ()) {
		case "0":
			detailContainer.Find ("StatusWindow/FieldType/type1/Sprite").gameObject.SetActive (true);
			detailContainer.Find ("StatusWindow/FieldType/type2/Sprite").gameObject.SetActive (true);
			break;
		case "1":
			detailContainer.Find ("StatusWindow/FieldType/type1/Sprite").gameObject.SetActive (true);
			detailContainer.Find ("StatusWindow/FieldType/type1/Sprite").GetComponent<UISprite> ().spriteName = "ico_rand_ground_s";
			break;
		case "2":
			detailContainer.Find ("StatusWindow/FieldType/type1/Sprite").gameObject.SetActive (true);
			detailContainer.Find ("StatusWindow/FieldType/type1/Sprite").GetComponent<UISprite> ().spriteName = "ico_rand_space_s";
			break;
		}

        IList skills = unit["skills"] as IList;

        // A missing max_skill reads as 0, which leaves no free-slot panel and makes the placement
        // loop below run zero times.
        int MaximumNumberOfSkill = unit.Contains("max_skill") ? GAWUtils.GetInt(unit, "max_skill") : 0; // 最大スキル数(int)
        int awake_count = 0; // 覚醒回数
        if (unit.Contains("awake_count"))
        {
            awake_count = int.Parse(unit["awake_count"].ToString());
        }

        // TitleChange returns one skill-type entry per base skill slot, which is read as
        // skillChange[0] for panel 1 and onward. The placement loop below clears an entry to 0
        // once a skill fills it.
        List<int> skillChange = _skillTitleChange.TitleChange(MaximumNumberOfSkill, awake_count, _skillPanel);

        // When the preview has fewer skills than its maximum, the loop runs exactly once, with a
        // equal to MaximumNumberOfSkill. It opens the last panel and marks it empty ("-"), or, in
        // the awakening scene when attack or defense rose, as a newly opened slot.
        if(skills.Count < MaximumNumberOfSkill) {
            for (int a = MaximumNumberOfSkill; a <= MaximumNumberOfSkill; a++)
            {
                Transform _skillPanel = GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/SkillPanel" + string.Format("{0}", a));
                _skillPanel.gameObject.SetActive(true);
                int cnt = a;
                string awake_now_skillinfo = "-";
                if(isAwakeMS && Application.loadedLevelName == "DockMSAwake"){
                    awake_now_skillinfo = "[00ffff]スキル枠開放";
                }

                GAWUtils.SetSkillSlotOpenInfo(_skillPanel, awake_now_skillinfo);
            }
        }

        if (skills.Count > 0)
        {
            int SKILL_COUNT = 1;
            int UNTYPED_SKILL_COUNT = 1;
            int jdge = 1;
            bool isAwake = GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().awake_executable > 0;
            IList upSkills = up_unit["skills"] as IList;
            foreach (IDictionary skill in skills)
            {
                int slotnumber = int.Parse(skill["slot"].ToString());
                // Untyped skills go to panels in order of appearance, counted by
                // UNTYPED_SKILL_COUNT from 1. A typed skill instead searches skillChange for its
                // type.
                SKILL_COUNT = UNTYPED_SKILL_COUNT;
                if (skill.Contains("skill_type"))
                {
                    SKILL_COUNT = 1;
                    // The search takes the first slot whose entry equals skill_type and zeroes it,
                    // so a second skill of the same type lands in the next matching slot. If no
                    // entry matches, SKILL_COUNT ends at MaximumNumberOfSkill + 1 and that panel
                    // name is looked up.
                    for (int a = 0; a < MaximumNumberOfSkill; a++)
                    {
                        if (skillChange[SKILL_COUNT - 1] == int.Parse(skill["skill_type"].ToString()))
                        {
                            skillChange[SKILL_COUNT - 1] = 0;
                            break;
                        }

                        SKILL_COUNT++;
                    }
                }
                // The before-state skill is paired by list position (jdge counts every skill from
                // 1). up_unit must therefore list at least as many skills as the preview, in the
                // same order.
                IDictionary upSkill = upSkills[jdge - 1] as IDictionary;
                Transform _skillPanel = GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/SkillPanel" + string.Format("{0}", SKILL_COUNT));
                _skillPanel.gameObject.SetActive(true);

                string skill_info = string.Format("{0} Lv{1}", skill["name"].ToString(), skill["level"].ToString());
                int slotMaxLevel = int.Parse(skill["max_level"].ToString());
                int nowMaxLevel = int.Parse(upSkill["max_level"].ToString());
                // 覚醒で強化されたスキルなら
                if (Application.loadedLevelName == "DockMSAwake" && nowMaxLevel != slotMaxLevel)
                {
                    skill_info += " [00ffff]Lv上限+5";
                }
                _skillPanel.Find("Skilltext").gameObject.SetActive(true);
                _skillPanel.Find("Skill").gameObject.SetActive(true);

                _skillPanel.Find("Skill").GetComponent<UILabel>().text = skill_info;
                // Skills without exp show only name and level. With exp, the next-level row is
                // shown and compared against the before-state skill of the same name.
                if (skill["exp"] != null)
                {
                    _skillPanel.Find("nextleveltext").gameObject.SetActive(true);
                    _skillPanel.Find("SkillNextLevelBar").gameObject.SetActive(true);
                    _skillPanel.Find("NextLevel").gameObject.SetActive(true);

                    // A skill needs level² × 10 + 1 exp for its level. At level 3 that is 91, so
                    // 40 exp leaves 51 to go and fills the bar to 40 / 91, about 0.44.
                    double nextExp = System.Math.Pow(int.Parse(skill["level"].ToString()), 2) * 10 + 1; 
                    double skillToNextExp = nextExp - int.Parse(skill["exp"].ToString());
                    int skillCurrentExp = int.Parse(skill["exp"].ToString());

                    _skillPanel.Find("SkillNextLevelBar").GetComponent<UISlider>().value = (float)(skillCurrentExp / nextExp);
                    _skillPanel.Find("NextLevel").GetComponent<UILabel>().text = skillToNextExp.ToString();

                    // This second comparison matches by name, not position. A changed level
                    // recolors the name line, and a changed remaining exp recolors NextLevel.
                    IList upSkills2 = up_unit["skills"] as IList;
                    foreach (IDictionary skill2 in upSkills2)
                    {
                        if (skill["name"].ToString().Equals(skill2["name"].ToString()))
                        {
                            if (!skill["level"].ToString().Equals(skill2["level"].ToString()))
                            {
                                skill_info = string.Format("{0} Lv{1}"
                                    , skill["name"].ToString()
                                    , skill["level"].ToString());
                                _skillPanel.Find("Skill").GetComponent<UILabel>().text =
                                    "[00ffff]" + skill_info;
                            }
                            double nextExp2 = System.Math.Pow(int.Parse(skill2["level"].ToString()), 2) * 10 + 1;
                            double toNextExp2 = nextExp2 - int.Parse(skill2["exp"].ToString());

                            if (skillToNextExp != toNextExp2)
                            {
                                _skillPanel.Find("NextLevel").GetComponent<UILabel>().text
                                    = "[00ffff]" + skillToNextExp.ToString();
                            }
                        }

                    }
                }

                // Only untyped skills advance the untyped panel counter. jdge advances for every
                // skill to keep the positional pairing.
                if (!skill.Contains("skill_type"))
                {
                    UNTYPED_SKILL_COUNT = UNTYPED_SKILL_COUNT + 1;
                }
                jdge = jdge + 1;

            }
        }
		
		// Cost uses the same "before -> after" form as attack, with the tag [ffcc82] in place of
		// cyan.
		if(int.Parse(unit["ms_cost"].ToString()) > int.Parse (up_unit["ms_cost"].ToString())) {
			detailContainer.Find("StatusWindow/TotalCost").GetComponent<UILabel>().text = up_unit["ms_cost"].ToString() + " [ffcc82] -> " + unit["ms_cost"].ToString();
		} else {
			detailContainer.Find("StatusWindow/TotalCost").GetComponent<UILabel>().text = unit ["ms_cost"].ToString ();
		}

		if(float.Parse(unit["movement"].ToString()) > float.Parse(up_unit["movement"].ToString())) {
			detailContainer.Find("StatusWindow/Movement").GetComponent<UILabel>().text = "[00ffff]" + unit["movement"].ToString();
		} else {
			detailContainer.Find("StatusWindow/Movement").GetComponent<UILabel>().text = unit["movement"].ToString();
		}

        // Speed is compared only when both units carry the key. Otherwise the Speed label keeps
        // what it held.
        if (unit.Contains("speed") && up_unit.Contains("speed"))
        {
            if (int.Parse(unit["speed"].ToString()) > int.Parse(up_unit["speed"].ToString()))
            {
                detailContainer.Find("StatusWindow/Speed").GetComponent<UILabel>().text = "[00ffff]" + unit["speed"].ToString();
            }
            else
            {
                detailContainer.Find("StatusWindow/Speed").GetComponent<UILabel>().text = unit["speed"].ToString();
            }
        }
	}
	
	/// <summary>
	/// Fills the pilot window: the base pilot preview against its before state, three skill panels
	/// by slot, the material pilot with its list of inheritable skills, and the fund text. Like the
	/// MS path, it sets baseUnitId and materialUnitId for ExecuteMixing.
	/// </summary>
	void PilotSetting() {
		
		Transform detailContainer = GameObject.FindGameObjectWithTag("DetailContainer").transform;
		Transform pilotStatusWindow = detailContainer.transform.Find ("PilotStatusWindow");
		
		IDictionary unit = GameObject.Find ("DockPRMixSceneScript").GetComponent<DockPRMixSceneManager> ().dumy_unit;
		
		IDictionary param = new Dictionary<string, object>();
		
		// Pilot images are requested with the key pilot_id, which takes the unit's unit_id value.
		param.Add("pilot_id", unit["unit_id"]);
		
		baseUnitId = unit["unit_id"].ToString();
		
		GameObject MSFrame = transform.Find("Container/PilotStatusWindow/MSFrame").transform.gameObject;
		GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(param, MSFrame, DockImage.For.PILOT);
		
		detailContainer.Find("PilotStatusWindow/Name").GetComponent<UILabel>().text = unit["pilot_name"].ToString();
		detailContainer.Find("PilotStatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRarity(unit["rarity"].ToString());

        // The pilot manager's up_unit is the before state. The level and exp highlighting repeats
        // MSSetting's rules on PilotStatusWindow.
        IDictionary up_unit = GameObject.Find("DockPRMixSceneScript").GetComponent<DockPRMixSceneManager>().up_unit;

        int toNextExp = 100 - int.Parse(unit["exp"].ToString());
        int currentExp = int.Parse(unit["exp"].ToString());

        if (int.Parse(unit["level"].ToString()) > int.Parse(up_unit["level"].ToString()))
        {
            detailContainer.Find("PilotStatusWindow/Level").GetComponent<UILabel>().text = "[00ffff]" + unit["level"].ToString() + "/" + unit["max_level"].ToString();
            detailContainer.Find("PilotStatusWindow/NextLevel").GetComponent<UILabel>().text = "[00ffff]" + toNextExp.ToString();
        }
        else
        {
            detailContainer.Find("PilotStatusWindow/Level").GetComponent<UILabel>().text = unit["level"].ToString() + "/" + unit["max_level"].ToString();
            if (int.Parse(unit["exp"].ToString()) > int.Parse(up_unit["exp"].ToString()))
            {
                detailContainer.Find("PilotStatusWindow/NextLevel").GetComponent<UILabel>().text = "[00ffff]" + toNextExp.ToString();
            }
            else {
                detailContainer.Find("PilotStatusWindow/NextLevel").GetComponent<UILabel>().text = toNextExp.ToString();
            }
        }

        detailContainer.Find("PilotStatusWindow/NextLevelBar").GetComponent<UISlider>().value = currentExp / 100f;

        int limitover_part = int.Parse(unit["limitover_part"].ToString());
        detailContainer.Find("PilotStatusWindow/limit01").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByLimitCountAndTick(limitover_part, 1);
        detailContainer.Find("PilotStatusWindow/limit02").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByLimitCountAndTick(limitover_part, 2);
        detailContainer.Find("PilotStatusWindow/limit03").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByLimitCountAndTick(limitover_part, 3);
        detailContainer.Find("PilotStatusWindow/limit04").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByLimitCountAndTick(limitover_part, 4);

        // Pilot attack and defense are parsed as floats and shown with a percent sign, for example
        // "10% [00ffff] -> 12%".
        if (float.Parse(unit["attack"].ToString()) > float.Parse (up_unit["attack"].ToString())) {
            detailContainer.Find("PilotStatusWindow/Attack").GetComponent<UILabel>().text =
                string.Format("{0}% [00ffff] -> {1}%", up_unit["attack"].ToString(), unit["attack"].ToString());

        } else {
            detailContainer.Find("PilotStatusWindow/Attack").GetComponent<UILabel>().text
                = string.Format("{0}%", unit["attack"].ToString());
		}

        if (float.Parse(unit["defense"].ToString()) > float.Parse(up_unit["defense"].ToString()))
        {
            detailContainer.Find("PilotStatusWindow/Defense").GetComponent<UILabel>().text =
                string.Format("{0}% [00ffff] -> {1}%", up_unit["defense"].ToString(), unit["defense"].ToString());
        }
        else
        {
            detailContainer.Find("PilotStatusWindow/Defense").GetComponent<UILabel>().text
                = string.Format("{0}%", unit["defense"].ToString());
        }



        int max_skill_pilot = int.Parse(unit["max_skill"].ToString());
		
		// All three panels are reset to "-" with their exp rows hidden before filling, so a slot
		// without a skill shows no leftover values. Panels above max_skill are then hidden, and a
		// max_skill of 2 shows panels 1 and 2.
		Transform skillPanel1 = pilotStatusWindow.Find ("SkillPanel1");
		Transform skillPanel2 = pilotStatusWindow.Find ("SkillPanel2");
		Transform skillPanel3 = pilotStatusWindow.Find ("SkillPanel3");

        bool frag1 = (max_skill_pilot >= 1);
        bool frag2 = (max_skill_pilot >= 2);
        bool frag3 = (max_skill_pilot >= 3);

        //スキル初期化
        skillPanel1.Find("Skill").GetComponent<UILabel>().text = "-";
        skillPanel2.Find("Skill").GetComponent<UILabel>().text = "-";
        skillPanel3.Find("Skill").GetComponent<UILabel>().text = "-";

        skillPanel1.Find("nextleveltext").gameObject.SetActive(false);
        skillPanel1.Find("SkillNextLevelBar").gameObject.SetActive(false);
        skillPanel1.Find("NextLevel").gameObject.SetActive(false);

        skillPanel2.Find("nextleveltext").gameObject.SetActive(false);
        skillPanel2.Find("SkillNextLevelBar").gameObject.SetActive(false);
        skillPanel2.Find("NextLevel").gameObject.SetActive(false);


        skillPanel3.Find("nextleveltext").gameObject.SetActive(false);
        skillPanel3.Find("SkillNextLevelBar").gameObject.SetActive(false);
        skillPanel3.Find("NextLevel").gameObject.SetActive(false);

        //使用可能スキル数ごとの表示を制御。
        skillPanel1.gameObject.SetActive(frag1);
        skillPanel2.gameObject.SetActive(frag2);
        skillPanel3.gameObject.SetActive(frag3);

        // Skills are placed by their own slot number. Slots other than 1, 2 or 3 are not shown.
        IList skills = unit["skills"] as IList;
        
        foreach (IDictionary skill in skills)
        {
            int slotnumber = int.Parse(skill["slot"].ToString());

            if (slotnumber == 1) { SetSkillPanel(skillPanel1, skill, up_unit); }
            else if (slotnumber == 2) { SetSkillPanel(skillPanel2, skill, up_unit); }
            else if (slotnumber == 3) { SetSkillPanel(skillPanel3, skill, up_unit); }
		}
		
		if(int.Parse(unit["total_cost"].ToString()) > int.Parse (up_unit["total_cost"].ToString())) {
			detailContainer.Find("PilotStatusWindow/TotalCost").GetComponent<UILabel>().text = up_unit["total_cost"].ToString() + " [ffcc82] -> " + unit["total_cost"].ToString();
		} else {
			detailContainer.Find("PilotStatusWindow/TotalCost").GetComponent<UILabel>().text = unit ["total_cost"].ToString ();
		}
		
		// Only the first pilot whose user_unit_id matches is used, through the break at the end of
		// the match.
		IList pilots = DockResponseManager.pilots;
		string material_user_unit_id = GameObject.Find ("DockPRMixSceneScript").GetComponent<DockPRMixSceneManager> ().material_user_unit_id;

        foreach (IDictionary pilot in pilots)
        {
			
			if(pilot["user_unit_id"].ToString() == material_user_unit_id) {
				
				IDictionary param2 = new Dictionary<string, object>();
				
				param2.Add("pilot_id", pilot["unit_id"]);
				
				materialUnitId = pilot["unit_id"].ToString();
				
				GameObject MSFrame2 = detailContainer.Find("PilotStatusWindow/m_MSFrame").transform.gameObject;
				GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(param2, MSFrame2, DockImage.For.PILOT);
				
				detailContainer.Find("PilotStatusWindow/m_Name").GetComponent<UILabel>().text = pilot["pilot_name"].ToString();
				detailContainer.Find("PilotStatusWindow/m_MSFrame/Rarity").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRarity(pilot["rarity"].ToString());

				// Pilots with pilot_type "11" get no level text on the material frame.
				if(pilot["pilot_type"].ToString() != "11") {
					detailContainer.Find("PilotStatusWindow/m_MSFrame/Level").GetComponent<UILabel>().text = "Lv." + pilot["level"].ToString() +"/" + pilot["max_level"].ToString ();
				}

				IList skills2 = pilot["skills"] as IList;
				
				if(skills2.Count > 0) {
				
					List<string> skillPanelItems = GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("PilotStatusWindow/m_SkillPanel/SkillList").GetComponent<UIPopupList>().items;
					
					materialUnitSkillMap = new Dictionary<int, IDictionary>();
					
					bool addable = true;
					
					// A base pilot whose skill count already equals max_skill cannot take a new
					// skill, so nothing is listed. Otherwise only material skills whose names the
					// base lacks are listed and mapped.
					IList pilotSkills = unit["skills"] as IList;
					if(int.Parse(unit["max_skill"].ToString()) == pilotSkills.Count) {
						addable = false;
					} else {
						foreach(IDictionary skill2 in skills2) {
							
							bool have = false;
							foreach(IDictionary skill in pilotSkills) {
								if(skill2["name"].ToString().Equals(skill["name"])) {
									have = true;
									break;
								}
							}
							
							if(!have) {
								int slot = System.Convert.ToInt32(skill2["slot"]);
								string showText = string.Format("{0}. {1} Lv{2}", skill2["slot"].ToString(), skill2["name"].ToString(), skill2["level"].ToString());
								skillPanelItems.Add(showText);
								// Same keying as in MSSkillPartsSetting: the key is slotId at the
								// time of adding, which equals the list position only from an
								// empty list and slotId 0.
								materialUnitSkillMap[slotId] = skill2; 
								slotId++;
							}
						}
					}
					
					// The red message replaces the list in two cases: the base is full, or every
					// material skill name is already owned.
					if(skillPanelItems.Count <= 0 || !addable) {
						string text = "[ff0000]継承可能なスキルがありません。";
						if(!addable) {
							text = "[ff0000]これ以上スキルを継承できません。"; 
						}
						detailContainer.transform.Find("PilotStatusWindow/m_SkillPanel/Skill").GetComponent<UILabel>().text = text;
						detailContainer.transform.Find("PilotStatusWindow/m_SkillPanel/SkillList").gameObject.SetActive(false);
					} else {
						// When the material's skill_ms flag is missing or 0, a final "don't
						// inherit" item is added with no map entry. Selecting it makes the map
						// lookup return null, so no skill is sent.
						int ms_skill_flag = pilot.Contains("skill_ms") ? GAWUtils.GetInt(pilot, "skill_ms") : 0; // MSスキル継承フラグ
						if (ms_skill_flag == 0) {
							skillPanelItems.Add("継承しない");
						}
					}
				} else {
					detailContainer.transform.Find("PilotStatusWindow/m_SkillPanel").gameObject.SetActive(false);
				}
				
				break;
			}
		}

        // Same price and balance logic as the MS panels, written into PilotStatusWindow/CationText
        // with the pilot removal warning.
        var cost = GameObject.Find("DockPRMixSceneScript").GetComponent<DockPRMixSceneManager>().yeen_cost;
        long yeenOriginal = System.Convert.ToInt64(
            GameObject.Find("DockPRMixSceneScript").GetComponent<DockPRMixSceneManager>().yeen_cost /
            (1f - DockResponseManager.mixed_discount_rate));

        var result = (long)DockResponseManager.user["yeen"] - cost;
        var u_yeen = (long)DockResponseManager.user["yeen"];
        bool isDiscounted = yeenOriginal != cost;

        //合成する予定のMS/パイロットの消費資金。
        if (result >= 0)
        {
            //合成割引時の表示
            if (isDiscounted)
            {
                if (u_yeen < 1000000000L)
                {
                    detailContainer.Find("PilotStatusWindow/CationText/Label").GetComponent<UILabel>().text
                        = "強化資金 "
                        + string.Format("[ffffff][s]{0:#,0}[/s][-] → ", yeenOriginal)
                        + string.Format("[ffff00]{0:#,0}[-]", cost)
                        + "\n資金 "
                        + string.Format("{0:#,0}", u_yeen)
                        + " → "
                        + string.Format("[ff0000]{0:#,0}[-]", result) + "\n[ff0000]※利用したパイロットはいなくなります。[-]";
                }
                else
                {
                    detailContainer.Find("PilotStatusWindow/CationText/Label").GetComponent<UILabel>().text
                    = "強化資金 "
                    + string.Format("[ffffff][s]{0:#,0}[/s][-] → ", yeenOriginal)
                    + string.Format("[ffff00]{0:#,0}[-]", cost)
                    + "\n資金 "
                    + string.Format("{0:#,0}", u_yeen) + "\n   → "
                    + string.Format("[ff0000]{0:#,0}[-]", result) + "\n[ff0000]※利用したパイロットはいなくなります。[-]";
                }

                //非割引時の表示
            } else {
                if (u_yeen < 1000000000L)
                {
                    detailContainer.Find("PilotStatusWindow/CationText/Label").GetComponent<UILabel>().text
                    = "強化資金 "
                    + string.Format("{0:#,0}", cost)
                    + "\n資金 "
                    + string.Format("{0:#,0}", u_yeen)
                    + " → "
                    + string.Format("[ff0000]{0:#,0}[-]", result) + "\n[ff0000]※利用したパイロットはいなくなります。[-]";
                }
                else
                {
                    detailContainer.Find("PilotStatusWindow/CationText/Label").GetComponent<UILabel>().text
                    = "強化資金 "
                    + string.Format("{0:#,0}", cost)
                    + "\n資金 "
                    + string.Format("{0:#,0}", u_yeen) + "\n   → "
                    + string.Format("[ff0000]{0:#,0}[-]", result) + "\n[ff0000]※利用したパイロットはいなくなります。[-]";
                }
            }
        }
        else
        {
            if (isDiscounted)
            {
                detailContainer.Find("PilotStatusWindow/CationText/Label").GetComponent<UILabel>().text
                = "[ff0000]※強化資金が不足しています。[-]"
                + "\n所持資金 : " + string.Format("{0:#,0}", u_yeen)
                + "\n強化資金 "
                + string.Format("[ffffff][s]{0:#,0}[/s][-] → ", yeenOriginal)
                + string.Format("[ffff00]{0:#,0}[-]", cost);
            }
            else
            {
                detailContainer.Find("PilotStatusWindow/CationText/Label").GetComponent<UILabel>().text
                = "[ff0000]※強化資金が不足しています。[-]"
                + "\n所持資金 : " + string.Format("{0:#,0}", u_yeen)
                + "\n強化資金 : "
                + string.Format("{0:#,0}", cost);
            }

            Transform buttonKessin = GameObject.FindGameObjectWithTag("DetailPopPanel").transform
            .Find("Popup/DesitionBtn");
            buttonKessin.GetComponent<UIButton>().isEnabled = false;
            buttonKessin.Find("Label").GetComponent<UILabel>().alpha = 0.5f;
        }
    }
	
    /// <summary>
    /// Shows one pilot skill in the given panel. It applies the same exp formula, level² × 10 + 1,
    /// and the same cyan highlighting as MSSetting, comparing against the before-state skill with
    /// the same name in up_unit.
    /// </summary>
    void SetSkillPanel(Transform skillPanel, IDictionary skill, IDictionary up_unit) {
        string skill_info = string.Format("{0} Lv{1}", skill["name"].ToString(), skill["level"].ToString());

        skillPanel.Find("Skill").gameObject.SetActive(true);
        skillPanel.Find("Skill").GetComponent<UILabel>().text = skill_info;
        // Without exp the panel keeps the exp row hidden, since PilotSetting reset and hid it
        // beforehand.
        if (skill["exp"] != null)
        {
            skillPanel.Find("nextleveltext").gameObject.SetActive(true);
            skillPanel.Find("SkillNextLevelBar").gameObject.SetActive(true);
            skillPanel.Find("NextLevel").gameObject.SetActive(true);
            double nextExp = System.Math.Pow(
                int.Parse(skill["level"].ToString()), 2) * 10 + 1;
            double toNextExp = nextExp - int.Parse(skill["exp"].ToString());

            int currentExp = int.Parse(skill["exp"].ToString());
            skillPanel.Find("SkillNextLevelBar").GetComponent<UISlider>().value = (float)(currentExp / nextExp);
            skillPanel.Find("NextLevel").GetComponent<UILabel>().text = toNextExp.ToString();

            IList skills2 = up_unit["skills"] as IList;

            // Every before-state skill with the same name is compared. A changed level recolors
            // the name, and a different remaining exp recolors NextLevel.
            foreach (IDictionary skill2 in skills2)
            {
                if (skill["name"].ToString().Equals(skill2["name"].ToString()))
                {
                    if (!skill["level"].ToString().Equals(skill2["level"].ToString()))
                    {
                        skill_info = string.Format("{0} Lv{1}", skill["name"].ToString(), skill["level"].ToString());

                        skillPanel.Find("Skill").GetComponent<UILabel>().text = "[00ffff]" + skill_info;
                    }
                    double nextExp2 = System.Math.Pow(int.Parse(skill2["level"].ToString()), 2) * 10 + 1;
                    double toNextExp2 = nextExp2 - int.Parse(skill2["exp"].ToString());
                    
                   
                    if (toNextExp != toNextExp2)
                    {
                        skillPanel.Find("NextLevel").GetComponent<UILabel>().text = "[00ffff]" + toNextExp.ToString();
                    }
                }

            }
        }


    }
    
    /// <summary>
    /// The decision button is disabled before the request is built, so a second tap cannot start
    /// another request while this one runs.
    /// </summary>
    public void OnPressedDecisionBtn() {
        GameObject.FindGameObjectWithTag("DetailPopPanel").transform.Find("Popup/DesitionBtn").GetComponent<UIButton>().isEnabled = false;
		this.ExecuteMixing ();
	}

    /// <summary>
    /// Posts an awakening request for the unit stored under dock_user_unit_id. On success it stores
    /// the response, updates the unit, hands the unit id and item ids to AwakeAnimationManager, and
    /// loads the awakening animation.
    /// </summary>
    private void ExecuteAwake()
    {

        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON)
            , Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

        var api = "/api/unit/awake";
        // The unit before awakening is kept in ProvisionalData under "ms_up_unit". The request
        // then asks for its awake_count plus one.
        IDictionary upUnit = GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().awaked_unit;
        Evmelio.Common.SingletonMonoBehaviour<ProvisionalData>.Instance.SetData(
            "ms_up_unit", upUnit);

        var req = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest(
            FenvaTo.GameConfig.ServerDomain + api);

        // リクエスト、レスポンス正常時成功処理
        req.SuccessRequestEvent += delegate (FenvaTo.ServerRequest.ServerRequestJson reqJson, IDictionary json)
                {
                    // A fresh DockResponse holds this reply's error. A code other than 0 together
                    // with a non-empty message shows the error and skips all state updates.
                    DockResponseManager.m_response = new DockResponse();
                    DockResponseManager.m_response.error = new Error();


                    IDictionary error = reqJson.Error;

                    // The JSON parser returns whole numbers as long, so the value is unboxed to
                    // long before narrowing. Unboxing straight to int would throw.
                    DockResponseManager.m_response.error.error_code = (int)(long)error["error_code"];
                    DockResponseManager.m_response.error.error_message = (string)error["error_message"];

                    Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code
                    + " error_message : " + DockResponseManager.m_response.error.error_message);


                    if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
                    {
                        Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance
                            .ShowError(DockResponseManager.m_response.error.error_code,
                                    DockResponseManager.m_response.error.error_message,
                                    null, string.Empty);
                    }
                    else
                    {
                        // The order matters: the shared data is stored and the unit updated before
                        // the animation target loads, so the next screen reads the new state.
                        DockResponseManager.SetData(json);

                        DockResponseManager.UpdateUnitData(json["unit"] as IDictionary);

                        DockResponseManager.mixResultResponse = json;

                        MixAnimationManager.isValid = true;

                        IDictionary dummy_unit = GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().awaked_unit;
                        AwakeAnimationManager.baseUnitId = dummy_unit["unit_id"].ToString();

                        IList awake_items = GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().awake_items;
                        // The item ids are copied into a plain int array for the animation, one
                        // entry per awake item in list order.
                        AwakeAnimationManager.items = new int[awake_items.Count];
                        for (int i = 0; i < awake_items.Count; i++)
                        {
                            IDictionary item = awake_items[i] as IDictionary;
                            AwakeAnimationManager.items[i] = GAWUtils.GetInt(item, "item_id");
                        }


                        LoadTargetControl.LoadTarget("unity:AwakeAnimation");

                    }

                };

        // リクエスト、レスポンス異常時失敗処理
        req.FailRequestEvent += delegate (FenvaTo.ServerRequest.IServerRequest loginRequest, string reason)
        {
            // Transport failures show a generic request-failed error. No dock state is changed.
            Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance
                .ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
            return;
        };


        // The unit id comes from PlayerPrefs, with "0" as the fallback when the key is missing.
        Dictionary<string, object> dic = new Dictionary<string, object>()
        {
            { "execute",true},
            { "user_unit_id",PlayerPrefs.GetString("dock_user_unit_id", "0")},
        };

        // A missing awake_count counts as 0, so the first awakening sends 1 and a unit awakened
        // once sends 2.
        var u_awake_count = upUnit.Contains("awake_count") ? GAWUtils.GetInt(upUnit, "awake_count") : 0;

        dic["awake_count"] = u_awake_count+1;

        string jsonString = MiniJSON.Json.Serialize(dic);

        WWWForm wwwform = new WWWForm();
        // The form carries a nonce and the JSON body in the field "input". The request coroutine
        // runs on this component.
        wwwform.AddField("post_nonce", Evmelio.Manager.ApiManager.Nonce);
        wwwform.AddField("input", jsonString);

        StartCoroutine(req.Request(wwwform));
    }

    /// <summary>
    /// Sends the mix for the current tab. When a material skill is picked and not yet confirmed, it
    /// only opens the confirmation popup and returns.
    /// </summary>
    public void ExecuteMixing(bool confirmedSkillInherit = false) {

        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON)
            , Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

        // The null check on the map comes first, so the indexer is not reached when no skill list
        // was built. A null entry, for "don't inherit" or a position past the end, skips
        // confirmation.
        if (!confirmedSkillInherit && materialUnitSkillMap != null && materialUnitSkillMap[slotId] != null)
        {
            IDictionary skill = materialUnitSkillMap[slotId] as IDictionary;

            GameObject popupOBJ = (GameObject)UnityEngine.Object.Instantiate(confirmSkillInheritPrefab);
            SkillInheritChkPopup popup = popupOBJ.GetComponentInChildren<SkillInheritChkPopup>();

            popup.skillName.text = skill["name"].ToString();
            popup.skillExplain.text = skill["explain"].ToString();

            // The popup's heading and sentence use the "L" form for skill_type 3 and the "B" form
            // for skill_type 2. Other types leave those labels as the prefab set them.
            if (skill.Contains("skill_type"))
            {
                switch (int.Parse(skill["skill_type"].ToString()))
                {
                    case 3:
                        popup.skillInheritText.text = SKILLINHERITTEXT + "L" + SKILLTEXT;
                        popup.skillInheritDelText.text = SKILLINHERITDELBEFORETEXT + "L" + SKILLINHERITDELAFTERTEXT;
                        break;
                    case 2:
                        popup.skillInheritText.text = SKILLINHERITTEXT + "B" + SKILLTEXT;
                        popup.skillInheritDelText.text = SKILLINHERITDELBEFORETEXT + "B" + SKILLINHERITDELAFTERTEXT;
                        break;
                }
            }

            // The popup gets this script as parentScript. Nothing is sent until ExecuteMixing runs
            // again with confirmedSkillInherit set to true.
            popup.parentScript = this;

            return;
        }

        // material_user_unit_id is captured by the success handler below. The handler reads the
        // value assigned further down, because it runs only after the request started at the end
        // of this method.
        bool mixMS = true;
        string api;
        string material_user_unit_id = string.Empty;

        // Tab 1 is the pilot mix. Every other value takes the MS endpoint and stores the MS unit
        // before the mix in ProvisionalData.
        if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 1)
        {
            mixMS = false;

            api = "/api/unit/mix_pilot";


            IDictionary upUnit = GameObject.Find("DockPRMixSceneScript").GetComponent<DockPRMixSceneManager>().up_unit;
            Evmelio.Common.SingletonMonoBehaviour<ProvisionalData>.Instance.SetData(
                "pr_up_unit", upUnit);
        }
        else {
            api = "/api/unit/mix_ms";

            IDictionary upUnit = GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().up_unit;
            Evmelio.Common.SingletonMonoBehaviour<ProvisionalData>.Instance.SetData(
                "ms_up_unit", upUnit);
        }

        var req = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest(
            FenvaTo.GameConfig.ServerDomain + api);

        // リクエスト、レスポンス正常時成功処理
        req.SuccessRequestEvent += delegate (FenvaTo.ServerRequest.ServerRequestJson reqJson, IDictionary json)
        {

            // Same error handling as the awakening reply: a non-zero code with a message stops
            // every update.
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();


            IDictionary error = reqJson.Error;

            DockResponseManager.m_response.error.error_code = (int)(long)error["error_code"];
            DockResponseManager.m_response.error.error_message = (string)error["error_message"];

            Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code
            + " error_message : " + DockResponseManager.m_response.error.error_message);


            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
            {
                Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance
                    .ShowError(DockResponseManager.m_response.error.error_code,
                            DockResponseManager.m_response.error.error_message,
                            null, string.Empty);
            }
            else
            {
                DockResponseManager.SetData(json);


                // The consumed material is removed from the shared lists before the base is
                // updated from the reply's "unit" or "pilot" object.
                if (mixMS)
                {
                    DockResponseManager.RemoveUnit(material_user_unit_id);
                    DockResponseManager.UpdateUnitData(json["unit"] as IDictionary);
                }
                else {
                    DockResponseManager.RemovePilot(material_user_unit_id);
                    DockResponseManager.UpdatePilotData(json["pilot"] as IDictionary);
                }

                DockResponseManager.mixResultResponse = json;

                MixAnimationManager.isValid = true;

                LoadTargetControl.LoadTarget("unity:MixAnimation");

                // yeen数を更新する
                if (json.Contains("user"))
                {
                    // A "user" object in the reply replaces the cached user, including yeen.
                    DockResponseManager.user = json["user"] as IDictionary;
                }
                else {
                    // Without a "user" object, the reported cost is subtracted locally. For
                    // example, 50000 yeen and a yeen_cost of 8000 leave 42000.
                    long origin = (long)DockResponseManager.user["yeen"];
                    long now = origin - (long)json["yeen_cost"];
                    DockResponseManager.user["yeen"] = now;
                }

            }

        };

        // リクエスト、レスポンス異常時失敗処理
        req.FailRequestEvent += delegate (FenvaTo.ServerRequest.IServerRequest loginRequest, string reason)
        {
            Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance
                .ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
            return;
        };
		

		// base_user_unit_id uses the same PlayerPrefs key and "0" fallback as the awakening
		// request.
		Dictionary<string, object> dic = new Dictionary<string, object>()
		{   
            { "execute",true},
            { "base_user_unit_id",PlayerPrefs.GetString("dock_user_unit_id", "0")},
        };

        // baseUnitId and materialUnitId are set by the Start-time setup methods, so this is only
        // meaningful after Start has filled the popup.
        MixAnimationManager.baseUnitId = baseUnitId;
        MixAnimationManager.materialUnitId = materialUnitId;

        // Tab 0 uses the MS manager's material and the MS animation type, and tab 1 uses the pilot
        // manager's. For any other tab value no material id is added.
        if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 0)
        {

            material_user_unit_id = GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().material_user_unit_id;
            dic["material_user_unit_id"] = material_user_unit_id;

            MixAnimationManager.mixType = DockConfig.MixType.MIX_TYPE_MS;

        }

		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 1) {
			
			material_user_unit_id = GameObject.Find ("DockPRMixSceneScript").GetComponent<DockPRMixSceneManager> ().material_user_unit_id;
			dic["material_user_unit_id"] = material_user_unit_id;

            MixAnimationManager.mixType = DockConfig.MixType.MIX_TYPE_PILOT;
		}

        // A move_skill_slot of 0 is sent unless a picked skill passes the checks below.
        dic["move_skill_slot"] = 0;

        bool isMaxSkill = false;
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 1) {
			isMaxSkill = false;
		} else {
            // MSの場合、ベース機体がMAXスキル持ちか判断する
            IDictionary dumyUnit = GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().dumy_unit;
            IList dumySkills = dumyUnit["skills"] as IList;
            // An MS base with every skill slot filled sends an inherited skill only when it already
            // has one of that name. A pilot base always may, since PilotSetting has already blocked
            // the full case.
            isMaxSkill = (GAWUtils.GetInt(dumyUnit, "max_skill") == dumySkills.Count) ? true : false;
            // pickedSkill is null when no list was built or no entry exists at the current slotId.
            IDictionary pickedSkill = materialUnitSkillMap != null ? materialUnitSkillMap[slotId] as IDictionary : null;
            if (isMaxSkill && pickedSkill != null)
            {
                foreach (IDictionary baseSkill in dumySkills)
                {
                    if (baseSkill["name"].ToString().Equals(pickedSkill["name"]))
                    {
                        isMaxSkill = false;
                        break;
                    }
                }
            }
        }


        // On the pilot tab isMaxSkill stays false, so any picked skill is sent.
        if (materialUnitSkillMap != null && !isMaxSkill)
        {
            IDictionary inherit_skill = materialUnitSkillMap[slotId] as IDictionary;

            if (inherit_skill != null)
            {
                // The value sent is the material skill's own slot number, not its list position.
                // The item "2. N Lv3" sends 2 wherever it sits in the list. skill_type is added
                // only when the skill has one.
                dic["move_skill_slot"] = System.Convert.ToInt32(inherit_skill["slot"]);
                if (inherit_skill.Contains("skill_type"))
                {
                    dic["skill_type"] = System.Convert.ToInt32(inherit_skill["skill_type"]);
                }
            }
        }

        string jsonString = MiniJSON.Json.Serialize(dic);

        Debug.Log("--- Execute Input Json:" + jsonString);

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("post_nonce", Evmelio.Manager.ApiManager.Nonce);
        wwwform.AddField("input", jsonString);

     StartCoroutine(req.Request(wwwform));
    }

    #region ポップアップ

    /// <summary>
    /// ポップアップの開閉
    /// </summary>
    public void Toggle() {
	
		// Opening resets the popup to the local origin, since removeMenu parks it at x = 1000.
		if (!isShowing) {
			gameObject.transform.localPosition = new Vector3(0, 0, 0);
			animator.SetTrigger("open");
			isShowing = true;
		} else {
			animator.SetTrigger("close");
			isShowing = false;
		}
	}

	/// <summary>
	/// Closes the popup: plays the close sound, re-enables the objects Start hid, and parks the
	/// popup off to the side. It then destroys the panel tagged DetailPopPanel and notifies
	/// onRemove listeners.
	/// </summary>
	public void removeMenu(){

        //クリック音を鳴らす
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_CLOSE_POPUP)
            , Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

        SetDisableTargetActive(true);

		gameObject.transform.localPosition = new Vector3 (1000, 0, 0);

		UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel"));

		if (onRemove != null) 
		{
			onRemove();
		}
	}

	/// <summary>
	/// Iterates the list captured in Start. Objects destroyed since then throw when SetActive is
	/// called on them.
	/// </summary>
	void SetDisableTargetActive(bool enable) {
		foreach (GameObject obj in disableTarget) {
			obj.SetActive (enable);
		}
    }

    /// <summary>
    /// Runs from the skill popup list's change callback, when UIPopupList.current is set. It turns
    /// the chosen item into slotId and updates the explanation text, and on the MS panel also the
    /// add check and the decision button.
    /// </summary>
    public void OnSkillSelected()
    {
        if (UIPopupList.current != null)
        {
            Transform detailContainer = GameObject.FindGameObjectWithTag("DetailContainer").transform;
            GameObject skillPartsPanel = detailContainer.Find("StatusWindow/MSSkillPartsPanel")
                .gameObject;

            // A localized list stores keys, so the value is translated to the displayed string
            // before it is searched for among the items.
            string current = UIPopupList.current.isLocalized ? Localization.Get(UIPopupList.current.value) : UIPopupList.current.value;
            // IndexOf gives -1 for text not in the list. The map has no key -1, so slot becomes
            // null and the explanation is cleared.
            slotId = UIPopupList.current.items.IndexOf(current);

            IDictionary slot = materialUnitSkillMap[slotId] as IDictionary;

            // An inactive MSSkillPartsPanel means the pilot window is in use, so only the pilot
            // explanation label is updated.
            if (!skillPartsPanel.gameObject.activeSelf)
            {
                if (slot != null)
                {
                    Debug.Log("slotId : " + slotId + " : " + slot["explain"].ToString());
                    detailContainer.Find("PilotStatusWindow/m_SkillPanel/SkillExplain")
                        .GetComponent<UILabel>().text = slot["explain"].ToString();
                }
                else {
                    detailContainer.Find("PilotStatusWindow/m_SkillPanel/SkillExplain")
                        .GetComponent<UILabel>().text = "";
                }

                return;
            }

            if (slot != null)
            {
                IDictionary dummy_unit = GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().dumy_unit;

                IList dummy_skills = dummy_unit["skills"] as IList;
                bool addable = true;

                // A base MS at its maximum skill count can accept only a skill whose name it
                // already has. Otherwise the decision button is disabled with a red message, and
                // any other case re-enables it at full alpha.
                if (int.Parse(dummy_unit["max_skill"].ToString()) == dummy_skills.Count)
                {
                    addable = false;
                    foreach (IDictionary skill in dummy_skills)
                    {

                        if (skill["name"].ToString().Equals(slot["name"]))
                        {
                            addable = true;
                            break;
                        }
                    }
                }

                UILabel _skillfeedBack = skillPartsPanel.transform.Find("m_SkillPanel/SkillFeedback").GetComponent<UILabel>();
                Transform _popup = GameObject.FindGameObjectWithTag("DetailPopPanel").transform.Find("Popup/DesitionBtn");

                if (!addable)
                {
                    _skillfeedBack.text = "[ff0000]これ以上スキルを追加できません。";
                    _popup.GetComponent<UIButton>().isEnabled = addable;
                    _popup.Find("Label").GetComponent<UILabel>().alpha = 0.5f;
                }
                else
                {
                    _skillfeedBack.text = "";
                    _popup.GetComponent<UIButton>().isEnabled = addable;
                    _popup.Find("Label").GetComponent<UILabel>().alpha = 1f;
                }

                skillPartsPanel.transform.Find("m_SkillPanel/SkillExplain").GetComponent<UILabel>().text = slot["explain"].ToString();

            }
            else
            {
                skillPartsPanel.transform.Find("m_SkillPanel/SkillExplain").GetComponent<UILabel>().text = string.Empty;
            }
        }
    }

	#endregion

    /// <summary>
    /// Opens a skill detail popup with the values captured when MSMaterialSetting bound the panel's
    /// button, and plays the menu button sound.
    /// </summary>
    public void OnPressedSkillDetailBtn(string skillName, string skillLevel, string skillExp, string skillExplain)
    {

        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON)
            , Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

        SkillDetailPopup skillDetailPopup = (SkillDetailPopup)Instantiate(skillDelPopPrefab);

        // Depth 1200 draws the detail popup above the panels at lower depths.
        skillDetailPopup._popup.depth = 1200;
        skillDetailPopup._skillDetailPopupScript.SetSkillData(skillName, skillLevel, skillExp, skillExplain);
    }
}
