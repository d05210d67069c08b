/*
 * Shows the result of spending items to raise a unit's or pilot's level cap, and keeps the cached
 * roster data in step with it. Start sends a training_unit request built from the shared
 * DockItemLimitBreakSaveValue singleton. The response callback then fills either the MS window or
 * the pilot window, depending on which payload the server returned. It also writes the new max
 * level and limit-over count back into DockResponseManager. The remaining public methods are
 * button handlers that unwind BackButtonController history.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evmelio;
using Evmelio.Api;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Api.Common;
using Evmelio.Api.TrainingItem;
using Evmelio.Util;

public class DockItemLimitBreakResultManager : MonoBehaviour
{
	/// <summary>
	/// Taken from PlayerPrefs in PilotStatusSetting; it is not set on the MS path.
	/// </summary>
	public string user_unit_id;
	public string ms_unit_id;
	public string origin_skill_id;
	/// <summary>
	/// Skill array of the last MS response, set in MSStatusSetting.
	/// </summary>
	public IList skills;
	public int ms_cost;
	public int pilot_cost;

	private bool showSpecialEffets;
	private GameObject ShowSpecialEffetsIcon;
	private string ShowSpecialEffetsType;

	public DockItemLimitBreakParts statusWindow;

	public DockItemPilotLimitBreakParts pilotStatusWindow;

	public UIButton continueButton;

	[SerializeField] private DockImage		dockImage;
	[SerializeField] private List<UISprite> limitBeforeGauges;
	[SerializeField] private List<UISprite> limitGauges;
	[SerializeField] private UILabel		levelUpTextLabel;
	[SerializeField] private CommonMenuManager commonMenuManager;

	[SerializeField] private GameObject		remodelingLabel;//改装ラベル本体
	[SerializeField] private PartsPanel[]	remodelingPanel;//改造パネル本体

	[SerializeField] private SkillPanel[] _skillPanel;

	/// <summary>
	/// Helper that lays out the remodeling label and panels from the returned unit.
	/// </summary>
	private RemodelingSumScript			sum					= new RemodelingSumScript();
	private SkillTitleChange			_skillTitleChange	= new SkillTitleChange();

	/// <summary>
	/// The listener is registered before the request is started, so the reply cannot arrive
	/// unobserved.
	/// </summary>
	private void Start()
	{
		ApiManager.AddResponseListener<Evmelio.Api.TrainingItem.training_unit>(TrainingUnitResponse);

		Dictionary<string, object> param = new Dictionary<string, object>();
		// The same save value decides the request type and which payload (unit or pilot) the
		// callback later receives.
		if (DockItemLimitBreakSaveValue.instance.isMS)
		{
			param.Add("type", "unit");
		}
		else
		{
			param.Add("type", "pilot");
		}
		param.Add("user_unit_id", DockItemLimitBreakSaveValue.instance.memory_user_unit_id);
		param.Add("item_list", DockItemLimitBreakSaveValue.instance.item_list);
		ApiManager.StartRequest<Evmelio.Api.TrainingItem.training_unit>(param, null, true, true, false, true, null, false);

		// Decides whether another limit break can be paid for. A held item with the same id as the
		// first used item disables the button when its count minus the used count is zero. The
		// first held item with a different id re-enables the button and ends the scan, so the
		// result depends on list order. With an empty list, the button keeps its current state.
		foreach (Dictionary<string, int> userItem_dic in DockItemLimitBreakSaveValue.instance.item_list_now)
		{
			if(userItem_dic["item_id"] == DockItemLimitBreakSaveValue.instance.item_list[0]["item_id"])
			{
				if(userItem_dic["item_num"] - DockItemLimitBreakSaveValue.instance.item_list[0]["item_num"] == 0)
				{
					continueButton.isEnabled = false;
				}
			}
			else
			{
				continueButton.isEnabled = true;
				break;
			}
		}
	}

	/// <summary>
	/// Branches on the response type: a unit payload wins over a pilot payload, and each payload
	/// both refreshes the window and updates the cached roster.
	/// </summary>
	private void TrainingUnitResponse(ResponseBase _response)
	{
		// Unsubscribes first, so each request is handled exactly once.
		ApiManager.RemoveResponseListener<Evmelio.Api.TrainingItem.training_unit>(TrainingUnitResponse);
		Evmelio.Api.TrainingItem.training_unit unitResponse = _response as Evmelio.Api.TrainingItem.training_unit;

		if (unitResponse.error.error_code == ErrorCode.NONE)
		{
			if (unitResponse.unit != null)
			{
				MSStatusSetting(unitResponse.unit);
				SetResponseUnit(unitResponse.unit);
			}
			else if (unitResponse.pilot != null)
			{
				PilotStatusSetting(unitResponse.pilot);
				SetResponsePilot(unitResponse.pilot);
			}
		}
		else
		{
			Debug.LogError("API error : Gaw.Api.TrainingItem.training_unit");
		}
	}

	private void MSStatusSetting( unit_data unit)
	{
		//画像
		IDictionary dict = new Dictionary<string, object> ();
		dict.Add ("unit_id", unit.unit_id);
		var t_targetSprite = statusWindow.msFrame;
		dockImage.SetDataFromJson(dict, t_targetSprite, DockImage.For.MS);

		//ms_id設定
		ms_unit_id = unit.unit_id.ToString();

		//名前
		statusWindow.nameLabel.text = unit.ms_name.ToString();
		statusWindow.msFrameRarity.spriteName = ImageUtil.GetSpriteNameByRarity(unit.rarity.ToString());

		//レベル表示
		if(DockItemLimitBreakSaveValue.instance.OriginalMaxLevel != unit.max_level)
		{
			// Shows the old cap followed by the new cap in colour markup, but only when the cap
			// changed; otherwise only the old value is shown.
			levelUpTextLabel.text = "レベル上限" + DockItemLimitBreakSaveValue.instance.OriginalMaxLevel + "->[00FFFFFF]" + unit.max_level.ToString() + "[-]";
		}
		else
		{
			levelUpTextLabel.text = "レベル上限" + DockItemLimitBreakSaveValue.instance.OriginalMaxLevel;
		}
        statusWindow.levelLabel.text = unit.level.ToString() + "/" + unit.max_level.ToString();

		// The exp field is read as a 0–100 value. For example, exp 30 gives a label of 70
		// remaining and a bar at 0.3.
		int moneyLevel = 100 - int.Parse(unit.exp.ToString());
		int moneyLevelBar = int.Parse(unit.exp.ToString());
        statusWindow.nextLevelLabel.text = moneyLevel.ToString();
		statusWindow.nextLevelBar.value = moneyLevelBar/100f;

		//限界突破表示
		for (int i = 0; i < int.Parse(unit.limitover_part.ToString()); ++i)
		{
            statusWindow.limitList[i].spriteName = "ico_limit_none";
            limitGauges[i].spriteName = "ico_limit_none";
			int now = i + 1;
            statusWindow.limitList[i].spriteName = "ico_limit_v" + now.ToString();
            limitGauges[i].spriteName = "ico_limit_v" + now.ToString();

        }

		// The pre-break gauges are drawn from the stored break count, except when that count
		// equals 4.
		if (DockItemLimitBreakSaveValue.instance.memory_break_point != 4)
		{
			for(int i = 0;i < DockItemLimitBreakSaveValue.instance.memory_break_point;i++)
			{
				limitBeforeGauges[i].spriteName = "ico_limit_none";
				int now = i + 1;
				limitBeforeGauges[i].spriteName = "ico_limit_v" + now.ToString();
			}
        }


		//改装情報
		sum.remodelingSum_LimitBreak(unit, remodelingLabel, remodelingPanel);

		//攻撃力
        statusWindow.attackLabel.text = unit.ms_attack.ToString();
		//防御力
        statusWindow.defenseLabel.text = unit.ms_defense.ToString();
		//機動力
        statusWindow.speedLabel.text = unit.speed.ToString();
		
		//地形
		switch (unit.field_type.ToString())
		{
			// "0" shows both terrain icons unchanged, while "1" and "2" show a single icon with a
			// fixed sprite. Any other value leaves the icons as they were.
			case ("0"):
                statusWindow.fieldTypeSprite1.gameObject.SetActive(true);
                statusWindow.fieldTypeSprite2.gameObject.SetActive(true);
                break;
			case ("1"):
                statusWindow.fieldTypeSprite1.gameObject.SetActive(true);
                statusWindow.fieldTypeSprite1.spriteName = "ico_rand_ground_s";
                break;
			case ("2"):
                statusWindow.fieldTypeSprite1.gameObject.SetActive(true);
                statusWindow.fieldTypeSprite1.spriteName = "ico_rand_space_s";
                break;
		}

		//特殊技能解放数取得
		int t_max_skill = unit.max_skill;

		var t_skills = unit.skills;

		//覚醒時の特殊技能解放数取得
		int t_awake_count = 0;
		if(unit.awake_count != 0 )
		{
			t_awake_count = unit.awake_count;
		}

		//表示するタイトル並び変え
		List<int> t_skillTitleTypeList = _skillTitleChange.TitleChange( t_max_skill, t_awake_count, _skillPanel);

		//スキル
		if (unit.skills.Length > 0)
		{
			int no = 0;
			int normalNo = 0;

			// Normal skills take panels by running count; special skills take the panel whose
			// title type matches their own.
			foreach (Evmelio.Api.TrainingItem.Skill skill in unit.skills)
			{
				no = normalNo;
				if (skill.skill_type != 0)
				{
					// Searches the first t_max_skill titles for this skill's type. For example,
					// with titles [2,1] a type-1 skill lands in panel 1. The matched entry is
					// zeroed so a second skill of the same type takes the next match. With no
					// match, no ends at t_max_skill.
					no = 0;
					//解放する特殊スキルの場所を取得する
					for (int i = 0; i < t_max_skill; i++)
					{
						if (t_skillTitleTypeList[no] == skill.skill_type)
						{
							t_skillTitleTypeList[no] = 0;
							break;
						}
						no++;
					}
				}

				Transform parentTransform = statusWindow.skillPanels[no].transform;

				parentTransform.gameObject.SetActive(true);

				var params_string = skill.level.ToString();
				string concat_level_name = string.Format("{0} Lv{1}", skill.name.ToString(), params_string);
                // Overwritten on every pass, so it ends as the id of the last skill in the array.
                origin_skill_id = skill.skill_id.ToString();
                statusWindow.skillPanels[no].skilltextObject.SetActive(true);
                statusWindow.skillPanels[no].skillLabel.gameObject.SetActive(true);
                statusWindow.skillPanels[no].skillLabel.text = concat_level_name;
                statusWindow.skillPanels[no].nextleveltextObject.SetActive(true);
                statusWindow.skillPanels[no].skillNextLevelBar.gameObject.SetActive(true);
                statusWindow.skillPanels[no].nextSkillLabel.gameObject.SetActive(true);

                // Exp needed for the next skill level is level² × 10 + 1. At level 3 that is 91,
                // so 40 exp leaves 51 to go and the bar sits at about 0.44.
                double maxExp = (Math.Pow(int.Parse(skill.level.ToString()), 2) * 10) + 1;
				double nextExp = maxExp - int.Parse(skill.exp.ToString());
				int gaugeExp = int.Parse(skill.exp.ToString());
                statusWindow.skillPanels[no].skillNextLevelBar.value = (float)(gaugeExp / maxExp);
                statusWindow.skillPanels[no].nextSkillLabel.text = nextExp.ToString();

                // Normal skills (type 0) fill panels in order. normalNo advances only after one is
                // placed, so a special skill in between does not consume a normal slot.
                if (skill.skill_type == 0)
				{
					normalNo++;
				}
			}
		}

		skills = t_skills;

		//総コスト
        statusWindow.totalCost.text = unit.ms_cost.ToString();
        // The costs are parsed from their string form, so non-numeric data throws here.
        ms_cost = int.Parse(unit.ms_cost.ToString());
        pilot_cost = int.Parse(unit.pilot_cost.ToString());

        statusWindow.movementLabel.text = unit.movement.ToString();

		statusWindow.msFrameType.spriteName = ImageUtil.GetSpriteNameByRangeType(unit.ms_type.ToString()); 

		statusWindow.gameObject.SetActive(true);
	}

	private void PilotStatusSetting(pilot_data unit)
	{
	        //ユーザーユニットIDを格納 
		user_unit_id = PlayerPrefs.GetString ("dock_user_unit_id", "0");
		        //画像
		IDictionary dict = new Dictionary<string, object> ();
		dict.Add ("pilot_id", unit.unit_id);
		var t_targetSprite = pilotStatusWindow.pilotFrame.gameObject;
		dockImage.SetDataFromJson(dict, t_targetSprite, DockImage.For.PILOT);

		//パイロット名
		pilotStatusWindow.nameLabel.text = unit.pilot_name.ToString();

		//レベル表示
		if(DockItemLimitBreakSaveValue.instance.OriginalMaxLevel != unit.max_level)
		{
			levelUpTextLabel.text = "レベル上限" + DockItemLimitBreakSaveValue.instance.OriginalMaxLevel + "->[00FFFFFF]" + unit.max_level.ToString() + "[-]";
		}
		else
		{
			levelUpTextLabel.text = "レベル上限" + DockItemLimitBreakSaveValue.instance.OriginalMaxLevel;
		}

		// Several rarity codes share an icon. Codes not listed, such as 11 or 12, leave the sprite
		// as it was.
		switch (unit.rarity.ToString())
		{
			case "1":
				pilotStatusWindow.raritySprite.spriteName = "ico_rearity_n";
				break;
			case "2":
				pilotStatusWindow.raritySprite.spriteName = "ico_rearity_np";
				break;
			case "3":
			case "4":
				pilotStatusWindow.raritySprite.spriteName = "ico_rearity_r";
				break;
			case "5":
			case "6":
			case "7":
				pilotStatusWindow.raritySprite.spriteName = "ico_rearity_rp";
				break;
			case "8":
			case "9":
				pilotStatusWindow.raritySprite.spriteName = "ico_rearity_sr";
				break;
			case "10":
				pilotStatusWindow.raritySprite.spriteName = "ico_rearity_srp";
				break;
			case "13":
				pilotStatusWindow.raritySprite.spriteName = "ico_rearity_ur";
				break;
			default:
				break;
		}

		//レベル
		pilotStatusWindow.levelLabel.text = string.Format("{0}", unit.level) + "/" + string.Format("{0}", unit.max_level);
		int moneyLevel = 100 - int.Parse(unit.exp.ToString());
		int moneyLevelBar = int.Parse(unit.exp.ToString());
		pilotStatusWindow.nextLevelLabel.text = moneyLevel.ToString();
		pilotStatusWindow.nextLevelBar.value = moneyLevelBar / 100f;

		//限界突破
		for (int i = 0; i < int.Parse(unit.limitover_part.ToString()); ++i)
		{
			pilotStatusWindow.limitList[i].spriteName = "ico_limit_none";
			limitGauges[i].spriteName = "ico_limit_none";
			int now = i + 1;
			pilotStatusWindow.limitList[i].spriteName = "ico_limit_v" + now.ToString();
			limitGauges[i].spriteName = "ico_limit_v" + now.ToString();
		}

		if (DockItemLimitBreakSaveValue.instance.memory_break_point != 4)
		{
			for(int i = 0;i < DockItemLimitBreakSaveValue.instance.memory_break_point;i++)
			{
				limitBeforeGauges[i].spriteName = "ico_limit_none";
				int now = i + 1;
				limitBeforeGauges[i].spriteName = "ico_limit_v" + now.ToString();
			}
        }

		//攻撃補正
		pilotStatusWindow.attackLabel.text = string.Format("{0}", unit.attack) + "%";

		//装甲補正
		pilotStatusWindow.defenseLabel.text = string.Format("{0}", unit.defense) + "%";

		//特殊スキル解放スロット数
		int maxSkill = int.Parse(unit.max_skill.ToString());
		// Panel k (from 1) is shown only when maxSkill ≥ k. With maxSkill 2, only the first two
		// panels stay visible. Every panel is reset to "-" with its progress widgets hidden.
		int count = 1;

		//スキルスロット非解放処理
		foreach (var panel in pilotStatusWindow.skillPanels)
		{
			bool active = maxSkill >= count;

            panel.nextleveltextObject.SetActive(false);
            panel.skillNextLevelBar.gameObject.SetActive(false);
            panel.nextSkillLabel.gameObject.SetActive(false);

            panel.skillLabel.text = "-";

			panel.gameObject.SetActive(active);
			count++;
		}

		//スキル
		count = 0;
		// Skills fill panels in list order. The slot value only decides whether a panel gets the
		// name and progress; slots outside 1–3 leave their panel at "-". More skills than panels
		// would throw on the index.
		foreach (Evmelio.Api.TrainingItem.Skill skill in unit.skills)
		{
			var panel = pilotStatusWindow.skillPanels[count];
			var pos = int.Parse(skill.slot.ToString());
			var params_string = skill.level.ToString();
			var name_string = skill.name.ToString();
			string concat_level_name = string.Format("{0} Lv{1}", name_string, params_string);

			if (pos == 1 || pos == 2 || pos == 3)
			{
				panel.skillLabel.gameObject.SetActive(true);
                panel.skillLabel.text = concat_level_name;
                panel.nextleveltextObject.SetActive(true);
                panel.skillNextLevelBar.gameObject.SetActive(true);
                panel.nextSkillLabel.gameObject.SetActive(true);

				// Same level² × 10 + 1 threshold as the MS skills.
				double maxExp = (Math.Pow(int.Parse(skill.level.ToString()), 2) * 10) + 1;
				double nextExp = maxExp - int.Parse(skill.exp.ToString());
				int gaugeExp = int.Parse(skill.exp.ToString());
				panel.skillNextLevelBar.value = (float)(gaugeExp / maxExp);
				panel.nextSkillLabel.text = nextExp.ToString();
			}
			count++;
		}

		skills = skills;

		//総コスト
		pilotStatusWindow.totalCostLabel.text = string.Format("{0}", unit.total_cost);

		pilotStatusWindow.gameObject.SetActive(true);
	}

	/// <summary>
	/// Drops one history entry and then pops the current screen.
	/// </summary>
	public void BaseBackButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		BackButtonController.Instance.HistoryPop();
		BackButtonController.Instance.Pop();
	}

	/// <summary>
	/// Pops only the current screen and keeps history, so the previous selection screen is shown
	/// for another round.
	/// </summary>
	public void ContinueButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		BackButtonController.Instance.Pop();
	}

	/// <summary>
	/// Each menu shortcut first unwinds two history entries, then hands off to the common menu and
	/// hides this screen.
	/// </summary>
	public void OnGachaBtnClick()
	{
		ReturnSelectUnitScene();
		commonMenuManager.OnGachaBtnClick();
		gameObject.SetActive(false);
	}

	public void OnMissionBtnClick()
	{
		ReturnSelectUnitScene();
		commonMenuManager.OnMissionBtnClick();
		gameObject.SetActive(false);
	}

	public void OnDockBtnClick()
	{
		ReturnSelectUnitScene();
		commonMenuManager.OnDockBtnClick();
		gameObject.SetActive(false);
	}

	public void OnMenuClick()
	{
		ReturnSelectUnitScene();
		commonMenuManager.OnMenuClick();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Removes two history entries without popping a screen; the menu handlers rely on this before
	/// navigating elsewhere.
	/// </summary>
	public void ReturnSelectUnitScene()
	{
		BackButtonController.Instance.HistoryPop();
		BackButtonController.Instance.HistoryPop();
	}


	//取得したレスポンスデータをレスポンスマネージャに値に書き込む
	public void SetResponseUnit(Evmelio.Api.TrainingItem.unit_data responseUnit)
	{
		//ユニット情報が格納されているユニット配列をとる
		int unitArrayNum = 0;
		foreach (IDictionary unitData in DockResponseManager.units) {
			if (long.Parse (unitData ["user_unit_id"].ToString ()) == responseUnit.user_unit_id) {
				//最大レベルを書き込み
				unitData ["max_level"] = responseUnit.max_level;
				//稼働限界
				unitData ["limitover_part"] = responseUnit.limitover_part;
				// Writes the dictionary back at the index counted alongside the loop.
				DockResponseManager.units [unitArrayNum] = unitData;
				break;
			}
			unitArrayNum++;
		}
	}


	//自軍機体データのパイロットに限界突破回数を書き込む
	public void SetResponsePilot(Evmelio.Api.TrainingItem.pilot_data responsePilot)
	{
		//ユニット情報が格納されているユニット配列をとる
		int unitArrayNum = 0;
		foreach (IDictionary unitData in DockResponseManager.pilots) {
			if (long.Parse (unitData ["user_unit_id"].ToString ()) == responsePilot.user_unit_id) {
				//最大レベルを書き込み
				unitData ["max_level"] = responsePilot.max_level;
				//稼働限界
				unitData ["limitover_part"] = responsePilot.limitover_part;
				DockResponseManager.pilots [unitArrayNum] = unitData;
				break;
			}
			unitArrayNum++;
		}
	}
}
