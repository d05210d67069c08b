/*
 * Runs a tutorial copy of the dock status screen for one mobile suit. Awake saves the
 * DockResponseManager static units, pilots, user and party, replaces them with the bundled
 * tutorial JSON, and copies units and pilots into local lists. StatusSetting then finds the unit
 * whose id is stored under the "dock_user_unit_id" preference and writes its stats into the
 * StatusWindow widgets. The scroll list is built from IconManager sort data. Pressing an icon or
 * the pilot image stores ids in PlayerPrefs, opens a popup prefab and may advance
 * MSPilotTutorial.currentStep, and OnDestroy puts the saved static data back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Common;
using Evmelio.Util;
using HtmlAgilityPack;
using System.Linq;
using Evmelio.Dock;
using System;

public class TutorialDockPilotSelectSceneManager : AbstractDockSceneController
{
    /// <summary>
    /// Id of the unit on display, read from PlayerPrefs in StatusSetting ("0" when the key is
    /// unset) and written back when an icon is pressed.
    /// </summary>
    public string user_unit_id;
    protected bool isEnd;
    public ArrayList labelSortNameArr = new ArrayList();
    public ArrayList labelInfoNameArr = new ArrayList();
    public GameObject msPilotDetailedPrefab;
    public GameObject pilotSelectPopPrefab;
    public GameObject sortPopPRPrefab;
    public string ms_unit_id;
    /// <summary>
    /// ms_cost and pilot_cost are parsed from the matched unit's "ms_cost" and "pilot_cost" entries
    /// in StatusSetting.
    /// </summary>
    public int ms_cost;
    public int pilot_cost;
    /// <summary>
    /// The unit dictionary matched in StatusSetting; it stays null if no unit id equals
    /// user_unit_id exactly.
    /// </summary>
    public IDictionary up_unit;
    /// <summary>
    /// Values of the DockResponseManager statics taken before the tutorial data overwrites them, so
    /// OnDestroy can put them back.
    /// </summary>
    IList OriginalUnits;
    IList OriginalPilots;
    IDictionary OriginalUser;
    IList OriginalParty;
    /// <summary>
    /// units_db and pilots_db hold the tutorial units and pilots, filled by SetDummyTutorialData;
    /// StatusSetting searches units_db.
    /// </summary>
    public List<IDictionary> units_db = new List<IDictionary>();
    public List<IDictionary> pilots_db = new List<IDictionary>();

    public bool IsEnd()
    {
        return isEnd;
    }

    protected override void Awake()
    {
        base.Awake();
        // 戻るボタンの挙動を再設定
        SingletonMonoBehaviour<BackButtonController>.Instance.Clear();

        // Both keys are prefixed with the current scene name, so they stay separate from the same
        // keys set in other scenes; the values 5 and 1 are written again on every Awake.
        PlayerPrefs.SetInt(Application.loadedLevelName + "PilotInfoInt", 5);
        PlayerPrefs.SetInt(Application.loadedLevelName + "ms_tab", 1);

        // Must run before StatusSetting, which reads units_db and DockResponseManager.pilots
        // filled here.
        SetDummyTutorialData();

        StatusSetting();
        // GameObject.Find returns null when no active object has the name, so the scene must
        // contain UnitScrollView and ListManager or GetComponent throws.
        UIDraggablePanel2 scrollView = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();

        IconManager iconManager = GameObject.Find("ListManager").GetComponent<IconManager>();
        SortManager sortManager = GameObject.Find("ListManager").GetComponent<SortManager>();

        iconManager.onSelect = OnPressedIconButton;
        // The sort data is turned into a list once, so the count and the item callback below work
        // on the same fixed snapshot.
        var units_sorting_data = iconManager.GetUnitSortData(null, 0).ToList();
        int dataCount = units_sorting_data.Count<IDictionary>();

        scrollView.Init(dataCount,
            delegate(UIListItem item, int index) {},
            delegate(UIListItem item, int index) {

            // Rejects indices outside 0..dataCount-1: with 8 entries, index 8 or -1 returns
            // without creating an icon.
            if (0 > index || dataCount <= index)
            {
                return;
            }

            iconManager.CreateMSIcon(units_sorting_data, item.Target, index);
        },  delegate() {

            // The last delegate resets the scroll position and refreshes the sort and info labels.
            scrollView.ResetPosition();
            sortManager.SetLabelSort();
            sortManager.SetLabelInfo();
        });

		// Awake advances the shared tutorial step once each time the scene loads.
		MSPilotTutorial.currentStep++;

    }

    /// <summary>
    /// Expects an object with a child named "user_unit_id" that carries a UILabel; the step is
    /// advanced before the popup opens.
    /// </summary>
    public void OnPressedPilotImage(GameObject obj)
    {
		MSPilotTutorial.currentStep++;

        SoundManager.Instance.LoadAndPlayUISE(
        SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        // パネルを開きます
        string user_unit_id = obj.transform.Find("user_unit_id").GetComponent<UILabel>().text;
        // The id is read into a local that hides the field of the same name, then stored so the
        // instantiated detail prefab can read it from PlayerPrefs.
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        PlayerPrefs.SetInt(Application.loadedLevelName + "ms_tab", 1);
        GameObject.Instantiate(msPilotDetailedPrefab);
    }

    // ドック画面の破棄処理
    protected override void OnDestroy()
    {
        // ユーザー情報を書き戻し
        DockResponseManager.units = OriginalUnits;
        // Units, pilots, user and party are all restored to the values captured during setup.
        DockResponseManager.pilots = OriginalPilots;
        DockResponseManager.user = OriginalUser;
        DockResponseManager.party = OriginalParty;
    }

    /**
     * ダミーデータを取り込む.
     */
    private void SetDummyTutorialData()
    {
        // Throws if the resource is missing or is not a TextAsset, since jsonData would be null.
        UnityEngine.Object obj0 = Resources.Load("Dummy/Tutorial/tutorial_dock", typeof(TextAsset));
        TextAsset jsonData = (TextAsset)obj0;

        // The parsed root must hold the keys "user", "units", "party" and "pilots", which are read
        // below.
        IDictionary infodatas = MiniJSON.Json.Deserialize(jsonData.text) as IDictionary;

        // DockResponseManagerの静的フィールドの既存データを書き換え
        OriginalUnits = DockResponseManager.units;
        // The originals are captured before any overwrite; done the other way round, OnDestroy
        // would restore the tutorial data instead.
        OriginalPilots = DockResponseManager.pilots;
        OriginalUser = DockResponseManager.user;
        OriginalParty = DockResponseManager.party;

        DockResponseManager.user = infodatas["user"] as IDictionary;
        // アイコンとパイロットの取得設定と個別情報ダイアログの管理点を修正
        DockResponseManager.units = infodatas["units"] as IList;
        DockResponseManager.party = infodatas["party"] as IList;
        DockResponseManager.pilots = infodatas["pilots"] as IList;

        // Each entry is added by reference, so units_db and DockResponseManager.units share the
        // same dictionaries.
        foreach (IDictionary unit in DockResponseManager.units)
        {
            units_db.Add(unit);
        }

        foreach (IDictionary pilots in DockResponseManager.pilots)
        {
            pilots_db.Add(pilots);
        }

    }

    private void StatusSetting()
    {
        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");

        // The query keeps ids that contain user_unit_id as a substring, and the check below keeps
        // only exact matches: for "1", units "1", "10" and "21" pass the query but only "1" passes
        // the check. If several units share the exact id, each rewrites the window and the last
        // one wins.
        var unit_objs = from unit_data in units_db
                        where unit_data["user_unit_id"].ToString().Contains(user_unit_id)
                        select unit_data;

        foreach (IDictionary unit in unit_objs)
        {
            if (unit["user_unit_id"].ToString() == user_unit_id)
            {
                up_unit = unit;
                // pilot_unit gets "unit_id" and, when a pilot's user_unit_id equals the unit's
                // pilot_id, that pilot's unit_id as "pilot_id"; Dictionary.Add throws
                // ArgumentException if two pilots match.
                IDictionary pilot_unit = new Dictionary<string, object>();
                // pilot_unitの設定
                pilot_unit.Add("unit_id", unit["unit_id"]);
                foreach (IDictionary pilots in DockResponseManager.pilots)
                {
                    // パイロットのuser_unit_idとunitのpilot_idが等しいかどうか
                    if (pilots["user_unit_id"].ToString() == unit["pilot_id"].ToString())
                    {
                        pilot_unit.Add("pilot_id", pilots["unit_id"]);
                    }
                }
                //MSのスプライト反映
                GameObject imageFrame = GameObject.Find("DockRoot/StatusWindow/MSFrame").transform.gameObject;
                // DockImage draws the suit and pilot from pilot_unit into MSFrame.
                GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(pilot_unit, imageFrame, DockImage.For.BOTH);
                //MSのunit_id
                ms_unit_id = unit["unit_id"].ToString();
                //MSのname反映
                GameObject.Find("StatusWindow/Name").GetComponent<UILabel>().text = unit["ms_name"].ToString();
                //レアリティ
                switch (unit["rarity"].ToString())
                {
                    // Rarity values map to sprites in bands: 1 n, 2 np, 3–4 r, 5–7 rp, 8–9 sr, 10
                    // srp, 13 ur; any other value leaves the sprite as it was.
                    case "1":
                        GameObject.Find("DockRoot/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_n";
                        break;
                    case "2":
                        GameObject.Find("DockRoot/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_np";
                        break;
                    case "3":
                    case "4":
                        GameObject.Find("DockRoot/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_r";
                        break;
                    case "5":
                    case "6":
                    case "7":
                        GameObject.Find("DockRoot/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_rp";
                        break;
                    case "8":
                    case "9":
                        GameObject.Find("DockRoot/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_sr";
                        break;
                    case "10":
                        GameObject.Find("DockRoot/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_srp";
                        break;
                    case "13":
                        GameObject.Find("DockRoot/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_ur";
                        break;
                }
                //相性
                foreach (IDictionary pilots in DockResponseManager.pilots)
                {
                    // パイロットのuser_unit_idとunitのpilot_idが等しいかどうか
                    if (pilots["user_unit_id"].ToString() == unit["pilot_id"].ToString())
                    {
                        // Once the unit's pilot is found, the match icon starts at star1. Only a
                        // "match" of "0", "2" or "3" on the entry whose ms_id equals this unit's
                        // unit_id replaces it, so "1" or no matching entry keeps star1.
                        GameObject.Find("DockRoot/StatusWindow/MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star1";
                        IList pilotMathList = (IList)pilots["pilot_matches"];
                        foreach (IDictionary pilotMath in pilotMathList)
                        {
                            // 相性のms_idとunitのunit_idが等しいかどうか
                            if (pilotMath["ms_id"].ToString() == unit["unit_id"].ToString())
                            {
                                switch (pilotMath["match"].ToString())
                                {
                                    case "0":
                                        GameObject.Find("DockRoot/StatusWindow/MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star0";
                                        break;
                                    case "2":
                                        GameObject.Find("DockRoot/StatusWindow/MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star2";
                                        break;
                                    case "3":
                                        GameObject.Find("DockRoot/StatusWindow/MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star3";
                                        break;
                                }
                                // Stops at the first entry with a matching ms_id.
                                break;
                            }
                        }
                        // Stops after the first pilot whose user_unit_id matches the unit's
                        // pilot_id.
                        break;
                    }
                }
                //Lv
                GameObject.Find("DockRoot/StatusWindow/Level").GetComponent<UILabel>().text = string.Format("{0}", unit["level"]) + "/" + string.Format("{0}", unit["max_level"]);
                //次のLvまで
                int next = 100 - int.Parse(unit["exp"].ToString());
                int percentage = int.Parse(unit["exp"].ToString());
                GameObject.Find("DockRoot/StatusWindow/NextLevel").GetComponent<UILabel>().text = next.ToString();
                GameObject.Find("DockRoot/StatusWindow/NextLevelBar").GetComponent<UISlider>().value = percentage / 100.0f;
                //リミットアーツ
                if (int.Parse(unit["limitover_part"].ToString()) == 1)
                {
                    GameObject.Find("DockRoot").transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                    GameObject.Find("DockRoot").transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_none";
                    GameObject.Find("DockRoot").transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_none";
                    GameObject.Find("DockRoot").transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_none";
                }
                else if (int.Parse(unit["limitover_part"].ToString()) == 2)
                {
                    GameObject.Find("DockRoot").transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                    GameObject.Find("DockRoot").transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
                    GameObject.Find("DockRoot").transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_none";
                    GameObject.Find("DockRoot").transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_none";
                }
                else if (int.Parse(unit["limitover_part"].ToString()) == 3)
                {
                    GameObject.Find("DockRoot").transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                    GameObject.Find("DockRoot").transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
                    GameObject.Find("DockRoot").transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_v3";
                    GameObject.Find("DockRoot").transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_none";
                }
                else if (int.Parse(unit["limitover_part"].ToString()) == 4)
                {
                    GameObject.Find("DockRoot").transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
                    GameObject.Find("DockRoot").transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
                    GameObject.Find("DockRoot").transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_v3";
                    GameObject.Find("DockRoot").transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_v4";
                }
                //攻撃力
                if (unit["pilot_attack"].ToString() != "0")
                {
                    // A non-zero pilot_attack shows the total with its split, e.g. attack 120,
                    // ms_attack 100 and pilot_attack 20 give "120(100+20)"; otherwise only the
                    // total is shown.
                    GameObject.Find("DockRoot/StatusWindow/Attack").GetComponent<UILabel>().text = string.Format("{0}", unit["attack"]) + "(" + string.Format("{0}", unit["ms_attack"]) + "+" + string.Format("{0}", unit["pilot_attack"]) + ")";
                }
                else
                {
                    GameObject.Find("DockRoot/StatusWindow/Attack").GetComponent<UILabel>().text = string.Format("{0}", unit["attack"]);
                }
                //防御力
                if (unit["pilot_defense"].ToString() != "0")
                {
                    // Same pattern as attack, with the defense, ms_defense and pilot_defense
                    // entries.
                    GameObject.Find("DockRoot/StatusWindow/Defense").GetComponent<UILabel>().text = string.Format("{0}", unit["defense"]) + "(" + string.Format("{0}", unit["ms_defense"]) + "+" + string.Format("{0}", unit["pilot_defense"]) + ")";
                }
                else
                {
                    GameObject.Find("DockRoot/StatusWindow/Defense").GetComponent<UILabel>().text = string.Format("{0}", unit["defense"]);
                }
                //フィールドタイプ
                switch (unit["field_type"].ToString())
                {
                    // Field type "0" activates both type sprites without changing their names; "1"
                    // and "2" activate only type1 and set the ground or space sprite; other values
                    // change nothing.
                    case "0":
                        GameObject.Find("DockRoot").transform.Find("StatusWindow/FieldType/type1/Sprite").gameObject.SetActive(true);
                        GameObject.Find("DockRoot").transform.Find("StatusWindow/FieldType/type2/Sprite").gameObject.SetActive(true);
                        break;
                    case "1":
                        GameObject.Find("DockRoot").transform.Find("StatusWindow/FieldType/type1/Sprite").gameObject.SetActive(true);
                        GameObject.Find("DockRoot").transform.Find("StatusWindow/FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_ground";
                        break;
                    case "2":
                        GameObject.Find("DockRoot").transform.Find("StatusWindow/FieldType/type1/Sprite").gameObject.SetActive(true);
                        GameObject.Find("DockRoot").transform.Find("StatusWindow/FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_space";
                        break;
                }
                //Skill
                IList skills = unit["skills"] as IList;
                if (skills.Count > 0)
                {
                    foreach (IDictionary skill in skills)
                    {
                        // Only the first skill is shown, because the loop breaks at the end of its
                        // first pass.
                        GameObject.Find("DockRoot").transform.Find("StatusWindow/SkillPanel").gameObject.SetActive(true);
                        GameObject.Find("DockRoot/StatusWindow/SkillPanel/Skill").GetComponent<UILabel>().text = skill["name"].ToString() + "Lv" + skill["level"].ToString();
                        //次のLvまで
                        if (skill["exp"] != null)
                        {
                            // 次(の次)のスキルlevelに達するために必要な経験値(p2 = 10 * (n-1)^2 + 1)
                            double totalNextExp = System.Math.Pow(int.Parse(skill["level"].ToString()), 2.0d) * 10 + 1;
                            // 次のスキルlevelに達するまでの残りの経験値
                            double leftExp = totalNextExp - int.Parse(skill["exp"].ToString());
                            // Worked numbers: level 2 and exp 15 give totalNextExp 2²·10+1 = 41,
                            // leftExp 26 and a bar value of 15/41 ≈ 0.37.
                            int skillPercentage = int.Parse(skill["exp"].ToString());
                            GameObject.Find("DockRoot/StatusWindow/SkillPanel/NextSkill").GetComponent<UILabel>().text = leftExp.ToString();
                            GameObject.Find("DockRoot/StatusWindow/SkillPanel/SkillNextLevelBar").GetComponent<UISlider>().value = (float)(skillPercentage / totalNextExp);
                        }
                        break;
                    }
                }
                //コスト
                GameObject.Find("DockRoot/StatusWindow/TotalCost").GetComponent<UILabel>().text = string.Format("{0}", unit["ms_cost"]);
                // int.Parse throws FormatException if either cost is not an integer string.
                ms_cost = int.Parse(unit["ms_cost"].ToString());
                pilot_cost = int.Parse(unit["pilot_cost"].ToString());
                //機動力
                GameObject.Find("DockRoot/StatusWindow/Movement").GetComponent<UILabel>().text = string.Format("{0}", unit["movement"]);
                //タイプ
                GameObject.Find("DockRoot/StatusWindow/MSFrame/Type").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(unit["ms_type"].ToString());
            }
        }
    }

    /// <summary>
    /// Assigned to iconManager.onSelect in Awake, so it runs for each icon pressed in the scroll
    /// list.
    /// </summary>
    public void OnPressedIconButton(GameObject obj)
    {
        // 対象のパイロットを引き継ぐ
        PlayerPrefs.SetString("dock_pilot_user_unit_id", obj.GetComponent<DockUnitIcon>().userUnitId);
        // The icon's userUnitId goes under "dock_pilot_user_unit_id", and the displayed unit's id
        // from StatusSetting is written again under "dock_user_unit_id", so the popup can read
        // both ids.
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        // 選択パネルを開く
        GameObject.Instantiate(pilotSelectPopPrefab);

        // チュートリアル中ならステップを進める
        var tutorialRoot = GameObject.Find("MSPilotTutorialRoot(Clone)");

        // The step advances only while an object named "MSPilotTutorialRoot(Clone)" exists; the
        // other handlers in this class advance it every time.
        if (tutorialRoot != null)
        {
            MSPilotTutorial.currentStep++;
        }
    }
}
