/*
 * Shows one remodeling part in a popup. InitMS finds the chosen part in the parts array by item ID
 * and type, then draws the unit's status. Attack, defense and cost are each shown as the current
 * value followed by the value after the part's figures are added. The item fields are stored
 * through ItemSetting. The confirm button opens a final-check dialog with the part name, and
 * ItemUseRepuest writes the chosen item into the DockRemodelingSaveValue singleton before loading
 * the remodeling result target. Skills and limit icons follow the same slot rules as the dock
 * screen's status view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 改造アイテムダイアログ
/// </summary>
public class RemodelingDialog : MonoBehaviour{

	/// <summary>
	/// ******ステータス部分のスクリプト*******
	/// ユーザーユニットID
	/// </summary>
	public string user_unit_id;
	/// <summary>
	/// ユーザー保存用ユニットID
	/// </summary>
	public string ms_unit_id;
	/// <summary>
	/// 保存用スキルID
	/// </summary>
	public string origin_skill_id;
	/// <summary>
	/// スキルデータ
	/// </summary>
	public System.Collections.IList	skills;
	/// <summary>
	/// MSコスト
	/// </summary>
	public int ms_cost;
	/// <summary>
	/// 搭乗者コスト
	/// </summary>
	public int pilot_cost;
	/// <summary>
	/// 特殊効果表示
	/// </summary>
	private bool showSpecialEffets;
	/// <summary>
	/// 特殊効果アイコン
	/// </summary>
	private GameObject ShowSpecialEffetsIcon;
	/// <summary>
	/// 特殊効果テキスト
	/// </summary>
	private string ShowSpecialEffetsType;
	/// <summary>
	/// ステータスクラス
	/// </summary>
	public DockRemodelingParts statusWindow;
	
	[SerializeField]
	private DockImage dockImage;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel detailLabel;
	private int maxCount;
	[SerializeField]
	private DockRemodelingFinalCheckDialog finalCheckDialog;
	public UITexture iconTexture;

	private int upValue;
	/// <summary>
	/// No code here changes this value, so each request sends an item_num of 1.
	/// </summary>
	private int itemUseCount = 1;
	private int itemId;
	private int itemType;
	/// <summary>
	/// partsName stays empty until InitMS runs; it is the name the final-check dialog receives.
	/// </summary>
	private string partsName = string.Empty;

	/// <summary>
	/// 文字色
	/// </summary>
	private const string colorLightBlue = "[00FFFFFF]";
	private const string colorWhite = "[FFFFFF]";

	/// <summary>
	/// スキルレベル 1～7レベルまでの表記
	/// </summary>
	[SerializeField]
	private SkillPanel[] _skillPanel;

	/// <summary>
	/// スキルタイトル管理
	/// </summary>
	private SkillTitleChange _skillTitleChange = new SkillTitleChange();

	/// <summary>
	/// 初期化（MS改造）
	/// </summary>
	public void InitMS(int _itemType, int _itemId, string itemName, string itemText, int _maxCount, int _upValue,Evmelio.Api.Remodeling.unit_data unit,Evmelio.Api.Remodeling.remodeling_parts[] parts)
	{
		// After the loop, count is the index of the first part whose item ID and type both match.
		int count = 0;
		//アイテム数分繰り返す
		foreach (Evmelio.Api.Remodeling.remodeling_parts ary in parts) {
			if (ary.item_id == _itemId && ary.type == _itemType)
			{
				break;
			}
			count++;
		}

		partsName = itemName;
		MSStatusSetting (parts[count], unit);
		// The detail label shows the explain text of the matched part.
		Init(_itemType,_itemId,itemName,parts[count].explain,_maxCount,_upValue);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(int _itemType, int _itemId, string itemName, string itemText, int _maxCount, int _upValue)
	{
		ItemSetting(_itemType,_itemId,itemName,itemText,_maxCount,_upValue);
	}

	/// <summary>
	/// アイテムの設定
	/// </summary>
	void ItemSetting(int _itemType, int _itemId, string name, string text, int _maxCount, int _upValue)
	{
		//アイテムID
		itemType = _itemType;
		itemId = _itemId;

		nameLabel.text = name;
		detailLabel.text = text;
		maxCount = _maxCount;
		upValue = _upValue;

	}

	/// <summary>
	/// MSステータスの設定
	/// </summary>
	void MSStatusSetting(Evmelio.Api.Remodeling.remodeling_parts parts ,Evmelio.Api.Remodeling.unit_data unit)
	{
		// The unit ID is read again from PlayerPrefs, with default "0", and kept as a string; it
		// is not parsed here.
		user_unit_id = PlayerPrefs.GetString ("dock_user_unit_id", "0");
		IDictionary parameter = new Dictionary<string, object> ();
		parameter.Add ("unit_id", unit.unit_id);
		GameObject msFrame = statusWindow.msFrame;
		dockImage.SetDataFromJson (parameter, msFrame, DockImage.For.MS);
		this.ms_unit_id = unit.unit_id.ToString ();
		statusWindow.nameLabel.text = unit.ms_name.ToString ();
		statusWindow.msFrameRarity.spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRarity (unit.rarity.ToString ());
		statusWindow.levelLabel.text = unit.level.ToString () + "/" + unit.max_level.ToString ();

		int lv_exp;
		int lv_next_exp;

		//実験値
		lv_exp = 100 - unit.exp;
		//次のレベルまで必要な経験値
		lv_next_exp = unit.exp;

		// unit.exp is treated as a percentage: exp 30 shows 70 on the label and 0.3 on the bar.
		statusWindow.nextLevelLabel.text = lv_exp.ToString ();
		statusWindow.nextLevelBar.value = (lv_next_exp / 100.0f);

		//制限解除
		//黒塗り↓
		foreach (UISprite sprite in statusWindow.limitList) {
			sprite.spriteName = "ico_limit_none";
		}
		//色付け↓
		for (int i = 0; i < int.Parse (unit.limitover_part.ToString ()); i++) {
			int limit = i + 1;
			// All limit icons are first reset to ico_limit_none, then the first limitover_part
			// icons become ico_limit_v1, ico_limit_v2 and so on.
			statusWindow.limitList [i].spriteName = "ico_limit_v" + limit.ToString ();
		}

		//基礎値+部品

		int parts_attack = int.Parse (parts.after_attack.ToString ()) + int.Parse (unit.ms_attack.ToString ());
		// The part's after_ values are added to the base values, so they act as increments: base
		// attack 120 with after_attack 15 shows "120->" and then 135 after the color tag.
		int parts_defense = int.Parse (parts.after_defense.ToString ()) + int.Parse (unit.ms_defense.ToString ());
		int parts_cost = int.Parse (parts.after_cost.ToString ()) + int.Parse (unit.ms_cost.ToString ());


		//攻撃力
		statusWindow.attackLabel.text = unit.ms_attack.ToString () + "->" + colorLightBlue + parts_attack.ToString ();
		//防御力
		statusWindow.defenseLabel.text = unit.ms_defense.ToString () + "->" + colorLightBlue + parts_defense.ToString ();
		//機動力
		statusWindow.speedLabel.text = unit.speed.ToString ();

		//地形適合
		switch (unit.field_type.ToString ()) {
		// Field type "0" shows both sprites, "1" and "2" show only the first sprite with its own
		// name, and other values change nothing.
		case "0":
			statusWindow.fieldTypeSprite1.gameObject.SetActive (true);
			statusWindow.fieldTypeSprite2.gameObject.SetActive (true);
			break;
		case "1":
			statusWindow.fieldTypeSprite1.gameObject.SetActive (true);
			statusWindow.fieldTypeSprite1.spriteName = "ico_rand_ground_s";
			break;
		case "2":
			statusWindow.fieldTypeSprite1.gameObject.SetActive (true);
			statusWindow.fieldTypeSprite1.spriteName = "ico_rand_space_s";
			break;
		}

		//MSスキル
		var max_skill = unit.max_skill;
		var skill = unit.skills;

		//覚醒数
		int awake = 0;
		if (unit.awake_count != 0) {
			awake = unit.awake_count;
		}

		//スキル
		var skillTitle = _skillTitleChange.TitleChange(max_skill,awake,_skillPanel);

		// A typed skill takes the first skillTitle slot holding its type and zeroes that slot, so
		// a repeated type moves on to the next match. It is skipped when none of the first
		// max_skill slots match. Untyped skills take slots in order through normalCount.
		if (unit.skills.Length > 0)
		{
			int skillCount = 0;
			int normalCount = 0;
			foreach (var ary in unit.skills) {
				skillCount = normalCount;
				if(ary.skill_type!=0)
				{
					skillCount = 0;
					for(int i=0;i<max_skill;i++)
					{
						if(skillTitle[skillCount]==ary.skill_type)
						{
							skillTitle[skillCount]=0;
							break;
						}
						skillCount++;
					}
					if(skillCount>=max_skill)
					{
						continue;
					}
				}

				Transform t = statusWindow.skillPanels[skillCount].transform;
				t.gameObject.SetActive (true);
				string hyoujiName;
				hyoujiName = ary.name.ToString () + " Lv" + ary.level.ToString ();

				// This ends up holding the ID of the last skill drawn.
				origin_skill_id = ary.skill_id.ToString ();
				//次のレベルまでの%表記
				statusWindow.skillPanels[skillCount].skilltextObject.SetActive(true);
				statusWindow.skillPanels[skillCount].skillLabel.gameObject.SetActive (true);
				statusWindow.skillPanels[skillCount].skillLabel.text = hyoujiName;

				//スキルのレベル表記
				statusWindow.skillPanels[skillCount].nextleveltextObject.SetActive(true);
				statusWindow.skillPanels[skillCount].skillNextLevelBar.gameObject.SetActive (true);
				statusWindow.skillPanels[skillCount].nextSkillLabel.gameObject.SetActive (true);
				// The total exp needed is level² × 10 + 1. Level 3 with exp 40 gives 91, so the
				// label shows 51 and the bar 40 / 91 ≈ 0.44.
				double nextLevelSkillSum, nextLevelSkill;
				int nowExp;
				//次のレベルまで必要な経験値
				nextLevelSkillSum = System.Math.Pow (ary.level, 2) * 10 + 1;
				//次のレベルまで必要な合計経験値 - 現在の経験値 = 次のレベルまで必要な経験値
				nextLevelSkill = nextLevelSkillSum - ary.exp;

				nowExp = ary.exp;
				statusWindow.skillPanels[skillCount].skillNextLevelBar.value = (float)(nowExp / nextLevelSkillSum);
				statusWindow.skillPanels[skillCount].nextSkillLabel.text = nextLevelSkill.ToString ();		

				if(ary.skill_type==0)
				{
					normalCount++;
				}
			}
		}

		skills = skill;
		//総コスト
		statusWindow.totalCost.text = unit.ms_cost.ToString () + "->" + colorLightBlue + parts_cost.ToString();
		// The cost label shows the current cost and the cost with the part, while ms_cost keeps
		// the unit's unmodified cost.
		ms_cost = int.Parse(unit.ms_cost.ToString());
		pilot_cost = int.Parse(unit.pilot_cost.ToString());
		//移動力
		statusWindow.movementLabel.text = unit.movement.ToString ();
		//射程タイプ
		statusWindow.msFrameType.spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(unit.ms_type.ToString());

		// Owned parts fill the parts panels in order, starting at panel 0.
		if (unit.remodeling_parts != null) {
			int partsCount = 0;
			statusWindow.remodelingTextLabel.SetActive (true);
			//MS毎に繰り返す
			foreach (var ary in unit.remodeling_parts) {
				statusWindow.partsPanels[partsCount].partsLabel.text = ary.name;
				statusWindow.partsPanels[partsCount].PartsObject.SetActive(true);
				partsCount++;
			}	
		}

		statusWindow.gameObject.SetActive (true);

	}

	//*****************ボタン用

	/// <summary>
	/// 閉じる
	/// </summary>
	public void CloseAction()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), AudioClipLoader.Instance);
		// Destroying the dialog object discards all of its state; a new dialog is created each
		// time an item row is tapped.
		Destroy(gameObject);
	}

	/// <summary>
	/// 改造確認
	/// </summary>
	public void ItemUseCheck()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		DockRemodelingFinalCheckDialog dialog = Instantiate(finalCheckDialog) as DockRemodelingFinalCheckDialog;
		// Passing this instance gives the final-check dialog a reference back to this popup.
		dialog.Init(this , partsName);
	}

	/// <summary>
	/// 使用リクエスト
	/// </summary>
	public void ItemUseRepuest()
	{	
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		
		//データ
		var itemlist = new Dictionary<string, int>();
		itemlist.Add("item_id", itemId);
		itemlist.Add("item_num", itemUseCount);
		// The list is cleared before the add, so it holds exactly one entry: the chosen item ID
		// with count itemUseCount.
		DockRemodelingSaveValue.instance.item_list.Clear();
		DockRemodelingSaveValue.instance.item_list.Add(itemlist);
		//現在の改造情報
		DockRemodelingSaveValue.instance.item_id = itemId;
		// The singleton is static, so these values outlive this dialog and the target load that
		// follows.
		DockRemodelingSaveValue.instance.item_type = itemType;

		//リクエスト送る
		LoadTargetControl.LoadTarget("unity:DockRemodelingResult",false,true,true);
	}
}
