/*
 * Shows the status of the pilot whose user_unit_id is stored in the "dock_user_unit_id" pref, and
 * fills a scroll list of MS icons to choose from. Awake shows a loading overlay. When
 * DockResponseManager.needToGetUnitsData is set, Awake also requests the unit index and runs
 * StatusSetting in the success handler; otherwise Start runs StatusSetting directly. Either path
 * then dismisses the overlay and sets isEnd, which IsEnd reports. StatusSetting reads the shared
 * pilots and units lists in DockResponseManager and writes labels and sprites found by scene path.
 * It then wires icon taps to handlers that store ids in PlayerPrefs before opening a popup prefab.
 */
using Evmelio.Common;
using FenvaTo;
using FenvaTo.ServerRequest;
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
// ----------------------------------------------------------------------
public class DockMSSelectSceneManager : Evmelio.Dock.AbstractDockSceneController
{
    /// <summary>
    /// Read from the pref in StatusSetting; OnPressedIconButton writes it back to the same pref
    /// key.
    /// </summary>
    public string user_unit_id;
    public GameObject msPilotDetailedPrefab;
    public GameObject pilotSelectPopPrefab;
    public GameObject sortPopPRPrefab;
    public GameObject dropIconPrefab;

    public ArrayList labelSortNameArr = new ArrayList();
    public ArrayList labelInfoNameArr = new ArrayList();

    /// <summary>
    /// Set true once setup has ended, on both the error and the success branch of the request.
    /// </summary>
    protected bool isEnd = false;
    public string base_pilot_cost;
    public int ms_cost = 0;
    public int pilot_cost = 0;
    /// <summary>
    /// The matched pilot's unit_id, taken from the pilot entry, not its user_unit_id.
    /// </summary>
    public string pilot_unit_id;

    /// <summary>
    /// The pilot dictionary whose user_unit_id matched the pref; stays unset when none matches.
    /// </summary>
    public IDictionary up_unit;
    /// <summary>
    /// True only when the pilot's ms_id matched a unit's user_unit_id. It adds one extra leading
    /// slot to the scroll list.
    /// </summary>
    public bool up_ms = false;
    /// <summary>
    /// The unit_id (not the user_unit_id) of the equipped unit, passed to GetUnitSortData.
    /// </summary>
    public string up_ms_id;

    //------------------------------------------------------------------------------------------------

    protected override void Awake()
    {
        // The base setup runs before the stand-alone check, so it runs in every mode.
        base.Awake();

        // In stand-alone mode no pref reset, overlay or request happens; Start still decides
        // whether StatusSetting runs.
        if (appMain.isStandAlone)
        {
            return;
        }

        // The key is scoped by scene name, so each scene keeps its own tab index; here it is reset
        // to 0 on every load.
        PlayerPrefs.SetInt(Application.loadedLevelName + "ms_tab", 0);

        // The overlay stays up until StatusSetting's caller, Start or the success handler,
        // dismisses it.
        SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab",
            false, true, 60);

        // 強制的にユニット一覧を読み込む設定だったとき
        if (DockResponseManager.needToGetUnitsData == true)
        {
            // ユニット一覧要求のリクエストを作る
            ServerRequestJson request = CreateCommonRequest(GameConfig.ServerDomain + "/api/unit/index",
                                                        ResponseType.Text, true);

            // 成功、失敗時のイベントを設定する
            request.SuccessRequestEvent += (req, response) =>
            {
                // An error is shown only when the code is nonzero and the message is non-empty. A
                // nonzero code with an empty message still runs StatusSetting.
                if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
                {
                    SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);
                }
                else
                {
                    StatusSetting();
                }
                // The overlay is dismissed and isEnd is set after either branch, so IsEnd turns
                // true even after an error.
                SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
                isEnd = true;
            };
            AddCommonEvent(request);

