/*
 * Shows the item list and status panel for one unit or pilot on the dock limit-break screen. Start
 * reads the saved user unit id, registers TrainingItemlistResponse and requests the training item
 * list as either unit or pilot, chosen by DockItemLimitBreakSaveValue.instance.isMS. The response
 * builds one ItemDialog row per item under the scroll view and records each item id and count in
 * the shared save value. It then fills the MS or pilot status window from whichever data block the
 * response carries. Both status paths write the original max level and the limit-break count back
 * into the shared save value, and the menu buttons hand navigation to CommonMenuManager and hide
 * this screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Util;
using Evmelio.Manager;
using Evmelio.Common;

public class DockItemLimitBreakManager : MonoBehaviour {

	/// <summary>
	/// Read from PlayerPrefs in Start; it must parse as a long because Start calls long.Parse on it
	/// twice.
	/// </summary>
	public string user_unit_id;
	/// <summary>
	/// Set only on the MS path, from the unit id in the response.
	/// </summary>
	public string ms_unit_id;
	/// <summary>
	/// Overwritten for each skill drawn on the MS path, so it ends up holding the id of the last
	/// skill in the list.
	/// </summary>
	public string origin_skill_id;
	/// <summary>
	/// Assigned the unit's skill list on the MS path.
	/// </summary>
	public IList skills;

	/// <summary>
	/// Parsed from the MS response; the pilot path leaves both costs unchanged.
	/// </summary>
	public int ms_cost;
	public int pilot_cost;

	List<ItemDialog> items = new List<ItemDialog>();

	private bool showSpecialEffets = false;
	private GameObject ShowSpecialEffetsIcon = null;
	private string ShowSpecialEffetsType = null;
	public DockItemLimitBreakParts statusWindow;
	public DockItemPilotLimitBreakParts pilotStatusWindow;
	[SerializeField] private DockImage dockImage;
	[SerializeField] private ItemDialog itemDialog;
	[SerializeField] private UIScrollView itemParent;
	[SerializeField] private CommonMenuManager commonMenuManager;


	/// <summary>
	/// Works out the required parts display on the MS path from the unit data and the remodeling
	/// label and panels.
	/// </summary>
	RemodelingSumScript sum = new RemodelingSumScript();
	[SerializeField]
	GameObject remodelingLabel;
	[SerializeField]
	PartsPanel[] remodelingPanel;

	// スキルパネル.
	[SerializeField]
	SkillPanel[] _skillPanel;
	/// <summary>
	/// Returns a list of skill type values indexed by panel, which MSStatusSetting uses to place
	/// typed skills.
	/// </summary>
	SkillTitleChange _skillTitleChange = new SkillTitleChange();

	void Start () {
		// Falls back to "0" when no unit id was saved.
		user_unit_id = PlayerPrefs.GetString( "dock_user_unit_id", "0" );
		DockItemLimitBreakSaveValue.instance.memory_user_unit_id = long.Parse(user_unit_id);
		// The listener is registered before the request starts so the response has a handler when
		// it arrives.
		ApiManager.AddResponseListener<Evmelio.Api.TrainingItem.training_itemlist>(TrainingItemlistResponse);
		Dictionary<string, object> args = new Dictionary<string, object>();

		// The type argument decides which data block, unit or pilot, the response carries.
		if (DockItemLimitBreakSaveValue.instance.isMS) {
			args.Add("type", "unit");
		} else {
			args.Add("type", "pilot");
		}
		args.Add("user_unit_id", long.Parse(user_unit_id));
		ApiManager.StartRequest<Evmelio.Api.TrainingItem.training_itemlist>(args, null);
	}

	public void TrainingItemlistResponse(Evmelio.Api.Common.ResponseBase _response) {
		// Removing the listener first makes this handler run once per request; another list
		// request needs a fresh registration.
		ApiManager.RemoveResponseListener<Evmelio.Api.TrainingItem.training_itemlist>(TrainingItemlistResponse);
		Evmelio.Api.TrainingItem.training_itemlist res = _response as Evmelio.Api.TrainingItem.training_itemlist;
		// A non-zero error code only logs an error and builds no rows.
		if (res.error.error_code == 0) {
			// Vertical position of the next row, starting at 120 and stepping down by 160, so rows
			// sit at 120, -40, -200 and so on.
			int i = 120;
			// Cleared before refilling so the shared list holds only this response's items.
			DockItemLimitBreakSaveValue.instance.item_list_now.Clear();

			foreach(Evmelio.Api.TrainingItem.Item item in res.items){
				ItemDialog obj = Instantiate(itemDialog) as ItemDialog;
				obj.transform.parent = itemParent.transform;
				obj.transform.localPosition = new Vector3(0, i, 0);
				obj.transform.localScale = Vector3.one;

				// Unit data takes precedence; when neither block is present the row gets no Init
				// call but is still recorded and shown.
				if (res.unit != null) {
					obj.MSInit(
						item.item_id,
						item.item_name,
						item.explain,
						item.item_count,
						item.upper_add_limit_exp,
						res.unit
					);
				} else if (res.pilot != null) {
					obj.PilotInit(
						item.item_id,
						item.item_name,
						item.explain,
						item.item_count,
						item.upper_add_limit_exp,
						res.pilot
					);
				}
				// Each entry has exactly two keys: item_id and item_num, the item count.
				Dictionary<string, int> memoryTempDiccsnary = new Dictionary<string, int>();
				memoryTempDiccsnary.Add("item_id",item.item_id);
				memoryTempDiccsnary.Add("item_num",item.item_count);
				DockItemLimitBreakSaveValue.instance.item_list_now.Add(memoryTempDiccsnary);
				obj.gameObject.SetActive (true);
				i = i - 160;
			}
			// MSパラメータ設定
			if (res.unit != null) {
				// Same precedence as for the rows: unit data first, then pilot data; with neither,
				// only an error is logged, after the rows are already built.
				MSStatusSetting (res.unit);
			} else if (res.pilot != null) {
				PilotStatusSetting(res.pilot);
			} else {
				Debug.LogError("API error : Gaw.Api.TrainingItem.training_itemlist unit !" );
			}

		} else {
			Debug.LogError("API error : Gaw.Api.TrainingItem.training_itemlist !" );
		}
	}

	// パイロットパラメータ設定
	private void PilotStatusSetting(Evmelio.Api.TrainingItem.pilot_data unit){

		// Loads the pilot image into the frame, keyed by the pilot's unit_id under the pilot_id
		// key.
		IDictionary args = new Dictionary<string, object>();
		args.Add("pilot_id", unit.unit_id);
		GameObject pilot_frame = pilotStatusWindow.pilotFrame.gameObject;
		dockImage.SetDataFromJson(args , pilot_frame,  DockImage.For.PILOT);

		// 名前
		pilotStatusWindow.nameLabel.text = unit.pilot_name.ToString();

		// 現在レベル
		DockItemLimitBreakSaveValue.instance.OriginalMaxLevel = int.Parse(unit.max_level.ToString());

		//// レアリティ
		string buf = unit.rarity.ToString ();
		// Maps the rarity code to a badge sprite; any code not listed here leaves the previous
		// sprite in place.
		switch (buf) {
		case "1":	// 通常1
			pilotStatusWindow.raritySprite.spriteName = "ico_rearity_n";
			break;
		case "2":	// 通常+1
			pilotStatusWindow.raritySprite.spriteName = "ico_rearity_np";
			break;
		case "3":	// 希少0
		case "4":	// 希少1
			pilotStatusWindow.raritySprite.spriteName = "ico_rearity_r";
			break;
		case "5":	// 希少+0
		case "6":	// 希少+1
		case "7":	// 希少+2
			pilotStatusWindow.raritySprite.spriteName = "ico_rearity_rp";
			break;
		case "8":	// 最希少0
		case "9":	// 最希少1
			pilotStatusWindow.raritySprite.spriteName = "ico_rearity_sr";
			break;
		case "10":	// 最希少+0
			pilotStatusWindow.raritySprite.spriteName = "ico_rearity_srp";
			break;

		case "13":
			pilotStatusWindow.raritySprite.spriteName = "ico_rearity_ur";
			break;
		}
		pilotStatusWindow.levelLabel.text = string.Format("{0}", unit.level) + "/" + string.Format("{0}", unit.max_level);
		// 次のレベル
		int memoryCost = 100-int.Parse(unit.exp.ToString());
		// Experience is read as progress out of 100: with exp 30 the label shows 70 still needed
		// and the bar sits at 0.3.
		int memoryCost2 = int.Parse(unit.exp.ToString());
		pilotStatusWindow.nextLevelLabel.text = memoryCost.ToString();
		pilotStatusWindow.nextLevelBar.value = ((float)memoryCost2/100);
		//進化条件
		pilotStatusWindow.limitList [0].spriteName = "ico_limit_none";
		pilotStatusWindow.limitList [1].spriteName = "ico_limit_none";
		pilotStatusWindow.limitList [2].spriteName = "ico_limit_none";
		pilotStatusWindow.limitList [3].spriteName = "ico_limit_none";

		for (int i = 0; i < int.Parse(unit.limitover_part.ToString ()); i++) {
			int memoryNumber = i + 1;
			pilotStatusWindow.limitList [i].spriteName = "ico_limit_v" + memoryNumber.ToString ();
		}

		// 攻撃力
		pilotStatusWindow.attackLabel.text = string.Format("{0}", unit.attack) + "%";
		// 防御力
		pilotStatusWindow.defenseLabel.text = string.Format("{0}", unit.defense) + "%";

		// スキルリストの表示を消しておく
		int maxSkillLength = int.Parse(unit.max_skill.ToString());
		// Slots are counted from 1, so a panel stays visible only while its position is within
		// max_skill; with max_skill 2 the first two panels show. Every panel is first cleared to
		// "-" with its progress widgets hidden.
		int slotId = 1;
		foreach (SkillPanel panel in pilotStatusWindow.skillPanels) {
			bool active = maxSkillLength >= slotId;
			panel.nextleveltextObject.SetActive(false);
			panel.skillNextLevelBar.gameObject.SetActive(false);
			panel.nextSkillLabel.gameObject.SetActive(false);
			panel.skillLabel.text = "-";
			panel.gameObject.SetActive(active);
			slotId++;
		}

		// Skills go onto panels in list order, not by their slot value; the slot only decides
		// whether details are shown.
		slotId = 0;
		// スキルを表示していく
		foreach (Evmelio.Api.TrainingItem.Skill skill in unit.skills) {
			SkillPanel currentPanel = pilotStatusWindow.skillPanels[slotId];

			int slot = int.Parse(skill.slot.ToString());

			string setString = string.Format("{0} Lv{1}", skill.name.ToString(),skill.level.ToString());

			// Only slots 1 to 3 get a name and progress; any other slot keeps the "-" placeholder.
			if (slot == 1 || slot == 2 || slot == 3) {
				currentPanel.skillLabel.gameObject.SetActive (true);
				currentPanel.skillLabel.text = setString;
				currentPanel.nextleveltextObject.SetActive (true);
				currentPanel.skillNextLevelBar.gameObject.SetActive (true);
				currentPanel.nextSkillLabel.gameObject.SetActive (true);
				// Experience for the next skill level is the level squared times 10, plus 1. At
				// level 2 that is 41, so exp 10 shows 31 remaining and a bar of about 0.24.
				double skillLevel = Math.Pow (int.Parse (skill.level.ToString ()), 2) * 10 + 1;
				double memorySkillCost = skillLevel - int.Parse (skill.exp.ToString ());
				int memorySkillCost2 = int.Parse (skill.exp.ToString ());

				currentPanel.skillNextLevelBar.value = ((float)(memorySkillCost2 / skillLevel));
				currentPanel.nextSkillLabel.text = memorySkillCost.ToString ();
			}
			slotId++;
		}
		this.skills = this.skills;
		pilotStatusWindow.totalCostLabel.text = string.Format("{0}", unit.total_cost);
		pilotStatusWindow.gameObject.SetActive (true);
		DockItemLimitBreakSaveValue.instance.memory_break_point = unit.limitover_part;
	}

	/// <summary>
	/// Fills the MS status window from the unit data. It mirrors the pilot path for level,
	/// experience and limit markers, but also sets rarity, stats, field type and costs, and places
	/// skills by type.
	/// </summary>
	private void MSStatusSetting(Evmelio.Api.TrainingItem.unit_data unit){

		IDictionary args = new Dictionary<string, object>();
		args.Add("unit_id", unit.unit_id);

		GameObject ms_frame = statusWindow.msFrame;
		dockImage.SetDataFromJson(args , ms_frame,  DockImage.For.MS);

		ms_unit_id = unit.unit_id.ToString ();

		// 名前
		statusWindow.nameLabel.text = unit.ms_name.ToString();

		// レアリティ
		statusWindow.msFrameRarity.spriteName = ImageUtil.GetSpriteNameByRarity(unit.rarity.ToString());

		// 現在レベル
		DockItemLimitBreakSaveValue.instance.OriginalMaxLevel = int.Parse(unit.max_level.ToString());

		// レベル
		statusWindow.levelLabel.text = unit.level.ToString() + "/" + unit.max_level.ToString();
		// 次のレベル
		int memoryCost = 100-int.Parse(unit.exp.ToString());
		// Same experience arithmetic as the pilot path: exp 30 shows 70 remaining and a bar of
		// 0.3.
		int memoryCost2 = int.Parse(unit.exp.ToString());
		statusWindow.nextLevelLabel.text = memoryCost.ToString();
		statusWindow.nextLevelBar.value = ((float)memoryCost2/100);
		//進化条件
		statusWindow.limitList [0].spriteName = "ico_limit_none";
		statusWindow.limitList [1].spriteName = "ico_limit_none";
		statusWindow.limitList [2].spriteName = "ico_limit_none";
		statusWindow.limitList [3].spriteName = "ico_limit_none";

		// This count decides how many of the four reset markers are lit, starting from the first.
		int limitCount = int.Parse(unit.limitover_part.ToString());

		for (int i = 0; i < limitCount; i++) {
			int memoryNumber = i + 1;
			statusWindow.limitList [i].spriteName = "ico_limit_v" + memoryNumber.ToString ();
		}

		// 必要パーツ数計算
		sum.remodelingSum_LimitBreak (unit, remodelingLabel, remodelingPanel);


		// 攻撃力
		statusWindow.attackLabel.text = unit.ms_attack.ToString();
		// 防御力
		statusWindow.defenseLabel.text = unit.ms_defense.ToString();
		// 機動力
		statusWindow.speedLabel.text = unit.speed.ToString();
		// 機体種類
		switch (unit.field_type.ToString()) {
		// Code 0 shows both field sprites without changing their names; codes 1 and 2 set the
		// first sprite to ground or space; any other code leaves both sprites as they were.
		case "0"://空陸対応
			statusWindow.fieldTypeSprite1.gameObject.SetActive (true);
			statusWindow.fieldTypeSprite2.gameObject.SetActive (true);
			break;
		case "1"://陸対応
			statusWindow.fieldTypeSprite1.gameObject.SetActive (true);
			statusWindow.fieldTypeSprite1.spriteName = "ico_rand_ground_s";
			break;
		case "2"://宇宙対応
			statusWindow.fieldTypeSprite1.gameObject.SetActive (true);
			statusWindow.fieldTypeSprite1.spriteName = "ico_rand_space_s";
			break;
		}

		// SkillPanelファンクションで呼び出さない、訓練ファンクションでSkill処理を使用しているので
		// 機体のスキル数を取得
		int maxSkillLength = unit.max_skill;
		// TitleChange receives the max skill count, the awaken count and the panel array, and the
		// list it returns is used up entry by entry below.
		IList skillData = unit.skills;
		int awake_count = 0;
		if (unit.awake_count != 0) {
			awake_count = unit.awake_count;
		}
		// SkillPanelからタイトルTypeの配列をもらう
		List<int> skillPanelRaceTypeList = _skillTitleChange.TitleChange (maxSkillLength, awake_count, _skillPanel);
		// An empty skill list skips placement entirely.
		if (skillData.Count > 0) {
			// load済みのスキルの位置
			int currentPanelNum = 0;
			// Untyped skills (skill_type 0) take panels in order through normalPanelNum. A typed
			// skill scans the type list within max_skill for the first matching entry and claims
			// it by zeroing that entry, so two skills of the same type land on different panels.
			int normalPanelNum = 0;
			foreach (Evmelio.Api.TrainingItem.Skill skill in unit.skills) {
				currentPanelNum = normalPanelNum;
				if (skill.skill_type != 0) {
					currentPanelNum = 0;
					for (int i = 0; i < maxSkillLength; i++) {
						if (skillPanelRaceTypeList [currentPanelNum] == skill.skill_type) {
							skillPanelRaceTypeList [currentPanelNum] = 0;
							break;
						}
						currentPanelNum++;
					}
				}

				Transform skillPanel = statusWindow.skillPanels[currentPanelNum].transform;

				skillPanel.gameObject.SetActive(true);
				int slot = int.Parse(skill.slot.ToString());

				string setString = string.Format("{0} Lv{1}", skill.name.ToString(),skill.level.ToString());
				// スキルタイトル
				origin_skill_id = skill.skill_id.ToString ();
				statusWindow.skillPanels[currentPanelNum].skilltextObject.SetActive (true);
				statusWindow.skillPanels[currentPanelNum].skillLabel.gameObject.SetActive (true);
				statusWindow.skillPanels[currentPanelNum].skillLabel.text = setString;

				// 次の習得
				statusWindow.skillPanels[currentPanelNum].nextleveltextObject.SetActive (true);
				statusWindow.skillPanels[currentPanelNum].skillNextLevelBar.gameObject.SetActive (true);
				statusWindow.skillPanels[currentPanelNum].nextSkillLabel.gameObject.SetActive (true);

				// Same next-level formula as the pilot path: at level 3 it gives 91.
				double skillLevel = Math.Pow (skill.level, 2) * 10 + 1;
				double memorySkillCost = skillLevel - int.Parse(skill.exp.ToString ());
				int memorySkillCost2 = int.Parse(skill.exp.ToString ());

					statusWindow.skillPanels[currentPanelNum].skillNextLevelBar.value =((float)(memorySkillCost2/skillLevel));
					statusWindow.skillPanels[currentPanelNum].nextSkillLabel.text = memorySkillCost.ToString();
				// An untyped skill advances the untyped panel index after it is drawn, so untyped
				// skills fill panels in order.
				if(skill.skill_type == 0){
					normalPanelNum++;
				}
			}
		}
		// Stored after placement, so skills holds the unit's full list even when that list is
		// empty.
		this.skills = skillData;
		statusWindow.totalCost.text = unit.ms_cost.ToString();

		// Costs are kept as ints in the public fields; the label above shows the MS cost as text.
		ms_cost = int.Parse(unit.ms_cost.ToString());
		pilot_cost = int.Parse(unit.pilot_cost.ToString());

		// 機体概要
		statusWindow.movementLabel.text = unit.movement.ToString();
		statusWindow.msFrameType.spriteName = ImageUtil.GetSpriteNameByRangeType(unit.ms_type.ToString());
		// The window is switched on only after all its widgets are filled.
		statusWindow.gameObject.SetActive (true);
		DockItemLimitBreakSaveValue.instance.memory_break_point = unit.limitover_part;
	}
		



	//戻るボタン
	public void OnPressedBackButton()
	{

		// The back sound starts before the back-button history is popped.
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName (), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		BackButtonController.Instance.Pop ();

	}

	/// <summary>
	/// Each menu button drops the latest back-button history entry, lets CommonMenuManager switch
	/// screens, and then deactivates this screen.
	/// </summary>
	public void OnGachaBtnClick() {
		// ガチャボタン

		SingletonMonoBehaviour<BackButtonController>.Instance.HistoryPop();
		this.commonMenuManager.OnGachaBtnClick ();
		gameObject.SetActive(false);
	}
	public void OnMissionBtnClick() {
		// ミッション
		SingletonMonoBehaviour<BackButtonController>.Instance.HistoryPop();
		this.commonMenuManager.OnMissionBtnClick ();
		gameObject.SetActive(false);
	}
	public void OnDockBtnClick() {
		// ドック

		SingletonMonoBehaviour<BackButtonController>.Instance.HistoryPop();
		this.commonMenuManager.OnDockBtnClick ();
		gameObject.SetActive(false);
	}
	public void OnMenuClick() {
		// メニュー

		SingletonMonoBehaviour<BackButtonController>.Instance.HistoryPop();
		this.commonMenuManager.OnMenuClick ();
		gameObject.SetActive(false);
	}
}
