using System.Collections;
using System.Collections.Generic;
using Evmelio.Common;
using UnityEngine;

public class DesitionPopScript : MonoBehaviour
{
    public string user_unit_id;

    public GameObject msDetailPrefab;
    public GameObject prDetailPrefab;
    public GameObject skillDetailPrefab;
    public GameObject skillDetailPRPrefab;
    public GameObject forceSkillDetailPrefab;
    public GameObject pilotSkillDetailPrefab;

    IList units;
    IList pilots;

    private bool isShowing = false;

    public Animator animator;

    private float interval = 1;

    public string pilot_id;
    public string ms_id;

    private RemodelingSumScript sum = new RemodelingSumScript();

    private int attack_priority;
    private int defense_priority;

    private bool showSpecialEffets = false;
    private GameObject ShowSpecialEffetsIcon = null;
    private string ShowSpecialEffetsType = "";
    private float nextTime = 0;

    private SkillTitleChange _skillTitleChange = new SkillTitleChange();

    // Use this for initialization
    void Start()
    {
        Toggle();

        if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 0)
        {
            GameObject DetailContainer = GameObject.FindGameObjectWithTag("DetailContainer");
            Transform statusWindow = DetailContainer.transform.Find("StatusWindow");
            statusWindow.gameObject.SetActive(true);
            Transform pilotStatusWindow = DetailContainer.transform.Find("PilotStatusWindow");
            pilotStatusWindow.gameObject.SetActive(false);
            MSSetting();
        }
        else if (PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 1)
        {
            GameObject DetailContainer = GameObject.FindGameObjectWithTag("DetailContainer");
            Transform statusWindow = DetailContainer.transform.Find("StatusWindow");
            statusWindow.gameObject.SetActive(false);
            Transform pilotStatusWindow = DetailContainer.transform.Find("PilotStatusWindow");
            pilotStatusWindow.gameObject.SetActive(true);
            PilotSetting();
        }

