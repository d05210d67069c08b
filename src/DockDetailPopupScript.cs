/*
 * Shows a detail popup for one dock entry, either a mobile-suit unit in "StatusWindow" or a pilot
 * in "PilotStatusWindow", both under the object tagged "DetailContainer". Start picks the view
 * from the PlayerPrefs int stored under the scene name plus "ms_tab". MSSetting and PilotSetting
 * then find the entry whose user_unit_id equals PlayerPrefs "dock_user_unit_id" in the lists
 * cached on DockResponseManager, and fill labels, sprites and buttons from it. SetRebuildUnit
 * fills the unit view from a typed Unit object instead. Button handlers either load another scene,
 * or hide the current "Popup" and instantiate a child popup, often passing an id through
 * PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Evmelio.Util;
using UnityEngine.UI;
using System.Linq;
using Evmelio.Common;
using Evmelio.Api.Common;
using Evmelio;

/// <summary>
/// MonoBehaviour on the popup root. Its fields are shared state between the setup methods and the
/// click handlers: the setup methods write the ids and priorities that the handlers later read.
/// </summary>
public class DockDetailPopupScript : MonoBehaviour {

    /// <summary>
    /// Id of the entry being shown. Start, MSSetting and PilotSetting reload it from PlayerPrefs
    /// "dock_user_unit_id", defaulting to "0". ChgPriority sends it to the server, and the skill
    /// handlers write it back to the same key.
    /// </summary>
    public string user_unit_id;

    /// <summary>
    /// Popup prefabs. Each one is instantiated by its matching OnPressed handler after the current
    /// "Popup" under "DetailPopPanel" has been hidden.
    /// </summary>
    public GameObject msDetailPrefab;
    public GameObject prDetailPrefab;
    public GameObject sellDesitionPrefab;
    public GameObject prsellDesitionPrefab;
    public GameObject dropCheckPrefab;
    public GameObject dropCheck2Prefab;
    public GameObject skillDetailPrefab;
    public GameObject forceSkillDetailPrefab;
    public GameObject pilotSkillDetailPrefab;
    public GameObject skillDetailPRPrefab;
    public GameObject readerChgPopPrefab;
    public GameObject skillDelPopPrefab;
    public GameObject priorityPopPrefab;

    /// <summary>
    /// Scene name that OnPressedPilotChgBtn loads, prefixed with "unity:".
    /// </summary>
    public string pilotSelectLevel = "DockPilotSelect";

    /// <summary>
    /// Priority controls. OnChangedAttackNumber and OnChangedDefenseNumber map a slider value in
    /// 0..1 to a label in 0..9. The close and ChgPriority methods parse these labels back as ints,
    /// so the labels must hold integer text.
    /// </summary>
    public UISlider attackSlider;
    public UISlider defenseSlider;
    public UILabel attackLabel;
    public UILabel defenseLabel;

    /// <summary>
    /// Set true when the shown unit's attack_priority is "10", which this code treats as the
    /// leader. While it is true, closing with changed labels skips the server update.
    /// </summary>
    private bool readerFlog;
    /// <summary>
    /// Priorities as they were when the unit was shown. They are stored only in the
    /// "DockPartySetting" scene for a non-leader unit, and otherwise keep their default of 0.
    /// OnPressedPartyDetailClose compares the labels against them.
    /// </summary>
    private int ori_attackNum;
    private int ori_defenseNum;

	/// <summary>
	/// Sprite put on the frame of the leader unit, except in the tournament party scene.
	/// </summary>
	protected string _defaultLeaderSpriteName = "frm_unitleader_sht";

    /// <summary>
    /// Lists of IDictionary entries taken from DockResponseManager. They are refreshed at the start
    /// of each setup method, so they reflect the cache at that moment.
    /// </summary>
    private IList units;
    private IList pilots;

    /// <summary>
    /// Flipped by Toggle to choose between the open and close animation triggers.
    /// </summary>
    private bool isShowing;

    public Animator animator;

    /// <summary>
    /// Hold both the shown entry's own id and the id of the entry linked to it. MSSetting sets
    /// ms_id to the unit and pilot_id to its pilot. PilotSetting sets pilot_id to the pilot and
    /// ms_id to its unit. ChgPilotDetail, ChgMSDetail and the detail buttons read them.
    /// </summary>
    public string pilot_id;
    public string ms_id;

    private int attack_priority;
    private int defense_priority;
    /// <summary>
    /// Blink state for Update. It is set when the shown unit has "special_effects": the icon to
    /// blink, plus the ms_type text used to restore the icon's normal range-type sprite.
    /// </summary>
    private bool showSpecialEffets = false;
    private GameObject ShowSpecialEffetsIcon;
    private string ShowSpecialEffetsType;

    /// <summary>
    /// Update swaps the blinking icon at most once per interval, measured in seconds of Time.time.
    /// nextTime is the earliest time of the next swap.
    /// </summary>
    private float interval = 1f;
    private float nextTime = 0;

    /// <summary>
    /// Set by SetRebuildUnit so that Start returns at once. This only works if SetRebuildUnit runs
    /// before Unity calls Start on this object, for example in the same frame as Instantiate.
    /// Otherwise Start has already toggled the popup and filled a view from PlayerPrefs.
    /// </summary>
    private bool isRebuildUnit = false;

    /// <summary>
    /// MSSetting calls remodelingSum to fill the remodeling label and panels. The same object keeps
    /// the _name and _explain collections that partsDetailBtn indexes later.
    /// </summary>
    private RemodelingSumScript sum = new RemodelingSumScript();
    /// <summary>
    /// Produces the per-slot skill-type array that MSSetting searches when it places typed skills
    /// into panels.
    /// </summary>
    private SkillTitleChange _skillTitleChange = new SkillTitleChange();

    /// <summary>
    /// awake_count at which the awake button stays hidden in Start.
    /// </summary>
    private const int AWAKE_MAX = 3;

    [SerializeField]
    private UIButton AwakeButton;

    [SerializeField]
    private UIButton SkillDelButton;

    [SerializeField]
    private GameObject msSkillDelPopupPrefab;

    /// <summary>
    /// Limit-break buttons. MSSetting and PilotSetting decide whether they show, from
    /// DockResponseManager.limit_break_items; a null field is skipped.
    /// </summary>
    [SerializeField]
    private UIButton limitBreakButtonMS;

    [SerializeField]
    private GameObject limitBreakButtonPilot;

	/// <summary>
	/// Remodel and remodel-delete buttons. MSSetting sets both only when both are assigned.
	/// </summary>
	[SerializeField]
	private UIButton remodelingButton;

	[SerializeField]
	private UIButton remodelingDelButton;

	[SerializeField]
	private MSRemodelingDelPopScript msRemodelingDelPopupPrefab;

	/// <summary>
	/// Object that OnPressendRemodelingDelBtn hides and hands to the remodel-delete popup.
	/// </summary>
	[SerializeField]
	private GameObject dockDetailPopupPrefab;

	[SerializeField]
	private GameObject remodelingLabel;

	/// <summary>
	/// Panels passed to remodelingSum. Each has a num that partsDetailBtn uses as an index.
	/// </summary>
	[SerializeField]
	private PartsPanel[] remodelingPanel;

	/// <summary>
	/// Popup component cloned by partsDetailBtn.
	/// </summary>
	[SerializeField]
	private PartsDetailPopUpScript _popUpScript;

    /// <summary>
    /// Skill panels passed to TitleChange along with max_skill and awake_count.
    /// </summary>
    [SerializeField]
	private SkillPanel[] _skillPanel;

    /// <summary>
    /// Runs once. It opens the popup, fills the chosen view, then decides whether the awake and MS
    /// skill-delete buttons show for the current unit id.
    /// </summary>
    private void Start()
	{
        // A unit filled by SetRebuildUnit must not be overwritten from PlayerPrefs, so the rest of
        // Start is skipped.
        if (isRebuildUnit)
        {
            return;
        }
        
        // isShowing starts false, so this call moves the popup to the origin and fires the "start"
        // trigger.
        Toggle();

        // GetInt returns 0 when the key is missing, so a scene with no stored tab shows the unit
        // view. Any value other than 0 or 1 leaves both windows and their contents as they were.
        if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 0){
			GameObject.FindGameObjectWithTag("DetailContainer").transform
				.Find("StatusWindow").gameObject.SetActive(true);

			GameObject.FindGameObjectWithTag("DetailContainer").transform
				.Find("PilotStatusWindow").gameObject.SetActive(false);

            MSSetting();
        }else if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 1){

			GameObject.FindGameObjectWithTag("DetailContainer").transform
				.Find("StatusWindow").gameObject.SetActive(false);

			GameObject.FindGameObjectWithTag("DetailContainer").transform
				.Find("PilotStatusWindow").gameObject.SetActive(true);

            PilotSetting();
        }
        // Lets the blinking in Update start on the first frame after this moment.
        nextTime = Time.time;

        // Read again here because the awake check below needs the unit list even when the pilot
        // tab was shown.
        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
        units = DockResponseManager.units;

        // Both buttons start hidden. They are shown only for a unit entry whose user_unit_id
        // equals the stored id.
        if (AwakeButton != null && SkillDelButton != null)
        {
            SkillDelButton.gameObject.SetActive(false);
            AwakeButton.gameObject.SetActive(false);

            foreach (IDictionary unit in units)
            {
                if (unit["user_unit_id"].ToString() == user_unit_id)
                {
                   // A missing key counts as 0.
                   int awakeCount = unit.Contains("awake_count") ? GAWUtils.GetInt(unit, "awake_count") : 0;
                   int awakeTarget = unit.Contains("awake_target") ? GAWUtils.GetInt(unit, "awake_target") : 0;
                   
                   // Example: awake_target 4 with awake_count 2 shows the button. awake_count 3
                   // hides it, and so does awake_target 0 whatever the count.
                   if (awakeTarget != 0 && awakeCount != AWAKE_MAX)
                   {
                       AwakeButton.gameObject.SetActive(true);
                   }

                   // Example: awake_count 1 with two skills shows the delete button. One skill, or
                   // awake_count 0, leaves it hidden.
                   if (unit.Contains("skills") && awakeCount > 0)
                   {
                       var skills = unit["skills"] as IList;
                       SkillDelButton.gameObject.SetActive(skills.Count > 1);
                   }
                }
            }
        }
    }

    /// <summary>
    /// Blinks the unit type icon while special effects are flagged. It alternates between
    /// "ico_type_sly" and the icon for the stored ms_type.
    /// </summary>
    void Update()
    {
        if (Time.time >nextTime &&showSpecialEffets && ShowSpecialEffetsIcon != null)
        {
            if (ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName == "ico_type_sly")
            {
                ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(ShowSpecialEffetsType);
            }
            else
            {
                ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = "ico_type_sly";
            }
            // The next swap is scheduled from the current time. At interval 1 each sprite stays
            // about one second.
            nextTime = Time.time + interval;
        }
    }

    /// <summary>
    /// Fills the unit view for the first unit whose user_unit_id equals the stored id, then stops
    /// searching. If no unit matches, nothing in the window changes.
    /// </summary>
    private void MSSetting()
    {
        GameObject container = GameObject.FindGameObjectWithTag("DetailContainer");
        Transform statusWindow = container.transform.Find("StatusWindow");
        Transform msFrame = statusWindow.Find("MSFrame");

        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
        units = DockResponseManager.units;
        pilots = DockResponseManager.pilots;

        // Collects "pilot_id" and "unit_id" for DockImage. The MS image call sees the pilot key
        // too whenever a pilot was found. Each Add runs at most once per call, because the outer
        // loop breaks after the first matching unit.
        IDictionary data = new Dictionary<string, object>();

        // In the tournament party scene the leader keeps its normal frame sprite.
        bool isTournament = (Application.loadedLevelName == "DockTournamentPartySetting");

        foreach (IDictionary unit in units)
        {
            if (unit["user_unit_id"].ToString() == user_unit_id)
            {
                ms_id = unit["user_unit_id"].ToString();
                int rarity = int.Parse(unit["rarity"].ToString());
                int ms_type = int.Parse(unit["ms_type"].ToString());
                
                // An attack_priority of "10" marks the leader. Sell and leader-set are disabled,
                // and in "DockPartySetting" the priority sliders are replaced by a comment label.
                if (unit["attack_priority"].ToString() == "10")
                {
                    readerFlog = true;
                    if (!isTournament)
                    {
                        msFrame.GetComponent<UISprite>().spriteName = _defaultLeaderSpriteName;
                    }
                    
                    statusWindow.Find("SaleBtn").GetComponent<UIButton>().isEnabled = false;
                    statusWindow.Find("LeaderSetBtn").GetComponent<UIButton>().isEnabled = false;

                    if (Application.loadedLevelName == "DockPartySetting")
                    {
                        statusWindow.Find("PrioritySetBtn").GetComponent<UIButton>().isEnabled = false;
                        statusWindow.Find("SliderZone").gameObject.SetActive(false);
                        statusWindow.Find("SliderCmt").gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (Application.loadedLevelName == "DockPartySetting")
                    {
                        // Stores the starting priorities and places the sliders at priority / 9.
                        // Example: priority 6 gives 0.667, which OnChangedAttackNumber rounds back
                        // to 6. ForceUpdate refreshes the slider at once rather than waiting for
                        // its own update.
                        ori_attackNum = int.Parse(unit["attack_priority"].ToString());
                        ori_defenseNum = int.Parse(unit["defense_priority"].ToString());

                        float val = int.Parse(unit["attack_priority"].ToString()) / 9f;
                        GameObject.Find("AttackSlider").GetComponent<UISlider>().value = val;
                        GameObject.Find("AttackSlider").GetComponent<UISlider>().ForceUpdate();

                        float val2 = int.Parse(unit["defense_priority"].ToString()) / 9f;
                        GameObject.Find("DefenseSlider").GetComponent<UISlider>().value = val2;
                        GameObject.Find("DefenseSlider").GetComponent<UISlider>().ForceUpdate();
                    }
                }

                // Looks for the pilot whose user_unit_id equals the unit's pilot_id. If none
                // matches, data gets no "pilot_id" and the pilot name and frame are left as they
                // were.
                foreach (IDictionary pilot in pilots)
                {
                    if (pilot["user_unit_id"].ToString() == unit["pilot_id"].ToString())
                    {
                        // The MS mix, sale and rebuild scenes do not show the pilot name or image.
                        if (Application.loadedLevelName != "DockMSMix" &&
                                   Application.loadedLevelName != "DockSale" &&
                                    Application.loadedLevelName != "Rebuild")
                        {
                            statusWindow.Find("PilotName").GetComponent<UILabel>().text = pilot["pilot_name"].ToString();
                        }

                        // Adds the pilot's unit_id, not its user_unit_id, which is the key
                        // DockImage reads for pilots.
                        data.Add("pilot_id", pilot["unit_id"]);
                        
                        if (Application.loadedLevelName != "DockMSMix" &&
                                   Application.loadedLevelName != "DockSale" &&
                                    Application.loadedLevelName != "Rebuild")
                        {
                            GameObject frame = statusWindow.Find("PilotFrame").transform.gameObject;
                            GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(data, frame, DockImage.For.PILOT);
                        }
                        break;
                    }
                }

                data.Add("unit_id", unit["unit_id"]);
                GameObject msframe = statusWindow.Find("MSFrame").transform.gameObject;
                GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(data, msframe, DockImage.For.MS);

                // Sets the rarity frame and range-type icon from the parsed ints. The type object
                // is kept so the blink in Update can swap it.
                msFrame.Find("Rarity").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRarity(rarity);
                GameObject type = msFrame.Find("Type").gameObject;
                type.GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(ms_type);
                
                if (unit.Contains("special_effects"))
                {
                    showSpecialEffets = true;
                    ShowSpecialEffetsIcon = type;
                    ShowSpecialEffetsType = unit["ms_type"].ToString();
                }


                statusWindow.Find("Name").GetComponent<UILabel>().text = unit["ms_name"].ToString();

                // ms_type 6 skips the whole level, stats, skills and cost block. Further down it
                // also disables the pilot, power-up, leader and pilot-out buttons.
                if (ms_type != 6)
                {
                    // exp is treated as progress out of 100. Example: exp 35 gives "35" left to
                    // the next level... correction: it gives NextLevel "65" and a bar value of
                    // 0.35.
                    int next_level = 100 - System.Int32.Parse(unit["exp"].ToString());
                    int exp = System.Int32.Parse(unit["exp"].ToString());
                    
                    statusWindow.Find("Level").GetComponent<UILabel>().text = unit["level"].ToString();
                    statusWindow.Find("Level2").GetComponent<UILabel>().text = "/" + unit["max_level"].ToString();
                    statusWindow.Find("NextLevel").GetComponent<UILabel>().text = next_level.ToString();

                    statusWindow.Find("NextLevelBar").GetComponent<UISlider>().value = exp / 100.0f;

                    // Shows one icon per limit-over step, up to four. Example: limitover_part 2
                    // shows v1 and v2, then two "ico_limit_none".
                    int limitover_part = System.Int32.Parse(unit["limitover_part"].ToString());

                    statusWindow.Find("limit01").GetComponent<UISprite>().spriteName = limitover_part >= 1 ? "ico_limit_v1" : "ico_limit_none";
                    statusWindow.Find("limit02").GetComponent<UISprite>().spriteName = limitover_part >= 2 ? "ico_limit_v2" : "ico_limit_none";
                    statusWindow.Find("limit03").GetComponent<UISprite>().spriteName = limitover_part >= 3 ? "ico_limit_v3" : "ico_limit_none";
                    statusWindow.Find("limit04").GetComponent<UISprite>().spriteName = limitover_part >= 4 ? "ico_limit_v4" : "ico_limit_none";

					// Fills the remodeling summary and keeps the part names and explanations that
					// partsDetailBtn reads.
					sum.remodelingSum(unit,remodelingLabel,remodelingPanel);
                    // The breakdown label is written only when the pilot adds attack. Example:
                    // attack 1200 with "(1000+200)". When the pilot adds nothing, Attack2 keeps
                    // whatever text it had.
                    if (unit["pilot_attack"].ToString() != "0")
                    {
                        statusWindow.Find("Attack").GetComponent<UILabel>().text = unit["attack"].ToString();
                        statusWindow.Find("Attack2").GetComponent<UILabel>().text = "(" + unit["ms_attack"].ToString() + "+" + unit["pilot_attack"].ToString() + ")";
                    }
                    else
                    {
                        statusWindow.Find("Attack").GetComponent<UILabel>().text = unit["attack"].ToString();
                    }

                    if (unit["pilot_defense"].ToString() != "0")
                    {
                        statusWindow.Find("Defense").GetComponent<UILabel>().text = unit["defense"].ToString();
                        statusWindow.Find("Defense2").GetComponent<UILabel>().text = "(" + unit["ms_defense"].ToString() + "+" + unit["pilot_defense"].ToString() + ")";
                    }
                    else
                    {
                        statusWindow.Find("Defense").GetComponent<UILabel>().text = unit["defense"].ToString();
                    }

                    // Field type "0" shows both terrain sprites. Any other value shows only type1,
                    // set to the mapped sprite, and leaves type2 untouched.
                    if (unit["field_type"].ToString() == "0")
                    {
                        statusWindow.Find("FieldType").Find("type1").Find("Sprite").gameObject.SetActive(true);
                        statusWindow.Find("FieldType").Find("type2").Find("Sprite").gameObject.SetActive(true);
                    }
                    else
                    {
                        statusWindow.Find("FieldType").Find("type1").Find("Sprite").gameObject.SetActive(true);
                        statusWindow.Find("FieldType").Find("type1").Find("Sprite").GetComponent<UISprite>().spriteName =
                            ImageUtil.GetSpriteNameByFieldType(unit["field_type"].ToString());
                    }
                    

                    // The unit entry must carry a "skills" list. A missing max_skill counts as 0,
                    // so no empty slots are drawn.
                    IList skills = unit["skills"] as IList;
                    int max_skill = unit.Contains("max_skill") ? GAWUtils.GetInt(unit, "max_skill") : 0;

                    // Marks slots past the owned skills as open. Example: 1 skill with max_skill 3
                    // gives panels 2 and 3 the text "-" and no detail button.
                    if (skills.Count < max_skill)
                    {
                        for (int i = skills.Count + 1; i <= max_skill; i++)
                        {
                            Transform skillPanel = statusWindow.Find("SkillPanel" + string.Format("{0}", i));
                            skillPanel.gameObject.SetActive(true);
                            int slot = i;
                            GAWUtils.SetSkillSlotOpenInfo(skillPanel, "-");

                            skillPanel.Find("SkillDetail").gameObject.SetActive(false);
                        }
                    }

					var awake_count = 0;
					if(unit.Contains("awake_count")){
						awake_count = int.Parse(unit["awake_count"].ToString());
					}

                    // The returned array is indexed by panel number minus one. The loop below
                    // zeroes entries as typed skills claim them.
                    var skill_type = _skillTitleChange.TitleChange(max_skill, awake_count, _skillPanel);
                    
                    // Only units with rarity above 2 list their skills.
                    if (rarity > 2)
                    {
						int j = 1;
						int untypedJ = 1;
                        // A skill without "skill_type" goes to panel untypedJ, which counts only
                        // untyped skills, so those fill panels 1, 2 and so on in order. A typed
                        // skill goes to the first panel whose array entry equals its type, and
                        // that entry is zeroed so a second skill of the same type takes a later
                        // panel. Example: array {1,1,5} and skills [A untyped, B type 5] put A in
                        // panel 1 and B in panel 3.
                        foreach (IDictionary skill in skills)
                        {
                            int slot = int.Parse(skill["slot"].ToString());
                            j = untypedJ;
                            if (skill.Contains("skill_type"))
                            {
                                j = 1;
                                for (int i = 0; i < max_skill; i++)
                                {
                                    if (skill_type[j - 1] == int.Parse(skill["skill_type"].ToString()))
                                    {
                                        skill_type[j - 1] = 0;
                                        break;
                                    }
                                    j++;
                                }
                            }

                            Transform skillPanel = statusWindow.Find("SkillPanel" + string.Format("{0}", j));
                            string skillName = skill["name"].ToString();
                            string skillLevel = skill["level"].ToString();
                            string skillExp = skill["exp"].ToString();
                            string skillExplain = skill["explain"].ToString();

                            skillPanel.gameObject.SetActive(true);
                            skillPanel.Find("SkillDetail").gameObject.SetActive(true);
                            skillPanel.Find("Skill").GetComponent<UILabel>().text = skillName + "Lv" + skillLevel;
                            // Set replaces any earlier click handler, so rebuilding the view does
                            // not stack handlers. The lambda captures the per-skill locals, so
                            // each button opens its own skill's text.
                            EventDelegate.Set(skillPanel.Find("SkillDetail").GetComponent<UIButton>().onClick, () =>
                            {
                                OnPressedSkillDetailBtn(skillName, skillLevel, skillExp, skillExplain);
                            });
							//　通常のスキルのみを詰める
                            if (!skill.Contains("skill_type"))
                            {
                                untypedJ++;
                            }
                        }
                    }

                    // The panel object is deactivated here, while its name label and detail button
                    // are still filled in.
                    if (unit["force_skill"] != null)
                    {
                        statusWindow.Find("MapSkillPanel").gameObject.SetActive(false);

                        IDictionary forceSkill = unit["force_skill"] as IDictionary;
                        statusWindow.Find("MapSkillPanel").Find("Skill").GetComponent<UILabel>().text = forceSkill["name"].ToString();
                        statusWindow.Find("MapSkillPanel").Find("SkillDetail").gameObject.SetActive(true);
                    }

                    // Adds a cost breakdown only when the pilot adds cost. Example: total 25 shows
                    // "25(18+7)".
                    if (unit["pilot_cost"] != null && !unit["pilot_cost"].ToString().Equals("0"))
                    {
                        statusWindow.Find("TotalCost").GetComponent<UILabel>().text = string.Format("{0}", unit["total_cost"]) + "(" + string.Format("{0}", unit["ms_cost"]) + "+" + unit["pilot_cost"].ToString() + ")";
                    }
                    else
                    {
                        statusWindow.Find("TotalCost").GetComponent<UILabel>().text = unit["total_cost"].ToString();
                    }

                    statusWindow.Find("Movement").GetComponent<UILabel>().text = unit["movement"].ToString();

                    if(unit.Contains("speed")) {
                        statusWindow.Find("Speed").GetComponent<UILabel>().text = unit["speed"].ToString();
                    }
                }

                // A pilot_id of "0" means no pilot. The change button gets its select caption,
                // pilot-out is disabled, and the pilot rarity is hidden if that child exists.
                if (unit["pilot_id"].ToString() == "0")
                {
                    statusWindow.Find("PilotChgBtn").Find("Label").GetComponent<UILabel>().text = "パイロット選択";
                    statusWindow.Find("PilotOutBtn").GetComponent<UIButton>().isEnabled = false;

                    if (statusWindow.Find("PilotFrame/Rarity"))
                    {
                        statusWindow.Find("PilotFrame/Rarity").gameObject.SetActive(false);
                    }
                }
                else
                {
                    statusWindow.Find("PilotChgBtn").Find("Label").GetComponent<UILabel>().text = "パイロット変更";

                    
                    if (Application.loadedLevelName != "DockMSMix" &&
                                   Application.loadedLevelName != "DockSale" &&
                                    Application.loadedLevelName != "Rebuild")
                    {
                        statusWindow.Find("PRDetailBtn").gameObject.SetActive(true);
                    }
                    

                    // Finds the pilot again to draw the match rating. It defaults to one star and
                    // becomes "ico_fit_star0", 2 or 3 for the first pilot_matches entry with this
                    // unit's unit_id and a match of "0", "2" or "3"; any other match value keeps
                    // one star. The field pilot_id changes only when a pilot is found.
                    foreach (IDictionary pilot in pilots)
                    {
                        if (pilot["user_unit_id"].ToString() == unit["pilot_id"].ToString())
                        {
                            if (Application.loadedLevelName != "DockMSMix" &&
                                   Application.loadedLevelName != "DockSale" &&
                                    Application.loadedLevelName != "Rebuild")
                            {
                                statusWindow.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star1";

                                foreach (IDictionary matchInfo in (IList)pilot["pilot_matches"])
                                {
                                    if (matchInfo["ms_id"].ToString() == unit["unit_id"].ToString())
                                    {
                                        switch (matchInfo["match"].ToString())
                                        {
                                            case "0":
                                                statusWindow.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star0";
                                                break;
                                            case "2":
                                                statusWindow.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star2";
                                                break;
                                            case "3":
                                                statusWindow.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star3";
                                                break;
                                        }
                                        break;
                                    }
                                }
                               
                            }
                            pilot_id = unit["pilot_id"].ToString();
                            statusWindow.Find("PilotOutBtn").GetComponent<UIButton>().isEnabled = true;
                            
                            if (Application.loadedLevelName != "DockMSMix" &&
                                   Application.loadedLevelName != "DockSale" &&
                                    Application.loadedLevelName != "Rebuild")
                            {
                                statusWindow.transform.Find("PilotFrame/Rarity").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRarity(pilot["rarity"].ToString());
                            }
                            break;
                        }
                    }
                }

                // ms_type 6 or a non-zero skill_ms locks the pilot, power-up, leader and pilot-out
                // buttons and hides the match rating.
                int skill_ms = unit.Contains("skill_ms") ? GAWUtils.GetInt(unit, "skill_ms") : 0;

                if (ms_type == 6 || skill_ms != 0)
                {
                    statusWindow.Find("PilotChgBtn").GetComponent<UIButton>().isEnabled = false;
                    statusWindow.Find("PowerUpBtn").GetComponent<UIButton>().isEnabled = false;
                    statusWindow.Find("LeaderSetBtn").GetComponent<UIButton>().isEnabled = false;
                    statusWindow.Find("PilotOutBtn").GetComponent<UIButton>().isEnabled = false;

                    GameObject matchInfoMS = GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/MatchInfo").gameObject;
                    matchInfoMS.SetActive(false);
                }

                // All eight badges are hidden first, then each effect in the list turns badges on,
                // so the results add up. Battle effects show EventLimited plus a ratio badge.
                // Fleet self shows FbLimited, and a fleet party entry hides FbLimited again and
                // shows EventLimited. Point shows ptx15. Ratios other than 1.5, 2, 3 and 5 add no
                // ratio badge.
                if (unit.Contains("special_effects"))
                {
                    Transform slayer = statusWindow.Find("Slayer");
                    slayer.gameObject.SetActive(true);
                    slayer.Find("EventLimited").gameObject.SetActive(false);
                    slayer.Find("FbLimited").gameObject.SetActive(false);
                    slayer.Find("fatkx15").gameObject.SetActive(false);
                    slayer.Find("fatkx2").gameObject.SetActive(false);
                    slayer.Find("fatkx3").gameObject.SetActive(false);
                    slayer.Find("flatkx5").gameObject.SetActive(false);
                    slayer.Find("atkx5").gameObject.SetActive(false);
                    slayer.Find("ptx15").gameObject.SetActive(false);
                    
                    IList speffect = unit["special_effects"] as IList;
                    foreach (IDictionary special_effects in speffect)
                    {
                        if (special_effects["type"].ToString().Equals("battle"))
                        {
                            slayer.Find("EventLimited").gameObject.SetActive(true);
                            if (special_effects["target"].ToString().Equals("self"))
                            {
                                // Exact float equality works here because 1.5, 2.0, 3.0 and 5.0
                                // parse to exact binary values.
                                if (float.Parse(special_effects["ratio"].ToString()).Equals(5.0f))
                                {
                                    slayer.Find("atkx5").gameObject.SetActive(true);
                                }
                            }
                            if (special_effects["target"].ToString().Equals("party"))
                            {
                                if (float.Parse(special_effects["ratio"].ToString()).Equals(1.5f))
                                {
                                    slayer.Find("fatkx15").gameObject.SetActive(true);
                                }
                                else if (float.Parse(special_effects["ratio"].ToString()).Equals(2.0f))
                                {
                                    slayer.Find("fatkx2").gameObject.SetActive(true);
                                }
                                else if (float.Parse(special_effects["ratio"].ToString()).Equals(3.0f))
                                {
                                    slayer.Find("fatkx3").gameObject.SetActive(true);
                                }
                            }
                        }
                        if (special_effects["type"].ToString().Equals("fleet"))
                        {
                            if (special_effects["target"].ToString().Equals("self"))
                            {
                                slayer.Find("FbLimited").gameObject.SetActive(true);
                                if (float.Parse(special_effects["ratio"].ToString()).Equals(5.0f))
                                {
                                    slayer.Find("flatkx5").gameObject.SetActive(true);
                                }
                            }
                            if (special_effects["target"].ToString().Equals("party"))
                            {
                                slayer.Find("FbLimited").gameObject.SetActive(false);
                                slayer.Find("EventLimited").gameObject.SetActive(true);
                                if (float.Parse(special_effects["ratio"].ToString()).Equals(1.5f))
                                {
                                    slayer.Find("fatkx15").gameObject.SetActive(true);
                                }
                                else if (float.Parse(special_effects["ratio"].ToString()).Equals(2.0f))
                                {
                                    slayer.Find("fatkx2").gameObject.SetActive(true);
                                }
                                else if (float.Parse(special_effects["ratio"].ToString()).Equals(3.0f))
                                {
                                    slayer.Find("fatkx3").gameObject.SetActive(true);
                                }
                            }
                        }
                        if (special_effects["type"].ToString().Equals("point"))
                        {
                            slayer.Find("ptx15").gameObject.SetActive(true);
                        }
                    }
                }

                // The MS limit-break button shows only when the unit is not type 6, skill_ms is 0
                // and limit_break_items is loaded. have_item_ms then only enables or disables it,
                // and must be a boxed bool for the cast.
                if (limitBreakButtonMS != null)
                {
                    limitBreakButtonMS.gameObject.SetActive(false);
                    if (ms_type == 6 || skill_ms != 0 || DockResponseManager.limit_break_items == null)
                    {
                        limitBreakButtonMS.gameObject.SetActive(false);
                    }
                    else if (DockResponseManager.limit_break_items != null)
                    {
                        bool isActive = (bool)DockResponseManager.limit_break_items["have_item_ms"];
                        limitBreakButtonMS.gameObject.SetActive(true);
                        limitBreakButtonMS.isEnabled = isActive;
                    }
                }

				// リビルドボタンの表示設定
				if (remodelingButton != null && remodelingDelButton != null){
					// Both remodel buttons start hidden. A remodeling_ms unit without
					// "remodeling_parts" shows the remodel button, enabled by
					// have_remodeling_parts. One with parts shows the delete button, enabled only
					// when delete_item_count is above 0; a count of 0 shows it disabled.
					remodelingButton.gameObject.SetActive(false);
					remodelingDelButton.gameObject.SetActive(false);
					if (ms_type == 6 || skill_ms != 0 || DockResponseManager.RemodelingParts == null){
						remodelingButton.gameObject.SetActive(false);
						remodelingDelButton.gameObject.SetActive(false);
					}else if (DockResponseManager.RemodelingParts != null && unit.Contains("remodeling_ms")){
						if ((Boolean)unit["remodeling_ms"] && !unit.Contains("remodeling_parts")) {
							remodelingButton.gameObject.SetActive (true);
							remodelingButton.isEnabled = (Boolean)DockResponseManager.RemodelingParts ["have_remodeling_parts"];
						}else if((Boolean)unit["remodeling_ms"] && unit.Contains("remodeling_parts")){
							var remodelingMSCount = int.Parse(DockResponseManager.RemodelingParts ["delete_item_count"].ToString());
							remodelingDelButton.gameObject.SetActive (true);
							if (remodelingMSCount > 0) {
								remodelingDelButton.isEnabled = true;
							} else {
								remodelingDelButton.isEnabled = false;
							}
						}
					}
				}
                // Only the first matching unit is shown.
                break;
            }
        }
    }

    /// <summary>
    /// Fills the pilot view for the first pilot whose user_unit_id equals the stored id. It also
    /// looks up the unit carrying that pilot, except in "DockPRMix", then draws the pilot image
    /// last. If no pilot matches, the window is left unchanged.
    /// </summary>
    private void PilotSetting()
    {
        GameObject container = GameObject.FindGameObjectWithTag("DetailContainer");
        Transform statusWindow = container.transform.Find("PilotStatusWindow");
        Transform msFrame = statusWindow.Find("MSFrame");
        Transform pilotFrame = statusWindow.Find("PilotFrame");

        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
        units = DockResponseManager.units;
        pilots = DockResponseManager.pilots;

        bool isTournament = (Application.loadedLevelName == "DockTournamentPartySetting");

        foreach (IDictionary pilot in pilots)
        {
            if (pilot["user_unit_id"].ToString() == user_unit_id)
            {
                pilot_id = pilot["user_unit_id"].ToString();
                // Gets "pilot_id" now and "unit_id" later if a linked unit is found. This lets the
                // pilot image call at the end receive both keys.
                IDictionary data = new Dictionary<string, object>();

                data.Add("pilot_id", pilot["unit_id"]);
                // Found by path under this object rather than through the tagged container used
                // for statusWindow.
                GameObject frame = this.transform.Find("Container/PilotStatusWindow/PilotFrame").transform.gameObject;

                statusWindow.Find("Name").GetComponent<UILabel>().text = pilot["pilot_name"].ToString();
                pilotFrame.Find("Rarity").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRarity(pilot["rarity"].ToString());

                int skill_ms = pilot.Contains("skill_ms") ? GAWUtils.GetInt(pilot, "skill_ms") : 0;

                // Pilot type "11" skips stats, skills and cost. Further down it also locks the MS,
                // pilot-out, power-up and skill-delete buttons.
                if (pilot["pilot_type"].ToString() != "11")
                {
                    int next_level = 100 - System.Int32.Parse(pilot["exp"].ToString());
                    int exp = System.Int32.Parse(pilot["exp"].ToString());
                    
                    statusWindow.Find("Level").GetComponent<UILabel>().text = pilot["level"].ToString();
                    statusWindow.Find("Level2").GetComponent<UILabel>().text = "/" + pilot["max_level"].ToString();
                    statusWindow.Find("NextLevel").GetComponent<UILabel>().text = next_level.ToString();

                    statusWindow.Find("NextLevelBar").GetComponent<UISlider>().value = exp / 100.0f;

                    int limitover_part = System.Int32.Parse(pilot["limitover_part"].ToString());

                    statusWindow.Find("limit01").GetComponent<UISprite>().spriteName = limitover_part >= 1 ? "ico_limit_v1" : "ico_limit_none";
                    statusWindow.Find("limit02").GetComponent<UISprite>().spriteName = limitover_part >= 2 ? "ico_limit_v2" : "ico_limit_none";
                    statusWindow.Find("limit03").GetComponent<UISprite>().spriteName = limitover_part >= 3 ? "ico_limit_v3" : "ico_limit_none";
                    statusWindow.Find("limit04").GetComponent<UISprite>().spriteName = limitover_part >= 4 ? "ico_limit_v4" : "ico_limit_none";

                    statusWindow.Find("Attack").GetComponent<UILabel>().text = pilot["attack"].ToString() + "%";
                    statusWindow.Find("Defense").GetComponent<UILabel>().text = pilot["defense"].ToString() + "%";
                    // Starts disabled. Any listed skill with org_skill equal to 0 enables it.
                    statusWindow.Find("SkillDelbtn").GetComponent<UIButton>().isEnabled = false;

                    int max_skill = int.Parse(pilot["max_skill"].ToString());

                    // Example: max_skill 2 shows panels 1 and 2. The loop below still activates a
                    // panel for each listed skill, up to three.
                    statusWindow.Find("SkillPanel1").gameObject.SetActive(max_skill >= 1);
                    statusWindow.Find("SkillPanel2").gameObject.SetActive(max_skill >= 2);
                    statusWindow.Find("SkillPanel3").gameObject.SetActive(max_skill >= 3);

                    IList skills = pilot["skills"] as IList;
                    int i = 1;
                    foreach (IDictionary skill in skills)
                    {
                        if(i > 3) {
                            break;
                        }
                        int slot = int.Parse(skill["slot"].ToString());
                        int skill_id = int.Parse(skill["skill_id"].ToString());
                        // A skill_id of 0 gives an empty label while its panel stays visible.
                        string skillLabelStr = skill_id > 0 ? string.Format("{0}Lv{1}", skill["name"].ToString(), skill["level"].ToString()) : string.Empty;

                        if (skill.Contains("org_skill") && GAWUtils.GetInt(skill, "org_skill") == 0)
                        {
                            statusWindow.Find("SkillDelbtn").GetComponent<UIButton>().isEnabled = true;
                        }

                        Transform skillPanel = statusWindow.Find("SkillPanel" + string.Format("{0}", i));
                        skillPanel.gameObject.SetActive(true);
                        skillPanel.Find("SkillDetail").gameObject.SetActive(true);
                        skillPanel.Find("Skill").gameObject.SetActive(true);
                        skillPanel.Find("Skill").GetComponent<UILabel>().text = skillLabelStr;
                        i++;
                    }

                    // The pilot skill always uses panel 4, which is hidden when the pilot has
                    // none.
                    if (pilot["pilot_skill"] != null)
                    {
                        IDictionary pilotSkill = pilot["pilot_skill"] as IDictionary;

                        statusWindow.Find("SkillPanel4").gameObject.SetActive(true);
                        statusWindow.Find("SkillPanel4").Find("Skill").GetComponent<UILabel>().text = pilotSkill["name"].ToString();
                        statusWindow.Find("SkillPanel4/SkillDetail").gameObject.SetActive(true);
                    }
                    else
                    {
                        statusWindow.Find("SkillPanel4").gameObject.SetActive(false);
                    }

                    statusWindow.Find("TotalCost").GetComponent<UILabel>().text = pilot["total_cost"].ToString();
                }

                // Defaults for a pilot with no unit. They are overwritten below when a linked unit
                // is found. Outside "DockPilotSale" and "DockPRMix" the MS rarity and MS detail
                // button are hidden as well.
                statusWindow.Find("MSChgBtn").Find("Label").GetComponent<UILabel>().text = "MS選択";
                statusWindow.Find("PilotOutBtn").GetComponent<UIButton>().isEnabled = false;

                if (Application.loadedLevelName != "DockPilotSale" &&
                  Application.loadedLevelName != "DockPRMix")
                {
                    msFrame.Find("Rarity").gameObject.SetActive(false);
                    statusWindow.Find("MSDetailBtn").gameObject.SetActive(false);
                }
                
                if (Application.loadedLevelName != "DockPRMix")
                {
                    // The linked unit is the first whose pilot_id equals this pilot's
                    // user_unit_id. It supplies the MS name, image, rarity, type, match stars,
                    // captions and ms_id.
                    foreach (IDictionary unit in units)
                    {
                        if (unit["pilot_id"].ToString() == pilot["user_unit_id"].ToString())
                        {
                            data.Add("unit_id", unit["unit_id"]);
                            // Unity's overloaded bool test, so a missing or destroyed frame skips
                            // the MS image block.
                            if (msFrame)
                            {
                                statusWindow.Find("MSName").GetComponent<UILabel>().text = unit["ms_name"].ToString();
                                GameObject msframe = this.transform.Find("Container/PilotStatusWindow/MSFrame").transform.gameObject;
                                GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(data, msframe, DockImage.For.MS);
                                msFrame.Find("Rarity").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRarity(unit["rarity"].ToString());
                                msFrame.Find("Type").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(unit["ms_type"].ToString());

                                msFrame.Find("Type").gameObject.SetActive(true);
                                msFrame.Find("Rarity").gameObject.SetActive(true);
                            }

                            if (statusWindow.Find("MatchInfo"))
                            {
                                statusWindow.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star1";

                                foreach (IDictionary matchInfo in (IList)pilot["pilot_matches"])
                                {
                                    if (matchInfo["ms_id"].ToString() == unit["unit_id"].ToString())
                                    {
                                        switch (matchInfo["match"].ToString())
                                        {
                                            case "0":
                                                statusWindow.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star0";
                                                break;
                                            case "2":
                                                statusWindow.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star2";
                                                break;
                                            case "3":
                                                statusWindow.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star3";
                                                break;
                                        }
                                        break;
                                    }
                                }
                            }

                            if (statusWindow.Find("MSDetailBtn"))
                            {
                                statusWindow.Find("MSDetailBtn").gameObject.SetActive(true);
                            }

                            if (statusWindow.Find("MSChgBtn/Label"))
                            {
                                statusWindow.Find("MSChgBtn/Label").GetComponent<UILabel>().text = "MS変更";
                            }

                            if (statusWindow.Find("PilotOutBtn"))
                            {
                                statusWindow.Find("PilotOutBtn").GetComponent<UIButton>().isEnabled = true;
                            }

                            // The leader frame sprite goes on the pilot frame when the carrying
                            // unit is the leader, except in the tournament scene.
                            if (unit["attack_priority"].ToString() == "10" && !isTournament)
                            {
                                pilotFrame.GetComponent<UISprite>().spriteName = _defaultLeaderSpriteName;
                            }
                            ms_id = unit["user_unit_id"].ToString();
                            break;
                        }
                    }
                }

                

                // Drawn after the unit lookup so that data can include the unit_id.
                GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(data, frame, DockImage.For.PILOT);

                // Read from the same "skill_ms" key as above, for the lock and limit-break checks.
                int skill_ms2 = pilot.Contains("skill_ms") ? GAWUtils.GetInt(pilot, "skill_ms") : 0;

                if (pilot["pilot_type"].ToString() == "11" || skill_ms2 != 0)
                {
                    Transform matchTransform = GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("PilotStatusWindow/MatchInfo");
                    if (matchTransform != null)
                    {
                        matchTransform.gameObject.SetActive(false);
                    }

                    statusWindow.Find("MSChgBtn").GetComponent<UIButton>().isEnabled = false;
                    statusWindow.Find("PilotOutBtn").GetComponent<UIButton>().isEnabled = false;
                    statusWindow.Find("PowerUpBtn").GetComponent<UIButton>().isEnabled = false;
                    statusWindow.Find("SkillDelbtn").GetComponent<UIButton>().isEnabled = false;
                    statusWindow.Find("SkillPanel4").gameObject.SetActive(false);
                }
   
                // Unlike the MS version, this button is hidden rather than shown disabled when
                // have_item_pilot is false.
                if (limitBreakButtonPilot != null)
                {
                    limitBreakButtonPilot.SetActive(false);
                    if (pilot["pilot_type"].ToString() == "11" || DockResponseManager.limit_break_items == null || skill_ms2 != 0)
                    {
                        limitBreakButtonPilot.SetActive(false);
                    }
                    else if (DockResponseManager.limit_break_items != null)
                    {
                        bool isActive = (bool)DockResponseManager.limit_break_items["have_item_pilot"];
                        limitBreakButtonPilot.SetActive((bool)DockResponseManager.limit_break_items["have_item_pilot"]);
                    }
                }

                break;
            }
        }
    }

    /// <summary>
    /// Writes the linked pilot id into the shared key, which PilotSetting reads, then swaps
    /// windows. This overwrites "dock_user_unit_id" for any other reader as well. If the unit had
    /// no pilot, pilot_id holds whatever it held before.
    /// </summary>
    public void ChgPilotDetail()
    {
        PlayerPrefs.SetString("dock_user_unit_id", pilot_id);

		GameObject.FindGameObjectWithTag("DetailContainer").transform
			.Find("StatusWindow").gameObject.SetActive(false);

		GameObject.FindGameObjectWithTag("DetailContainer").transform
			.Find("PilotStatusWindow").gameObject.SetActive(true);

        PilotSetting();
    }

    /// <summary>
    /// Mirror of ChgPilotDetail. It stores ms_id, which PilotSetting set to the unit carrying the
    /// pilot, and rebuilds the unit view.
    /// </summary>
    public void ChgMSDetail()
    {
        PlayerPrefs.SetString("dock_user_unit_id", ms_id);

		GameObject.FindGameObjectWithTag("DetailContainer").transform
			.Find("StatusWindow").gameObject.SetActive(true);

		GameObject.FindGameObjectWithTag("DetailContainer").transform
			.Find("PilotStatusWindow").gameObject.SetActive(false);

        MSSetting();
    }

    /// <summary>
    /// Fills the unit view from a typed Unit instead of the cached lists. It does not read or write
    /// PlayerPrefs or user_unit_id. Compared with MSSetting it shows MS-only attack, defense and
    /// cost, joins level and max level in one label, lists at most three skills without detail
    /// buttons, and leaves the pilot, effects, limit-break and remodel parts alone.
    /// </summary>
    public void SetRebuildUnit(Unit plant_unit)
    {
        GameObject.FindGameObjectWithTag("DetailContainer").transform
            .Find("StatusWindow").gameObject.SetActive(true);

        GameObject.FindGameObjectWithTag("DetailContainer").transform
            .Find("PilotStatusWindow").gameObject.SetActive(false);

        GameObject container = GameObject.FindGameObjectWithTag("DetailContainer");
        Transform statusWindow = container.transform.Find("StatusWindow");
        Transform msFrame = statusWindow.Find("MSFrame");

        IDictionary data = new Dictionary<string, object>();
        // Makes Start skip its own setup if it has not run yet.
        isRebuildUnit = true;

        bool isTournament = (Application.loadedLevelName == "DockTournamentPartySetting");

        ms_id = plant_unit.user_unit_id.ToString();
        int rarity = plant_unit.rarity;
        int ms_type = plant_unit.ms_type;
                
        if (plant_unit.attack_priority.ToString() == "10")
        {
            readerFlog = true;
            if (!isTournament)
            {
                msFrame.GetComponent<UISprite>().spriteName = _defaultLeaderSpriteName;
            }
            
            statusWindow.Find("SaleBtn").GetComponent<UIButton>().isEnabled = false;
            statusWindow.Find("LeaderSetBtn").GetComponent<UIButton>().isEnabled = false;

            if (Application.loadedLevelName == "DockPartySetting")
            {
                statusWindow.Find("PrioritySetBtn").GetComponent<UIButton>().isEnabled = false;
                statusWindow.Find("SliderZone").gameObject.SetActive(false);
                statusWindow.Find("SliderCmt").gameObject.SetActive(true);
            }
        }
        else
        {
            if (Application.loadedLevelName == "DockPartySetting")
            {
                ori_attackNum = plant_unit.attack_priority;
                ori_defenseNum = plant_unit.defense_priority;

                // The ToString and Parse round trip gives back the same int. Example: priority 9
                // puts the slider at 1.0.
                float val = int.Parse(plant_unit.attack_priority.ToString()) / 9f;
                GameObject.Find("AttackSlider").GetComponent<UISlider>().value = val;
                GameObject.Find("AttackSlider").GetComponent<UISlider>().ForceUpdate();

                float val2 = int.Parse(plant_unit.defense_priority.ToString()) / 9f;
                GameObject.Find("DefenseSlider").GetComponent<UISlider>().value = val2;
                GameObject.Find("DefenseSlider").GetComponent<UISlider>().ForceUpdate();
            }
        }

        data.Add("unit_id", plant_unit.unit_id);
        GameObject msframe = statusWindow.Find("MSFrame").transform.gameObject;
        GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(data, msframe, DockImage.For.MS);

        msFrame.Find("Rarity").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRarity(rarity);
        GameObject type = msFrame.Find("Type").gameObject;
        type.GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(ms_type);

        statusWindow.Find("Name").GetComponent<UILabel>().text = plant_unit.ms_name;
        // Same progress-out-of-100 rule as MSSetting. Example: exp 80 shows 20 to go and a bar of
        // 0.8.
        int next_level = 100 - plant_unit.exp;
        int exp = plant_unit.exp;

        statusWindow.Find("Level").GetComponent<UILabel>().text = plant_unit.level.ToString() + "/" + plant_unit.max_level.ToString();
        statusWindow.Find("NextLevel").GetComponent<UILabel>().text = next_level.ToString();

        statusWindow.Find("NextLevelBar").GetComponent<UISlider>().value = exp / 100.0f;

        int limitover_part = plant_unit.limitover_part;

        statusWindow.Find("limit01").GetComponent<UISprite>().spriteName = limitover_part >= 1 ? "ico_limit_v1" : "ico_limit_none";
        statusWindow.Find("limit02").GetComponent<UISprite>().spriteName = limitover_part >= 2 ? "ico_limit_v2" : "ico_limit_none";
        statusWindow.Find("limit03").GetComponent<UISprite>().spriteName = limitover_part >= 3 ? "ico_limit_v3" : "ico_limit_none";
        statusWindow.Find("limit04").GetComponent<UISprite>().spriteName = limitover_part >= 4 ? "ico_limit_v4" : "ico_limit_none";

        statusWindow.Find("Attack").GetComponent<UILabel>().text = plant_unit.ms_attack.ToString();
        statusWindow.Find("Defense").GetComponent<UILabel>().text = plant_unit.ms_defense.ToString();

        if (plant_unit.field_type == 0)
        {
            statusWindow.Find("FieldType").Find("type1").Find("Sprite").gameObject.SetActive(true);
            statusWindow.Find("FieldType").Find("type2").Find("Sprite").gameObject.SetActive(true);
        }
        else
        {
            statusWindow.Find("FieldType").Find("type1").Find("Sprite").gameObject.SetActive(true);
            statusWindow.Find("FieldType").Find("type1").Find("Sprite").GetComponent<UISprite>().spriteName =
                ImageUtil.GetSpriteNameByFieldType(plant_unit.field_type.ToString());
        }

        Skills[] skills = plant_unit.skills;
        // max_skill is a long, so the slot loop casts the start index and compares an int with a
        // long.
        long max_skill = plant_unit.max_skill;

        if (skills.Length < max_skill)
        {
            for (int i = (int)(skills.Length + 1); i <= max_skill; i++)
            {
                Transform skillPanel = statusWindow.Find("SkillPanel" + string.Format("{0}", i));
                skillPanel.gameObject.SetActive(true);
                int slot = i;
                GAWUtils.SetSkillSlotOpenInfo(skillPanel, "-");

                skillPanel.Find("SkillDetail").gameObject.SetActive(false);
            }
        }

        // Skills fill panels 1 to 3 in array order. Any skills past the third are not shown.
        if (rarity > 2)
        {
            int j = 1;
            for (int i = 0; i < skills.Length; i++)
            {
                if (j>3)
                {
                    break;
                }

                Transform skillPanel = statusWindow.Find("SkillPanel" + string.Format("{0}", j));
                string skillName = skills[i].name;
                string skillLevel = skills[i].level.ToString();
                string skillExp = string.Empty;
                string skillExplain = skills[i].explain == null ? string.Empty : skills[i].explain;

                skillPanel.gameObject.SetActive(true);
                skillPanel.Find("SkillDetail").gameObject.SetActive(false);
                skillPanel.Find("Skill").GetComponent<UILabel>().text = skillName + "Lv" + skillLevel;
                j++;
            }
        }


        // Only the first force skill is named.
        if (plant_unit.force_skills != null && plant_unit.force_skills.Length > 0)
        {
            statusWindow.Find("MapSkillPanel").gameObject.SetActive(false);

            statusWindow.Find("MapSkillPanel").Find("Skill").GetComponent<UILabel>().text = plant_unit.force_skills[0].name;
            statusWindow.Find("MapSkillPanel").Find("SkillDetail").gameObject.SetActive(true);
        }

        statusWindow.Find("TotalCost").GetComponent<UILabel>().text = plant_unit.ms_cost.ToString();

        statusWindow.Find("Movement").GetComponent<UILabel>().text = plant_unit.movement.ToString();

        statusWindow.Find("Speed").GetComponent<UILabel>().text = plant_unit.ms_speed.ToString();
    }

    /// <summary>
    /// Each of these handlers plays the push sound and loads a scene through LoadTargetControl,
    /// passing the flags exactly as written.
    /// </summary>
    public void OnPressedPilotChgBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        LoadTargetControl.LoadTarget("unity:" + pilotSelectLevel, false, true, true);
    }

    public void OnPressedPowerUpBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        LoadTargetControl.LoadTarget("unity:DockMSMix", false, true, true);
    }

    public void OnPressedPRPowerUpBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        LoadTargetControl.LoadTarget("unity:DockPRMix", false, true, true);
    }

    public void OnPressedMSChgBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        LoadTargetControl.LoadTarget("unity:DockMSSelect", false, true, true);
    }

    /// <summary>
    /// The first call moves the popup to the origin and fires "start". The next call fires "close"
    /// without moving it; removeMenu is what moves it away.
    /// </summary>
    public void Toggle()
    {
        if (!isShowing)
        {
            this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            animator.SetTrigger("start");
            isShowing = true;
        }
        else
        {
            animator.SetTrigger("close");
            isShowing = false;
        }
    }

    #region boto common

    private static FenvaTo.ServerRequest.BaseServerRequest.FailEventHandler brb;

    #endregion

    /// <summary>
    /// Example: ori_attackNum 5 with the label at "7" counts as changed. A non-leader then goes to
    /// ChgPriority, which reloads the scene on success instead of closing. A leader, or unchanged
    /// values, closes at once.
    /// </summary>
    public void OnPressedPartyDetailClose()
    {
        if (ori_attackNum != int.Parse(attackLabel.text) || ori_defenseNum != int.Parse(defenseLabel.text))
        {
            if (!readerFlog)
            {
                ChgPriority();
            }
            else
            {
                removeMenu();
            }
        }
        else
        {
            removeMenu();
        }
    }

    /// <summary>
    /// Moves the popup out of view to x = 1000 and destroys the object found with tag
    /// "DetailPopPanel".
    /// </summary>
    public void removeMenu()
    {

        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), AudioClipLoader.Instance);

        this.gameObject.transform.localPosition = new Vector3(1000, 0, 0);
        Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel"));
    }

    /// <summary>
    /// Posts the slider priorities for user_unit_id to the priority endpoint as a JSON "input"
    /// field, along with "post_nonce". On success it updates the cached unit and reloads the
    /// current scene. A request failure is reported through ErrorManager.
    /// </summary>
    public void ChgPriority()
    {
        string apiURL = "/api/user/index";
        apiURL = "/api/unit/priority";

        // These locals, parsed from the labels, are the values captured by the success handler and
        // sent.
        int attack_priority = int.Parse(attackLabel.text);
        int defense_priority = int.Parse(defenseLabel.text);

        FenvaTo.ServerRequest.ServerRequestJson conn = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest(
            FenvaTo.GameConfig.ServerDomain + apiURL,
            FenvaTo.ServerRequest.ResponseType.Text);

        conn.SuccessRequestEvent += delegate(FenvaTo.ServerRequest.ServerRequestJson req, IDictionary jsonResponse)
        {
            // Each response replaces DockResponseManager.m_response with a fresh object that holds
            // only the error block.
            DockResponseManager.m_response = new DockResponse();

            DockResponseManager.m_response.error = new Error();
            IDictionary error = jsonResponse["error"] as IDictionary;
            // MiniJSON returns integers as long, so the value is unboxed as long before narrowing.
            // Unboxing it straight to int would throw.
            DockResponseManager.m_response.error.error_code = (int)(long)(error["error_code"]);
            DockResponseManager.m_response.error.error_message = (string)(error["error_message"]);

            Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);

            // The response counts as an error only when the code is non-zero and the message is
            // non-empty. Any other response takes the success branch.
            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
            {
            }
            else
            {
                DockResponseManager.ChangeUnitPriority(user_unit_id, attack_priority, defense_priority);
                Application.LoadLevel(Application.loadedLevel);
            }
        };

        conn.FailRequestEvent += (FenvaTo.ServerRequest.IServerRequest loginRequest, string reason) =>
        {
            //reasonには失敗した原因の文字列が入ります。
            ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
        };

        // user_unit_id must be numeric text, because it is sent as a long.
        var input = Json.Serialize(new Dictionary<string, object>()
        {
            { "user_unit_id", long.Parse(user_unit_id) },
            { "attack_priority", attack_priority },
            { "defense_priority", defense_priority }
        });

        WWWForm requestParams = new WWWForm();
        requestParams.AddField("post_nonce", Evmelio.Manager.ApiManager.Nonce);
        requestParams.AddField("input", input);

        // The request runs as a coroutine on this MonoBehaviour, so it stops if this object is
        // destroyed first.
        StartCoroutine(conn.Request(requestParams));
    }

    /// <summary>
    /// Uses the separate "detail_dock_user_unit_id" key, so the nested detail popup does not
    /// overwrite the key this popup reads.
    /// </summary>
    public void OnPressedMSDetailBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        GameObject prefab = this.msDetailPrefab;

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

        PlayerPrefs.SetString("detail_dock_user_unit_id", ms_id);

        GameObject.Instantiate(prefab);
    }

    /// <summary>
    /// Passes pilot_id to the pilot detail popup under its own key.
    /// </summary>
    public void OnPressedPRDetailBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        GameObject prefab = this.prDetailPrefab;

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

        PlayerPrefs.SetString("detail_dock_pilot_user_unit_id", pilot_id);

        GameObject.Instantiate(prefab);
    }

    /// <summary>
    /// Same steps as OnPressedPRDetailBtn, for a second button.
    /// </summary>
    public void OnPressedPRDetailBtn2()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        GameObject prefab = this.prDetailPrefab;

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

        PlayerPrefs.SetString("detail_dock_pilot_user_unit_id", pilot_id);

        GameObject.Instantiate(prefab);
    }

    /// <summary>
    /// No id is written here; the sell popup is only instantiated.
    /// </summary>
    public void OnPressedMSSellBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        GameObject prefab = this.sellDesitionPrefab;

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

        GameObject.Instantiate(prefab);
    }

    public void OnPressedPRSellBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        GameObject prefab = this.prsellDesitionPrefab;

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

        GameObject.Instantiate(prefab);
    }

    /// <summary>
    /// Unlike the other popup handlers, this one plays no sound.
    /// </summary>
    public void SetPriorityPop()
    {
        GameObject prefab = this.priorityPopPrefab;

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

        GameObject.Instantiate(prefab);
    }

    public void OnPressedPilotOutBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        GameObject prefab = this.dropCheckPrefab;

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

        GameObject.Instantiate(prefab);
    }

    public void OnPressedMSOutBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        GameObject prefab = this.dropCheck2Prefab;

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

        GameObject.Instantiate(prefab);
    }

    public void OnPressedReaderChgBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

        GameObject prefab = this.readerChgPopPrefab;

        GameObject.Instantiate(prefab);
    }

    /// <summary>
    /// The skill strings come from the lambda set in MSSetting. After Instantiate, the new popup
    /// must already be found through tag "MessagePopPanel" with an active "Popup" child that has
    /// SkillDetailPopupScript, because the data is pushed into it right away.
    /// </summary>
    public void OnPressedSkillDetailBtn(string skillName,string skillLevel,string skillExp,string skillExplain)
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

        GameObject prefab = this.skillDetailPrefab;

        // パラメーターを渡すためにIDはセットしておく
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        GameObject.Instantiate(prefab);
        
        GameObject detailSkillPopupPar = GameObject.FindWithTag("MessagePopPanel");
        Transform detailSkillPopupObj = detailSkillPopupPar.transform.Find("Popup");
        
        detailSkillPopupObj.GetComponent<SkillDetailPopupScript>().SetSkillData(skillName,skillLevel,skillExp,skillExplain);
    }

    public void OnPressedForceSkillDetailBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

        GameObject prefab = this.forceSkillDetailPrefab;

        // パラメーターを渡すためにIDはセットしておく
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);

        GameObject.Instantiate(prefab);
    }

    public void OnPressedPilotSkillDetailBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

        GameObject prefab = this.pilotSkillDetailPrefab;

        // パラメーターを渡すためにIDはセットしておく
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        GameObject.Instantiate(prefab);
    }

    public void OnPressedSkillDelBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

        GameObject prefab = this.skillDelPopPrefab;
        GameObject.Instantiate(prefab);
    }

    public void OnPressedSkillDetailPRBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);

        GameObject prefab = this.skillDetailPRPrefab;

        // パラメーターを渡すためにIDはセットしておく
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        GameObject.Instantiate(prefab);
    }

    public void OnChangedAttackNumber()
    {

        // Maps the slider onto 0..9. Mathf.Round sends halves to the even neighbour, so 0.5 * 9 =
        // 4.5 shows "4".
        attackLabel.text = Mathf.Round(attackSlider.value * 9).ToString();
    }

    public void OnChangedDefenseNumber()
    {

        defenseLabel.text = Mathf.Round(defenseSlider.value * 9).ToString();
    }

    public void OnPressedAwakeButton()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        LoadTargetControl.LoadTarget("unity:DockMSAwake", false, true, true);
        // Stores the current scene name under "awake_from".
        PlayerPrefs.SetString("awake_from", Application.loadedLevelName);
    }

    public void OnDeleteMSSkillButtonClicked()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
        
        // Writes the current id back before opening the MS skill-delete popup.
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        GameObject.Instantiate(msSkillDelPopupPrefab);
    }

    public void OnPressedItemPowerUpBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        // Sets the shared isMS flag before the load, so the limit-break scene can tell unit from
        // pilot. The pilot handler below sets it to false.
        DockItemLimitBreakSaveValue.instance.isMS = true;

        LoadTargetControl.LoadTarget("unity:DockItemLimitBreak", false, true, true);
    }
    public void OnPressedItemPilotPowerUpBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

        DockItemLimitBreakSaveValue.instance.isMS = false;

        LoadTargetControl.LoadTarget("unity:DockItemLimitBreak", false, true, true);
    }

	public void OnPressendRemodelingBtn(){
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		LoadTargetControl.LoadTarget("unity:DockRemodeling", false, true, true);
	}

	public void OnPressendRemodelingDelBtn(){
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		// Hides the detail object and gives the new popup a reference to it through
		// _detailPopPanel.
		dockDetailPopupPrefab.SetActive(false);
		MSRemodelingDelPopScript instance = Instantiate(msRemodelingDelPopupPrefab);
		instance._detailPopPanel = dockDetailPopupPrefab;
	}

	/// <summary>
	/// Looks up the panel's num in the names and explanations that remodelingSum stored during
	/// MSSetting. num must be a valid index into both.
	/// </summary>
	public void partsDetailBtn(PartsPanel partsCount){

		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		PartsDetailPopUpScript instance = Instantiate(_popUpScript);
		var num = partsCount.num;
		instance.SetData(sum._name[num].ToString(),sum._explain[num].ToString());
	}

}