            StartCoroutine(request.Request(null));
        }
    }

    void Start()
    {
        // Runs only when no fetch was requested, so StatusSetting runs once, either here or in the
        // request's success handler.
        if (!DockResponseManager.needToGetUnitsData)
        {
            StatusSetting();
            SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
            isEnd = true;
        }
    }

    /// <summary>
    /// 表示の初期設定
    /// </summary>
    void StatusSetting()
    {
        // With the default "0" no pilot is likely to match. The status panel is then left
        // untouched and only the list is built.
        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");

        // Only the first matching pilot is used; the break at the end of the block stops the loop.
        foreach (IDictionary _pilot in DockResponseManager.pilots)
        {
            if (_pilot["user_unit_id"].ToString() == user_unit_id)
            {
                up_unit = _pilot;
                // pilot_pair holds pilot_id, set to the pilot's unit_id, and, if found, the
                // unit_id of the unit piloted by this pilot. DockImage gets both.
                IDictionary pilot_pair = new Dictionary<string, object>();
                pilot_pair.Add("pilot_id", _pilot["unit_id"]);
                pilot_unit_id = _pilot["unit_id"].ToString();

                foreach (IDictionary _unit in DockResponseManager.units)
                {
                    // Units link to a pilot by the pilot's user_unit_id. If no unit matches,
                    // pilot_pair has no "unit_id" key.
                    if (_unit["pilot_id"].ToString() == _pilot["user_unit_id"].ToString())
                    {
                        //下の配列にぶち込むとき、参照渡しになるので更新前の値を渡すことになる
                        pilot_pair.Add("unit_id", _unit["unit_id"]);
                        break;
                    }
                }
                GameObject parts = GameObject.Find("DockRoot/StatusWindow/MSFrame").transform.gameObject;
                GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(pilot_pair, parts, DockImage.For.BOTH);

                //Level
                GameObject.Find("StatusWindow/Name").GetComponent<UILabel>().text = _pilot["pilot_name"].ToString();
                // Shown as "level/max_level", e.g. "12/40".
                GameObject.Find("DockRoot/StatusWindow/Level").GetComponent<UILabel>().text = _pilot["level"] + "/" + _pilot["max_level"];

                //ゲージの表示は100(MAX)に対しての経験値の表示　
                int need_exp = 100 - int.Parse(_pilot["exp"].ToString());
                int now_exp = int.Parse(_pilot["exp"].ToString());
                // With exp 35 the NextLevel label shows 65 and the bar is set to 0.35.
                GameObject.Find("DockRoot/StatusWindow/NextLevel").GetComponent<UILabel>().text = need_exp.ToString();
                GameObject.Find("DockRoot/StatusWindow/NextLevelBar").GetComponent<UISlider>().value = now_exp / 100.0f;

                //リミオバ
                GameObject.Find("DockRoot").transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByLimitCountAndTick(int.Parse(_pilot["limitover_part"].ToString()), 1);
                GameObject.Find("DockRoot").transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByLimitCountAndTick(int.Parse(_pilot["limitover_part"].ToString()), 2);
                GameObject.Find("DockRoot").transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByLimitCountAndTick(int.Parse(_pilot["limitover_part"].ToString()), 3);
                GameObject.Find("DockRoot").transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByLimitCountAndTick(int.Parse(_pilot["limitover_part"].ToString()), 4);

                // An ms_id of "0" skips the lookup, so up_ms stays false and no match sprite is
                // set.
                if (_pilot["ms_id"].ToString() != "0")
                {
                    foreach (IDictionary _ms in DockResponseManager.units)
                    {
                        // The equipped unit is found by its user_unit_id. If none matches, up_ms
                        // stays false.
                        if (_pilot["ms_id"].ToString() == _ms["user_unit_id"].ToString())
                        {
                            up_ms = true;
                            up_ms_id = _ms["unit_id"].ToString();
                            // Defaults to 1 when no pilot_matches entry names this unit's unit_id.
                            int _match = 1;
                            foreach (IDictionary _pilot_match in (_pilot["pilot_matches"] as IList))
                            {
                                if (_pilot_match["ms_id"].ToString() == _ms["unit_id"].ToString())
                                {
                                    _match = int.Parse(_pilot_match["match"].ToString());
                                    break;
                                }
                            }
                            GameObject.Find("DockRoot/StatusWindow/MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByMatchLevel(_match);
                            break;
                        }
                    }
                }

                //キャラ能力値
                GameObject.Find("DockRoot/StatusWindow/Attack").GetComponent<UILabel>().text = _pilot["attack"] + "%";
                // Attack and defense are shown as raw values with a percent sign appended.
                GameObject.Find("DockRoot/StatusWindow/Defense").GetComponent<UILabel>().text = _pilot["defense"] + "%";

                //レアリティ
                int _rarity = int.Parse(_pilot["rarity"].ToString());
                GameObject.Find("DockRoot/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRarity(_rarity);

                //スキル
                IList skill = _pilot["skills"] as IList;
                // Skill panels appear only for rarity above 2 with at least one skill. Only the
                // first three skills fill panels 1 to 3; later skills are counted but not shown.
                if (skill.Count > 0 && _rarity > 2)
                {
                    int count = 0;
                    foreach (IDictionary _skill in skill)
                    {
                        if (count == 0)
                        {
                            GameObject.Find("DockRoot").transform.Find("StatusWindow/SkillPanel1").gameObject.SetActive(true);
                            GameObject.Find("DockRoot/StatusWindow/SkillPanel1/Skill").GetComponent<UILabel>().text = _skill["name"]+"Lv" + _skill["level"];

                            // Without an "exp" value the panel shows the name and level only, and
                            // its exp label and bar keep their prior values.
                            if (_skill["exp"] != null)
                            {
                                // The exp needed is level squared times 10 plus 1. At level 3 with
                                // exp 40 that is 91: NextSkill shows 51 and the bar is about 0.44.
                                double need_skill_exp = Math.Pow(int.Parse(_skill["level"].ToString()), 2) * 10 + 1;
                                double need_skill_exp_num = need_skill_exp - int.Parse(_skill["exp"].ToString());
                                int now_skill_exp = int.Parse(_skill["exp"].ToString());
                                GameObject.Find("DockRoot/StatusWindow/SkillPanel1/NextSkill").GetComponent<UILabel>().text = need_skill_exp_num.ToString();
                                GameObject.Find("DockRoot/StatusWindow/SkillPanel1/SkillNextLevelBar").GetComponent<UISlider>().value = (float)now_skill_exp / (float)need_skill_exp;
                            }
                        }
                        else if (count == 1)
                        {
                            GameObject.Find("DockRoot").transform.Find("StatusWindow/SkillPanel2").gameObject.SetActive(true);
                            GameObject.Find("DockRoot/StatusWindow/SkillPanel2/Skill").GetComponent<UILabel>().text = _skill["name"]+"Lv" + _skill["level"];

                            if (_skill["exp"] != null)
                            {
                                // Same exp formula as panel 1, written to panel 2.
                                double need_skill_exp = Math.Pow(int.Parse(_skill["level"].ToString()), 2) * 10 + 1;
                                double need_skill_exp_num = need_skill_exp - int.Parse(_skill["exp"].ToString());
                                int now_skill_exp = int.Parse(_skill["exp"].ToString());
                                GameObject.Find("DockRoot/StatusWindow/SkillPanel2/NextSkill").GetComponent<UILabel>().text = need_skill_exp_num.ToString();
                                GameObject.Find("DockRoot/StatusWindow/SkillPanel2/SkillNextLevelBar").GetComponent<UISlider>().value = (float)now_skill_exp / (float)need_skill_exp;
                            }
                        }
                        else if (count == 2)
                        {
                            GameObject.Find("DockRoot").transform.Find("StatusWindow/SkillPanel3").gameObject.SetActive(true);
                            GameObject.Find("DockRoot/StatusWindow/SkillPanel3/Skill").GetComponent<UILabel>().text = _skill["name"]+"Lv" + _skill["level"];

                            if (_skill["exp"] != null)
                            {
                                // Same exp formula as panel 1, written to panel 3.
                                double need_skill_exp = Math.Pow(int.Parse(_skill["level"].ToString()), 2) * 10 + 1;
                                double need_skill_exp_num = need_skill_exp - int.Parse(_skill["exp"].ToString());
                                int now_skill_exp = int.Parse(_skill["exp"].ToString());
                                GameObject.Find("DockRoot/StatusWindow/SkillPanel3/NextSkill").GetComponent<UILabel>().text = need_skill_exp_num.ToString();
                                GameObject.Find("DockRoot/StatusWindow/SkillPanel3/SkillNextLevelBar").GetComponent<UISlider>().value = (float)now_skill_exp / (float)need_skill_exp;
                            }
                        }
                        count++;
                    }
                }

                //消費コスト
                GameObject.Find("DockRoot/StatusWindow/TotalCost").GetComponent<UILabel>().text = _pilot["total_cost"] + "";
                // Stops after the first matching pilot, so later duplicates with the same
                // user_unit_id are ignored.
                break;
            }
        }

        //画面の再初期化
        List<string> current_ms = new List<string>();
        // current_ms holds at most one id, the equipped unit's unit_id, and is empty otherwise.
        if (up_ms)
        {
            current_ms.Add(up_ms_id);
        }

        UIDraggablePanel2 scrollView = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();
        IconManager iconManager = GameObject.Find("ListManager").GetComponent<IconManager>();
        SortManager sortManager = GameObject.Find("ListManager").GetComponent<SortManager>();
        // A short tap goes to OnPressedIconButton and a long press to OnLongPressedIconButton.
        iconManager.onSelect = this.OnPressedIconButton;
        iconManager.onLongSelect = this.OnLongPressedIconButton;

        List<IDictionary> units_sorting_data;
        units_sorting_data = iconManager.GetUnitSortData(current_ms, 0).ToList();
        int dataCount = 0;
        // When a unit is equipped, slot 0 is kept for it. With 10 sorted units there are 11 slots,
        // and slot 5 shows units_sorting_data[4].
        if(up_ms)
        {
            dataCount = units_sorting_data.Count() + 1;
        }
        else
        {
            dataCount = units_sorting_data.Count();
        }
        scrollView.Init(dataCount,
        (item, index) =>
         {
             // Indexes outside 0 to dataCount-1 are ignored.
             if (0 > index || dataCount <= index) return;

             if (up_ms)
             {
                 // With an equipped unit, slot 1 (the first data slot) triggers SetLabelInfo.
                 if (index == 1)
                 {
                     //ソート使用
                     sortManager.SetLabelInfo();
                 }
                 //特定装備
                 else if (index == 0)
                 {
                     // Slot 0's object is replaced by a fresh template copy at the same position
                     // and scale. The old object is destroyed.
                     GameObject templateIcon = NGUITools.AddChild(scrollView.gameObject, scrollView.TemplatePrefab);
                     templateIcon.transform.localPosition = item.Target.transform.localPosition;
                     templateIcon.transform.localScale = item.Target.transform.localScale;
                     NGUITools.Destroy(item.Target);
                     item.Target = templateIcon;
                     return;
                 }
                 index = index - 1;
             }
         },
        (item, index) =>
        {
            // The second callback builds icons with the same bounds check and slot shift as the
            // first.
            if (0 > index || dataCount <= index) return;

            if (up_ms)
            {
                //特定装備
                if (index == 0)
                {
                    // Slot 0 becomes a dropIconPrefab instance at the old position, with its scale
                    // reset to one.
                    GameObject dropIcon = NGUITools.AddChild(scrollView.gameObject, dropIconPrefab);
                    dropIcon.transform.localPosition = item.Target.transform.localPosition;
                    dropIcon.transform.localScale = Vector3.one;
                    NGUITools.Destroy(item.Target);
                    item.Target = dropIcon;
                    return;
                }
                // Shifts so slot 1 maps to data index 0, matching dataCount's extra slot.
                index = index - 1;
            }
            iconManager.CreateMSIcon(units_sorting_data, item.Target, index, 0);
        },
        () => 
        {
           // The final callback resets the scroll position, sets sort labels, then writes 5 under
           // the scene-scoped "MsInfoInt" key before calling SetLabelInfo.
           scrollView.ResetPosition();
           sortManager.SetLabelSort();
           PlayerPrefs.SetInt(Application.loadedLevelName + "MsInfoInt", 5);
           sortManager.SetLabelInfo();
        });
    }


    /// <summary>
    /// Polled to learn whether setup has finished; it stays false until StatusSetting's caller sets
    /// isEnd.
    /// </summary>
    public bool IsEnd()
    {
        return isEnd;
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void OnPressedBackButton()
    {
        // Plays the back sound, then pops the top entry off BackButtonController.
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
    }

    /// <summary>
    /// A long press stores the pressed icon's userUnitId as "dock_user_unit_id" and opens the
    /// detail prefab, so that pref no longer holds this scene's pilot.
    /// </summary>
    public void OnLongPressedIconButton(GameObject obj)
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MS_PILOT_ICON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        string user_unit_id_num = obj.GetComponent<DockUnitIcon>().userUnitId;
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id_num);
        Instantiate(msPilotDetailedPrefab);
    }

    /// <summary>
    /// A tap stores the icon's id under "dock_pilot_user_unit_id". It restores "dock_user_unit_id"
    /// to this scene's pilot, which a long press may have overwritten, before opening the select
    /// popup.
    /// </summary>
    public void OnPressedIconButton(GameObject obj)
    {
        PlayerPrefs.SetString("dock_pilot_user_unit_id", obj.GetComponent<DockUnitIcon>().userUnitId);
        PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
        Instantiate(pilotSelectPopPrefab);
    }
}