        nextTime = Time.time;
    }

    void Update()
    {
        if (Time.time > nextTime && showSpecialEffets && ShowSpecialEffetsIcon != null)
        {
            if (ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName == "ico_type_sly")
            {
                ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(ShowSpecialEffetsType);
            }
            else
            {
                ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = "ico_type_sly";
            }
            nextTime = Time.time + interval;
        }
    }

    private void MSSetting()
    {
        /*
         * set target object
         * GameObject.FindGameObjectWithTag("DetailContainer") → StatusWindow
         * */
        GameObject DetailContainer = GameObject.FindGameObjectWithTag("DetailContainer");
        Transform statusWindow = DetailContainer.transform.Find("StatusWindow");
        Transform msFrame = statusWindow.Find("MSFrame");

        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
        units = DockResponseManager.units;
        pilots = DockResponseManager.pilots;

        foreach (IDictionary u in units)
        {
#if UNITY_DEBUG
            Debug.Log("Desition MS unit id = " + u["user_unit_id"].ToString());
#endif
            if (u["user_unit_id"].ToString() == user_unit_id)
            {
                ms_id = u["user_unit_id"].ToString();
                if (u["attack_priority"].ToString() == "10")
                {
                    msFrame.GetComponent<UISprite>().spriteName = "frm_unitleader_sht";
                }

                if (Application.loadedLevelName == "DockPartySetting")
                {
                    if (u["attack_priority"].ToString() == "10")
                    {
                        statusWindow.Find("PriorityWarning").gameObject.SetActive(true);
                        statusWindow.Find("PriorityBtn").gameObject.SetActive(false);
                    }
                    else
                    {
                        statusWindow.Find("PriorityWarning").gameObject.SetActive(false);
                        statusWindow.Find("PriorityBtn").gameObject.SetActive(true);
                    }
                }
                else if (Application.loadedLevelName == "DockMSMixList")
                {
                    msFrame.Find("Pilot").gameObject.SetActive(false);
                }

                IDictionary imgJson = new Dictionary<string, object>();
                foreach (IDictionary p in pilots)
                {
#if UNITY_DEBUG
                    Debug.Log("Desition Pilot user id = " + p["user_unit_id"].ToString());
#endif
                    if (p["user_unit_id"].ToString() == u["pilot_id"].ToString())
                    {
                        imgJson.Add("pilot_id", p["unit_id"]);
                        switch (p["rarity"].ToString())
                        {
                            case "1":
                                statusWindow.Find("PilotFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_n";
                                break;
                            case "2":
                                statusWindow.Find("PilotFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_np";
                                break;
                            case "3":
                            case "4":
                                statusWindow.Find("PilotFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_r";
                                break;
                            case "5":
                            case "6":
                            case "7":
                                statusWindow.Find("PilotFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_rp";
                                break;
                            case "8":
                            case "9":
                                statusWindow.Find("PilotFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_sr";
                                break;
                            case "10":
                                statusWindow.Find("PilotFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_srp";
                                break;
                            case "13":
                                statusWindow.Find("PilotFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_ur";
                                break;
                        }
                        GameObject PilotFrame = statusWindow.Find("PilotFrame").transform.gameObject;
                        GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(imgJson, PilotFrame, DockImage.For.PILOT);
                    }
                }

                imgJson.Add("unit_id", u["unit_id"]);
                GameObject MSFrame = transform.Find("Container/StatusWindow/MSFrame").transform.gameObject;
                GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(imgJson, MSFrame, DockImage.For.BOTH);

                statusWindow.Find("Name").GetComponent<UILabel>().text = u["ms_name"].ToString();
                msFrame.Find("Rarity").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRarity(u["rarity"].ToString());
                GameObject type = msFrame.Find("Type").gameObject;
                type.SetActive(true);
                UISprite typeSpirit = msFrame.Find("Type").GetComponent<UISprite>();
                typeSpirit.spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(u["ms_type"].ToString());

                if (u.Contains("special_effects"))
                {
                    showSpecialEffets = true;
                    ShowSpecialEffetsIcon = type;
                    ShowSpecialEffetsType = u["ms_type"].ToString();
                }
                statusWindow.Find("Level").GetComponent<UILabel>().text = u["level"].ToString();
                statusWindow.Find("Level2").GetComponent<UILabel>().text = "/" + u["max_level"].ToString();


                if (u["exp"].ToString() != null)
                {
                    int num = 100 - int.Parse(u["exp"].ToString());
                    int val = int.Parse(u["exp"].ToString());
                    statusWindow.Find("NextLevel").GetComponent<UILabel>().text = num.ToString();
                    statusWindow.Find("NextLevelBar").GetComponent<UISlider>().value = (float)(val) / 100;
                }


                string[] limitLevels = Evmelio.Util.ImageUtil.GetLimitList(int.Parse(u["limitover_part"].ToString()));
                for (int i = 0; i < limitLevels.Length; i++)
                {
                    statusWindow.Find("limit0" + string.Format("{0}", (i + 1))).GetComponent<UISprite>().spriteName = limitLevels[i];
                }


                sum.remodelingSum(u, remodelingLabel, remodelingPanel);

                if (u["pilot_attack"].ToString() != "0")
                {
                    statusWindow.Find("Attack").GetComponent<UILabel>().text = string.Format("{0}", u["attack"]);
                    statusWindow.Find("Attack2").GetComponent<UILabel>().text = "(" + string.Format("{0}", u["ms_attack"]) + "+" + u["pilot_attack"].ToString() + ")";
                }
                else
                {
                    statusWindow.Find("Attack").GetComponent<UILabel>().text = string.Format("{0}", u["attack"]);
                }
                if (u["pilot_defense"].ToString() != "0")
                {
                    statusWindow.Find("Defense").GetComponent<UILabel>().text = string.Format("{0}", u["defense"]);
                    statusWindow.Find("Defense2").GetComponent<UILabel>().text = "(" + string.Format("{0}", u["ms_defense"]) + "+" + u["pilot_defense"].ToString() + ")";
                }
                else
                {
                    statusWindow.Find("Defense").GetComponent<UILabel>().text = string.Format("{0}", u["defense"]);
                }
#if UNITY_DEBUG
                Debug.Log("Desition MS unit fieldtype = " + u["field_type"].ToString());
#endif

                switch (u["field_type"].ToString())
                {
                    case "0":
                        // Spaceとgroundの場合
                        statusWindow.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
                        statusWindow.Find("FieldType/type2/Sprite").gameObject.SetActive(true);
                        break;
                    case "1":
                        // Groundの場合
                        statusWindow.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
                        statusWindow.Find("FieldType/type1/Sprite").GetComponent<UISprite>().spriteName   = "ico_rand_ground";
                        break;
                    case "2":
                        // Spaceの場合
                        statusWindow.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
                        statusWindow.Find("FieldType/type1/Sprite").GetComponent<UISprite>().spriteName   = "ico_rand_space";
                        break;
                }

                // 機体スピードのセットをここで行う
                if (u.Contains("speed"))
                {
                    statusWindow.Find("Speed").GetComponent<UILabel>().text = u["speed"].ToString();
                }

                IList skills = u["skills"] as IList;
                int max_skill = u.Contains("max_skill") ? GAWUtils.GetInt(u, "max_skill") : 0;
                int awake_count = 0;

                if (u.Contains("awake_count"))
                {
                    awake_count = int.Parse(u["awake_count"].ToString());
                }

                List<int> titleList = _skillTitleChange.TitleChange(max_skill, awake_count, _skillPanel);

                if (skills.Count > 0)
                {
                    int count = 1;
                    int untypedCount = 1;
                    foreach (IDictionary skl in skills)
                    {
                        int slot = int.Parse(skl["slot"].ToString());
                        count = untypedCount;
                        
                        if (skl.Contains("skill_type"))
                        {
                            count = 1;
                            for (int i = 0; i < max_skill; i++)
                            {
                                if (titleList[count - 1] == int.Parse(skl["skill_type"].ToString()))
                                {
                                    titleList[count - 1] = 0;
                                    break;
                                }
                                count++;
                            }
                        }

                        Transform sp = statusWindow.Find("SkillPanel" + string.Format("{0}", count));
                        string skillName = skl["name"].ToString();
                        string skillLevel = skl["level"].ToString();
                        string skillExp = skl["exp"].ToString();
                        string skillExplain = skl["explain"].ToString();

                        sp.gameObject.SetActive(true);
                        sp.Find("SkillDetail").gameObject.SetActive(true);
                        sp.Find("Skill").GetComponent<UILabel>().text = skillName + "Lv" + skillLevel;
                        EventDelegate.Set(sp.Find("SkillDetail").GetComponent<UIButton>().onClick,
                            () => OnPressedSkillDetailBtn(
                                skillName,
                                skillLevel,
                                skillExp,
                                skillExplain));

                        if (skl.Contains("skill_type"))
                        {
                            continue;
                        }
                        untypedCount++;
                    }
                }

                if (u["force_skill"] != null)
                {
                    statusWindow.Find("MapSkillPanel").gameObject.SetActive(true);
                    IDictionary fs = u["force_skill"] as IDictionary;

                    statusWindow.Find("MapSkillPanel/Skill").GetComponent<UILabel>().text = fs["name"].ToString();
                    statusWindow.Find("MapSkillPanel/SkillDetail").gameObject.SetActive(true);
                }

                if (u["pilot_cost"] != null && !u["pilot_cost"].ToString().Equals("0"))
                {
                    statusWindow.Find("TotalCost").GetComponent<UILabel>().text = string.Format("{0}", u["total_cost"]) + "(" + string.Format("{0}", u["ms_cost"]) + "+" + u["pilot_cost"].ToString() + ")";
                }
                else
                {
                    statusWindow.Find("TotalCost").GetComponent<UILabel>().text = u["total_cost"].ToString();
                }
                statusWindow.Find("Movement").GetComponent<UILabel>().text = u["movement"].ToString();

                if (u["pilot_id"].ToString() == "0")
                {
                    statusWindow.Find("PilotFrame/Rarity").gameObject.SetActive(false);
                    statusWindow.Find("ChgPilot").gameObject.SetActive(false);
                }
                else
                {
                    foreach (IDictionary p in pilots)
                    {
                        if (p["user_unit_id"].ToString() == u["pilot_id"].ToString())
                        {
                            statusWindow.Find("PRName").GetComponent<UILabel>().text = p["pilot_name"].ToString();
                            statusWindow.Find("PRDetailBtn").gameObject.SetActive(true);
                            statusWindow.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star1";

                            foreach (IDictionary o in (IList)p["pilot_matches"])
                            {
                                if (o["ms_id"].ToString() == u["unit_id"].ToString())
                                {
                                    switch (o["match"].ToString())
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
                                        default:
                                            break;
                                    }
                                    break;
                                }
                            }

                            pilot_id = u["pilot_id"].ToString();
                            break;
                        }
                    }
                }

                if (u.Contains("special_effects"))
                {
                    Transform special_effects = statusWindow.Find("Slayer");
                    special_effects.gameObject.SetActive(true);
                        special_effects.Find("EventLimited").gameObject.SetActive(false);
                        special_effects.Find("FbLimited").gameObject.SetActive(false);
                        special_effects.Find("fatkx15").gameObject.SetActive(false);
                        special_effects.Find("fatkx2").gameObject.SetActive(false);
                        special_effects.Find("fatkx3").gameObject.SetActive(false);
                        special_effects.Find("flatkx5").gameObject.SetActive(false);
                        special_effects.Find("atkx5").gameObject.SetActive(false);
                        special_effects.Find("ptx15").gameObject.SetActive(false);

                    IList effectList = u["special_effects"] as IList;
                    foreach (IDictionary effects in effectList)
                    {
                        if (effects["type"].ToString().Equals("battle"))
                        {
                            special_effects.Find("EventLimited").gameObject.SetActive(true);
                            if (effects["target"].ToString().Equals("self"))
                            {
                                if (float.Parse(effects["ratio"].ToString()).Equals(5f))
                                {
                                    special_effects.Find("atkx5").gameObject.SetActive(true);
                                }
                            }
                            if (effects["target"].ToString().Equals("party"))
                            {
                                if (float.Parse(effects["ratio"].ToString()).Equals(1.5f))
                                {
                                    special_effects.Find("fatkx15").gameObject.SetActive(true);
                                }
                                else if (float.Parse(effects["ratio"].ToString()).Equals(2f))
                                {
                                    special_effects.Find("fatkx2").gameObject.SetActive(true);
                                }
                                else if (float.Parse(effects["ratio"].ToString()).Equals(3f))
                                {
                                    special_effects.Find("fatkx3").gameObject.SetActive(true);
                                }
                            }
                        }

                        if (effects["type"].ToString().Equals("fleet"))
                        {
                            if (effects["target"].ToString().Equals("self"))
                            {
                                special_effects.Find("FbLimited").gameObject.SetActive(true);
                                if (float.Parse(effects["ratio"].ToString()).Equals(5f))
                                {
                                    special_effects.Find("flatkx5").gameObject.SetActive(true);
                                }
                            }
                            if (effects["target"].ToString().Equals("party"))
                            {
                                special_effects.Find("EventLimited").gameObject.SetActive(true);
                                if (float.Parse(effects["ratio"].ToString()).Equals(1.5f))
                                {
                                    special_effects.Find("fatkx15").gameObject.SetActive(true);
                                }
                                else if (float.Parse(effects["ratio"].ToString()).Equals(2f))
                                {
                                    special_effects.Find("fatkx2").gameObject.SetActive(true);
                                }
                                else if (float.Parse(effects["ratio"].ToString()).Equals(3f))
                                {
                                    special_effects.Find("fatkx3").gameObject.SetActive(true);
                                }
                            }
                        }

                        if (effects["type"].ToString().Equals("point"))
                        {
                            special_effects.Find("ptx15").gameObject.SetActive(true);
                        }
                    }
                }

                break;
            }
        }
    }

    private void PilotSetting()
    {
        /*
         * set target object
         * GameObject.FindGameObjectWithTag("DetailContainer") → StatusWindow
         * */
        GameObject DetailContainer = GameObject.FindGameObjectWithTag("DetailContainer");
        Transform statusWindow = DetailContainer.transform.Find("PilotStatusWindow");
        Transform msFrame = statusWindow.Find("MSFrame");

        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
        units = DockResponseManager.units;
        pilots = DockResponseManager.pilots;

        foreach (IDictionary pr in pilots)
        {

#if UNITY_DEBUG
            Debug.Log("===> 選択中のPilot's user unit id = " + user_unit_id);
            Debug.Log("===> DockResponseManager.pilots loop-> [user_unit_id] = " + pr["user_unit_id"]);
#endif

            if (pr["user_unit_id"].ToString() == user_unit_id)
            {
                pilot_id = pr["user_unit_id"].ToString();
                IDictionary imgJson = new Dictionary<string, object>();
                imgJson.Add("pilot_id", pr["unit_id"]);
                GameObject PilotFrame = transform.Find("Container/PilotStatusWindow/PilotFrame").transform.gameObject;

                /* Pilot Name */
                statusWindow.Find("Name").GetComponent<UILabel>().text = pr["pilot_name"].ToString();

                /* Rarity */
                Debug.Log("Pilot rarity = " + pr["rarity"].ToString());
                switch (pr["rarity"].ToString())
                {
                    case "1":
                        statusWindow.Find("PilotFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_n";
                        break;
                    case "2":
                        statusWindow.Find("PilotFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_np";
                        break;
                    case "3":
                    case "4":
                        statusWindow.Find("PilotFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_r";
                        break;
                    case "5":
                    case "6":
                    case "7":
                        statusWindow.Find("PilotFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_rp";
                        break;
                    case "8":
                    case "9":
                        statusWindow.Find("PilotFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_sr";
                        break;
                    case "10":
                        statusWindow.Find("PilotFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_srp";
                        break;
                    case "13":
                        statusWindow.Find("PilotFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_ur";
                        break;
                }

                /* Pilot Level */
                statusWindow.Find("Level").GetComponent<UILabel>().text = pr["level"].ToString();
                statusWindow.Find("Level2").GetComponent<UILabel>().text = "/" + pr["max_level"].ToString();

                if (pr["exp"].ToString() != null)
                {
                    int num = 100 - int.Parse(pr["exp"].ToString());
                    int val = int.Parse(pr["exp"].ToString());
                    statusWindow.Find("NextLevel").GetComponent<UILabel>().text = num.ToString();
                    statusWindow.Find("NextLevelBar").GetComponent<UISlider>().value = (float)(val) / 100;
                }

                /* Limit Over */
                if (int.Parse(pr["limitover_part"].ToString()) == 1)
                {
                    statusWindow.Find("limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                    statusWindow.Find("limit02").GetComponent<UISprite>().spriteName = "ico_limit_none";
                    statusWindow.Find("limit03").GetComponent<UISprite>().spriteName = "ico_limit_none";
                    statusWindow.Find("limit04").GetComponent<UISprite>().spriteName = "ico_limit_none";
                }
                else if (int.Parse(pr["limitover_part"].ToString()) == 2)
                {
                    statusWindow.Find("limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                    statusWindow.Find("limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
                    statusWindow.Find("limit03").GetComponent<UISprite>().spriteName = "ico_limit_none";
                    statusWindow.Find("limit04").GetComponent<UISprite>().spriteName = "ico_limit_none";
                }
                else if (int.Parse(pr["limitover_part"].ToString()) == 3)
                {
                    statusWindow.Find("limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                    statusWindow.Find("limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
                    statusWindow.Find("limit03").GetComponent<UISprite>().spriteName = "ico_limit_v3";
                    statusWindow.Find("limit04").GetComponent<UISprite>().spriteName = "ico_limit_none";
                }
                else if (int.Parse(pr["limitover_part"].ToString()) == 4)
                {
                    statusWindow.Find("limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                    statusWindow.Find("limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
                    statusWindow.Find("limit03").GetComponent<UISprite>().spriteName = "ico_limit_v3";
                    statusWindow.Find("limit04").GetComponent<UISprite>().spriteName = "ico_limit_v4";
                }

                /* Pilot Attack Percentage */
                statusWindow.Find("Attack").GetComponent<UILabel>().text = pr["attack"].ToString() + "%";

                /* Pilot Defense Percentage */
                statusWindow.Find("Defense").GetComponent<UILabel>().text = pr["defense"].ToString() + "%";

                /* Pilot skills */
                int skill_num = int.Parse(pr["max_skill"].ToString());

                Transform sp1 = statusWindow.Find("SkillPanel1");
                Transform sp2 = statusWindow.Find("SkillPanel2");
                Transform sp3 = statusWindow.Find("SkillPanel3");
                bool b1 = skill_num >= 1;
                bool b2 = skill_num >= 2;
                bool b3 = skill_num >= 3;

                sp1.Find("Skill").GetComponent<UILabel>().text = "-";
                sp2.Find("Skill").GetComponent<UILabel>().text = "-";
                sp3.Find("Skill").GetComponent<UILabel>().text = "-";
                sp1.gameObject.SetActive(b1);
                sp2.gameObject.SetActive(b2);
                sp3.gameObject.SetActive(b3);

                IList skills = pr["skills"] as IList;
                foreach (IDictionary skl in skills)
                {

                    int slot = int.Parse(skl["slot"].ToString());
                    string txt = string.Format("{0} Lv{1}", skl["name"].ToString(), skl["level"].ToString());
                    if (slot == 1) {
                        sp1.Find("SkillDetail").gameObject.SetActive(true);
                        sp1.Find("Skill").gameObject.SetActive(true);
                        sp1.Find("Skill").GetComponent<UILabel>().text = txt;
                    } else if (slot == 2) {
                        sp2.Find("SkillDetail").gameObject.SetActive(true);
                        sp2.Find("Skill").gameObject.SetActive(true);
                        sp2.Find("Skill").GetComponent<UILabel>().text = txt;
                    } else if (slot == 3) {
                        sp3.Find("SkillDetail").gameObject.SetActive(true);
                        sp3.Find("Skill").gameObject.SetActive(true);
                        sp3.Find("Skill").GetComponent<UILabel>().text = txt;
                    }
                }

                if (pr["pilot_skill"] != null)
                {
                    IDictionary fs = pr["pilot_skill"] as IDictionary;
                    statusWindow.Find("SkillPanel4").gameObject.SetActive(true);
                    statusWindow.Find("SkillPanel4/Skill").GetComponent<UILabel>().text = fs["name"].ToString();
                    statusWindow.Find("SkillPanel4/SkillDetail").gameObject.SetActive(true);
                }
                else
                {
                    statusWindow.Find("SkillPanel4").gameObject.SetActive(false);
                }

                /* Cost */
                statusWindow.Find("TotalCost").GetComponent<UILabel>().text = pr["total_cost"].ToString();

                /* For to select pilot */
                statusWindow.Find("ChgMS").GetComponent<UIButton>().isEnabled = false;

                /* MS Name */
                foreach (IDictionary u in units)
                {
                    if (u["pilot_id"].ToString() == pr["user_unit_id"].ToString())
                    {
                        // set ms name
                        statusWindow.Find("MSName").GetComponent<UILabel>().text = u["ms_name"].ToString();
                        ms_id = u["user_unit_id"].ToString();
                        imgJson.Add("unit_id", u["unit_id"]);
                        GameObject MSFrame = transform.Find("Container/PilotStatusWindow/MSFrame").transform.gameObject;
#if UNITY_DEBUG
                        Debug.Log("PR MSFrame = " + MSFrame);
#endif
                        GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(imgJson, MSFrame, DockImage.For.MS);

                        switch (u["rarity"].ToString())
                        {
                            case "1":
                                msFrame.Find("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_n";
                                break;
                            case "2":
                                msFrame.Find("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_np";
                                break;
                            case "3":
                            case "4":
                                msFrame.Find("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_r";
                                break;
                            case "5":
                            case "6":
                            case "7":
                                msFrame.Find("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_rp";
                                break;
                            case "8":
                            case "9":
                                msFrame.Find("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_sr";
                                break;
                            case "10":
                                msFrame.Find("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_srp";
                                break;
                            case "13":
                                msFrame.Find("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_ur";
                                break;
                        }

                        msFrame.Find("Type").gameObject.SetActive(true);
                        msFrame.Find("Type").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(u["ms_type"].ToString());

                        statusWindow.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star1";
                        foreach (IDictionary o in (IList)pr["pilot_matches"])
                        {
                            if (o["ms_id"].ToString() == u["unit_id"].ToString())
                            {
                                switch (o["match"].ToString())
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
                                    default:
                                        break;
                                }
                                break;
                            }
                        }

                        msFrame.Find("Rarity").gameObject.SetActive(true);
                        statusWindow.Find("MSDetailBtn").gameObject.SetActive(true);
                        statusWindow.Find("ChgMS").GetComponent<UIButton>().isEnabled = true;
                        break;
                    }
                }

                /* set pilot frame */
                GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(imgJson, PilotFrame, DockImage.For.BOTH);
                Color msColor = new Color(69f / 255f, 69f / 255f, 69f / 255f, 1);
                PilotFrame.transform.Find("MS").GetComponent<UITexture>().color = msColor;
                break;
            }
        }
    }

    public void ChgPilotDetail()
    {
        PlayerPrefs.SetString("dock_user_unit_id", pilot_id);
        GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow").gameObject.SetActive(false);
        GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("PilotStatusWindow").gameObject.SetActive(true);
        PilotSetting();
    }

    public void ChgMSDetail()
    {
        PlayerPrefs.SetString("dock_user_unit_id", ms_id);
        GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow").gameObject.SetActive(true);
        GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("PilotStatusWindow").gameObject.SetActive(false);
        MSSetting();
    }

    public void OnPressedDesitionBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);


        LoadTargetControl.LoadTarget("unity:DockMSMix", false, true, true);
    }

    public void OnPressedDesitionPRBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

        LoadTargetControl.LoadTarget("unity:DockPRMix", false, true, true);
    }

    public void Toggle()
    {
        if (!isShowing)
        {
            gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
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
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_CLOSE_POPUP), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);


        //suspend area which could touch
        gameObject.transform.localPosition = new Vector3(1000f, 0f, 0f);

        Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel"));
    }

    public void OnPressedSkillDetailBtn(
        string skillName,
        string skillLevel,
        string skillExp,
        string skillExplain
        )
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        Instantiate(skillDetailPrefab);
        GameObject MessagePopPanel = GameObject.FindWithTag("MessagePopPanel");
        Transform Popup = MessagePopPanel.transform.Find("Popup");
        Popup.GetComponent<SkillDetailPopupScript>().SetSkillData(skillName, skillLevel, skillExp, skillExplain);
    }

    public void OnPressedSkillDetailPRBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        Instantiate(skillDetailPRPrefab);
    }

    public void OnPressedForceSkillDetailBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        Instantiate(forceSkillDetailPrefab);
    }

    public void OnPressedMSDetailBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
        PlayerPrefs.SetString("detail_dock_user_unit_id", ms_id);
        Instantiate(msDetailPrefab);
    }

    public void OnPressedPRDetailBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
        PlayerPrefs.SetString("detail_dock_pilot_user_unit_id", pilot_id);
        Instantiate(prDetailPrefab);
    }

    public void OnPressedPRDetailBtn2()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
        PlayerPrefs.SetString("detail_dock_pilot_user_unit_id", pilot_id);
        Instantiate(prDetailPrefab);
    }

    public void OnPressedPilotSkillDetailBtn()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        Instantiate(pilotSkillDetailPrefab);
    }
    /* For Remodeling sum */
    [SerializeField] private GameObject remodelingLabel;
    [SerializeField] private PartsPanel[] remodelingPanel;
    [SerializeField] private PartsDetailPopUpScript _popUpScript;
    [SerializeField] private SkillPanel[] _skillPanel;
    public void partsDetailBtn(PartsPanel partsCount)
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        PartsDetailPopUpScript p = Instantiate(_popUpScript);
        int Number = partsCount.num;
        p.SetData(sum._name[Number].ToString(), sum._explain[Number].ToString());
    }

}
