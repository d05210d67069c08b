/*
 * Shows the result of remodeling one unit: Start registers a response listener and sends the
 * remodeling_use request, built from the values held in DockRemodelingSaveValue.instance. When the
 * response succeeds, MSStatusSetting fills statusWindow with the unit's new stats, level, limit
 * icons, skills and parts. SetResponseUnit then writes the new values into the matching entry of
 * the shared DockResponseManager.units cache, so other dock screens see them without another
 * request. The button handlers pop entries from BackButtonController's history, and the
 * bottom-menu handlers pass control to CommonMenuManager before hiding this screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Util;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Api.Common;
using Evmelio.Api.Remodeling;
using System.Linq;

//ユニットリマルディング結果画面
public class DockRemodelingResultManager : MonoBehaviour
{
    public string user_unit_id;
    public string ms_unit_id;
    public string origin_skill_id;
    /// <summary>
    /// Set to the response's skill array at the end of MSStatusSetting.
    /// </summary>
    public IList skills;
    public int ms_cost;
    public int pilot_cost;
    private bool showSpecialEffets = false;  //スペシャル演出フラグ
    private GameObject ShowSpecialEffetsIcon = null;  //スペシャル演出アイコン
    private string ShowSpecialEffetsType = null;  //スペシャル演出タイプ
    //遷移先画面パラメータ
    public DockRemodelingParts statusWindow;
    public UIButton continueButton;

    //リマルディング結果画面レイアウトパーツ
    [SerializeField]
    private DockImage dockImage;
    [SerializeField]
    private UILabel levelUpTextLabel;
    [SerializeField]
    private CommonMenuManager commonMenuManager = null;

    private SkillTitleChange _skillTitleChange = new SkillTitleChange();

    [SerializeField]
    private SkillPanel[] _skillPanel;

    /// <summary>
    /// NGUI-style inline color tags: the first colors the new value in the status popup, and the
    /// second restores the text that follows it.
    /// </summary>
    const string colorLightBlue = "[00FFFFFF]";
    const string colorWhite = "[FFFFFF]";


    /// <summary>
    /// The listener must be registered before StartRequest so that the response is not missed.
    /// </summary>
    private void Start()
    {
        //リマルディングAPI APIListener追加
        ApiManager.AddResponseListener<remodeling_use>(RemodelingUseResponse);
        //リマルディングAPI
        ApiManager.StartRequest<remodeling_use>(
        new Dictionary<string, object>
        {
            {"user_unit_id", DockRemodelingSaveValue.instance.memory_user_unit_id}, //　リマルディングユニットのuserID
            {"type", DockRemodelingSaveValue.instance.item_type},                   //　素材アイテムタイプ
            {"item_id", DockRemodelingSaveValue.instance.item_id}                   //　素材ユニットID
        }
        );
    }

    //リマルディングAPIリスナー
    //リマルディング結果画面ステータス更新処理
    private void RemodelingUseResponse(ResponseBase _response)
    {
        //リマルディングAPI RemoveResponseListener
        ApiManager.RemoveResponseListener<remodeling_use>(RemodelingUseResponse);
        //レスポンスファイルを取得
        remodeling_use response = _response as remodeling_use;
        //エラーコード処理
        if (response.error.error_code == 0)
        {
            //リマルディング後のステータスを更新
            MSStatusSetting(response.unit);
            //リマルディング更新するデータ
            SetResponseUnit(response.unit);
        } else {
            // The error branch only logs, so statusWindow is never activated and the cache is left
            // unchanged.
            Debug.LogError("API error : Gaw.Api.Remodeling.remodeling_use");
        }
    }

    //===============================================================
    //リマルディング後のステータスを更新
    //===============================================================
    private void MSStatusSetting(Evmelio.Api.Remodeling.remodeling_unit_data unit) {
        IDictionary imageSetArguments = new Dictionary<string, object>();
        imageSetArguments.Add("unit_id", unit.unit_id);             // リマルディングユニットのID
        GameObject backgroundImageObject = statusWindow.msFrame;    // リマルディングユニット画像表示場所
        dockImage.SetDataFromJson(imageSetArguments, backgroundImageObject, DockImage.For.MS);
        // The unit image is requested from DockImage with a dictionary that holds only unit_id,
        // and it is drawn into statusWindow.msFrame.
        ms_unit_id = unit.unit_id.ToString();

        //名称
        statusWindow.nameLabel.text = unit.ms_name.ToString();
        //レアリティ
        statusWindow.msFrameRarity.spriteName = ImageUtil.GetSpriteNameByRarity(unit.rarity.ToString());

        //レベル
        statusWindow.levelLabel.text =  unit.level.ToString() + "/" +unit.max_level.ToString();
        // The level bar has a fixed range of 100, so exp is used directly as a percentage; for
        // example, exp 35 gives a label of 65 and a bar value of 0.35.
        int nextLevelExp = 100 - int.Parse(unit.exp.ToString());
        int experiencePoint = int.Parse(unit.exp.ToString());
        statusWindow.nextLevelLabel.text = nextLevelExp.ToString();
        statusWindow.nextLevelBar.value = (float)experiencePoint / 100;

        // Every limit icon is reset first so that icons lit on an earlier showing are cleared;
        // then the first limitover_part icons are numbered from 1, so a value of 2 gives
        // ico_limit_v1 and ico_limit_v2.
        int limitNum = 0;
        //初期化
        foreach(UISprite _sprite in statusWindow.limitList){
            _sprite.spriteName = "ico_limit_none";
        }
        for (int i = 0; i < int.Parse(unit.limitover_part.ToString()); i++)
        {
            limitNum = i + 1;
            statusWindow.limitList[i].spriteName = "ico_limit_v" + limitNum;
        }

        //ステータスポップ
        string st_attack = "攻撃力" + "　" + unit.before_attack + "⇒" + colorLightBlue + unit.ms_attack + "\r\n"+colorWhite;
        // Each line puts the old value, an arrow, and the new value in light blue; the cost line
        // is last, so it ends without the white reset tag.
        string st_defense = "耐久力" + "　" + unit.before_defense + "⇒" + colorLightBlue + unit.ms_defense + "" + "\r\n"+colorWhite;
        string st_cost = "必要指揮力" + "　" + unit.before_cost + "⇒" + colorLightBlue + unit.ms_cost + "" + "\r\n" ;
        levelUpTextLabel.text = st_attack + st_defense + st_cost;

        statusWindow.attackLabel.text = unit.ms_attack.ToString();
        statusWindow.defenseLabel.text = unit.ms_defense.ToString();
        statusWindow.speedLabel.text = unit.speed.ToString();

        // For case "0" both field sprites are shown and their sprite names are left as they were;
        // for cases "1" and "2" only the first sprite is shown, set to the ground or space icon;
        // for any other value nothing changes.
        switch (unit.field_type.ToString())
        {
            case "0":
                statusWindow.fieldTypeSprite1.gameObject.SetActive(true);
                statusWindow.fieldTypeSprite2.gameObject.SetActive(true);
                break;
            case "1":
                statusWindow.fieldTypeSprite1.gameObject.SetActive(true);
                statusWindow.fieldTypeSprite1.spriteName = "ico_rand_ground_s";
                break;
            case "2":
                statusWindow.fieldTypeSprite1.gameObject.SetActive(true);
                statusWindow.fieldTypeSprite1.spriteName = "ico_rand_space_s";
                break;
        }

        int max_skill = unit.max_skill;
        IList skillArr = unit.skills;
        int awake_count = 0;
        if (unit.awake_count != 0)
        {
            awake_count = unit.awake_count;
        }
        // TitleChange returns the skill type expected in each slot, and the loop below consumes
        // these entries as it places typed skills.
        List<int> skilltype_list = _skillTitleChange.TitleChange(max_skill, awake_count, _skillPanel);

        if (unit.skills.Length > 0)
        {
            int swindex = 0;
            int untypedIndex = 0;
            // Each typed skill takes the first slot whose expected type matches it, and that entry
            // is then set to 0 so that a second skill of the same type goes to the next matching
            // slot; untyped skills are placed in order, starting at slot 0.
            foreach (Evmelio.Api.Remodeling.Skill skill in unit.skills)
            {
                swindex = untypedIndex;
                // Untyped skills (type 0) go into the current untypedIndex slot, and that index
                // moves on after the panel is filled.
                if (skill.skill_type != 0)
                {
                    swindex = 0;
                    for (int j = 0; j < max_skill; j++)
                    {
                        if (skilltype_list[swindex] == skill.skill_type)
                        {
                            skilltype_list[swindex] = 0;
                            break;
                        }
                        swindex++;
                    }
                }
                Transform myTF = statusWindow.skillPanels[swindex].transform;
                myTF.gameObject.SetActive(true);

                string skillNameLv = string.Format("{0} Lv{1}", skill.name.ToString(), skill.level.ToString());
                // Each iteration overwrites this, so after the loop it holds the id of the last
                // skill in the array.
                origin_skill_id = skill.skill_id.ToString();

                statusWindow.skillPanels[swindex].skilltextObject.SetActive(true);
                statusWindow.skillPanels[swindex].skillLabel.gameObject.SetActive(true);
                statusWindow.skillPanels[swindex].skillLabel.text = skillNameLv;

                statusWindow.skillPanels[swindex].nextleveltextObject.SetActive(true);
                statusWindow.skillPanels[swindex].skillNextLevelBar.gameObject.SetActive(true);
                statusWindow.skillPanels[swindex].nextSkillLabel.gameObject.SetActive(true);

                //経験値
                double skillNextExp = (Math.Pow(int.Parse(skill.level.ToString()), 2) * 10) + 1;
                double skillNextLevelLabel = skillNextExp - int.Parse(skill.exp.ToString());
                int skillExperiencePoint = int.Parse(skill.exp.ToString());
                statusWindow.skillPanels[swindex].skillNextLevelBar.value = (float)(skillExperiencePoint / skillNextExp);
                statusWindow.skillPanels[swindex].nextSkillLabel.text = skillNextLevelLabel.ToString();

                if (skill.skill_type == 0)
                {
                    untypedIndex++;
                }
            }
        }
        skills = skillArr;

        if (statusWindow.remodelingTextLabel != null)
        {
            statusWindow.remodelingTextLabel.SetActive(true);
        }

        //パーツ情報
        int p = 0;
        // Parts are shown in array order, one panel for each part, so partsPanels must have at
        // least as many entries as remodeling_parts.
        foreach (Evmelio.Api.Remodeling.parts part in unit.remodeling_parts)
        {
            if (statusWindow.partsPanels != null)
            {
                statusWindow.partsPanels[p].PartsObject.SetActive(true);
                statusWindow.partsPanels[p].partsLabel.text = part.name;
            }
            p++;
        }

        statusWindow.totalCost.text = unit.ms_cost.ToString();
        // ms_cost and pilot_cost are kept as public ints, parsed from the response's string forms.
        ms_cost = int.Parse(unit.ms_cost.ToString());
        pilot_cost = int.Parse(unit.pilot_cost.ToString());
        statusWindow.movementLabel.text = unit.movement.ToString();
        statusWindow.msFrameType.spriteName = ImageUtil.GetSpriteNameByRangeType(unit.ms_type.ToString());

        statusWindow.gameObject.SetActive(true);
    }

    //===============================================================
    //リマルディング結果画面レイアウトボタン処理
    //===============================================================
    public void BaseBackButton()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        Evmelio.Common.SingletonMonoBehaviour<BackButtonController>.Instance.HistoryPop();
        Evmelio.Common.SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
    }

    // つづけてリマルディングボタン：ポップ処理
    public void ContinueButton(){
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        Evmelio.Common.SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
    }

    //===============================================================
    //リマルディング結果画面下部共通メニュー処理
    //===============================================================
    /// <summary>
    /// ガシャ
    /// </summary>
    public void OnGachaBtnClick()
    {
        // ReturnSelectUnitScene runs before the menu call, so the history entries for this screen
        // are gone before CommonMenuManager navigates.
        ReturnSelectUnitScene();
        commonMenuManager.OnGachaBtnClick();
        this.gameObject.SetActive(false); // 結果画面非表示
    }

    /// <summary>
    /// 指令作戦
    /// </summary>
    public void OnMissionBtnClick()
    {
        ReturnSelectUnitScene();
        commonMenuManager.OnMissionBtnClick();
        this.gameObject.SetActive(false); // 結果画面非表示
    }

    /// <summary>
    /// ドック
    /// </summary>
	public void OnDockBtnClick()
    {
        ReturnSelectUnitScene();
        commonMenuManager.OnDockBtnClick();
        this.gameObject.SetActive(false); // 結果画面非表示
    }
    
    /// <summary>
    /// メニュー
    /// </summary>
    public void OnMenuClick()
    {
        ReturnSelectUnitScene();
        commonMenuManager.OnMenuClick();
        this.gameObject.SetActive(false); // 結果画面非表示
    }

    //ユニット選択画面へ戻る 
    public void ReturnSelectUnitScene(){
        Evmelio.Common.SingletonMonoBehaviour<BackButtonController>.Instance.HistoryPop();
        Evmelio.Common.SingletonMonoBehaviour<BackButtonController>.Instance.HistoryPop();
    }

    //リマルディング画面 レスポンスクラス更新
    public void SetResponseUnit(Evmelio.Api.Remodeling.remodeling_unit_data responseUnit)
    {
        var i = 0;

        foreach (IDictionary unit in DockResponseManager.units)
        {
            if (long.Parse(unit["user_unit_id"].ToString()) == responseUnit.user_unit_id)
            {
                unit["ms_attack"] = responseUnit.ms_attack;
                unit["ms_defense"] = responseUnit.ms_defense;
                unit["ms_cost"] = responseUnit.ms_cost;

                int pilotAttack = 0;
                // A pilot value is parsed only when its string form is not "0", so units without a
                // pilot add nothing.
                if (unit["pilot_attack"].ToString() != "0")
                {
                    pilotAttack = int.Parse(unit["pilot_attack"].ToString());
                }

                int pilotDefense = 0;
                if (unit["pilot_defense"].ToString() != "0")
                {
                    pilotDefense = int.Parse(unit["pilot_defense"].ToString());
                }

                int pilotCost = 0;
                if (unit["pilot_cost"].ToString() != "0")
                {
                    pilotCost = int.Parse(unit["pilot_cost"].ToString());
                }

                unit["attack"] = responseUnit.ms_attack + pilotAttack;
                unit["defense"] = responseUnit.ms_defense + pilotDefense;
                // total_cost is stored as a long, unlike attack and defense.
                unit["total_cost"] = (long)(responseUnit.ms_cost + pilotCost);

                // Each gain is the new MS value minus the response's total with the pilot share
                // removed; for example, ms_attack 120, attack 150 and pilotAttack 40 give 120 -
                // (150 - 40) = 10.
                int upAttack = responseUnit.ms_attack - (responseUnit.attack - pilotAttack);
                int upDefense = responseUnit.ms_defense - (responseUnit.defense - pilotDefense);
                int upCost = responseUnit.ms_cost - (responseUnit.total_cost - pilotCost);

                // The newest part is taken to be the last element of remodeling_parts, so the
                // array must hold at least one part, or the index is -1 and the read throws.
                int cnt = responseUnit.remodeling_parts.Length - 1;
                IList remodelingParts;
                IDictionary<object, object> newParts = new Dictionary<object, object>();
                newParts.Add("type", responseUnit.remodeling_parts[cnt].type);
                newParts.Add("item_id", responseUnit.remodeling_parts[cnt].item_id);
                newParts.Add("name", responseUnit.remodeling_parts[cnt].name);
                newParts.Add("explain", responseUnit.remodeling_parts[cnt].explain);
                newParts.Add("up_cost", upCost);
                newParts.Add("up_base_attack", upAttack);
                newParts.Add("up_base_defense", upDefense);
                newParts.Add("up_base_speed", 0);
                // The first part creates the list under the remodeling_parts key; later parts are
                // appended to the existing list.
                if (!unit.Contains("remodeling_parts"))
                {
                    remodelingParts = new List<IDictionary<object, object>>();
                    remodelingParts.Add(newParts);

                    unit.Add("remodeling_parts", remodelingParts);
                }
                else
                {
                    remodelingParts = unit["remodeling_parts"] as IList;
                    remodelingParts.Add(newParts);
                    unit["remodeling_parts"] = remodelingParts;
                }
                DockResponseManager.units[i] = unit;

                break;
            }
            i++;
        }
    }


}
