/*
 * Previews what using a chosen limit-break item will do to either a mobile-suit unit or a pilot,
 * and then sends that use on to the result screen. InitMS or InitPilot first fills the matching
 * status window from API data and records the starting level, max level and limit-break part
 * count. Init then stores the item data and draws the first preview. The up and down handlers keep
 * itemUseCount between 1 and maxCount and redraw the preview on every press. UseValueChange picks
 * the window to update from DockItemLimitBreakSaveValue.instance.isMS, not from which Init ran, so
 * that flag must match the data passed in.
 */
using Evmelio.Api.TrainingItem;
using Evmelio.Common;
using Evmelio.Util;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ItemLimitBreakDialog : MonoBehaviour
{
	public string user_unit_id;				//選択されているユニットのID
	public string ms_unit_id;
	public string origin_skill_id;			//スキルを潰す先スキルのID
	public IList skills;

	/// <summary>
	/// Only MSStatusSetting assigns the two cost fields, so they stay zero when the dialog is
	/// opened for a pilot.
	/// </summary>
	public int ms_cost;
	public int pilot_cost;

	private bool showSpecialEffets;
	private GameObject ShowSpecialEffetsIcon;
	private string ShowSpecialEffetsType;

	public DockItemLimitBreakParts statusWindow;
	public DockItemPilotLimitBreakParts pilotStatusWindow;

	[SerializeField] DockImage			dockImage;
	[SerializeField] UILabel			nameLabel;
	[SerializeField] UILabel			detailLabel;
	[SerializeField] UILabel			maxCountLabel;
	private int maxCount;				//この素材の最大使用数

	/// <summary>
	/// These three values are the starting point for every preview; UseValueChange adds to them but
	/// never writes them.
	/// </summary>
	private int originalBreakValue;
	private int originalMaxLevel;
	private int originNowLevel;

	[SerializeField] FinalCheckDialog	finalCheckDialog;
	[SerializeField] UILabel			selectValueLabel;
	public UITexture					iconTexture;

	private int upValue;
	private int itemId;
	/// <summary>
	/// Starts at 1, and the down handler never takes it below 1, so the preview always includes at
	/// least one item.
	/// </summary>
	private int itemUseCount = 1;

	RemodelingSumScript sum = new RemodelingSumScript();
	SkillTitleChange _skillTitleChange = new SkillTitleChange();

	[SerializeField]
	private GameObject remodelingLabel;
	[SerializeField]
	private PartsPanel[] remodelingPanel;
	[SerializeField]
	private SkillPanel[] _skillPanel;

	/// <summary>
	/// The status setting must run before Init, because Init ends by drawing the preview from the
	/// original level and break values that the setting stores.
	/// </summary>
	public void InitMS(int _itemId, string itemName, string itemText, int _maxCount, int _upValue, Evmelio.Api.TrainingItem.unit_data unit)
	{
		MSStatusSetting(unit);
		Init(_itemId, itemName, itemText, _maxCount, _upValue);
	}

	public void InitPilot(int _itemId, string itemName, string itemText, int _maxCount, int _upValue, Evmelio.Api.TrainingItem.pilot_data unit)
	{
		PilotStatusSetting(unit);
		Init(_itemId, itemName, itemText, _maxCount, _upValue);
	}

	/// <summary>
	/// When called directly without InitMS or InitPilot, the original values are still at their
	/// default of zero and the preview is drawn from those.
	/// </summary>
	public void Init(int _itemId, string itemName, string itemText, int _maxCount, int _upValue)
	{
		ItemSetting(_itemId, itemName, itemText, _maxCount, _upValue);
		UseValueChange();
	}

	//アイテムの情報の初期化
	void ItemSetting(int _itemId, string name, string text, int _maxCount, int _upValue)
	{
		itemId = _itemId;
		nameLabel.text = name;
		detailLabel.text = text;
		maxCountLabel.text = _maxCount.ToString();
		maxCount = _maxCount;
		upValue = _upValue;
	}
	//MSの情報の初期化
	void MSStatusSetting(Evmelio.Api.TrainingItem.unit_data unit)
	{
		//選択中のユニットのuser_unit_idを取得
		user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");

		// The unit id is passed to DockImage in a dictionary, and the MS image is placed into the
		// status window's msFrame.
		IDictionary msImageArgs = new Dictionary<string, object>() { { "unit_id", unit.unit_id } };
		var panel = statusWindow.msFrame;
		dockImage.SetDataFromJson(msImageArgs, panel, DockImage.For.MS);

		ms_unit_id = unit.unit_id.ToString();
		statusWindow.nameLabel.text = unit.ms_name+"";
		statusWindow.msFrameRarity.spriteName = ImageUtil.GetSpriteNameByRarity(unit.rarity.ToString());

		// The API fields are converted through ToString and int.Parse so the originals are kept as
		// plain ints.
		originNowLevel = int.Parse(unit.level.ToString());
		originalMaxLevel = int.Parse(unit.max_level.ToString());
		originalBreakValue = int.Parse(unit.limitover_part.ToString());

		// Level progress is shown out of 100 per level: with exp 30 the label shows 70 left and
		// the bar sits at 0.3.
		statusWindow.levelLabel.text = unit.level.ToString()+"/"+unit.max_level.ToString();
		// 1以上レベル: 100 - 現在の経験値
		int nowLevelValue = 100 - unit.exp;
		// 1以上レベル: 現在の経験値
		int oldLevelValue = unit.exp;
		statusWindow.nextLevelLabel.text = nowLevelValue.ToString();
		statusWindow.nextLevelBar.value = oldLevelValue / 100.0f;

		//リミットブレイク
		statusWindow.limitList[0].spriteName = "ico_limit_none";
		statusWindow.limitList[1].spriteName = "ico_limit_none";
		statusWindow.limitList[2].spriteName = "ico_limit_none";
		statusWindow.limitList[3].spriteName = "ico_limit_none";

		for(int i=0;i<unit.limitover_part;i++)
		{
			int iNum = (i+1);
			statusWindow.limitList[i].spriteName = "ico_limit_v"+iNum;
		}
		for(int i=unit.limitover_part;i<4;i++)
		{
			statusWindow.limitList[i].spriteName = "ico_limit_none";
		}

		// 改造情報のデータ設定
		sum.remodelingSum_LimitBreak(unit, remodelingLabel, remodelingPanel);

		//ステータス画面
		statusWindow.attackLabel.text = unit.ms_attack.ToString();
		statusWindow.defenseLabel.text = unit.ms_defense.ToString();
		statusWindow.speedLabel.text = unit.speed.ToString();
		// Type 0 shows both field sprites with the names they already have, 1 shows the ground
		// icon and 2 shows the space icon; any other value changes nothing.
		switch(unit.field_type.ToString()){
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

		// スキル情報
		int panelMaxNum = unit.max_skill; 					// スキルパネルの数
		int awakeNum = 0;
		if(unit.awake_count != 0){							// 覚醒回数存在したら代入
			awakeNum = unit.awake_count;
		}
		// TitleChange gets the panel count and the awakening count and returns the skill type
		// expected in each panel, which the loop below uses to place non-basic skills.
		List<int> checkSkillType = _skillTitleChange.TitleChange(panelMaxNum, awakeNum, _skillPanel);

		if(unit.skills.Length > 0){ 
			int num = 0;
			int basicNum = 0;
			foreach (Evmelio.Api.TrainingItem.Skill childs in unit.skills){
				// Basic skills go to the next free basic panel. Any other skill takes the first
				// panel whose expected type matches it, and that entry is then set to 0 so a
				// second skill of the same type lands in a different panel.
				num = basicNum;
				if(childs.skill_type != 0){ // 基本スキルでなければタイトル変更
					num = 0;
					for (int i = 0; i < panelMaxNum; i++) {
						if(checkSkillType[num] == childs.skill_type){
							checkSkillType[num] = 0; // 被りがないように数値を変更
							break;
						}
						num++;
					}
				}
			
				Transform thistrans = statusWindow.skillPanels[num].transform;
				thistrans.gameObject.SetActive(true);
				string skilltext = string.Format("{0} Lv{1}",childs.name.ToString(),childs.level.ToString());
				// This is overwritten for every skill, so after the loop it holds the id of the
				// last skill in unit.skills.
				origin_skill_id = childs.skill_id.ToString();
				statusWindow.skillPanels[num].skilltextObject.SetActive(true);
				statusWindow.skillPanels[num].skillLabel.gameObject.SetActive(true);
				statusWindow.skillPanels[num].skillLabel.text = skilltext;
				statusWindow.skillPanels[num].nextleveltextObject.SetActive(true);
				statusWindow.skillPanels[num].skillNextLevelBar.gameObject.SetActive(true);
				statusWindow.skillPanels[num].nextSkillLabel.gameObject.SetActive(true);
				// A skill needs level² × 10 + 1 exp to level up. At level 3 that is 91, so with
				// exp 40 the label shows 51 and the bar about 0.44.
				double nextlevel = Math.Pow(childs.level,2)*10+1;
				double nowlevel = (nextlevel-childs.exp);
				int oldlevel = childs.exp;
				statusWindow.skillPanels[num].skillNextLevelBar.value = (float)((double)oldlevel/nextlevel);
				statusWindow.skillPanels[num].nextSkillLabel.text = nowlevel.ToString();

				// Basic skills fill panels in order by advancing basicNum; non-basic skills reset
				// num above, so their order in the array does not matter.
				if(childs.skill_type == 0){ // 基本スキルだったら
					basicNum++;
				}
			}
		}

		statusWindow.totalCost.text = unit.ms_cost.ToString();
		// The costs are parsed into ints here for other code that reads these public fields.
		this.ms_cost = int.Parse(unit.ms_cost.ToString());
		this.pilot_cost = int.Parse(unit.pilot_cost.ToString());
		statusWindow.movementLabel.text = unit.movement+"";
		statusWindow.msFrameType.spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(unit.ms_type.ToString());
		statusWindow.gameObject.SetActive(true);
	}

	//パイロットの情報の初期化
	void PilotStatusSetting(Evmelio.Api.TrainingItem.pilot_data unit)
	{
		//選択中のユニットのuser_unit_idを取得
		user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");

		// The originals are recorded before anything is drawn so that the later preview has its
		// baseline.
		originNowLevel = int.Parse(unit.level.ToString());
		originalMaxLevel = int.Parse(unit.max_level.ToString());
		originalBreakValue = int.Parse(unit.limitover_part.ToString());

		IDictionary pilotImageArgs = new Dictionary<string, object>() { { "pilot_id", unit.unit_id } };
		var panel = pilotStatusWindow.pilotFrame.gameObject;
		dockImage.SetDataFromJson(pilotImageArgs, panel, DockImage.For.PILOT);

		pilotStatusWindow.nameLabel.text = unit.pilot_name+"";

		// Rarity values without a case, such as 11 or 12, leave the sprite as it already is.
		switch(unit.rarity)
		{
		case 1:
			pilotStatusWindow.raritySprite.spriteName = "ico_rearity_n";
			break;
		case 2:
			pilotStatusWindow.raritySprite.spriteName = "ico_rearity_np";
			break;
		case 3:
		case 4:
			pilotStatusWindow.raritySprite.spriteName = "ico_rearity_r";
			break;
		case 5:
		case 6:
		case 7:
			pilotStatusWindow.raritySprite.spriteName = "ico_rearity_rp";
			break;
		case 8:
		case 9:
			pilotStatusWindow.raritySprite.spriteName = "ico_rearity_sr";
			break;
		case 10:
			pilotStatusWindow.raritySprite.spriteName = "ico_rearity_srp";
			break;
		case 13:
			pilotStatusWindow.raritySprite.spriteName = "ico_rearity_ur";
			break;
		default:
			break;
		}

		pilotStatusWindow.levelLabel.text = string.Format("{0}",unit.level) + "/" + string.Format("{0}",unit.max_level);
		int nowLevelValue = 100 - int.Parse(unit.exp.ToString());
		int oldLevelValue = int.Parse(unit.exp.ToString());
		pilotStatusWindow.nextLevelLabel.text = nowLevelValue.ToString();
		pilotStatusWindow.nextLevelBar.value = oldLevelValue / 100.0f;

		pilotStatusWindow.limitList[0].spriteName = "ico_limit_none";
		pilotStatusWindow.limitList[1].spriteName = "ico_limit_none";
		pilotStatusWindow.limitList[2].spriteName = "ico_limit_none";
		pilotStatusWindow.limitList[3].spriteName = "ico_limit_none";
		// There is no second clearing loop here, because the four lines above already reset every
		// icon.
		for(int i=0;i<int.Parse(unit.limitover_part.ToString());i++)
		{
			int iNum = (i+1);
			pilotStatusWindow.limitList[i].spriteName = "ico_limit_v"+iNum;
		}

		//ステータス画面
		pilotStatusWindow.attackLabel.text = string.Format("{0}",unit.attack) + "%";
		pilotStatusWindow.defenseLabel.text = string.Format("{0}",unit.defense) + "%";

		// Panels numbered above max_skill are hidden. Every panel starts with "-" and its progress
		// widgets hidden, so slots with no skill stay blank.
		int subLevel = int.Parse(unit.max_skill.ToString());
		int no = 1;
		foreach (SkillPanel child in pilotStatusWindow.skillPanels)
		{
			bool IsActive = (subLevel >= no);
			child.nextleveltextObject.SetActive(false);
			child.skillNextLevelBar.gameObject.SetActive(false);
			child.nextSkillLabel.gameObject.SetActive(false);
			child.skillLabel.text=  "-";
			child.gameObject.SetActive(IsActive);
			no++;
		}
		no = 0;
		// Skills fill panels by their position in the array, not by their slot number. Only skills
		// in slots 1–3 get a label and a progress bar; the others leave their panel showing "-".
		foreach (Evmelio.Api.TrainingItem.Skill skill in unit.skills)
		{
			SkillPanel panel2 = pilotStatusWindow.skillPanels[no];
			int slot = int.Parse(skill.slot.ToString());
			string skilltext = string.Format("{0} Lv{1}",skill.name.ToString(),skill.level.ToString());
			if(slot == 1 || slot == 2 || slot == 3)
			{
				panel2.skillLabel.gameObject.SetActive(true);
				panel2.skillLabel.text =  skilltext;
				panel2.nextleveltextObject.SetActive(true);
				panel2.skillNextLevelBar.gameObject.SetActive(true);
				panel2.nextSkillLabel.gameObject.SetActive(true);
				double nextLevel = Math.Pow(int.Parse(skill.level.ToString()),2)*10+1;
				double nowLevel = nextLevel-int.Parse(skill.exp.ToString());
				int oldLevel = int.Parse(skill.exp.ToString());
				panel2.skillNextLevelBar.value = (float)((double)oldLevel/nextLevel);
				panel2.nextSkillLabel.text = nowLevel.ToString();
			}
			no++;
		}

		pilotStatusWindow.totalCostLabel.text = string.Format("{0}",unit.total_cost);
		pilotStatusWindow.gameObject.SetActive(true);
	}

	/// <summary>
	/// Plays the close sound and destroys the whole dialog GameObject, discarding the selected
	/// count.
	/// </summary>
	public void CloseAction()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		Destroy(gameObject);
	}

	/// <summary>
	/// Items the use check.
	/// </summary>
	public void ItemUseCheck()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		// A fresh confirmation dialog is made from the prefab and given this dialog, so it can
		// reach its public members.
		FinalCheckDialog dialog = Instantiate(finalCheckDialog) as FinalCheckDialog;
		dialog.Init(this);
	}

	public void ItemUseRepuest()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		// 使用情報を保存する
		var item = new Dictionary<string, int>();
		item.Add("item_id" , itemId);
		item.Add("item_num" , itemUseCount);
		// The shared list is cleared first so that only this one item entry is carried over to the
		// result screen.
		DockItemLimitBreakSaveValue.instance.item_list.Clear();
		DockItemLimitBreakSaveValue.instance.item_list.Add(item);
		LoadTargetControl.LoadTarget("unity:DockItemLimitBreakResult", false, true, true);
	}

	public void UseValueChangeDown()
	{
		// The sound plays only when the count actually changes, but the preview is redrawn in both
		// cases.
		if(itemUseCount > 1)
		{
			SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
			itemUseCount--;
		}
		UseValueChange();
	}
	
	public void UseValueChangeUP()
	{
		// If maxCount is below 1, the count stays at 1 and pressing up only redraws.
		if(itemUseCount < maxCount)
		{
			SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
			itemUseCount++;
		}
		UseValueChange();
	}

	void UseValueChange()
	{
		selectValueLabel.text = itemUseCount.ToString() + " 個";

		// The product is computed before the integer division, and the total is then split into
		// lit icons (remainder by 4) and extra max levels (quotient by 4). For example, break 1,
		// count 3 and upValue 50 gives 1 + 150/25 = 7, which lights 3 icons and raises the max
		// level by 1.
		int allExp = originalBreakValue + itemUseCount*upValue/25;
		int limitExp = allExp%4;
		int overLv = allExp/4;

		// The window is chosen from the shared save value's flag, not from the data this dialog
		// was given.
		if(DockItemLimitBreakSaveValue.instance.isMS)
		{
			//リミットブレイク
			for(int i=0;i<limitExp;i++)
			{
				int iNum = (i+1);
				statusWindow.limitList[i].spriteName = "ico_limit_v"+iNum;
			}
			for(int i=limitExp;i<4;i++)
			{
				statusWindow.limitList[i].spriteName = "ico_limit_none";
			}

			if(overLv > 0)
			{
				//レベル変更
				int endLevel = originalMaxLevel+overLv;
				// NGUI colour markup highlights the raised maximum, and [-] ends the colour so the
				// rest of the label keeps its normal colour.
				statusWindow.levelLabel.text = originNowLevel.ToString()+"/[00FFFFFF]"+endLevel.ToString()+"[-]";
			}else{
				statusWindow.levelLabel.text = originNowLevel.ToString()+"/"+originalMaxLevel.ToString();
			}

		}else{

			for(int i=0;i<limitExp;i++)
			{
				int iNum = (i+1);
				pilotStatusWindow.limitList[i].spriteName = "ico_limit_v"+iNum;
			}
			for(int i=limitExp;i<4;i++)
			{
				pilotStatusWindow.limitList[i].spriteName = "ico_limit_none";
			}
			if(overLv > 0)
			{
				//レベル変更
				int endLevel = originalMaxLevel+overLv;
				//最大値突破
				pilotStatusWindow.levelLabel.text = originNowLevel.ToString()+"/[00FFFFFF]"+endLevel.ToString()+"[-]";
			}else{
				// When no full set of four parts is reached, the label goes back to the
				// unhighlighted original maximum, so lowering the count undoes the highlight.
				pilotStatusWindow.levelLabel.text = originNowLevel.ToString()+"/"+originalMaxLevel.ToString();
			}

		}

	}

}
