/*
 * Runs the tournament pilot-selection scene: it fills a status window for one unit and builds a
 * scrolling list of pilot icons. Awake returns at once in standalone mode; otherwise it records
 * the pilot tab and shows loading. If DockResponseManager.needToGetUnitsData is set, Awake
 * requests the tournament unit list and calls StatusSetting on success; otherwise Start calls
 * StatusSetting on the cached units. StatusSetting reads the unit id from PlayerPrefs, draws that
 * unit's stats, then builds the list, with a drop icon first when a pilot is assigned. Icon
 * handlers write ids to PlayerPrefs before creating popup prefabs, and isEnd, read through IsEnd,
 * marks when setup has run.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Evmelio.Dock;
using Evmelio.Common;
using FenvaTo;
using UnityEngine;
using Evmelio.Util;

// パイロット選択シーンの管理クラス
public class DockTournamentPilotSelectSceneManager : AbstractDockSceneController
{
	// 強化するユニットIDの保持

	public string user_unit_id = null;	// 選択中MSのユーザーユニットID

	/// <summary>
	/// Set true once the unit response has been handled, whether or not it carried an error, or
	/// once Start has run the setup from cached data.
	/// </summary>
	protected bool isEnd = false;

// Prefabの保持 **********************************************************

	// MS詳細Prefab
	public GameObject msPilotDetailedPrefab;
	// パイロット選択ポップアップPrefab
	public GameObject pilotSelectPopPrefab;
	// ソート処理用ポップアップPrefab
	public GameObject sortPopPRPrefab;

	// 配属ボタンPrefab
	public GameObject dropIconPrefab;

// 変数定義 **************************************************************

	public string ms_unit_id;	// 選択したユニットのID
	/// <summary>
	/// Both costs are parsed near the end of StatusSetting from the matched unit's ms_cost and
	/// pilot_cost.
	/// </summary>
	public int ms_cost;	// ジェネレーション計算時に使用
	public int pilot_cost;	// ジェネレーション計算時に使用
	/// <summary>
	/// Holds the unit dictionary whose user_unit_id matched the stored id; stays null if none
	/// matched.
	/// </summary>
	public IDictionary up_unit;	// 選択しているユニット
	/// <summary>
	/// Set only when a pilot's user_unit_id equals the unit's pilot_id. It adds the drop row to the
	/// list and puts up_pilot_id into the already-selected ids.
	/// </summary>
	public bool up_pilot = false;// パイロット配属しているかどうか
	public string up_pilot_id = string.Empty;	// 配属しているパイロットID

// 変数定義 **************************************************************

	// 修正パーツ表示オブジェクト
	[SerializeField]
	GameObject remodelingLabel;
	[SerializeField]
	PartsPanel[] remodelingPanel;
	// スキル表示オブジェクト
	[SerializeField]
	SkillPanel[] _skillPanel;
	// ラベル文字列の配列
	public ArrayList labelSortNameArr = new ArrayList();
	public ArrayList labelInfoNameArr = new ArrayList();
	// 修正パーツサマリ計算オブジェクト
	private RemodelingSumScript sum = new RemodelingSumScript();
	// スキル名計算オブジェクト
	private SkillTitleChange _skillTitleChange = new SkillTitleChange();

	protected override void Awake()
	{
		base.Awake();

		// Standalone mode skips the tab setting, the loading screen and the request.
		if(appMain.isStandAlone == true) {
			return;
		}

		// main処理

		// 開いていたタブの設定
		PlayerPrefs.SetInt(Application.loadedLevelName + "ms_tab", (int)GameDataConstant.ListTab.PilotList);

		// ローディング表示
		LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true);

		// With the flag cleared, Start does the setup from the units already held in
		// DockResponseManager.
		if(!DockResponseManager.needToGetUnitsData) return;

		var req = CreateCommonRequest(GameConfig.ServerDomain + "/api/unit/tournament_index", FenvaTo.ServerRequest.ResponseType.Text);
		
		// リクエストに成功したときの処理
		req.SuccessRequestEvent += (FenvaTo.ServerRequest.ServerRequestJson sender, IDictionary response) => {
			// The error is read from DockResponseManager.m_response, not from the response
			// argument. It is shown only when the code is nonzero and the message is non-empty.
			if(DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
				ErrorManager.Instance.ShowError(
					DockResponseManager.m_response.error.error_code, 
					DockResponseManager.m_response.error.error_message);
			}
			else{
				// Replaces the cached unit list before StatusSetting searches it.
				DockResponseManager.units = response ["units"] as IList;
				StatusSetting(); // ステータス関連の変数処理

				DockResponseManager.needToGetUnitsData = true;
			}
			
			// Set in both branches, so IsEnd reports completion even after an error.
			isEnd = true;
		};
		
		// リクエスト前に必ず実行する処理
		AddCommonEvent(req);
		
		// リクエスト開始
		StartCoroutine(req.Request());
	}

	void Start()
	{
		if(!DockResponseManager.needToGetUnitsData) {
			StatusSetting(); // ステータス関連の変数処理
			LoadingManager.Instance.Dismiss();
			isEnd = true;
		}
		// DockResponseManagerにunitsが入っている場合はそこから照合する処理に進む
	}

	// ステータス関連の変数処理
	void StatusSetting()
	{
		// Defaults to "0" when nothing is stored. If no unit matches, the status window is left as
		// it is, but the pilot list is still built.
		user_unit_id = PlayerPrefs.GetString("dock_user_unit_id","0");

		Transform DockRoot = GameObject.Find("DockRoot").transform;
		Transform StatusWindow = DockRoot.Find("StatusWindow");
		// 該当の機体を探す
		foreach(IDictionary user_unit in DockResponseManager.units) {
			if(user_unit["user_unit_id"].ToString() == user_unit_id) {
				up_unit = user_unit;
				// ステータスのスロット表示処理を記述
				Dictionary<string, object> back_pilot = new Dictionary<string, object>();
				back_pilot.Add("unit_id", user_unit["unit_id"]);
				foreach(IDictionary pilot in DockResponseManager.pilots) {
					if(pilot["user_unit_id"].ToString() == user_unit["pilot_id"].ToString()) {
						back_pilot.Add("pilot_id", pilot["unit_id"]);
					}
				}
				
				GameObject dockImageManager = GameObject.Find("DockImageManager");
				dockImageManager.GetComponent<DockImage>().SetDataFromJson(back_pilot ,StatusWindow.Find("MSFrame").transform.gameObject,DockImage.For.BOTH);
				ms_unit_id = user_unit["unit_id"].ToString();	//スクリプトにまわしているident;
				StatusWindow.Find("Name").GetComponent<UILabel> ().text = user_unit["ms_name"].ToString();	//ナマエ pt
				//レアリティ処理				
				int rarity = int.Parse(user_unit["rarity"].ToString());
				StatusWindow.Find("MSFrame/Rarity").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRarity(rarity);
				
				//パイロット練度処理
				foreach(IDictionary user_pilot in DockResponseManager.pilots) {
					if(user_pilot["user_unit_id"].ToString() == user_unit["pilot_id"].ToString()) {
						up_pilot = true;
						up_pilot_id = user_pilot["unit_id"].ToString();
						// star1 is the default; only match values "0", "2" and "3" replace it. A
						// "1", another value or no matching ms_id keeps star1.
						StatusWindow.Find("MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star1";
						foreach(IDictionary match_data in (user_pilot["pilot_matches"]) as IList){
							if(match_data["ms_id"].ToString() == user_unit["unit_id"].ToString()){
								switch(match_data["match"].ToString()){
									case "0":
									StatusWindow.Find("MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star0";
									break;
									case "2":
									StatusWindow.Find("MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star2";
									break;
									case "3":
									StatusWindow.Find("MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star3";
									break;
								}
								// Only the first pilot_matches entry for this unit's ms_id is
								// used.
								break;
							}
						}
						// Only the first pilot whose user_unit_id matches is used.
						break;
					}
				}
				StatusWindow.Find("Level").GetComponent<UILabel> ().text = string.Format("{0}",user_unit["level"]) + "/" + string.Format ("{0}", user_unit["max_level"]);	//レベル pt

				//NextLVアップ処理
				int unit_next_level_exp = 100 - int.Parse(user_unit["exp"].ToString());
				int unit_exp = int.Parse(user_unit["exp"].ToString());
				StatusWindow.Find("NextLevel").GetComponent<UILabel> ().text = unit_next_level_exp.ToString();
				StatusWindow.Find("NextLevelBar").GetComponent<UISlider> ().value = ((float)unit_exp / 100.0f);
				//リミット解除による能力上昇量
				string[] LimitList = ImageUtil.GetLimitList(int.Parse(user_unit["limitover_part"].ToString()));
				// Entry i goes to the sprite named limit0{i+1}, so entries 0 and 1 fill limit01
				// and limit02.
				for(int i = 0; i < LimitList.Length; i++){
					StatusWindow.Find("limit0"+string.Format("{0}",i+1)).GetComponent<UISprite>().spriteName = LimitList[i];
				}
				//修正パーツ表示
				sum.remodelingSum(user_unit,remodelingLabel,remodelingPanel);
				// The breakdown appears only for a nonzero pilot bonus; for example, attack 120
				// with ms_attack 100 and pilot_attack 20 shows "120" and "(100+20)". Attack2 is
				// not cleared otherwise.
				if(user_unit["pilot_attack"].ToString() != "0") {
					StatusWindow.Find("Attack").GetComponent<UILabel>().text = user_unit["attack"].ToString();
					StatusWindow.Find("Attack2").GetComponent<UILabel>().text = "(" + user_unit["ms_attack"].ToString() + "+"
						+ user_unit["pilot_attack"].ToString() +")";
				} else {
					StatusWindow.Find("Attack").GetComponent<UILabel>().text = user_unit["attack"].ToString();
				}
				if(user_unit["pilot_defense"].ToString() != "0") {
					StatusWindow.Find("Defense").GetComponent<UILabel>().text = user_unit["defense"].ToString();
					StatusWindow.Find("Defense2").GetComponent<UILabel>().text = "(" + user_unit["ms_defense"].ToString() + "+"
						 + user_unit["pilot_defense"].ToString() + ")";
				} else {
					StatusWindow.Find("Defense").GetComponent<UILabel>().text = user_unit["defense"].ToString();
				}
				
				//フィールドタイプ表示処理
				switch (user_unit["field_type"].ToString()) {
					// Both sprites are turned on with the sprite names they already have; cases 1
					// and 2 use type1 only and set its sprite.
					case "0":	//地上宇宙両対応
						StatusWindow.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
						StatusWindow.Find("FieldType/type2/Sprite").gameObject.SetActive(true);
						break;
					case "1":	//地上のみ
						StatusWindow.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
						StatusWindow.Find("FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_ground_s";
						break;
					case "2":	//宇宙のみ
						StatusWindow.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
						StatusWindow.Find("FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_space_s";
						break;
					default:
						break;
				}
				//スキル処理
				int max_skill = user_unit.Contains("max_skill") ? GAWUtils.GetInt(user_unit, "max_skill") : 0;
				IList skills = user_unit["skills"] as IList;
				int awake_cnt = 0;
				if(user_unit.Contains("awake_count")) {
					awake_cnt = int.Parse(user_unit["awake_count"].ToString());
				}
				List<int> title_Change =_skillTitleChange.TitleChange(max_skill,awake_cnt,_skillPanel);
			
				//skillsサイズが0でなく、★3以上ならスキル説明を訳す
				if(skills.Count > 0 && rarity > 2) {
					// ramda is the 1-based SkillPanel number. A typed skill takes the first
					// title_Change slot equal to its skill_type, and that slot is zeroed so a
					// second skill of the same type goes further on. For example, [3,5] with type
					// 5 gives panel 2 and leaves [3,0]. If nothing matches, ramda ends at
					// max_skill + 1.
					int ramda = 1;
					int untypedRamda = 1;
					foreach(IDictionary skill in skills) {
						// A skill without skill_type takes the next number from untypedRamda,
						// which starts at 1.
						ramda = untypedRamda;
						int slot = int.Parse(skill["slot"].ToString());
						if(skill.Contains("skill_type")){
							ramda = 1;
							for(int _i = 0; _i < max_skill; _i++){
								if(title_Change[ramda - 1] == int.Parse(skill["skill_type"].ToString())){
									title_Change[ramda - 1] = 0;
									break;
								}
								ramda++;
							}
						}
						GameObject SPanel = StatusWindow.Find("SkillPanel" + string.Format("{0}",ramda)).gameObject;
						SPanel.SetActive (true);
						StatusWindow.Find ("SkillPanel" + string.Format ("{0}", ramda) + "/Skill").GetComponent<UILabel> ().text = skill ["name"].ToString () + "Lv" + skill ["level"].ToString ();
						if (skill["exp"] != null) {
							// The next-level threshold is level²×10+1; for level 3 and exp 40 this
							// gives 91, a label of 51 and a bar near 0.44.
							double skill_next_level_exp= Math.Pow(int.Parse(skill ["level"].ToString ()),2) * 10 + 1;
							double next_skill_next_level_exp= skill_next_level_exp - int.Parse(skill["exp"].ToString());
							int skill_exp = int.Parse(skill["exp"].ToString());
							StatusWindow.Find ("SkillPanel" + string.Format ("{0}", ramda) + "/NextSkill").GetComponent<UILabel> ().text = next_skill_next_level_exp.ToString ();
							StatusWindow.Find ("SkillPanel" + string.Format ("{0}", ramda) + "/SkillNextLevelBar").GetComponent<UISlider> ().value = (float)(skill_exp / skill_next_level_exp);
						}
						// An untyped skill advances its own slot counter only after it is drawn, so
						// these skills fill the panels in order.
						if(!skill.Contains("skill_type")){
							untypedRamda++;
						}
					}
				}

				// 機体総合コストの描画
				UILabel TotalCost = StatusWindow.Find("TotalCost").GetComponent<UILabel> ();
				// A null or "0" pilot_cost shows only the total; otherwise, for example,
				// "30(25+5)".
				if(user_unit["pilot_cost"] != null && !user_unit["pilot_cost"].ToString().Equals("0")) {
					TotalCost.text = string.Format("{0}", user_unit["total_cost"]) +
						"(" + string.Format("{0}", user_unit["ms_cost"]) + "+"+ string.Format("{0}", user_unit["pilot_cost"]) +")";
				} else {
					TotalCost.text = user_unit["total_cost"].ToString();
				}
				this.ms_cost = int.Parse(user_unit["ms_cost"].ToString());
				// A null pilot_cost counts as 0, as the line above allows for that case.
				this.pilot_cost = user_unit["pilot_cost"] != null ? int.Parse(user_unit["pilot_cost"].ToString()) : 0;

				StatusWindow.Find("Movement").GetComponent<UILabel> ().text = string.Format("{0}",user_unit["movement"] );	//移動力
				StatusWindow.Find("MSFrame/Type").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(user_unit["ms_type"].ToString());
				if(user_unit.Contains("speed")) {
					StatusWindow.Find("Speed").GetComponent<UILabel>().text = string.Format("{0}",user_unit["speed"]);	//速度
				} else {
					// Both branches leave the unit loop, so only the first unit with a matching id
					// is drawn.
					break;
				}
				break;
			}
		}
		//ここからパイロット一覧表示処理

		// ここからはパイロットが出力するレイアウトを集め表示する
		List<string> alreadySelectedIDs = new List<string>();
		// The assigned pilot's id is passed to GetUnitSortData as the already-selected list.
		if(up_pilot) {
			alreadySelectedIDs.Add(this.up_pilot_id);
		}
		
		var droppable = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();
		var iconManager = GameObject.Find("ListManager").GetComponent<IconManager>();
		var sortManager = GameObject.Find("ListManager").GetComponent<SortManager>();
		iconManager.onSelect = OnPressedIconButton;
		iconManager.onLongSelect = OnLongPressedIconButton;
		var units_sorting_data = iconManager.GetUnitSortData(alreadySelectedIDs, 0).ToList();
		
		// One extra row is added at index 0 for the drop icon when a pilot is assigned.
		int dataCount = 0;
		if(up_pilot) {
			dataCount = units_sorting_data.Count() + 1;
		} else {
			dataCount = units_sorting_data.Count();
		}
		// Init takes the row count, a create callback, a per-item completion callback and a final
		// completion callback.
		droppable.Init(
			dataCount,
			(item, index) => {
				if(0 > index || dataCount <= index)
					return;
				// アイテムの生成処理、UIListItem.Targetには有効な値が入っています
				// 配属データを入れておきたい場合はbusyにデータセットしても良いでしょう
				if(up_pilot) {
					// Row 1 triggers SetLabelInfo, while row 0's target is swapped for a fresh
					// TemplatePrefab child at the same position and scale.
					if(index == 1) {
						sortManager.SetLabelInfo();
					} else if(index == 0) {
						GameObject obj = NGUITools.AddChild(droppable.gameObject, droppable.TemplatePrefab);
						obj.transform.localPosition = item.Target.transform.localPosition;
						obj.transform.localScale = item.Target.transform.localScale;
						NGUITools.Destroy(item.Target);
						item.Target = obj;
						return;
					}
					index--;
				}
				return;
			},
			(item, index) => {
				// アイテム完成後の処理、UIListItem,Targetに完成したオブジェクトが入っています
				if(0 > index || dataCount <= index)
					return;
				//配属取り消しドロップ
				if(up_pilot) {
					// Row 0 becomes the drop icon, which posts to the tournament embark path, and
					// the old target is destroyed.
					if(index == 0) {
						GameObject obj = NGUITools.AddChild(droppable.gameObject, dropIconPrefab);
						DockDropIconScript dockdropIconschirpt = obj.GetComponent<DockDropIconScript>();
						dockdropIconschirpt.apiEmbarkPath = "/tournament_embark";
						obj.transform.localPosition = item.Target.transform.localPosition;
						NGUITools.Destroy(item.Target);
						item.Target = obj;
						return;
					}
					// Later rows shift down by one, so list row 1 shows data entry 0.
					index--;
				}
				iconManager.CreateMSIcon(units_sorting_data, item.Target, index, 0);
				return;
			},
			() => {
				// 完了通知
				// 先頭位置に戻しておく
				droppable.ResetPosition();
				sortManager.SetLabelSort();
				// The value 5 is stored before SetLabelInfo is called.
				PlayerPrefs.SetInt(Application.loadedLevelName + "PilotInfoInt", 5);
				sortManager.SetLabelInfo();
			});
	}

	// ----- 公開メソッド -------------------------------------------------------
	public bool IsEnd()
	{
		return isEnd;
	}


	// AG_72リアルタイム対戦用変更
	public void OnPressedPilotImage(GameObject obj)
	{
		// AG_35 ● チュートリアルステップでタップしたか -
		MSPilotTutorial.currentStep++;
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		// イメージボタンのPrefab取得
		string user_id = obj.transform.Find("user_unit_id").GetComponent<UILabel>().text;
		
		// The tapped id is taken from the icon's user_unit_id label child and stored before the
		// detail prefab is created.
		PlayerPrefs.SetString("dock_user_unit_id", user_id);
		// 開いていたタブの設定
		PlayerPrefs.SetInt(Application.loadedLevelName + "ms_tab", (int)GameDataConstant.ListTab.PilotList);
		
		Instantiate(msPilotDetailedPrefab);
	}

	
	// 戻るボタン
	public void OnPressedBackButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		BackButtonController.Instance.Pop();
	}

	// **** 再生成されたアイコンに必ず作る ****
	public void OnLongPressedIconButton(GameObject obj)
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MS_PILOT_ICON.GetSoundName(), AudioClipLoader.Instance);
		// イメージボタンのPrefab取得
		//dock_user_unit_id
		string user_id = obj.GetComponent<DockUnitIcon>().userUnitId;

		// This overwrites the same key StatusSetting reads as the unit id, here with the pilot's
		// id.
		PlayerPrefs.SetString("dock_user_unit_id", user_id);
		Instantiate(msPilotDetailedPrefab);
	}

	// MS選択ボタン
	public void OnPressedIconButton(GameObject obj)
	{
		PlayerPrefs.SetString("dock_pilot_user_unit_id", obj.GetComponent<DockUnitIcon>().userUnitId);
		// The unit id read in StatusSetting is written back, undoing any overwrite from a long
		// press.
		PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
		Instantiate(pilotSelectPopPrefab);
	}
}
