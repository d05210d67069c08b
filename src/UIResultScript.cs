/*
 * Drives the post-mission result screen as a step machine over RESULT_STEP. A result is either
 * already held in m_response or fetched from the server and parsed from MiniJSON into the nested
 * result classes, and then Initialize opens the first panel. Update polls m_step each frame to
 * open the next panel or to notice that an animation has ended. OnClick advances the waiting steps
 * when the next button is pressed, and WaitNextStatus sets a new step after a short delay so
 * panels can close first. The usual order is unit and pilot experience, the optional raid XP
 * bonus, the first-clear bonus, item drops and released-content lines, then raid points, the
 * completion bonus or event points, ending in Finish, which loads the next scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenvaTo.ServerRequest;
using MiniJSON;
using System;
using Evmelio.Api.Common;
using Evmelio.View;
using Evmelio.ApiData;

/// <summary>
/// Its serialized prefab references are instantiated as each step opens its panel, and m_rootObject
/// is the object that the upper bar's back actions destroy.
/// </summary>
public class UIResultScript : MonoBehaviour
{
    /// <summary>
    /// Number of unit and pilot views still loading their assets. Each AddUnit or AddPilot call
    /// adds one, each completion callback removes one, and the next button appears once the count
    /// is back to zero.
    /// </summary>
    protected int assetDownloadCount = 0;
    /// <summary>
    /// Path appended to the server domain in ServerRequest; it is public, so it can be set per
    /// instance.
    /// </summary>
    public string url = "/api/mission/main/result";
    /// <summary>
    /// Vertical offsets for the force windows. CreateGetExpUnitPilot indexes them by a start taken
    /// from the number of forces plus the window index, and the shown indexing reaches entries 0 to
    /// 5.
    /// </summary>
    public float[] m_force_window_ofsy;
    /// <summary>
    /// When its forces and drops are both empty at Awake, the result is requested from the server
    /// instead of shown.
    /// </summary>
    public ResultResponse m_response;
    public UIResultForceWindow prefab_fource_window;
    public UIResultItem prefab_item;
    public UIResultEmpty prefab_empty;
    public GameObject prefab_title;
    public UIBonusInfoContainer prefab_bonusInfo;

    public UIResultNextButton next_button;
    public GameObject prefab_assignment;
    public UIDialogScript prefab_error_dialog;
	public UIDialogScript uiDialogRaidBonus;
    /// <summary>
    /// Error dialog created in Initialize when the response carries a non-zero error code.
    /// </summary>
    protected UIDialogScript dialog_script;
    /// <summary>
    /// Set to 1 by the error dialog's callback. Update then clears it, sends the upper bar home and
    /// destroys this object.
    /// </summary>
    protected int m_error_message_anser = 0;


    // for result
    [System.Serializable]
    public class ResultResponse
    {
        /// <summary>
        /// Always allocated by ParseDictionary. Error code 0 means success, and only then are the
        /// other fields filled.
        /// </summary>
        public ErrorData error;
        public ResultForcesData[] forces;
        public ResultDrops[] drops;
        public UIBriefingScript.BonusInfo[] first_bonuses;
        public UIBriefingScript.BonusInfo[] complete_bonuses;
        /// <summary>
        /// Player exp gained, also passed to every force window. It stays 0 when the response has
        /// no exp key, and then CreateGetUserExpBonus skips its panel.
        /// </summary>
        public int exp;
        public int side_attack_count;
        public GameUser user_info;
        /// <summary>
        /// Copied from the user object of the response. Above zero it shows the level-up label and,
        /// on the first-clear step, an assignment screen before moving on.
        /// </summary>
        public int level_up_number;
        /// <summary>
        /// Null when the response list is missing or empty; otherwise CreateReleaseStage shows each
        /// entry on its own line.
        /// </summary>
        public string[] information;
		/// <summary>
		/// Always allocated on success. A value of -1 in its point fields marks that there are no
		/// event points, and the team fields alone are -1 when only user points were sent.
		/// </summary>
		public EventPointData event_point;
        /// <summary>
        /// Point bonuses reached. On the raid path they are shown one dialog at a time and then set
        /// to null, so the raid step moves on to the point counter.
        /// </summary>
        public Evmelio.ApiData.BonusDropItemData[] point_bonuses;
        /// <summary>
        /// Only the first entry is used, as the next reward and the points still needed for it.
        /// </summary>
        public Evmelio.ApiData.BonusDropItemData[] next_bonus;
    };
    [System.Serializable]
    public class ErrorData
    {
        public int error_code;
        public string error_message;
    };
    [System.Serializable]
    public class EventPointData
    {
        public string pt_name;
        public int before_user_pt;
        public int before_team_pt;
        public int after_user_pt;
        public int after_team_pt;
    };
    [System.Serializable]
    public class ResultForcesData
    {
        public int force_id;
        public int leader_unit;
        /// <summary>
        /// Units of one force in response order. leader_unit is matched against their unit_id to
        /// give the leader the first slot.
        /// </summary>
        public ResultUnitData[] unit;
    }
    [System.Serializable]
    public class ResultUnitData
    {
        public int unit_id;
        public int level;
        public int levelMax;
        public int before_exp;
        public int after_exp;
        public int level_up_number;
        /// <summary>
        /// Null when the unit has no pilot object in the response.
        /// </summary>
        public ResultPilotData pilot;
    }
    [System.Serializable]
    public class ResultPilotData
    {
        public int unit_id;
        public int level;
        public int levelMax;
        public int before_exp;
        public int after_exp;
        public int level_up_number;
    }
    [System.Serializable]
    public class ResultDrops
    {
        public int drop_id; // Can be 0 when no detail, ie: empty drops
        /// <summary>
        /// Drop kind; ParseDictionary gives types 2 and 4 special names.
        /// </summary>
        public int type;
        /// <summary>
        /// Set to 1 when the response has no rarity.
        /// </summary>
        public int rarity;
		/// <summary>
		/// Taken from acquired_id, or 0 when that key is missing.
		/// </summary>
		public int new_drop_code;
        public bool is_first_seen;

        public string name;
        /// <summary>
        /// Taken from the detail's count, or 0 when the detail or its count is missing.
        /// </summary>
        public int count;
    }

    protected GameObject up_bar;
    /// <summary>
    /// One window per force. They are closed and cleared on the click that leaves STEP_EXP_WAIT.
    /// </summary>
    protected UIResultForceWindow[] m_force;
    /// <summary>
    /// Drop window, kept until the click that leaves STEP_RELEASE_STAGE_OPEN closes it.
    /// </summary>
    protected UIResultItem m_item;
    protected UIResultEmpty m_empty;
    /// <summary>
    /// The order of members matters. Update moves from STEP_GET_EXP to STEP_EXP_WAIT by adding one,
    /// so those two must stay next to each other. The _OPEN steps are acted on by Update or
    /// OnClick, while the _WAIT steps do nothing per frame and wait for a click or a coroutine.
    /// </summary>
    public enum RESULT_STEP : int 
    {
        STEP_IDLE,
        STEP_ERROR_MESSAGE,
        STEP_GET_EXP,
        STEP_EXP_WAIT,
        STEP_FIRST_CLEAR_BONUS_OPEN,
        STEP_FIRST_CLEAR_BONUS_WAIT,
        STEP_ITEM_OPEN,
        STEP_ITEM_BOX_OPEN,
        STEP_DETAIL_WAIT,
        STEP_RELEASE_STAGE_OPEN,
        STEP_RELEASE_STAGE_WAIT,
		STEP_EVENT_POINT_OPEN,
		STEP_EVENT_POINT_WAIT,
        STEP_COMPLETE_BONUS_OPEN,
        STEP_COMPLETE_BONUS_WAIT,
        STEP_END_WAIT,

        STEP_RAID_RESULT_OPEN,
        STEP_RAID_RESULT_WAIT,
        STEP_RAID_EXP_BONUS_OPEN,
        STEP_RAID_EXP_BONUS_WAIT
    };
    /// <summary>
    /// Current step. It is set by Update, by OnClick, by the Create methods, and after a delay by
    /// WaitNextStatus coroutines.
    /// </summary>
    public RESULT_STEP m_step;
    /// <summary>
    /// Marks unit data for refresh, makes sure an upper bar exists and hooks its back callback. It
    /// then either requests the result or shows the one already held in m_response.
    /// </summary>
    protected virtual void Awake()
    {
        DockResponseManager.needToGetUnitsData = true;

        // The upper bar is looked up by object name. up_bar always ends up as the Teltarel object,
        // and its UpperBarJSON is reached through GetComponentInParent.
        up_bar = GameObject.Find("Teltarel");
        if (up_bar == null)
        {
            //Fix to make Teltarel always be available.
            up_bar = GameObject.Instantiate(Resources.Load("Prefabs/Mission/UpbarRoot")) as GameObject;
            //up_bar is the Teltarel child of upbarRoot, so we need to make it 'our up_bar'
            up_bar = up_bar.transform.Find("Teltarel").gameObject;
        }
        // Back from the upper bar destroys m_rootObject, not only the object this component sits
        // on.
        up_bar.GetComponentInParent<UpperBarJSON>().m_prevBackCB = () =>
        {
            GameObject.Destroy(m_rootObject);
        };

        // Both arrays empty means no result has been supplied, so it is requested. ServerRequest's
        // success handler parses and then runs Initialize, while the else branch initializes at
        // once.
        if (m_response.forces.Length == 0 && m_response.drops.Length == 0)
        {
            ServerRequest();
        }
        else
        {
            Initialize();
        }
    }
    void Start()
    {
    }
    void OnDestroy()
    {
    }
    /// <summary>
    /// Polled every frame. Open steps build a panel, or fall through to the next step when there is
    /// nothing to show, and wait steps return without work. STEP_RELEASE_STAGE_OPEN has no case
    /// here and advances only through OnClick.
    /// </summary>
    protected virtual void Update()
    {
        switch (m_step)
        {
            case RESULT_STEP.STEP_ERROR_MESSAGE:
                // The value 1 is only set by the error dialog callback created in Initialize.
                if (m_error_message_anser == 1)
                {
                    m_error_message_anser = 0;
                    up_bar.GetComponentInParent<UpperBarJSON>().ToHome();
                    GameObject.Destroy(this.gameObject);
                }
                break;
            case RESULT_STEP.STEP_GET_EXP:
                // Stays on STEP_GET_EXP until every force window reports that its exp animation
                // has finished. Any window that has not finished returns early for this frame.
                for (int i = 0; i < m_force.Length; i++)
                {
                    if (m_force[i].IsGetExpFinish() == false) return;
                }
                // The enum order makes this STEP_EXP_WAIT, where the next click closes the
                // windows.
                m_step = m_step + 1;
                break;
            case RESULT_STEP.STEP_EXP_WAIT:
                break;
            case RESULT_STEP.STEP_RAID_EXP_BONUS_OPEN:
                // With no exp, CreateGetUserExpBonus has already set the first-clear step, so this
                // line sets the same value. Otherwise the method has moved on to
                // STEP_RAID_EXP_BONUS_WAIT.
                if (!CreateGetUserExpBonus())
                    m_step = RESULT_STEP.STEP_FIRST_CLEAR_BONUS_OPEN;
                break;
            case RESULT_STEP.STEP_FIRST_CLEAR_BONUS_OPEN:
                // CreateGetFirstClearBonus sets its wait step first. With no first-clear bonuses
                // this line overrides it, so the items open on the next frame.
                if (!CreateGetFirstClearBonus())
                    m_step = RESULT_STEP.STEP_ITEM_OPEN;
                break;
            case RESULT_STEP.STEP_FIRST_CLEAR_BONUS_WAIT:
                break;
            case RESULT_STEP.STEP_COMPLETE_BONUS_OPEN:
                Debug.Log("STEP COMPLETE BONUS OPEN is active.");
                // CreateDropCompletionBonus set its wait step before checking, so with no
                // completion bonuses this line sends the step on to event points.
                if (!CreateDropCompletionBonus())
                    m_step = RESULT_STEP.STEP_EVENT_POINT_OPEN;
                break;
            case RESULT_STEP.STEP_COMPLETE_BONUS_WAIT:
                break;
			case RESULT_STEP.STEP_EVENT_POINT_OPEN:
				// With no event points, CreateEventPoint calls Finish itself, and STEP_END_WAIT
				// keeps later frames idle.
				if (!CreateEventPoint())
				{
					m_step = RESULT_STEP.STEP_END_WAIT;
				}
				break;
			case RESULT_STEP.STEP_EVENT_POINT_WAIT:
				break;
            case RESULT_STEP.STEP_RAID_RESULT_OPEN:
                // While point bonus dialogs run, CreateRaidResultPoint returns true and sets
                // STEP_IDLE. The coroutine then sets STEP_RAID_RESULT_OPEN again, so this case
                // runs a second time for the point counter.
                if (!CreateRaidResultPoint())
                {
                    m_step = RESULT_STEP.STEP_END_WAIT;
                }
                break;
            case RESULT_STEP.STEP_RAID_RESULT_WAIT:
                break;
            case RESULT_STEP.STEP_ITEM_OPEN:
                // CreateGetItem always sets a new step, so this case runs only once.
                CreateGetItem();
                break;
            case RESULT_STEP.STEP_ITEM_BOX_OPEN:
                // Called every frame in this step. True means opening continues; false means a
                // drop detail is open and must be waited for. Once all boxes are read, the next
                // button appears and the step waits for the click that closes the drop window.
                if (m_item.OpenBox())
                {
                    if (m_item.IsFinishRead() == true)
                    {
                        StartNextButton();
                        m_step = RESULT_STEP.STEP_RELEASE_STAGE_OPEN;
                    }
                }
                else
                {
                    m_step = RESULT_STEP.STEP_DETAIL_WAIT;
                }
                break;
            case RESULT_STEP.STEP_DETAIL_WAIT:
                {
                    // Goes back to the box step after the detail closes, so the remaining boxes
                    // keep opening.
                    if (m_item.IsFinishDetail() == true)
                    {
                        m_step = RESULT_STEP.STEP_ITEM_BOX_OPEN;
                    }
                }
                break;
            case RESULT_STEP.STEP_RELEASE_STAGE_WAIT:
                break;
            case RESULT_STEP.STEP_END_WAIT:
                break;
        }
    }
    /// <summary>
    /// Entry point for raw text. The object is turned into a string, deserialized by MiniJSON into
    /// nested dictionaries and lists, and handed to ParseDictionary.
    /// </summary>
    protected void Parse(object txt)
    {
        IDictionary jsonDict = Json.Deserialize(txt.ToString()) as IDictionary;

        ParseDictionary(jsonDict);
    }

    /// <summary>
    /// Rebuilds m_response from the MiniJSON dictionary and ends by calling Initialize, on both the
    /// error and the success path. MiniJSON returns whole numbers as long, so every integer is
    /// unboxed as long before the cast to int. On success, forces, drops and user must be present;
    /// first and completion bonuses become empty arrays when absent, and information stays null
    /// when missing or empty.
    /// </summary>
    protected void ParseDictionary(IDictionary jsonDict)
    {
        m_response = new ResultResponse();
        m_response.error = new ErrorData();

        // A missing error object counts as success with code 0.
        IDictionary json_error = jsonDict["error"] as IDictionary;
        if (json_error != null)
        {
            m_response.error.error_code = (int)(long)json_error["error_code"];
            m_response.error.error_message = (string)json_error["error_message"];
        }
        else
        {
            m_response.error.error_code = 0;
            m_response.error.error_message = string.Empty;
        }
        if (m_response.error.error_code == 0)
        {
            // The forces array is allocated here but filled further down, after the event and
            // bonus sections.
            IList json_forces = jsonDict["forces"] as IList;
            m_response.forces = new ResultForcesData[json_forces.Count];
			m_response.event_point = new EventPointData();

			// Points are read through ToString and int.Parse, so both numbers and numeric strings
			// are accepted.
			IDictionary temp = jsonDict["event_point"] as IDictionary;
			if (temp != null)
			{
				m_response.event_point.pt_name = temp["pt_name"].ToString();
				m_response.event_point.before_user_pt = int.Parse(temp["before_user_pt"].ToString());
				m_response.event_point.after_user_pt = int.Parse(temp["after_user_pt"].ToString());
                // Team points need both keys. Otherwise both are set to -1, which hides the team
                // line in JumpEventNumber.
                if (temp.Contains("before_team_pt") && temp.Contains("after_team_pt"))
                {
				    m_response.event_point.before_team_pt = int.Parse(temp["before_team_pt"].ToString());
				    m_response.event_point.after_team_pt = int.Parse(temp["after_team_pt"].ToString());
                }
                else
                {
                    m_response.event_point.before_team_pt = -1;
                    m_response.event_point.after_team_pt = -1;
                }
			}
			else
			{
				// A before_user_pt of -1 is the sentinel that CreateEventPoint and
				// CreateRaidResultPoint test to skip their point panels.
				m_response.event_point.pt_name = null;
				m_response.event_point.before_user_pt = -1;
				m_response.event_point.before_team_pt = -1;
				m_response.event_point.after_user_pt = -1;
				m_response.event_point.after_team_pt = -1;
			}

            // point_bonuses and next_bonus stay null when their key is absent. The raid path
            // null-checks both.
            if (jsonDict.Contains("point_bonuses"))
            {
                // Each bonus needs type, count, drop_id, name and point; next_bonus below is read
                // with the same layout.
                IList bonusesJson = jsonDict["point_bonuses"] as IList;
                int bLen = bonusesJson.Count;
                m_response.point_bonuses = new Evmelio.ApiData.BonusDropItemData[bLen];
                for (int i = 0; i < bLen; i++)
                {
                    IDictionary data = bonusesJson[i] as IDictionary;
                    Evmelio.ApiData.BonusDropItemData bonus = new Evmelio.ApiData.BonusDropItemData();
                    bonus.type = (int)(long)data["type"];
                    bonus.count = (int)(long)data["count"];
                    bonus.drop_id = (int)(long)data["drop_id"];
                    bonus.name = data["name"].ToString();
                    bonus.point = (int)(long)data["point"];
                    m_response.point_bonuses[i] = bonus;
                }
            }

            if (jsonDict.Contains("next_bonus"))
            {
                IList bonusesJson = jsonDict["next_bonus"] as IList;
                int bLen = bonusesJson.Count;
                m_response.next_bonus = new Evmelio.ApiData.BonusDropItemData[bLen];
                for (int i = 0; i < bLen; i++)
                {
                    IDictionary data = bonusesJson[i] as IDictionary;
                    Evmelio.ApiData.BonusDropItemData bonus = new Evmelio.ApiData.BonusDropItemData();
                    bonus.type = (int)(long)data["type"];
                    bonus.count = (int)(long)data["count"];
                    bonus.drop_id = (int)(long)data["drop_id"];
                    bonus.name = data["name"].ToString();
                    bonus.point = (int)(long)data["point"];
                    m_response.next_bonus[i] = bonus;
                }
            }

            // 
            // Forces parsing
            //
            {
                for (int i = 0; i < json_forces.Count; i++)
                {
                    IDictionary json_force = json_forces[i] as IDictionary;

                    // Units are stored in response order; the leader is picked out only when the
                    // windows are built.
                    m_response.forces[i] = new ResultForcesData();
                    m_response.forces[i].force_id = (int)(long)json_force["force_id"];
                    m_response.forces[i].leader_unit = (int)(long)json_force["leader_unit"];

                    // Units
                    {
                        IList json_units = json_force["units"] as IList;
                        m_response.forces[i].unit = new ResultUnitData[json_units.Count];
                        for (int j = 0; j < json_units.Count; j++)
                        {
                            IDictionary json_unit = json_units[j] as IDictionary;
                            m_response.forces[i].unit[j] = new ResultUnitData();
                            m_response.forces[i].unit[j].unit_id = (int)(long)json_unit["unit_id"];
                            m_response.forces[i].unit[j].level = (int)(long)json_unit["level"];
                            m_response.forces[i].unit[j].before_exp = (int)(long)json_unit["before_exp"];
                            m_response.forces[i].unit[j].after_exp = (int)(long)json_unit["after_exp"];
                            m_response.forces[i].unit[j].level_up_number = (int)(long)json_unit["level_up_number"];
                            m_response.forces[i].unit[j].levelMax = (int)(long)json_unit["max_level"];

                            // Pilots
                            {
                                IDictionary json_pilot = json_unit["pilot"] as IDictionary;
                                // The pilot stays null when there is no pilot object, and
                                // CreateGetExpUnitPilot then skips it.
                                if(json_pilot != null)
                                {
                                    m_response.forces[i].unit[j].pilot = new ResultPilotData();
                                    m_response.forces[i].unit[j].pilot.unit_id = (int)(long)json_pilot["unit_id"];
                                    m_response.forces[i].unit[j].pilot.level = (int)(long)json_pilot["level"];
                                    m_response.forces[i].unit[j].pilot.before_exp = (int)(long)json_pilot["before_exp"];
                                    m_response.forces[i].unit[j].pilot.after_exp = (int)(long)json_pilot["after_exp"];
                                    m_response.forces[i].unit[j].pilot.level_up_number = (int)(long)json_pilot["level_up_number"];
                                    m_response.forces[i].unit[j].pilot.levelMax = (int)(long)json_pilot["max_level"];
                                }
                            }
                        }
                    }
                }
            }
            //
            // Drops
            //
            {
                IList json_drops = jsonDict["drops"] as IList;
                m_response.drops = new ResultDrops[json_drops.Count];
                for (int i = 0; i < json_drops.Count; i++)
                {
                    IDictionary json_drop = json_drops[i] as IDictionary;
                    m_response.drops[i] = new ResultDrops();
                    m_response.drops[i].type = (int)(long)json_drop["type"];
                    // A missing rarity defaults to 1.
                    if (json_drop["rarity"] == null)
                        m_response.drops[i].rarity = 1;
                    else
                        m_response.drops[i].rarity = (int)(long)json_drop["rarity"];
					// acquired_id is optional and becomes 0 when absent.
					m_response.drops[i].new_drop_code = (json_drop["acquired_id"] != null) ? (int)(long)json_drop["acquired_id"] : 0;

                    IDictionary json_detail = json_drop["detail"] as IDictionary;
                    if (json_detail != null)
                    {
                        // Type 2 uses a fixed id of 200 and a fixed name instead of the detail's
                        // drop_id and name.
                        if (m_response.drops[i].type == 2)
                        {
                            m_response.drops[i].drop_id = 200;
                            m_response.drops[i].name = "資金";
                            m_response.drops[i].is_first_seen = false;
                        }
                        else
                        {
                            m_response.drops[i].drop_id = (int)(long)json_detail["drop_id"];
                            // Type 4 puts the count on a second line after the name: for example,
                            // a name and a count of 3 give the name, a newline, then 3.
                            if (m_response.drops[i].type == 4)
                            {
                                m_response.drops[i].name = json_detail["name"].ToString();
                                m_response.drops[i].name += "\n";
                                m_response.drops[i].name += json_detail["count"].ToString();
                            }
                            else
                                m_response.drops[i].name = json_detail["name"].ToString();
                        }
                        // Count is read for every type that has a detail, type 2 included.
                        m_response.drops[i].count = (json_detail["count"] != null) ? (int)(long)json_detail["count"] : 0;
                    }
                    else
                    {
                        // No detail gives the empty-drop form: id 0, a placeholder name and a
                        // count of 0.
                        m_response.drops[i].drop_id = 0;
                        m_response.drops[i].name = "不明";
                        m_response.drops[i].count = 0;
                    }
                }
            }

            //
            // First clear bonus
            //
            {
                // A missing list gives an empty array, so later Length checks need no null test.
                IList bonus_list = jsonDict["first_bonuses"] as IList;
                if(bonus_list != null)
                {
                    m_response.first_bonuses = new UIBriefingScript.BonusInfo[bonus_list.Count];
                    for(int i = 0; i < bonus_list.Count; i++)
                    {
                        IDictionary bonus_data = bonus_list[i] as IDictionary;
                        // Rarity is optional; without it the BonusInfo keeps its default value.
                        bool rarityExists = (bonus_data["rarity"] != null) ? true : false;
                        m_response.first_bonuses[i] = new UIBriefingScript.BonusInfo();
                        m_response.first_bonuses[i].type = (int)(long)(bonus_data["type"]);
                        m_response.first_bonuses[i].count = (int)(long)(bonus_data["count"]);
                        m_response.first_bonuses[i].id = (int)(long)(bonus_data["id"]);

                        if(rarityExists)
                        {
                            m_response.first_bonuses[i].rarity = (int)(long)(bonus_data["rarity"]);
                        }

                        m_response.first_bonuses[i].name = (string)(bonus_data["name"]);
                    }
                }
                else
                {
                    m_response.first_bonuses = new UIBriefingScript.BonusInfo[0];
                }
            }
            //
            // Clear bonus (completion bonus)
            //
            {
                // Parsed the same way as first_bonuses. Because an absent list becomes an empty
                // array, the release-stage branch can test Length directly.
                IList bonus_list = jsonDict["complete_bonuses"] as IList;
                if (bonus_list != null)
                {
                    m_response.complete_bonuses = new UIBriefingScript.BonusInfo[bonus_list.Count];
                    for (int i = 0; i < bonus_list.Count; i++)
                    {
                        IDictionary bonus_data = bonus_list[i] as IDictionary;
                        bool rarityExists = (bonus_data["rarity"] != null) ? true : false;
                        m_response.complete_bonuses[i] = new UIBriefingScript.BonusInfo();
                        m_response.complete_bonuses[i].type = (int)(long)(bonus_data["type"]);
                        m_response.complete_bonuses[i].count = (int)(long)(bonus_data["count"]);
                        m_response.complete_bonuses[i].id = (int)(long)(bonus_data["id"]);

                        if (rarityExists)
                        {
                            m_response.complete_bonuses[i].rarity = (int)(long)(bonus_data["rarity"]);
                        }

                        m_response.complete_bonuses[i].name = (string)(bonus_data["name"]);
                    }
                }
                else
                {
                    m_response.complete_bonuses = new UIBriefingScript.BonusInfo[0];
                }
            }

            //
            // exp
            //
            if(jsonDict.Contains("exp"))
            {
                // Parsed from its text, so both numeric and string values work; without the key,
                // exp stays 0.
                m_response.exp = int.Parse(jsonDict["exp"].ToString());
            }

            //
            // Information (Release of stages, units, pilots, etc)
            //
            {
                IList information_list = jsonDict["information"] as IList;
                if (information_list != null && information_list.Count > 0)
                {
                    m_response.information = new string[information_list.Count];
                    for (int i = 0; i < information_list.Count; i++)
                    {
                        // Entries that are not strings become null through the as cast.
                        string information_text = information_list[i] as string;
                        m_response.information[i] = information_text;
                    }
                }
            }

            //
            // User
            //
            {
                m_response.user_info = new Evmelio.Api.Common.GameUser();
                // The user object is required on success. Its values fill the upper bar right away
                // through Create.
                IDictionary json_user = jsonDict["user"] as IDictionary;
                m_response.user_info.name = (string)json_user["name"];
                m_response.user_info.level = (int)(long)json_user["level"];
                m_response.user_info.energy = (int)(long)json_user["energy"];
                m_response.user_info.energy_max = (int)(long)json_user["energy_max"];
                m_response.user_info.attack_energy = (int)(long)json_user["attack_energy"];
                m_response.user_info.attack_energy_max = (int)(long)json_user["attack_energy_max"];
                m_response.user_info.defense_energy = (int)(long)json_user["defense_energy"];
                m_response.user_info.defense_energy_max = (int)(long)json_user["defense_energy_max"];
                m_response.user_info.exp = (int)(long)json_user["exp"];
                m_response.user_info.next_level_exp = (int)(long)json_user["next_level_exp"];
                m_response.user_info.friend = (int)(long)json_user["friend"];
                m_response.user_info.friend_max = (int)(long)json_user["friend_max"];
                // yeen is kept as long; it is the only user value not narrowed to int.
                m_response.user_info.yeen = (long)json_user["yeen"];
                m_response.user_info.param_point = (int)(long)json_user["param_point"];
                // level_up_number sits inside the user object but is stored on the response
                // itself.
                m_response.level_up_number = (int) (long) json_user["level_up_number"];
                up_bar.GetComponentInParent<UpperBarJSON>().Create(m_response.user_info, false);
            }
        }
        // Initilalize
        Initialize();
    }
    /// <summary>
    /// Requests the result from the server domain plus url. The success handler parses the returned
    /// dictionary, which also runs Initialize, and the request coroutine runs on this component.
    /// </summary>
    protected virtual void ServerRequest()
    {
        var serverRequest = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest(FenvaTo.GameConfig.ServerDomain + url, ResponseType.Text, 0, 30f, true);
        serverRequest.SuccessRequestEvent += (request, response) =>
        {
            ParseDictionary(response);
        };
        serverRequest.FailRequestEvent += (request, reason) =>
        {
        };
        StartCoroutine(serverRequest.Request(null));
    }
    /// <summary>
    /// Opens the first panel. On error it shows the dialog and sets STEP_ERROR_MESSAGE; otherwise
    /// it shows the force windows, else the first-clear bonus, else the item drops. Each Create
    /// method sets m_step when it shows something. In every case the upper bar is set to result
    /// mode and its loading screen is closed.
    /// </summary>
    private void Initialize()
    {
        // The error dialog is shown whenever there is a non-zero error code.
        if (m_response.error.error_code != 0)
        {
            m_step = RESULT_STEP.STEP_ERROR_MESSAGE;
            dialog_script = GameObject.Instantiate(prefab_error_dialog) as UIDialogScript;
            dialog_script.OpenMessageBoxDialog(m_response.error.error_message + "\n\n", delegate()
            {
                m_error_message_anser = 1;// 1 -> Retry
            }
            );
        }
        else
        {
            // Fallback chain: with no forces the first-clear bonus is tried, and with no
            // first-clear bonus the drop or empty window opens, which always shows something.
            if (!CreateGetExpUnitPilot())
            {
                if (!CreateGetFirstClearBonus())
                    CreateGetItem();
            }
        }
        // Replaces the back action hooked in Awake with one that also destroys m_rootObject.
        up_bar.GetComponentInParent<UpperBarJSON>().SetBackToHome(delegate ()
        {
            GameObject.Destroy(m_rootObject);
        });
        up_bar.GetComponentInParent<UpperBarJSON>().IsResult(true);
        up_bar.GetComponentInParent<UpperBarJSON>().CloseLoading();
    }
    /// <summary>
    /// Shows the first-clear panel with one container per bonus in a one-column grid. With no
    /// bonuses it shows nothing and returns false, leaving m_step on the wait step for the caller
    /// to override. On success it also shows the level-up label when level_up_number is above zero
    /// and pushes the new level and exp to the upper bar.
    /// </summary>
    protected bool CreateGetFirstClearBonus()
    {
        m_step = RESULT_STEP.STEP_FIRST_CLEAR_BONUS_WAIT;

        if (m_response.first_bonuses.Length > 0)
        {
            GameObject firstClrBonusAnimRoot = transform.Find("FirstClrBonus").gameObject;
            firstClrBonusAnimRoot.SetActive(true);

            // The height target grows with the number of bonuses: 3 bonuses give (3 + 1) * 128 +
            // 64 = 576.
            UIWidget anchorWidget = firstClrBonusAnimRoot.transform.Find("Panel").GetComponentInChildren<UIWidget>();

            //The original animation heights are bad so we need to fix it slightly.
            anchorWidget.GetComponent<TweenHeight>().to = (m_response.first_bonuses.Length + 1) * 128 + 64;

            // Create grid
            GameObject gridObj = new GameObject("Bonus Grid");
            gridObj.layer = gameObject.layer;
            gridObj.transform.parent = firstClrBonusAnimRoot.transform;
            gridObj.transform.localScale = Vector3.one;

            UIGrid grid = gridObj.AddComponent(typeof(UIGrid)) as UIGrid;
            // A cell height of 112 with one item per line stacks the containers vertically, and
            // Reposition lays them out once they are added.
            grid.cellHeight = 112;
            grid.maxPerLine = 1;
            grid.pivot = UIWidget.Pivot.Center;
            CreateBonusContainers(m_response.first_bonuses, grid, 1.0f);

            grid.Reposition();

            Transform levelText;
            levelText = firstClrBonusAnimRoot.transform.Find("LevelUp");
            levelText.gameObject.SetActive((m_response.level_up_number > 0));

            // Result mode is turned off while the bonus is shown and turned back on in
            // FinishClearBounus.
            up_bar.GetComponentInParent<UpperBarJSON>().IsResult(false);
            up_bar.GetComponentInParent<UpperBarJSON>().AddLevel(m_response.user_info.level, m_response.user_info.exp, m_response.user_info.next_level_exp);

            StartNextButton();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the exp gained on the shared EventPoint panel for raid results, hiding its sprite and
    /// title and enlarging the label. With exp 0 it sets STEP_FIRST_CLEAR_BONUS_OPEN and returns
    /// false. Otherwise it waits in STEP_RAID_EXP_BONUS_WAIT for the click that calls
    /// FinishExpBounus.
    /// </summary>
    protected bool CreateGetUserExpBonus()
    {
        if(m_response.exp == 0)
        {
            m_step = RESULT_STEP.STEP_FIRST_CLEAR_BONUS_OPEN;
            return false;
        }

        GameObject goAnimRoot = transform.Find("EventPoint").gameObject;

        GameObject goPanel = goAnimRoot.transform.Find("Panel").gameObject;
        GameObject goSprite = goPanel.transform.Find("Sprite").gameObject;
        UILabel lbTitle = goAnimRoot.transform.Find("LabelTitle").GetComponent<UILabel>();
        UILabel lbEventPoint = goAnimRoot.transform.Find("LabelEventPoint").GetComponent<UILabel>();

        goSprite.SetActive(false);
        lbTitle.text = string.Empty;
        // FinishExpBounus undoes these changes, because the same panel is used again for event
        // points.
        lbEventPoint.fontSize = 32;
        lbEventPoint.text = string.Format("XP 獲得 {0}", m_response.exp);
        goAnimRoot.SetActive(true);
        m_step = RESULT_STEP.STEP_RAID_EXP_BONUS_WAIT;
        StartNextButton();

        return true;
    }


    /// <summary>
    /// Builds the same layout as the first-clear panel, under CompleteDropsBonus and from
    /// complete_bonuses, but with no level label and no upper bar update. It sets
    /// STEP_COMPLETE_BONUS_WAIT before checking, so on a false return the caller must pick the next
    /// step.
    /// </summary>
    protected bool CreateDropCompletionBonus()
    {
        m_step = RESULT_STEP.STEP_COMPLETE_BONUS_WAIT;

        if (m_response.complete_bonuses.Length > 0)
        {
            GameObject firstClrBonusAnimRoot = transform.Find("CompleteDropsBonus").gameObject;
            firstClrBonusAnimRoot.SetActive(true);

            UIWidget anchorWidget = firstClrBonusAnimRoot.transform.Find("Panel").GetComponentInChildren<UIWidget>();

            //The original animation heights are bad so we need to fix it slightly.
            anchorWidget.GetComponent<TweenHeight>().to = (m_response.complete_bonuses.Length + 1) * 128 + 64;

            // Create grid
            GameObject gridObj = new GameObject("Bonus Grid");
            gridObj.layer = gameObject.layer;
            gridObj.transform.parent = firstClrBonusAnimRoot.transform;
            gridObj.transform.localScale = Vector3.one;

            UIGrid grid = gridObj.AddComponent(typeof(UIGrid)) as UIGrid;
            grid.cellHeight = 112;
            grid.maxPerLine = 1;
            grid.pivot = UIWidget.Pivot.Center;
            CreateBonusContainers(m_response.complete_bonuses, grid, 1.0f);

            grid.Reposition();

            StartNextButton();
            return true;
        }
        return false;
    }

	/// <summary>
	/// When before_user_pt is not the -1 sentinel, shows the event points, starts the counting
	/// coroutine and parks in STEP_END_WAIT, so the next click finishes. Without points it calls
	/// Finish at once and returns false.
	/// </summary>
	private bool CreateEventPoint()
	{
		if (m_response.event_point.before_user_pt != -1)
		{

			GameObject goAnimRoot = transform.Find("EventPoint").gameObject;
			goAnimRoot.SetActive(true);
			StartCoroutine(JumpEventNumber());
			m_step = RESULT_STEP.STEP_END_WAIT;
			return true;
		}
		else
		{
			Finish();
		}
		return false;
	}

	/// <summary>
	/// Counts user points up by one per frame from the before value toward the after value, with
	/// the team value rising alongside. It then writes the exact final values and shows the next
	/// button. For before 10 and after 15, user_delta is 5, the loop runs 4 frames showing 10 to
	/// 13, and the final text shows 15; a mouse press ends the count early.
	/// </summary>
	IEnumerator JumpEventNumber()
    {
		GameObject goAnimRoot = transform.Find("EventPoint").gameObject;

		int user_delta = m_response.event_point.after_user_pt - m_response.event_point.before_user_pt;
		int user_result = m_response.event_point.before_user_pt;

		int team_result = m_response.event_point.before_team_pt;

		// For a delta of 1 or less the loop does not run, and only the final text is shown.
		for (int i = 0; i < user_delta - 1; ++i)
		{

			if(Input.GetMouseButtonDown(0))
			{
				break;
			}

			string show_text = "個人" + m_response.event_point.pt_name + ": " + user_result.ToString();
			// The team line is added only when team points were parsed, that is when after_team_pt
			// is not -1.
			if(m_response.event_point.after_team_pt != -1)
			{
				show_text += "\n";
                show_text += "部隊 ";
				show_text += m_response.event_point.pt_name;
				show_text += ": ";
				show_text += team_result.ToString();
			}

			goAnimRoot.transform.Find("LabelEventPoint").GetComponent<UILabel>().text = show_text;
			user_result += 1;
			if (m_response.event_point.after_team_pt != 0)
			{
				team_result += 1;
			}
			yield return 1;
		}


		// The final text uses the after values directly, so a count cut short still ends on the
		// exact totals.
		string result_text = "個人" + m_response.event_point.pt_name + ": " + m_response.event_point.after_user_pt.ToString();
		if (m_response.event_point.after_team_pt != -1)
		{
			result_text += "\n";
			result_text += "部隊";
			result_text += m_response.event_point.pt_name;
			result_text += ": ";
			result_text += m_response.event_point.after_team_pt.ToString();
		}
		goAnimRoot.transform.Find("LabelEventPoint").GetComponent<UILabel>().text = result_text;

		StartNextButton();
	}

    /// <summary>
    /// Root of the raid point panel; JumpRaidNumber finds its child labels by name.
    /// </summary>
    [SerializeField]
    public GameObject goRaidBonusPoint;
    [SerializeField]
    public GameObject goRaidBonusIconContainer;
    /// <summary>
    /// Prefab for the next-reward icon, added under goRaidBonusIconContainer.
    /// </summary>
    [SerializeField]
    public GameObject pfRaidBonusIconView;
    /// <summary>
    /// Shown instead of the reward when there is no next reward.
    /// </summary>
    [SerializeField]
    public UILabel lbNoBonus;
    /// <summary>
    /// On the raid result path, pending point bonuses are shown first as dialogs, then the point
    /// panel with the next reward and the counter. With neither bonuses nor points it calls Finish
    /// and returns false.
    /// </summary>
    private bool CreateRaidResultPoint()
    {
        if (m_response.point_bonuses != null && m_response.point_bonuses.Length > 0)
        {
            // STEP_IDLE stops Update from re-entering while the dialogs are open.
            // CreateEventBonuses nulls point_bonuses and sets this step again, so the next call
            // takes the point branch.
            StartCoroutine(CreateEventBonuses(m_response.point_bonuses));
            m_step = RESULT_STEP.STEP_IDLE;
            return true;
        }

        if (m_response.event_point.before_user_pt != -1)
        {
            goRaidBonusPoint.SetActive(true);
            // RaidBonusItemIcon創造
            var view = NGUITools.AddChild(goRaidBonusIconContainer, pfRaidBonusIconView).GetComponent<RaidBonusItemIconView>();
            view.depth = 110;
            view.makePixelPerfect = true;
            // next_bonus is null when the response had no next_bonus
            // key.
            if (m_response.next_bonus != null && m_response.next_bonus.Length > 0)
            {
                view.UpdateView(m_response.next_bonus[0]);
            }
            else {
                lbNoBonus.gameObject.SetActive(true);
            }

            StartCoroutine(JumpRaidNumber());
            m_step = RESULT_STEP.STEP_END_WAIT;
            return true;
        }
        else
        {
            Finish();
        }

        return false;
    }

    /// <summary>
    /// Runs the dialogs one after another, each waiting until it is closed, then clears the list
    /// and reopens the raid result step.
    /// </summary>
    private IEnumerator CreateEventBonuses(BonusDropItemData[] pointBonuses)
    {
        int count = pointBonuses.Length;
        for (int i = 0; i < count; ++i)
        {
            yield return StartCoroutine(CreateEventBonusDialog(pointBonuses[i]));
        }
        // Nulling the list is what stops the next CreateRaidResultPoint call from showing the
        // dialogs again.
        m_response.point_bonuses = null;
        m_step = RESULT_STEP.STEP_RAID_RESULT_OPEN;
        yield return null;
    }

    /// <summary>
    /// Opens one dialog, titled with the point name and threshold and carrying the reward name and
    /// count as its message. It then yields each frame until the close callback destroys the dialog
    /// and sets closed.
    /// </summary>
    private IEnumerator CreateEventBonusDialog(BonusDropItemData pointBonus)
    {
        bool closed = false;
        var title = string.Format("{0}{1}達成!", m_response.event_point.pt_name, pointBonus.point);
        var msg = string.Format("{0}x{1}\n獲得しました", pointBonus.name, pointBonus.count);

        var d = Instantiate(uiDialogRaidBonus) as UIDialogScript;
        d.OpenEventPointBoxDialog(title, msg, pointBonus, () =>
        {
            Destroy(d.gameObject);
            closed = true;
        });

        while (!closed)
        {
            yield return null;
        }
        yield return null;
    }

	/// <summary>
	/// Fills the raid point panel: titles from the point name, the gained points as after minus
	/// before, and, when a next reward exists, its name, count and the points still needed. The
	/// total counts up at 50 points per second of frame time, so before 100 and after 150 take
	/// about one second. A mouse press jumps to the end, and the exact total and the next button
	/// follow either way.
	/// </summary>
	IEnumerator JumpRaidNumber()
	{
        UILabel lbRaidPoint = goRaidBonusPoint.transform.Find("LabelRaidPoint").GetComponent<UILabel>();
        UILabel lbRaidPointTitle = goRaidBonusPoint.transform.Find("LabelRaidPointTitle").GetComponent<UILabel>();
        UILabel lbRaidTotalPoint = goRaidBonusPoint.transform.Find("LabelRaidTotalPoint").GetComponent<UILabel>();
        UILabel lbRaidNextItemInfo = goRaidBonusPoint.transform.Find("lbRaidNextItemInfo").GetComponent<UILabel>();
        UILabel lbRaidNextPoint = goRaidBonusPoint.transform.Find("lbRaidNextPoint").GetComponent<UILabel>();
        UILabel lbRaidTotalPointTitle = goRaidBonusPoint.transform.Find("lbRaidTotalPointTitle").GetComponent<UILabel>();
        UILabel lbNextRaidPointTitle = goRaidBonusPoint.transform.Find("lbRaidPointTitle").GetComponent<UILabel>();

        lbRaidTotalPointTitle.text = string.Format("{0}", m_response.event_point.pt_name);
        lbNextRaidPointTitle.text = string.Format("次の{0}報酬", m_response.event_point.pt_name);

		int user_delta = m_response.event_point.after_user_pt - m_response.event_point.before_user_pt;
		float user_result = m_response.event_point.before_user_pt;

		string pointName = m_response.event_point.pt_name;

        if (m_response.next_bonus != null && m_response.next_bonus.Length > 0)
        {
            lbRaidNextItemInfo.text = string.Format("{0}x{1}",
                m_response.next_bonus[0].name,
                m_response.next_bonus[0].count);

            // Points still needed: for example, a reward at 500 with 150 points after the mission
            // shows 350.
            lbRaidNextPoint.text = string.Format("あと{0}pt",
                m_response.next_bonus[0].point - m_response.event_point.after_user_pt);
        }

        lbRaidPointTitle.text = string.Format("獲得{0}", pointName);

        lbRaidPoint.text = string.Format("{0}", user_delta);
        lbRaidTotalPoint.text = m_response.event_point.before_user_pt.ToString();

        while (user_result < m_response.event_point.after_user_pt)
        {
            if (Input.GetMouseButtonDown(0))
            {
                break;
            }
            lbRaidTotalPoint.text = string.Format("{0:F0}", user_result);
            // A float counter, so the rise follows elapsed time per frame rather than the number
            // of frames.
            user_result += Time.deltaTime * 50;
            yield return 1;
        }
        lbRaidTotalPoint.text = m_response.event_point.after_user_pt.ToString();
        StartNextButton();
	}

    /// <summary>
    /// Builds one result window per force and adds a view for each unit and for each pilot with a
    /// positive unit_id. It returns false when there are no forces. Otherwise it sets STEP_GET_EXP,
    /// which Update holds until every window's exp animation has ended.
    /// </summary>
    private bool CreateGetExpUnitPilot()
    {
        int count = m_response.forces.Length;
        // スペース作成
        if (count > 0)
        {
            // Start index into m_force_window_ofsy by number of forces: 1 force uses entry 5, 2
            // forces use entries 3 and 4, and 3 forces use entries 0, 1 and 2.
            int[] siz = {5, 3, 0};
            m_force = new UIResultForceWindow[count];
            for (int i = 0; i < count; i++)
            {
                var force = GameObject.Instantiate(prefab_fource_window) as UIResultForceWindow;
                force.Initialize(i + 1, m_force_window_ofsy[(siz[count - 1] + i)], m_response.exp);
                m_force[i] = force;
                int posCounter = 1;
                int leaderIndex = -1;
                for (int j = 0; j < m_response.forces[i].unit.Length; j++)
                {
                    var unit = m_response.forces[i].unit[j];
                    // The first unit whose id equals leader_unit gets slot 0, and the others get
                    // 1, 2 and so on in order. For units A, B (the leader) and C, the slots are 1,
                    // 0 and 2.
                    int p = ((leaderIndex < 0) && 
                        m_response.forces[i].leader_unit == unit.unit_id) ? 0 : posCounter++;
                    if (p == 0)
                        leaderIndex = i;
					// Counted before the view is added. Its callback counts down and shows the
					// next button when no loads remain.
					assetDownloadCount++;
                    force.AddUnit(
						() =>
						{
							assetDownloadCount--;
							if (assetDownloadCount == 0)
								StartNextButton();
						},
						p,
                        unit.unit_id,
                        unit.level,
                        unit.levelMax,
                        unit.level_up_number,
                        unit.before_exp,
                        unit.after_exp);

                    var pilot = unit.pilot;
                    // A pilot shares the slot of its unit.
                    if (pilot != null && pilot.unit_id >0)
                    {
						assetDownloadCount++;
						force.AddPilot(
							() =>
							{
								assetDownloadCount--;
								if (assetDownloadCount == 0)
									StartNextButton();
							},
							p,
							pilot.unit_id,
							pilot.level,
                            pilot.levelMax,
							pilot.level_up_number,
							pilot.before_exp,
							pilot.after_exp
						);
                    }
                }
            }
            m_step = RESULT_STEP.STEP_GET_EXP;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the drop window and starts opening boxes after 0.5 s. With no drops it shows the empty
    /// panel under ResultRoot with the next button already on. Either way it returns true and sets
    /// a step, so it is the last fallback for Initialize.
    /// </summary>
    protected bool CreateGetItem()
    {
        if (m_response.drops != null && m_response.drops.Length > 0)
        {
            m_item = GameObject.Instantiate(prefab_item) as UIResultItem;
            m_item.transform.parent = gameObject.transform;
            m_item.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            m_item.Initialize(m_response.drops);
            // STEP_IDLE keeps Update from acting during the 0.5 s delay.
            m_step = RESULT_STEP.STEP_IDLE;
            StartCoroutine(WaitNextStatus(0.5f, RESULT_STEP.STEP_ITEM_BOX_OPEN));
        }
        else
        {
            m_empty = GameObject.Instantiate(prefab_empty) as UIResultEmpty;
            m_empty.transform.parent = GameObject.Find("ResultRoot").transform;
            m_empty.transform.localPosition = Vector3.zero;
            m_empty.transform.localScale = Vector3.one;
            StartNextButton();
            m_step = RESULT_STEP.STEP_RELEASE_STAGE_OPEN;
        }
        return true;
    }
    /// <summary>
    /// Shows all information lines, joined by newlines, on the ReleaseStage panel and waits in
    /// STEP_RELEASE_STAGE_WAIT. Returns false when there is nothing to show.
    /// </summary>
    private bool CreateReleaseStage()
    {
        if (m_response.information != null && m_response.information.Length > 0)
        {
            GameObject nfo = transform.Find("ReleaseStage").gameObject;
            nfo.SetActive(true);
            string text = m_response.information[0];
            for (int i = 1; i < m_response.information.Length; i++)
                text += "\n"+m_response.information[i];
            nfo.GetComponentInChildren<UILabel>().text = text;
            m_step = RESULT_STEP.STEP_RELEASE_STAGE_WAIT;

            // OnClick leaves the button on while the step is STEP_RELEASE_STAGE_WAIT, so it stays
            // visible after the click that opened this panel.
            next_button.gameObject.SetActive(true);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Ends the result screen by turning off result mode on the upper bar and loading the next
    /// scene; it is virtual, so subclasses can end differently.
    /// </summary>
    protected virtual void Finish()
    {
        up_bar.GetComponentInParent<UpperBarJSON>().IsResult(false);
		UpperBarJSON.LoadNextScene("TitleSelect0618");
    }
    protected void StartNextButton()
    {
        next_button.gameObject.SetActive(true);
    }
    /// <summary>
    /// Handles the next button: each waiting step closes its panel and picks the next step, either
    /// directly or after a delay. Steps with no case ignore the click. After the switch the button
    /// is hidden unless the release notice is showing, and the Create methods turn it back on once
    /// their panel is ready.
    /// </summary>
    public void OnClick()
    {
        switch (m_step)
        {
            case RESULT_STEP.STEP_EXP_WAIT:
                m_step = RESULT_STEP.STEP_IDLE;
                // The windows are closed and cleared before the delay, and STEP_IDLE keeps Update
                // idle in the meantime.
                for (int i = 0; i < m_force.Length; i++)
                {
                    m_force[i].Close();
                    m_force[i] = null;
                }
                // Raid results go through the exp bonus panel first; other results go straight to
                // the first-clear bonus.
                if (TitleSceneScript.mRaidType > 0)
                    StartCoroutine(WaitNextStatus(0.4f, RESULT_STEP.STEP_RAID_EXP_BONUS_OPEN));
                else
                    StartCoroutine(WaitNextStatus(0.4f, RESULT_STEP.STEP_FIRST_CLEAR_BONUS_OPEN));

                break;
            case RESULT_STEP.STEP_RAID_EXP_BONUS_WAIT:
                FinishExpBounus();
                StartCoroutine(WaitNextStatus(0.4f, RESULT_STEP.STEP_FIRST_CLEAR_BONUS_OPEN));
                break;
            case RESULT_STEP.STEP_FIRST_CLEAR_BONUS_WAIT:
                // On a level-up the assignment screen is shown first, and FinishClearBounus runs
                // from its finish event; otherwise it runs now.
                if (m_response.level_up_number > 0)
                {
                    GameObject assignmentObject = GameObject.Instantiate(prefab_assignment);
                    AssignmentScript assignmentHandle = assignmentObject.GetComponent<AssignmentScript>();
                    assignmentHandle.OnFinishedEvent += FinishClearBounus;
                }
                else
                    FinishClearBounus();

                break;
            case RESULT_STEP.STEP_RELEASE_STAGE_OPEN:
                // Closes whichever of the drop or empty windows is open before the next panel
                // appears.
                if (m_item != null)
                {
                    m_item.Close();
                    m_item = null;
                }

                if (m_empty != null)
                {
                    m_empty.Close();
                    m_empty = null;
                }

                // Without information lines, the next step is chosen by the same rule
                // FinishReleaseStage uses, so both must be kept in step.
                if (!CreateReleaseStage())
                {
                    if (TitleSceneScript.mRaidType > 0)
                    {
                        m_step = RESULT_STEP.STEP_RAID_RESULT_OPEN;
					}
					else if (m_response.complete_bonuses.Length > 0)
                    {
                        Debug.Log("Setting m_step to complete bonus open");
                        m_step = RESULT_STEP.STEP_COMPLETE_BONUS_OPEN;
                    }
					else
					{
						Debug.Log("Setting m_step to step event open");
						m_step = RESULT_STEP.STEP_EVENT_POINT_OPEN;
					}
                }
                break;
            case RESULT_STEP.STEP_COMPLETE_BONUS_WAIT:
                FinishDropCompletionBonus();
                break;
            case RESULT_STEP.STEP_RELEASE_STAGE_WAIT:
                FinishReleaseStage();
                break;
            case RESULT_STEP.STEP_EVENT_POINT_OPEN:
                if (!CreateEventPoint())
                {
                    m_step = RESULT_STEP.STEP_END_WAIT;
                }
                break;
            case RESULT_STEP.STEP_END_WAIT:
                Finish();
                break;
        }

        if (m_step != RESULT_STEP.STEP_RELEASE_STAGE_WAIT) next_button.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits the given number of seconds, then sets next_step; a next_step of STEP_IDLE ends the
    /// screen through Finish. Update acts on the new step on its next frame.
    /// </summary>
    private IEnumerator WaitNextStatus(float time, RESULT_STEP next_step)
    {
        yield return new WaitForSeconds(time);
        m_step = next_step;

        switch (m_step)
        {
            case RESULT_STEP.STEP_IDLE:
                Finish();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Undoes CreateGetUserExpBonus's changes to the EventPoint panel: the sprite goes back on, the
    /// font returns to 20, the texts are cleared and the panel is hidden.
    /// </summary>
    private void FinishExpBounus()
    {
        GameObject goAnimRoot = transform.Find("EventPoint").gameObject;
        GameObject goPanel = goAnimRoot.transform.Find("Panel").gameObject;
        GameObject goSprite = goPanel.transform.Find("Sprite").gameObject;
        UILabel lbTitle = goAnimRoot.transform.Find("LabelTitle").GetComponent<UILabel>();
        UILabel lbEventPoint = goAnimRoot.transform.Find("LabelEventPoint").GetComponent<UILabel>();

        goSprite.SetActive(true);
        lbTitle.text = string.Empty;
        lbEventPoint.fontSize = 20;
        lbEventPoint.text = string.Empty;
        goAnimRoot.SetActive(false);
    }
    /// <summary>
    /// Plays the closing tween with its sound and destroys the first-clear panel after 0.2 s. It
    /// moves to the item step after 0.4 s and turns result mode back on.
    /// </summary>
    private void FinishClearBounus()
    {
        GameObject firstClrBonusAnimRoot = transform.Find("FirstClrBonus").gameObject;
        firstClrBonusAnimRoot.GetComponent<UIPlaySoundWithTween>().Start(0, false);
        Destroy(firstClrBonusAnimRoot, 0.2f);
        StartCoroutine(WaitNextStatus(0.4f, RESULT_STEP.STEP_ITEM_OPEN));
        up_bar.GetComponentInParent<UpperBarJSON>().IsResult(true);
    }
    /// <summary>
    /// Destroys the release notice after 0.2 s. After 0.4 s it goes to raid results, the completion
    /// bonus or event points, in that order of preference.
    /// </summary>
    private void FinishReleaseStage()
    {
        GameObject firstClrBonusAnimRoot = transform.Find("ReleaseStage").gameObject;
        Destroy(firstClrBonusAnimRoot, 0.2f);

        RESULT_STEP nextStep = (TitleSceneScript.mRaidType > 0) ? RESULT_STEP.STEP_RAID_RESULT_OPEN
            : (m_response.complete_bonuses.Length > 0 ? RESULT_STEP.STEP_COMPLETE_BONUS_OPEN : RESULT_STEP.STEP_EVENT_POINT_OPEN);
        StartCoroutine(WaitNextStatus(0.4f, nextStep));
    }

    /// <summary>
    /// Closes the completion bonus panel the same way FinishClearBounus closes its panel, and moves
    /// on to event points after 0.4 s.
    /// </summary>
    private void FinishDropCompletionBonus()
    {
        GameObject firstClrBonusAnimRoot = transform.Find("CompleteDropsBonus").gameObject;
        firstClrBonusAnimRoot.GetComponent<UIPlaySoundWithTween>().Start(0, false);
        Destroy(firstClrBonusAnimRoot, 0.2f);

        StartCoroutine(WaitNextStatus(0.4f, RESULT_STEP.STEP_EVENT_POINT_OPEN));
    }

    /// <summary>
    /// Instantiates one container per bonus under the grid, scaled by sizeModifier, and widens each
    /// widget by the inverse so the scaled width stays the same: with 0.5, a width of 200 becomes
    /// 400 and shows as 200. Returns false with a warning for an empty array; both callers pass
    /// only non-empty arrays and ignore the result.
    /// </summary>
    private bool CreateBonusContainers(UIBriefingScript.BonusInfo[] bonusData, UIGrid parentGrid, float sizeModifier)
    {
        Debug.Log("CreateBonusContainers starts.");
        if(bonusData.Length < 1)
        {
            Debug.LogWarning("UIResultScript's CreateBonusContainers was called, but no BonusData was provided.");
            return false;
        }

        for (int i = 0; i < bonusData.Length; i++)
        {
            UIBriefingScript.BonusInfo bonus = bonusData[i];
            UIBonusInfoContainer container = Instantiate(prefab_bonusInfo) as UIBonusInfoContainer;
            container.gameObject.layer = parentGrid.gameObject.layer;

            container.transform.parent = parentGrid.transform;
            container.transform.localScale = Vector3.one * sizeModifier;
            container.transform.localPosition = Vector3.zero;

            container.GetComponent<UIBonusInfoContainer>().Initialize(bonus);

            UIWidget container_widget = container.GetComponent<UIWidget>();
            container_widget.width = Mathf.RoundToInt(container_widget.width * (1.0f / sizeModifier));
        }

        return true;
    }

    /// <summary>
    /// Destroyed by the upper bar's back actions set in Awake and Initialize.
    /// </summary>
    public GameObject m_rootObject;
}
