/*
 * Runs the dock remodeling screen. On start it reads the selected unit ID from PlayerPrefs, stores
 * it in the DockRemodelingSaveValue singleton and requests that unit's remodeling item list. The
 * response handler builds one RemodelingItemDialog row per returned part, copies each part's ID
 * and count into the singleton's item_list_now, and fills the DockRemodelingParts status window
 * from the returned unit. The button handlers either go back or hand off to the shared footer
 * menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Api.Remodeling;
using Evmelio.Manager;

/// <summary>
/// 改造の管理クラス
/// </summary>
public class DockRemodelingManager : MonoBehaviour
{
	//***********ボタン　＆　ドック関連***************

	/// <summary>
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
	public System.Collections.IList skills;
	/// <summary>
	/// MSコスト
	/// </summary>
	public int ms_cost;
	/// <summary>
	/// 搭乗者コスト
	///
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
	/// 改造ステータスクラス
	/// </summary>
	public DockRemodelingParts statusWindow;

	[SerializeField]
	private DockImage dockImage;
	[SerializeField]
	private RemodelingItemDialog itemDialog;
	[SerializeField]
	private UIScrollView itemParent;

	[SerializeField]
	private CommonMenuManager commonMenuManager;

	/// <summary>
	/// 改造アイテムリスト
	/// </summary>
	private List<RemodelingItemDialog> items = new List<RemodelingItemDialog>();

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
	/// 初期化
	/// </summary>
	private void Start()
	{
		//保存されているユニットIDを呼び出す
		user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
		// long.Parse throws if the stored value is not an integer; the default "0" parses to 0.
		DockRemodelingSaveValue.instance.memory_user_unit_id = long.Parse(user_unit_id);

		// The listener is added before StartRequest, so the handler is already attached when the
		// request goes out.
		ApiManager.AddResponseListener<remodeling_itemlist>(RemodelingItemListResponse);
		ApiManager.StartRequest<remodeling_itemlist>(new Dictionary<string, object>()
		{
			{"user_unit_id",long.Parse(user_unit_id)},
		});
	}

	/// <summary>
	/// 改造アイテムリストリクエスト
	/// </summary>
	/// <param name="_response"></param>
	public void RemodelingItemListResponse(Evmelio.Api.Common.ResponseBase _response)
	{
		//現在表示しているリスナーを削除
		ApiManager.RemoveResponseListener<remodeling_itemlist>(RemodelingItemListResponse);

		// The handler removes its own listener before doing anything else, so it runs once for
		// each registration.
		remodeling_itemlist _data = _response as remodeling_itemlist;
		if(_data.error.error_code == 0){
			// Rows start at y = 140 and each one sits 160 units lower, so the first three are at
			// 140, -20 and -180.
			int posY = 140;
			// The list is cleared before it is refilled, so after a response it holds one entry
			// per returned part, in response order.
			DockRemodelingSaveValue.instance.item_list_now.Clear();
			foreach (remodeling_parts parts in _data.remodeling_parts) {

				RemodelingItemDialog item = Instantiate(itemDialog) as RemodelingItemDialog;
				item.transform.parent = itemParent.transform;
				item.transform.localPosition = new Vector3(0, posY);
				item.transform.localScale = Vector3.one;

				// With no unit data the row is still created and shown, but MSInit is skipped, so
				// the row keeps no unit or parts to pass to the dialog it opens.
				if(_data.unit != null){
					item.MSInit(parts.type,parts.item_id,parts.name,parts.count,parts.explain,_data.unit,_data.remodeling_parts);
				}

				//データ
				var itemlist_now = new Dictionary<string, int>();
				// Each entry maps "item_id" to the part's item ID and "item_num" to the number
				// owned.
				itemlist_now.Add("item_id", parts.item_id);
				itemlist_now.Add("item_num", parts.count);

				DockRemodelingSaveValue.instance.item_list_now.Add(itemlist_now);


				item.gameObject.SetActive(true);
				posY -= 160;
			}

			// ResetPosition runs after every row is added, so the scroll view lays out against the
			// full list.
			itemParent.ResetPosition();

			// Status is drawn only when the response carries a unit; the item rows stay either
			// way.
			if(_data.unit!=null){
				MSStatusSetting(_data.unit);
			}
			else{
				Debug.LogError("API error : Gaw.Api.Remodeling.remodeling_itemlist unit !");
			}
		}
		else{
			Debug.LogError("API error : Gaw.Api.Remodeling.remodeling_itemlist !");
			return;
		}

	}

	/// <summary>
	/// MSステータスの設定
	/// </summary>
	/// <param name="unit"></param>
	private void MSStatusSetting(unit_data unit)
	{
		// The unit ID is passed to DockImage in a dictionary, which loads the unit image into the
		// status window's frame object.
		IDictionary parameter = new Dictionary<string, object>();
		parameter.Add("unit_id", unit.unit_id);
		GameObject msFrame = statusWindow.msFrame;
		dockImage.SetDataFromJson(parameter, msFrame, DockImage.For.MS);
		this.ms_unit_id = unit.unit_id.ToString();
		statusWindow.nameLabel.text = unit.ms_name.ToString();
		//レアリティ
		statusWindow.msFrameRarity.spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRarity(unit.rarity.ToString());
		//レベル表記
		statusWindow.levelLabel.text = unit.level.ToString() + "/" + unit.max_level.ToString();
		//次のレベルまでの%計算

		int lv_exp;
		int lv_next_exp;

		//実験値
		lv_exp = 100 - int.Parse(unit.exp.ToString());
		//次のレベルまで必要な経験値
		lv_next_exp = int.Parse(unit.exp.ToString());

		// unit.exp is treated as a percentage: with exp 30 the label shows 70 and the bar is set
		// to 0.3.
		statusWindow.nextLevelLabel.text = lv_exp.ToString();
		statusWindow.nextLevelBar.value = (lv_next_exp / 100.0f);

		//制限解除
		//黒塗り↓
		foreach (UISprite sprite in statusWindow.limitList)
		{
			sprite.spriteName = "ico_limit_none";
		}
		//色付け↓
		for (int i = 0; i < int.Parse(unit.limitover_part.ToString()); i++)
		{
			int limit = i + 1;
			// Icon numbers start at 1: with limitover_part 2, icons 0 and 1 become ico_limit_v1
			// and ico_limit_v2, and the rest keep the ico_limit_none set just above.
			statusWindow.limitList[i].spriteName = "ico_limit_v" + limit.ToString();
		}

		//攻撃力
		statusWindow.attackLabel.text = unit.ms_attack.ToString();
		//防御力
		statusWindow.defenseLabel.text = unit.ms_defense.ToString();
		//機動力
		statusWindow.speedLabel.text = unit.speed.ToString();

		//地形適合
		switch (unit.field_type.ToString()){
		// Field type "0" shows both sprites unchanged. "1" and "2" show only the first sprite,
		// each with its own sprite name. Any other value changes nothing.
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

		//MSスキル
		var max_skill = unit.max_skill;
		var skill = unit.skills;

		//覚醒数
		int awake = 0;
		if(unit.awake_count!=0)
		{
			awake = unit.awake_count;
		}
		//スキル
		var skillTitle = _skillTitleChange.TitleChange(max_skill,awake,_skillPanel);

		// skillTitle is used as a table of skill types, one per slot. A typed skill goes into the
		// first slot whose entry matches its type, and that entry is then set to zero, so a second
		// skill of the same type takes the next matching slot.
		if (skill.Length > 0)
		{
			int skillCount = 0;
			int normalCount = 0;
			foreach (var ary in unit.skills)
			{
				// skillCount starts at the untyped-skill index. The search below replaces it only
				// for typed skills.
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
					// A typed skill that matches no slot among the first max_skill entries is not
					// drawn.
					if(skillCount>=max_skill)
					{
						continue;
					}
				}

				Transform t = statusWindow.skillPanels[skillCount].transform;
				t.gameObject.SetActive(true);
				string hyoujiName;
				hyoujiName = ary.name.ToString() + " Lv" + ary.level.ToString();

				// This field is overwritten for each skill drawn, so it ends up holding the ID of
				// the last one.
				origin_skill_id = ary.skill_id.ToString();
				//次のレベルまでの%表記
				statusWindow.skillPanels[skillCount].skilltextObject.SetActive(true);
				statusWindow.skillPanels[skillCount].skillLabel.gameObject.SetActive(true);
				statusWindow.skillPanels[skillCount].skillLabel.text = hyoujiName;

				//スキルのレベル表記
				statusWindow.skillPanels[skillCount].nextleveltextObject.SetActive(true);
				statusWindow.skillPanels[skillCount].skillNextLevelBar.gameObject.SetActive(true);
				statusWindow.skillPanels[skillCount].nextSkillLabel.gameObject.SetActive(true);
				// The exp needed for a level is level² × 10 + 1. At level 3 with exp 40 the total
				// is 91, so the label shows 51 and the bar is 40 / 91 ≈ 0.44.
				double nextLevelSkillSum, nextLevelSkill;
				int nowExp;
				//次のレベルまで必要な経験値
				nextLevelSkillSum = System.Math.Pow(ary.level, 2) * 10 + 1;
				//次のレベルまで必要な合計経験値 - 現在の経験値 = 次のレベルまで必要な経験値
				nextLevelSkill = nextLevelSkillSum - int.Parse(ary.exp.ToString());

				nowExp = ary.exp;
				statusWindow.skillPanels[skillCount].skillNextLevelBar.value = (float)(nowExp / nextLevelSkillSum);
				statusWindow.skillPanels[skillCount].nextSkillLabel.text = nextLevelSkill.ToString();

				// Untyped skills fill slots in order, advancing only after they are drawn.
				if(ary.skill_type==0)
				{
					normalCount++;
				}
			}
		}

		//スキル
		skills = skill;
		//総コスト
		statusWindow.totalCost.text = unit.ms_cost.ToString();
		//MSコスト
		ms_cost = int.Parse(unit.ms_cost.ToString());
		//搭乗者コスト
		pilot_cost = int.Parse(unit.pilot_cost.ToString());
		//移動力
		statusWindow.movementLabel.text = unit.movement.ToString();
		//射程タイプ
		statusWindow.msFrameType.spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(unit.ms_type.ToString());

		// Owned parts fill the parts panels in order, starting at panel 0; panels past that count
		// are left as they were.
		if (unit.remodeling_parts != null)
		{
			int partsCount = 0;
			statusWindow.remodelingTextLabel.SetActive(true);
			foreach (have_remodeling_parts parts in unit.remodeling_parts)
			{
				statusWindow.partsPanels[partsCount].partsLabel.text = parts.name;
				statusWindow.partsPanels[partsCount].PartsObject.SetActive(true);
				partsCount++;
			}

		}

		statusWindow.gameObject.SetActive(true);

	}

	/// <summary>
	/// 前の画面に戻る
	/// </summary>
	public void OnPressedBackButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), AudioClipLoader.Instance);

		BackButtonController.Instance.Pop();
	}

	/// <summary>
	/// ガチャボタンクリック時
	/// </summary>
	public void OnGachaBtnClick(){
		// Each footer button drops the current history entry, hands navigation to the shared menu
		// manager, and then hides this screen.
		BackButtonController.Instance.HistoryPop();
		commonMenuManager.OnGachaBtnClick();
		gameObject.SetActive (false);
	}

	/// <summary>
	/// ミッションボタンクリック時
	/// </summary>
	public void OnMissionBtnClick(){
		BackButtonController.Instance.HistoryPop();
		commonMenuManager.OnMissionBtnClick();
		gameObject.SetActive (false);
	}

	/// <summary>
	/// ドックボタンクリック時
	/// </summary>
	public void OnDockBtnClick(){
		BackButtonController.Instance.HistoryPop();
		commonMenuManager.OnDockBtnClick();
		gameObject.SetActive (false);
	}

	/// <summary>
	/// メニューボタンクリック
	/// </summary>
	public void OnMenuClick(){
		BackButtonController.Instance.HistoryPop();
		commonMenuManager.OnMenuClick();
		gameObject.SetActive (false);
	}
}
