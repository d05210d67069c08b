/*
 * Fills a popup with one docked unit, either an MS record or a pilot record, picked from the
 * DockResponseManager units and pilots lists by the id saved under the PlayerPrefs key
 * "dock_user_unit_id". Start opens the popup through Toggle and, using a tab value saved per
 * scene, fills either msStatusWindow with MSSetting or pilotStatusWindow with PilotSetting. Each
 * setting method also stores the id of the paired record in ms_id or pilot_id, so ChgPilotDetail
 * and ChgMSDetail can write that id back to PlayerPrefs and refill the other window. Update makes
 * the type icon blink for units with special effects. The button handlers hide this popup, store
 * an id for the next screen, and then either instantiate a detail prefab or load another scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Evmelio.Util;
using Evmelio.Common;
using UnityEngine;

public class DesitionPopScriptV2 : MonoBehaviour
{
    #region [Declaration]
    /// <summary>
    /// Id read from "dock_user_unit_id" at the start of MSSetting and PilotSetting. The
    /// skill-detail handlers write it back to that key before opening their popups.
    /// </summary>
    public string user_unit_id;
    public GameObject msDetailPrefab;
    public GameObject prDetailPrefab;
    public GameObject skillDetailPrefab;
    public GameObject skillDetailPRPrefab;
    public GameObject forceSkillDetailPrefab;
    public GameObject pilotSkillDetailPrefab;

    /// <summary>
    /// These reference DockResponseManager's lists. They are re-read on every MSSetting or
    /// PilotSetting call, so the popup always reflects the current lists.
    /// </summary>
    IList units;
    IList pilots;
    /// <summary>
    /// Toggle flips this flag. It starts false, so the first Toggle in Start opens the popup.
    /// </summary>
    bool isShowing;
    public Animator animator;
    /// <summary>
    /// Holds the pilot's user_unit_id. MSSetting sets it only when the unit's pilot is found in
    /// pilots, and PilotSetting sets it to the shown pilot's own id. ChgPilotDetail and the
    /// pilot-detail buttons read it.
    /// </summary>
    public string pilot_id;
    /// <summary>
    /// Holds the unit's user_unit_id. MSSetting sets it to the shown unit; PilotSetting sets it to
    /// the unit whose pilot_id points at the shown pilot.
    /// </summary>
    public string ms_id;

    int attack_priority;
    int defense_priority;

    /// <summary>
    /// MSSetting sets this true when the unit has a "special_effects" entry. Update blinks the icon
    /// only while it is true.
    /// </summary>
    bool showSpecialEffets = false;
    GameObject ShowSpecialEffetsIcon;
    string ShowSpecialEffetsType;
    /// <summary>
    /// Seconds between the two icon sprites when blinking. Update reschedules the next swap with
    /// nextTime.
    /// </summary>
    float interval = 1f;
    float nextTime;
    #endregion [Declaration]

    [SerializeField]
    DesitionStatusWindow msStatusWindow;
    [SerializeField]
    DesitionStatusWindow pilotStatusWindow;

    #region [Initialize]
    // Use this for initialization
    void Start()
    {
        // Toggle runs before any window is filled, so the open animation starts even if neither
        // tab branch below matches.
        Toggle();

        // The key is the scene name plus "ms_tab", so each scene keeps its own tab choice. A
        // missing key reads as 0, which selects the MS window. Any value other than 0 or 1 fills
        // neither window.
        if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 0)
        {
            msStatusWindow.gameObject.SetActive(true);
            pilotStatusWindow.gameObject.SetActive(false);
            MSSetting();
        }
        else if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 1)
        {
            msStatusWindow.gameObject.SetActive(false);
            pilotStatusWindow.gameObject.SetActive(true);
            PilotSetting();
        }
        // Starting the timer at the current time lets the first icon swap happen on the next frame
        // where Time.time has advanced.
        nextTime = Time.time;
    }

    void Update()
    {
        // Alternates the type icon between "ico_type_sly" and the range-type sprite of
        // ShowSpecialEffetsType. For example, at Time.time 3.2 the range sprite becomes
        // "ico_type_sly" and the next swap is due after 4.2.
        if ((Time.time > nextTime) && showSpecialEffets)
        {
            if (ShowSpecialEffetsIcon != null)
            {
                if (ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName == "ico_type_sly")
                {
                    ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(ShowSpecialEffetsType);
                }
                else
                {
                    ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = "ico_type_sly";    
                }
                // The timer only advances when an icon exists, so a null icon leaves nextTime
                // unchanged.
                nextTime = Time.time + interval;
            }
        }
    }

    private void MSSetting()
    {
        // Defaults to "0" when no id has been saved. The scan then shows nothing unless a unit's
        // user_unit_id is "0".
        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");

        units = DockResponseManager.units;
        pilots = DockResponseManager.pilots;

        // Linear scan by user_unit_id. Only the first matching unit is shown, because of the break
        // at the end of this block.
        foreach (IDictionary unit in units)
        {
            if (unit["user_unit_id"].ToString() == user_unit_id)
            {
                //Set Data
                ms_id = unit["user_unit_id"].ToString();

                //先制攻撃フレーム
                if (unit["attack_priority"].ToString() == "10")
                {
                    // An attack_priority of exactly "10" swaps in the leader frame sprite. Other
                    // values keep whatever sprite the frame already has.
                    msStatusWindow.msFrame.GetComponent<UISprite>().spriteName = "frm_unitleader_sht";
                }
                // Only the DockPartySetting scene shows the priority controls. There, a priority
                // of "10" shows the warning instead of the button.
                if (Application.loadedLevelName == "DockPartySetting")
                {
                    if (unit["attack_priority"].ToString() == "10")
                    {
                        msStatusWindow.priorityWarning.SetActive(true);
                        msStatusWindow.priorityBtn.SetActive(false);
                    }
                    else
                    {
                        msStatusWindow.priorityWarning.SetActive(false);
                        msStatusWindow.priorityBtn.SetActive(true);
                    }
                }
                else if (Application.loadedLevelName == "DockMSMixList")
                {
                    // In the DockMSMixList scene the pilot object is hidden. No pilot data is
                    // removed.
                    msStatusWindow.pilot.SetActive(false);
                }
                //PilotFrame
                IDictionary dockpilot = new Dictionary<string, object>();
                // Looks for the pilot whose user_unit_id equals this unit's pilot_id. A match adds
                // that pilot's unit_id under "pilot_id" for the image call and sets the pilot
                // rarity badge.
                foreach (IDictionary pilotCheck in pilots)
                {
                    if (pilotCheck["user_unit_id"].ToString() == unit["pilot_id"].ToString())
                    {
                        dockpilot.Add("pilot_id", pilotCheck["unit_id"]);
                        switch (pilotCheck["rarity"].ToString())
                        {
                            // Rarity maps as follows: 1 to n, 2 to np, 3 and 4 to r, 5 to 7 to rp,
                            // 8 and 9 to sr, and 10 to srp. Any other value leaves the sprite
                            // unchanged.
                            case "1":
                                msStatusWindow.pilotFrameRarity.spriteName = "ico_rearity_n";
                                break;
                            case "2":
                                msStatusWindow.pilotFrameRarity.spriteName = "ico_rearity_np";
                                break;
                            case "3":
                            case "4":
                                msStatusWindow.pilotFrameRarity.spriteName = "ico_rearity_r";
                                break;
                            case "5":
                            case "6":
                            case "7":
                                msStatusWindow.pilotFrameRarity.spriteName = "ico_rearity_rp";
                                break;
                            case "8":
                            case "9":
                                msStatusWindow.pilotFrameRarity.spriteName = "ico_rearity_sr";
                                break;
                            case "10":
                                msStatusWindow.pilotFrameRarity.spriteName = "ico_rearity_srp";
                                break;
                        }
                        // At this point dockpilot holds only "pilot_id", so only the pilot image
                        // is requested for the pilot frame.
                        GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(dockpilot, msStatusWindow.pilotFrame, DockImage.For.PILOT);
                    }
                }

                //MSFrame
                dockpilot.Add("unit_id", unit["unit_id"]);
                // dockpilot now also holds "unit_id". The MS frame is therefore drawn with
                // For.BOTH, using the pilot part only if a pilot matched above.
                GameObject frame = msStatusWindow.msFrame;
                GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(dockpilot, frame, DockImage.For.BOTH);

                msStatusWindow.nameLabel.text = unit["ms_name"].ToString();

                // MS rarity goes through ImageUtil.GetSpriteNameByRarity. Pilot rarity uses the
                // inline switch above instead.
                msStatusWindow.msFrameRarity.spriteName = ImageUtil.GetSpriteNameByRarity(unit["rarity"].ToString());

                msStatusWindow.msFrameType.gameObject.SetActive(true);        
                UISprite unit_type_img = msStatusWindow.msFrameType;
                unit_type_img.spriteName = ImageUtil.GetSpriteNameByRangeType(unit["ms_type"].ToString());
                // When "special_effects" is present, Update starts blinking this type icon between
                // "ico_type_sly" and the unit's ms_type sprite.
                if (unit.Contains("special_effects"))
                {
                    showSpecialEffets = true;
                    ShowSpecialEffetsIcon = msStatusWindow.msFrameType.gameObject;
                    ShowSpecialEffetsType = unit["ms_type"].ToString();
                }


                msStatusWindow.level1Label.text = unit["level"].ToString();
                msStatusWindow.level2Label.text = "/" + unit["max_level"];

                // exp is treated as a percentage toward the next level. For example, exp 35 gives
                // the label "65" and a bar value of 0.35.
                int exp_remain = 100 - int.Parse(unit["exp"].ToString());
                int exp = int.Parse(unit["exp"].ToString());

                msStatusWindow.nextLevelLabel.text = exp_remain.ToString();
                msStatusWindow.nextLevelBar.value = exp / 100.0f;
                // limitSprites must have at least as many entries as GetLimitList returns for this
                // limitover_part, or the loop indexes past its end.
                string[] limitList = ImageUtil.GetLimitList(int.Parse(unit["limitover_part"].ToString()));
                for(int i = 0; i < limitList.Length; i++)
                {
                    msStatusWindow.limitSprites[i].spriteName = limitList[i];
                }

                // When pilot_attack is not "0", the total is shown with a breakdown. For example,
                // attack 1200, ms_attack 1000 and pilot_attack 200 give "1200" and "(1000+200)".
                // Otherwise attack2Label keeps its previous text.
                if (unit["pilot_attack"].ToString() != "0")
                {
                    msStatusWindow.attack1Label.text = unit["attack"].ToString();
                    msStatusWindow.attack2Label.text = "(" + unit["ms_attack"] + "+" + unit["pilot_attack"] + ")";
                }
                else
                {
                    msStatusWindow.attack1Label.text = unit["attack"].ToString();
                }
                // Uses the same rule as attack. The breakdown label is only written when
                // pilot_defense is nonzero.
                if (unit["pilot_defense"].ToString() != "0")
                {
                    msStatusWindow.defense1Label.text = unit["defense"].ToString();
                    msStatusWindow.defense2Label.text = "(" + unit["ms_defense"] + "+" + unit["pilot_defense"] + ")";
                }
                else
                {
                    msStatusWindow.defense1Label.text = unit["defense"].ToString();
                }

                // "0" shows both field sprites with their existing sprite names. "1" shows one
                // sprite set to ground and "2" shows one set to space. Other values change
                // nothing.
                switch (unit["field_type"].ToString())
                {
                    case "0":
                        msStatusWindow.fieldTypeType1Sprite.gameObject.SetActive(true);
                        msStatusWindow.fieldTypeType2Sprite.gameObject.SetActive(true);
                        break;
                    case "1":
                        msStatusWindow.fieldTypeType1Sprite.gameObject.SetActive(true);
                        msStatusWindow.fieldTypeType1Sprite.spriteName = "ico_rand_ground";
                        break;
                    case "2":
                        msStatusWindow.fieldTypeType1Sprite.gameObject.SetActive(true);
                        msStatusWindow.fieldTypeType1Sprite.spriteName = "ico_rand_space";
                        break;
                }

                // speed is optional. Without it, speedLabel keeps its current text.
                if (unit.Contains("speed"))
                {
                    msStatusWindow.speedLabel.text = unit["speed"].ToString();
                }

                IList skillList = (unit["skills"] as IList);
                if (skillList.Count > 0)
                {
                    // Skills fill detailsSkillPanels 1 to 3, leaving panel 0 alone. At most three
                    // skills are shown, and a fourth triggers the break. The panel array needs at
                    // least four entries.
                    int j = 1;//Skip first, because first always Pilot Skill
                    foreach (IDictionary skill in skillList)
                    {
                        if (j > 3)
                        {
                            break;
                        }
                        //Skill Labels
                        DesitionSkillPanel skillPanel = msStatusWindow.detailsSkillPanels[j];
                        // Copying into locals declared inside the loop gives each click handler
                        // its own skill values rather than the last iteration's.
                        string skillName = skill["name"].ToString();
                        string skillLevel = skill["level"].ToString();
                        string skillExp = skill["exp"].ToString();
                        string skillExplain = skill["explain"].ToString();
                        skillPanel.gameObject.SetActive(true);
                        skillPanel.skillDetail.gameObject.SetActive(true);
                        skillPanel.skillLabel.text = skillName + "Lv" + skillLevel;
                        // EventDelegate.Set replaces the button's existing handlers, so filling
                        // the window again does not stack clicks.
                        EventDelegate.Set(skillPanel.skillDetail.onClick, (() => OnPressedSkillDetailBtn(skillName, skillLevel, skillExp, skillExplain)));
                        j++;
                    }
                }

                // With no force_skill, the map skill panel is left in whatever state it already
                // had.
                if (unit["force_skill"] != null)
                {
                    msStatusWindow.mapSkillPanel.SetActive(true);
                    IDictionary forceSkill = unit["force_skill"] as IDictionary;
                    msStatusWindow.mapSkillPanelSkill.text = forceSkill["name"].ToString();
                    msStatusWindow.mapSkillPanelSkillDetail.SetActive(true);
                }

                // The breakdown is only shown when pilot_cost is present and not "0". For example,
                // total 25, ms 18 and pilot 7 give "25(18+7)". string.Format prints a null value
                // as empty.
                if (unit["pilot_cost"] != null && !unit["pilot_cost"].ToString().Equals("0"))
                {
                    msStatusWindow.totalCostLabel.text = string.Format("{0}", unit["total_cost"]) + "(" + string.Format("{0}", unit["ms_cost"]) + "+" + string.Format("{0}", unit["pilot_cost"]) + ")";
                }
                else
                {
                    msStatusWindow.totalCostLabel.text = unit["total_cost"].ToString();
                }
                msStatusWindow.movementLabel.text = unit["movement"].ToString();
                // A pilot_id of "0" means no pilot. The rarity badge and change-pilot button are
                // hidden, and the pilot_id field keeps its earlier value.
                if (unit["pilot_id"].ToString() == "0")
                {
                    msStatusWindow.pilotFrameRarity.gameObject.SetActive(false);
                    msStatusWindow.chgPilot.SetActive(false);
                }
                else
                {
                    // Second scan for the same pilot, this time for its name, the detail button
                    // and the match stars.
                    foreach (IDictionary pilot in pilots)
                    {
                        if (pilot["user_unit_id"].ToString() == unit["pilot_id"].ToString())
                        {
                            msStatusWindow.prNameLabel.text = pilot["pilot_name"].ToString();
                            msStatusWindow.prDetailBtn.SetActive(true);

                            // Star1 is the default. It stays when no pilot_matches entry has ms_id
                            // equal to this unit's unit_id, or when that entry's match is "1" or
                            // any other value.
                            msStatusWindow.matchInfoSprite.spriteName = "ico_fit_star1";
                            foreach (IDictionary match in (IList)pilot["pilot_matches"])
                            {
                                // Matches against unit_id, the MS kind, not user_unit_id. Only the
                                // first matching entry is used.
                                if (match["ms_id"].ToString() == unit["unit_id"].ToString())
                                {
                                    switch (match["match"].ToString())
                                    {
                                        case "0":
                                            msStatusWindow.matchInfoSprite.spriteName = "ico_fit_star0";
                                            break;
                                        case "2":
                                            msStatusWindow.matchInfoSprite.spriteName = "ico_fit_star2";
                                            break;
                                        case "3":
                                            msStatusWindow.matchInfoSprite.spriteName = "ico_fit_star3";
                                            break;
                                    }
                                    break;
                                }
                            }

                            // This is the only place MSSetting sets pilot_id, so ChgPilotDetail
                            // follows the pilot shown here.
                            pilot_id = unit["pilot_id"].ToString();
                            break;
                        }
                    }
                }

                // Every slayer badge is hidden first, so badges from a previously shown unit
                // cannot remain. Then each effect turns on its badges.
                if (unit.Contains("special_effects"))
                {
                    msStatusWindow.slayer.gameObject.SetActive(true);
                    msStatusWindow.slayerEventLimited.SetActive(false);
                    msStatusWindow.slayerFbLimited.SetActive(false);
                    msStatusWindow.slayerFatkx15.SetActive(false);
                    msStatusWindow.slayerFatkx2.SetActive(false);
                    msStatusWindow.slayerFatkx3.SetActive(false);
                    msStatusWindow.slayerFlatkx5.SetActive(false);
                    msStatusWindow.slayerAtkx5.SetActive(false);
                    msStatusWindow.slayerPtx15.SetActive(false);
                    IList special_effects = (unit["special_effects"] as IList);
                    foreach (IDictionary effect in special_effects)
                    {
                        // "battle" effects show the event-limited badge. A target of self with
                        // ratio 5 shows atk x5. A target of party with ratio 1.5, 2 or 3 shows the
                        // matching party badge.
                        if (effect["type"].ToString().Equals("battle"))
                        {
                            msStatusWindow.slayerEventLimited.SetActive(true);
                            if (effect["target"].ToString().Equals("self"))
                            {
                                // float.Parse followed by Equals is an exact comparison. "5" and
                                // "5.0" both match, but a ratio such as 4.99 shows no ratio badge.
                                if (float.Parse(effect["ratio"].ToString()).Equals(5f))
                                {
                                    msStatusWindow.slayerAtkx5.SetActive(true);
                                }
                            }
                            if (effect["target"].ToString().Equals("party"))
                            {
                                if (float.Parse(effect["ratio"].ToString()).Equals(1.5f))
                                {
                                    msStatusWindow.slayerFatkx15.SetActive(true);
                                }
                                else if (float.Parse(effect["ratio"].ToString()).Equals(2f))
                                {
                                    msStatusWindow.slayerFatkx2.SetActive(true);
                                }
                                else if (float.Parse(effect["ratio"].ToString()).Equals(3f))
                                {
                                    msStatusWindow.slayerFatkx3.SetActive(true);
                                }
                            }
                        }
                        // "fleet" effects on self show the fleet-limited badge, and ratio 5 adds
                        // the fleet x5 badge. On party they show the same event-limited and party
                        // badges as "battle".
                        if (effect["type"].ToString().Equals("fleet"))
                        {
                            if (effect["target"].ToString().Equals("self"))
                            {
                                msStatusWindow.slayerFbLimited.SetActive(true);
                                if (float.Parse(effect["ratio"].ToString()).Equals(5f))
                                {
                                    msStatusWindow.slayerFlatkx5.SetActive(true);
                                }
                            }
                            if (effect["target"].ToString().Equals("party"))
                            {
                                msStatusWindow.slayerEventLimited.SetActive(true);
                                if (float.Parse(effect["ratio"].ToString()).Equals(1.5f))
                                {
                                    msStatusWindow.slayerFatkx15.SetActive(true);
                                }
                                else if (float.Parse(effect["ratio"].ToString()).Equals(2f))
                                {
                                    msStatusWindow.slayerFatkx2.SetActive(true);
                                }
                                else if (float.Parse(effect["ratio"].ToString()).Equals(3f))
                                {
                                    msStatusWindow.slayerFatkx3.SetActive(true);
                                }
                            }
                        }
                        // Any "point" effect shows the point badge, whatever its target or ratio.
                        if (effect["type"].ToString().Equals("point"))
                        {
                            msStatusWindow.slayerPtx15.SetActive(true);
                        }
                    }
                }
                // Stops after the first unit with the wanted id.
                break;
            }
        }
    }
    /// <summary>
    /// Pilot counterpart of MSSetting. It finds the pilot by the saved id, fills pilotStatusWindow,
    /// then looks for the unit that carries this pilot to fill the MS part and enable the change
    /// button.
    /// </summary>
    private void PilotSetting()
    {
        Transform trans = pilotStatusWindow.transform;
        Transform frameTrans = pilotStatusWindow.msFrame.transform;

        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");

        units = DockResponseManager.units;
        pilots = DockResponseManager.pilots;

        //Step 1:Select pilot param
        foreach (IDictionary pilot in pilots)
        {
            // Only the first pilot whose user_unit_id equals the saved id is shown, because of the
            // break at the end.
            if (pilot["user_unit_id"].ToString() == user_unit_id)
            {
                pilot_id = pilot["user_unit_id"].ToString();

                //PilotFrame
                IDictionary param = new Dictionary<string, object>();
                // param starts with only the pilot's unit_id. The units loop below may add
                // "unit_id" before the final image call.
                param.Add("pilot_id", pilot["unit_id"]);
                GameObject frame = pilotStatusWindow.pilotFrame.gameObject;

                pilotStatusWindow.nameLabel.text = pilot["pilot_name"].ToString();
                Debug.Log("Pilot rarity = " + pilot["rarity"].ToString());
                // Uses the same rarity mapping as MSSetting. Values outside 1 to 10 leave the
                // sprite unchanged.
                switch (pilot["rarity"].ToString())
                {
                    case "1":
                        pilotStatusWindow.pilotFrameRarity.spriteName = "ico_rearity_n";
                        break;
                    case "2":
                        pilotStatusWindow.pilotFrameRarity.spriteName = "ico_rearity_np";
                        break;
                    case "3":
                    case "4":
                        pilotStatusWindow.pilotFrameRarity.spriteName = "ico_rearity_r";
                        break;
                    case "5":
                    case "6":
                    case "7":
                        pilotStatusWindow.pilotFrameRarity.spriteName = "ico_rearity_rp";
                        break;
                    case "8":
                    case "9":
                        pilotStatusWindow.pilotFrameRarity.spriteName = "ico_rearity_sr";
                        break;
                    case "10":
                        pilotStatusWindow.pilotFrameRarity.spriteName = "ico_rearity_srp";
                        break;
                }

                //Level
                pilotStatusWindow.level1Label.text = pilot["level"].ToString();
                pilotStatusWindow.level2Label.text = "/" + pilot["max_level"];

                //EXP
                int exp_remain = 100 - int.Parse(pilot["exp"].ToString());
                int exp = int.Parse(pilot["exp"].ToString());

                pilotStatusWindow.nextLevelLabel.text = exp_remain.ToString();
                pilotStatusWindow.nextLevelBar.value = exp / 100.0f;

                //痣表示
                string[] limitList = ImageUtil.GetLimitList(int.Parse(pilot["limitover_part"].ToString()));
                // As in MSSetting, limitSprites must be at least as long as the returned list.
                for (int i = 0; i < limitList.Length; i++)
                {
                    pilotStatusWindow.limitSprites[i].spriteName = limitList[i];
                }


                //Attack
                pilotStatusWindow.attack1Label.text = pilot["attack"].ToString() + "%";
                //Defense
                pilotStatusWindow.defense1Label.text = pilot["defense"].ToString() + "%";

                // max_skill decides how many of the first three skill panels are visible.
                int maxskill = int.Parse(pilot["max_skill"].ToString());
                // Slot 1 maps to panel 0, slot 2 to panel 1 and slot 3 to panel 2. Panel 3 is used
                // for pilot_skill below.
                DesitionSkillPanel slot1Skill1 = pilotStatusWindow.detailsSkillPanels[0];
                DesitionSkillPanel slot2Skill2 = pilotStatusWindow.detailsSkillPanels[1];
                DesitionSkillPanel optionSkill = pilotStatusWindow.detailsSkillPanels[2];

                //Initialize
                for (var i = 0; i < 3; i++)
                {
                    // Every panel is reset to "-", and only panels up to max_skill are shown. For
                    // example, max_skill 2 shows panels 0 and 1 and hides panel 2.
                    DesitionSkillPanel panel = pilotStatusWindow.detailsSkillPanels[i];
                    panel.skillLabel.text = "-";
                    var isEnable = (maxskill >= (i + 1));
                    panel.gameObject.SetActive(isEnable);
                }

                IList skillList = (pilot["skills"] as IList);
                foreach (IDictionary skill in skillList)
                {
                    // Skills with a slot other than 1, 2 or 3 are ignored. Filling a slot does not
                    // activate the panel itself, so a skill in a slot above max_skill stays
                    // hidden.
                    int slot = int.Parse(skill["slot"].ToString());
                    string skillText = string.Format("{0} Lv{1}", skill["name"].ToString(), skill["level"].ToString());

                    if (slot == 1)
                    {
                        slot1Skill1.skillDetail.gameObject.SetActive(true);
                        slot1Skill1.skillLabel.gameObject.SetActive(true);
                        slot1Skill1.skillLabel.text = skillText;
                    }
                    else if (slot == 2)
                    {
                        slot2Skill2.skillDetail.gameObject.SetActive(true);
                        slot2Skill2.skillLabel.gameObject.SetActive(true);
                        slot2Skill2.skillLabel.text = skillText;
                    }
                    else if (slot == 3)
                    {
                        optionSkill.skillDetail.gameObject.SetActive(true);
                        optionSkill.skillLabel.gameObject.SetActive(true);
                        optionSkill.skillLabel.text = skillText;
                    }
                }


                //特殊スキル
                if (pilot["pilot_skill"] != null)
                {
                    // Panel 3 shows the pilot skill name when pilot_skill is present and is hidden
                    // otherwise.
                    IDictionary spec = pilot["pilot_skill"] as IDictionary;
                    pilotStatusWindow.detailsSkillPanels[3].gameObject.SetActive(true);
                    pilotStatusWindow.detailsSkillPanels[3].skillLabel.text = spec["name"].ToString();
                    pilotStatusWindow.detailsSkillPanels[3].skillDetail.gameObject.SetActive(true);
                }
                else
                {
                    pilotStatusWindow.detailsSkillPanels[3].gameObject.SetActive(false);
                }

                pilotStatusWindow.totalCostLabel.text = pilot["total_cost"].ToString();

                // The change-MS button starts disabled and is enabled only when a unit carrying
                // this pilot is found below.
                pilotStatusWindow.chgMS.GetComponent<UIButton>().isEnabled = false;

                //MS Details
                foreach (IDictionary unit in units)
                {
                    // Finds the unit whose pilot_id equals this pilot's user_unit_id. Only the
                    // first such unit is used.
                    if (unit["pilot_id"].ToString() == pilot["user_unit_id"].ToString())
                    {
                        pilotStatusWindow.msName.text = unit["ms_name"].ToString();
                        ms_id = unit["user_unit_id"].ToString();

                        param.Add("unit_id", unit["unit_id"]);
                        var frameMs = pilotStatusWindow.msFrame;
                        // param now holds both ids, but For.MS draws only the MS image into
                        // msFrame.
                        GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(param, frameMs, DockImage.For.MS);

                        switch (unit["rarity"].ToString())
                        {
                            case "1":
                                pilotStatusWindow.msFrameRarity.spriteName = "ico_rearity_n";
                                break;
                            case "2":
                                pilotStatusWindow.msFrameRarity.spriteName = "ico_rearity_np";
                                break;
                            case "3":
                            case "4":
                                pilotStatusWindow.msFrameRarity.spriteName = "ico_rearity_r";
                                break;
                            case "5":
                            case "6":
                            case "7":
                                pilotStatusWindow.msFrameRarity.spriteName = "ico_rearity_rp";
                                break;
                            case "8":
                            case "9":
                                pilotStatusWindow.msFrameRarity.spriteName = "ico_rearity_sr";
                                break;
                            case "10":
                                pilotStatusWindow.msFrameRarity.spriteName = "ico_rearity_srp";
                                break;
                        }

                        pilotStatusWindow.msFrameType.gameObject.SetActive(true);
                        pilotStatusWindow.msFrameType.spriteName = ImageUtil.GetSpriteNameByRangeType(unit["ms_type"].ToString());

                        pilotStatusWindow.matchInfoSprite.spriteName = "ico_fit_star1";
                        // Uses the same lookup as MSSetting. Star1 stays unless an entry for this
                        // unit_id has a match of 0, 2 or 3.
                        foreach (IDictionary match in (IList)pilot["pilot_matches"])
                        {
                            if (match["ms_id"].ToString() == unit["unit_id"].ToString())
                            {
                                switch (match["match"].ToString())
                                {
                                    case "0":
                                        pilotStatusWindow.matchInfoSprite.spriteName = "ico_fit_star0";
                                        break;
                                    case "2":
                                        pilotStatusWindow.matchInfoSprite.spriteName = "ico_fit_star2";
                                        break;
                                    case "3":
                                        pilotStatusWindow.matchInfoSprite.spriteName = "ico_fit_star3";
                                        break;
                                }
                                break;
                            }
                        }

                        pilotStatusWindow.msFrameRarity.gameObject.SetActive(true);
                        pilotStatusWindow.msDetailBtn.SetActive(true);

                        pilotStatusWindow.chgMS.GetComponent<UIButton>().isEnabled = true;

                        break;
                    }
                }

                // This must run after the units loop, so that param includes "unit_id" when a unit
                // was found. If none was found, only the pilot part is present.
                GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(param, frame, DockImage.For.BOTH);

                // Darkens the MS texture to an RGB of 69/255, about 0.27 per channel, at full
                // alpha.
                Color color = new Color(69f / 255f, 69f / 255f, 69f / 255f, 1.0f);
                pilotStatusWindow.pilotFrameMSTexture.color = color;
                break;
            }
        }
    }
    #endregion [Initialize]

    public void ChgPilotDetail()
    {
        // PilotSetting reads this key back as user_unit_id, so the pilot window shows the pilot
        // recorded by the last MSSetting.
        PlayerPrefs.SetString("dock_user_unit_id", pilot_id);
        msStatusWindow.gameObject.SetActive(false);
        pilotStatusWindow.gameObject.SetActive(true);
        PilotSetting();
    }

    public void ChgMSDetail()
    {
        // MSSetting reads the id back, so the MS window shows the unit found by the last
        // PilotSetting.
        PlayerPrefs.SetString("dock_user_unit_id", ms_id);
        msStatusWindow.gameObject.SetActive(true);
        pilotStatusWindow.gameObject.SetActive(false);
        MSSetting();
    }

    public void OnPressedDesitionBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        // The click sound plays before the scene load is requested.
        LoadTargetControl.LoadTarget("unity:DockMSMix", false, true, true);
    }

    public void OnPressedDesitionPRBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        LoadTargetControl.LoadTarget("unity:DockPRMix", false, true, true);

    }

    /// <summary>
    /// Opening moves the popup back to the origin and fires "start". Closing only fires "close" and
    /// leaves the position unchanged.
    /// </summary>
    public void Toggle()
    {
        if (!isShowing)
        {
            gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            animator.SetTrigger("start");
            isShowing = true;
        }
        else
        {
            animator.SetTrigger("close");
            isShowing = false;
        }
    }

    public void removeMenu()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        // Moves the popup off to x 1000 and deactivates it. Toggle puts it back at the origin when
        // it reopens.
        gameObject.transform.localPosition = new Vector3(1000.0f, 0.0f, 0.0f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides this popup and saves user_unit_id again. Then it instantiates the skill prefab, which
    /// must have a child named "Popup" carrying SkillDetailPopupScript to receive the four values.
    /// </summary>
    public void OnPressedSkillDetailBtn(string skillName, string skillLevel, string skillExp, string skillExplain)
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        gameObject.SetActive(false);
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        GameObject skillPopup = (GameObject)Instantiate(skillDetailPrefab);
        Transform popUpSkillManager = skillPopup.transform.Find("Popup");
        popUpSkillManager.GetComponent<SkillDetailPopupScript>().SetSkillData(skillName, skillLevel, skillExp, skillExplain);
    }

    public void OnPressedSkillDetailPRBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        gameObject.SetActive(false);
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        // Unlike the skill-detail handler, no data is passed to this instance. Only the saved
        // PlayerPrefs id is available.
        GameObject.Instantiate(skillDetailPRPrefab);
    }

    public void OnPressedForceSkillDetailBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        gameObject.SetActive(false);
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        GameObject fsPopup = (GameObject)Instantiate(forceSkillDetailPrefab);
    }

    public void OnPressedMSDetailBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        gameObject.SetActive(false);
        // Writes ms_id under a separate key, "detail_dock_user_unit_id", so "dock_user_unit_id"
        // keeps the id this popup was filled from.
        PlayerPrefs.SetString("detail_dock_user_unit_id", ms_id);
        GameObject.Instantiate(msDetailPrefab);
    }

    public void OnPressedPRDetailBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        gameObject.SetActive(false);
        // Writes pilot_id under its own detail key. OnPressedPRDetailBtn2 below does exactly the
        // same.
        PlayerPrefs.SetString("detail_dock_pilot_user_unit_id", pilot_id);
        GameObject.Instantiate(prDetailPrefab);
    }

    public void OnPressedPRDetailBtn2()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        gameObject.SetActive(false);
        PlayerPrefs.SetString("detail_dock_pilot_user_unit_id", pilot_id);
        GameObject.Instantiate(prDetailPrefab);
    }
    public void OnPressedPilotSkillDetailBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        gameObject.SetActive(false);
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        // The handler stores the id and opens the prefab. The instance itself is not used
        // afterwards.
        GameObject pilotPopup = (GameObject)Instantiate(pilotSkillDetailPrefab);
    }
}
