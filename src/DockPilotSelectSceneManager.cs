/*
 * Shows the status of the dock unit whose id is stored under the "dock_user_unit_id" preference,
 * and lists the pilots that can be placed on it. Awake sends the unit index request only when
 * DockResponseManager.needToGetUnitsData is true. Otherwise Start fills the screen from the cached
 * response and dismisses the loading overlay. StatusSetting fills the status window and records
 * the assigned pilot and the costs in fields. When a pilot is assigned, the list gets an extra
 * first slot that holds a drop icon. The press handlers write preference keys and instantiate
 * popups, which read those keys to know which unit and pilot are meant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using FenvaTo.ServerRequest;
using FenvaTo;
using Evmelio.Common;
using MiniJSON;
using Evmelio.Util;
using Evmelio.Dock;
using Evmelio.Manager;

/// <summary>
/// ドッグパイロット選択画面 Scene マネージャー.
/// </summary>
public class DockPilotSelectSceneManager : AbstractDockSceneController {
	/// <summary>
	/// Read from preferences in StatusSetting; OnPressedIconButton writes it back so later popups
	/// see this screen's unit.
	/// </summary>
	public string user_unit_id;
	protected bool isEnd; //!< 処理の終了を保持した判断で使用

	public GameObject msPilotDetailedPrefab;
	public GameObject pilotSelectPopPrefab;
	public GameObject sortPopPRPrefab;
	public GameObject dropIconPrefab;
	
	public string ms_unit_id;
	/// <summary>
	/// Set to the assigned pilot's unit_id; it stays empty if the unit has no matching pilot.
	/// </summary>
	public string up_pilot_id = string.Empty;
	
	public int ms_cost;
	public int pilot_cost;
	
	public IDictionary up_unit;
	/// <summary>
	/// True once StatusSetting finds the unit's pilot; it adds the leading drop slot to the list.
	/// </summary>
	public bool up_pilot;

	public ArrayList labelSortNameArr = new ArrayList();
	public ArrayList labelInfoNameArr = new ArrayList();

	private RemodelingSumScript sum = new RemodelingSumScript();
	[SerializeField] private GameObject remodelingLabel;
	[SerializeField] private PartsPanel[] remodelingPanel = null;

	[SerializeField] private SkillPanel[] _skillPanel = null;
	private SkillTitleChange _skillTitleChange = new SkillTitleChange();

	/// <summary>
	/// テスト用獲得リスト表示
	/// </summary>
	private void SetForDev()
	{
		// Add for debug data !
		object jsonObj = Resources.Load("Dummy/Tutorial/tutorial_dock", typeof(TextAsset));
		TextAsset stubText = (TextAsset)jsonObj;

		IDictionary responseData = Json.Deserialize(stubText.text) as IDictionary;
		DockResponseManager.user = responseData ["user"] as IDictionary;
		DockResponseManager.units = responseData ["units"] as IList;
		DockResponseManager.party = responseData ["party"] as IList;
		DockResponseManager.pilots = responseData ["pilots"] as IList;

		StatusSetting ();
		
		GameObject listManager = GameObject.Find ("ListManager");
		UIDraggablePanel2 scrollView = GameObject.Find ("UnitScrollView").GetComponent<UIDraggablePanel2>();
		IconManager iconManager = listManager.GetComponent<IconManager> ();
		SortManager sortManager = listManager.GetComponent<SortManager> ();
		
		// ソートされたユニットのデータを取得する
		List<IDictionary> units_sorting_data = iconManager.GetUnitSortData (null, 0).ToList<IDictionary>();
		
		scrollView.Init (units_sorting_data.Count (), (item, index) => {

		}, (item, index) => {
			if (0 > index || units_sorting_data.Count () <= index) {
				return;
			}

			// 設定されたキューに応じて生成する内容をかえる
			iconManager.CreateMSIcon (units_sorting_data, item.Target, index);
		}, () => {
			scrollView.ResetPosition();
			sortManager.SetLabelSort();
			sortManager.SetLabelInfo();
		});
	}

	/// <summary>
	/// 起動時の処理実行
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		/* ***** Start デバッグコード *****/
		if (appMain.isStandAlone) {
			return;
		}
		/* ***** End デバッグコード *****/
		
		//ソート条件格納
		PlayerPrefs.SetInt (Application.loadedLevelName + "ms_tab", (int)GameDataConstant.ListTab.PilotList);

		LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true);

		// When the cached data is current, Awake leaves the overlay up and Start does the setup
		// and the Dismiss.
		if(DockResponseManager.needToGetUnitsData == false){
			return;
		}

		string connectUrl = GameConfig.ServerDomain + "/api/unit/index";
		ServerRequestJson request = CreateCommonRequest(connectUrl, ResponseType.Text, true);
		request.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary response) {
			if (DockResponseManager.m_response.error.error_code != 0
			 && DockResponseManager.m_response.error.error_message != String.Empty)
			{
				ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code,
				                                DockResponseManager.m_response.error.error_message);
			}
			else
			{
				// Only StatusSetting runs here; the loading overlay is not dismissed on this path.
				StatusSetting();
			}
			
			isEnd = true;
		};
		AddCommonEvent(request);
		StartCoroutine(request.Request(null));
	}


	// Use this for initialization
	void Start () {
		// Mirrors the early return in Awake, so exactly one of the two paths fills the screen when
		// not in standalone mode.
		if(DockResponseManager.needToGetUnitsData == false){
			StatusSetting();

			LoadingManager.Instance.Dismiss();
			isEnd = true;
		}
	}
	
	/// <summary>
	/// ステータス情報を取得し,設定.
	/// </summary>
	void StatusSetting ()
	{
		// "0" is the default when no unit was selected; if no unit matches, the status window is
		// left untouched and only the list is built.
		user_unit_id = PlayerPrefs.GetString ("dock_user_unit_id", "0");

		Transform root = GameObject.Find("DockRoot").transform;
		
		Transform TabRoot = root.Find("StatusWindow");
		
		// The status fields are filled from the first unit whose user_unit_id matches; the break
		// at the end stops the loop.
		foreach (IDictionary obj in DockResponseManager.units){
			if(obj ["user_unit_id"].ToString()==user_unit_id){

				up_unit = obj;

				IDictionary imageManager = new Dictionary<string, object>();
				imageManager.Add("unit_id", obj ["unit_id"]);
				
				// The unit's pilot_id refers to a pilot's user_unit_id, and the image lookup needs
				// that pilot's unit_id.
				foreach (IDictionary objp in DockResponseManager.pilots) {
					if(objp["user_unit_id"].ToString() == obj["pilot_id"].ToString()){
						imageManager.Add("pilot_id", objp ["unit_id"]);
					}
				}
				
				var MSFrame = TabRoot.Find("MSFrame").gameObject;
				
				GameObject.Find ("DockImageManager").GetComponent<DockImage>().SetDataFromJson(imageManager, MSFrame, DockImage.For.BOTH);
				
				ms_unit_id = obj ["unit_id"].ToString();
				
				TabRoot.Find("Name").GetComponent<UILabel>().text=obj ["ms_name"].ToString();
				
				int rarityvalue = int.Parse(obj ["rarity"].ToString());
				TabRoot.Find("MSFrame/Rarity").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRarity(rarityvalue);
				
				//パイロットの適正度
				foreach (IDictionary part_status in DockResponseManager.pilots) {
					if(part_status["user_unit_id"].ToString() == obj["pilot_id"].ToString()){
						up_pilot = true;
						up_pilot_id = part_status ["unit_id"].ToString();

						// Star 1 is the default; match values "0", "2" and "3" override it, and
						// "1" or any other value keeps star 1.
						TabRoot.Find("MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star1";

						// Only the first match entry for this mobile suit's unit_id is used.
						foreach (IDictionary pilotMatches in (IList)part_status["pilot_matches"]) {
							if(pilotMatches["ms_id"].ToString()==obj ["unit_id"].ToString()){
								switch(pilotMatches["match"].ToString()){
									case "0":
										TabRoot.Find("MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star0";
										break;
									case "2":
										TabRoot.Find("MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star2";
										break;
									case "3":
										TabRoot.Find("MSFrame/MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star3";
										break;
								}
								break;
							}
						}
						break;
					}
				}
				
				TabRoot.Find("Level").GetComponent<UILabel> ().text = (string.Format ("{0}", obj ["level"]) + "/" + string.Format ("{0}", obj ["max_level"]));

				// Experience is treated as a 0 to 100 scale: exp 35 shows 65 to the next level and
				// fills the bar to 0.35.
				int nextExp = 100 - int.Parse (obj ["exp"].ToString());
				int newExp = int.Parse (obj ["exp"].ToString());

				TabRoot.Find ("NextLevel").GetComponent<UILabel> ().text = nextExp.ToString ();
				TabRoot.Find ("NextLevelBar").GetComponent<UISlider> ().value = (float)newExp / 100;
				
				
				string[] limitar = ImageUtil.GetLimitList (int.Parse(obj ["limitover_part"].ToString()));
				
				// Each sprite goes to the limit01, limit02 … object in order, so the list cannot
				// be longer than the number of those objects.
				for(int i=0;i < limitar.Length; i++){
					TabRoot.Find ("limit0" + string.Format ("{0}", i + 1)).GetComponent<UISprite>().spriteName = limitar [i];
				}

				// Fills the remodeling label and panels from this unit's data.
				sum.remodelingSum(obj, remodelingLabel, remodelingPanel);
				
				// The breakdown label is written only when the pilot adds attack; attack 120 with
				// ms 100 and pilot 20 shows "(100+20)". Otherwise Attack2 keeps whatever text it
				// had.
				if(obj ["pilot_attack"].ToString()!="0"){
					TabRoot.Find("Attack").GetComponent<UILabel>().text=obj ["attack"].ToString();
					TabRoot.Find("Attack2").GetComponent<UILabel>().text="("+obj ["ms_attack"].ToString()+"+"+obj ["pilot_attack"].ToString()+")";
				}else{
					TabRoot.Find("Attack").GetComponent<UILabel>().text=obj ["attack"].ToString();
				}
				
				if(obj ["pilot_defense"].ToString()!="0"){
					TabRoot.Find("Defense").GetComponent<UILabel>().text=obj ["defense"].ToString();
					TabRoot.Find("Defense2").GetComponent<UILabel>().text="("+obj ["ms_defense"].ToString()+"+"+obj ["pilot_defense"].ToString()+")";
				}else{
					TabRoot.Find("Defense").GetComponent<UILabel>().text=obj ["defense"].ToString();
				}

				
				// Type 0 activates both sprites with the names they already have; types 1 and 2
				// set only the first sprite to ground or space. Other values change nothing.
				switch(obj ["field_type"].ToString()){
				case "0":
					TabRoot.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
					TabRoot.Find("FieldType/type2/Sprite").gameObject.SetActive(true);
					break;
				case "1":
					TabRoot.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
					TabRoot.Find("FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_ground_s";
					break;
				case "2":
					TabRoot.Find("FieldType/type1/Sprite").gameObject.SetActive(true);
					TabRoot.Find("FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_space_s";
					break;
				}

				// With no max_skill key, maxSkillValue is 0, and no typed skill can be matched to
				// a panel.
				int maxSkillValue = (obj.Contains("max_skill")) ? GAWUtils.GetInt(obj, "max_skill") : 0;
				
				IList skillArr = obj ["skills"] as IList;

				int pilotLank =0;

				if (obj.Contains ("awake_count")) {
					pilotLank = int.Parse (obj ["awake_count"].ToString ());
				}


				// Returns one skill type per panel; typed skills below are matched against it.
				List<int> skilltitle = _skillTitleChange.TitleChange(maxSkillValue,pilotLank,_skillPanel);
				
				// Skills are shown only when there are any and the rarity is above 2.
				if(skillArr.Count > 0 && rarityvalue > 2){
					int j =1;
					int untypedJ =1;
					foreach (IDictionary S_status in skillArr) {
						// Untyped skills start from the running counter, so they fill panels 1, 2,
						// 3 in order regardless of typed skills.
						j = untypedJ;
						int i = int.Parse(S_status["slot"].ToString());
						// A typed skill takes the first panel whose title matches its type. That
						// entry is zeroed so a second skill of the same type goes to the next
						// matching panel. If no panel matches, j ends at maxSkillValue+1.
						if(S_status.Contains("skill_type")){
							
							j = 1;
							for(int loop = 0 ; loop < maxSkillValue ; loop ++){

								if(skilltitle[j-1] == int.Parse(S_status["skill_type"].ToString())){
									skilltitle[j-1] = 0;
									break;
								}
								j++;
							}
						}

						GameObject objSkill = TabRoot.Find("SkillPanel" + string.Format ("{0}", j)).gameObject;
						
						objSkill.SetActive(true);
						
						TabRoot.Find ("SkillPanel" + string.Format ("{0}", j)+"/Skill").GetComponent<UILabel> ().text=S_status ["name"].ToString()+"Lv"+S_status ["level"].ToString();
						
						if(S_status ["exp"] != null){
							
							// The experience needed for a level is level²×10+1: at level 3 that is
							// 91, so exp 40 shows 51 remaining and a bar of about 0.44.
							double MAXexp = Math.Pow (int.Parse (S_status ["level"].ToString ()), 2) * 10 + 1;
							
							double NextSkillexp = MAXexp - int.Parse(S_status ["exp"].ToString());
							int exp = int.Parse(S_status ["exp"].ToString());
							
							TabRoot.Find ("SkillPanel" + string.Format ("{0}", j)+"/NextSkill").GetComponent<UILabel> ().text = NextSkillexp.ToString ();
							TabRoot.Find ("SkillPanel" + string.Format ("{0}", j)+"/SkillNextLevelBar").GetComponent<UISlider> ().value = (float)(exp/MAXexp);
						}

						// Untyped skills fill panels in order, advancing untypedJ only after use.
						if(!S_status.Contains("skill_type")){
							untypedJ++;
						}

					}
				}
				
				
				UILabel totalCostLabel = TabRoot.Find("TotalCost").GetComponent<UILabel>();
				// The breakdown "total(ms+pilot)" appears only when pilot_cost is present and not
				// "0".
				if(obj ["pilot_cost"] != null && !obj ["pilot_cost"].ToString().Equals("0"))
				{
					totalCostLabel.text = string.Format ("{0}", obj ["total_cost"]) + 
						"("+string.Format ("{0}", obj ["ms_cost"]) + 
						"+"+string.Format ("{0}", obj ["pilot_cost"])+ ")";
				}else{
					totalCostLabel.text = obj ["total_cost"].ToString ();
				}
				
				// These cost fields are kept for other code; a missing ms_cost key makes this line
				// throw.
				ms_cost = int.Parse(obj ["ms_cost"].ToString ());
				// A null pilot_cost counts as 0, matching the label code above.
				pilot_cost = (obj ["pilot_cost"] != null) ? int.Parse(obj ["pilot_cost"].ToString ()) : 0;
				
				TabRoot.Find("Movement").GetComponent<UILabel>().text= string.Format ("{0}", obj ["movement"] );
				TabRoot.Find("MSFrame/Type").GetComponent<UISprite> ().spriteName = ImageUtil.GetSpriteNameByRangeType (obj ["ms_type"].ToString ());
				
				// Speed is optional in the response; without it the label keeps its previous text.
				if (obj.Contains ("speed") ){
					UILabel speedLabel = TabRoot.Find("Speed").GetComponent<UILabel>();
					speedLabel.text = string.Format ("{0}", obj ["speed"] );
				}

				break;
			}
		}
		
		//隊列に存在するパイロットは配置しない。
		List<string> chk_parts = new List<string>();
		
		// When a pilot is assigned, its unit id is the only entry in the list passed to
		// GetUnitSortData.
		if(up_pilot==true){
			chk_parts.Add(up_pilot_id);
		}

		GameObject listManager = GameObject.Find ("ListManager");
		UIDraggablePanel2 scrollView = GameObject.Find ("UnitScrollView").GetComponent<UIDraggablePanel2>();
		IconManager iconManager = listManager.GetComponent<IconManager> ();
		SortManager sortManager = listManager.GetComponent<SortManager> ();

		// ソートされたユニットのデータを取得する
		iconManager.onSelect = OnPressedIconButton;
		iconManager.onLongSelect = OnLongPressedIconButton;
		List<IDictionary> units_sorting_data = iconManager.GetUnitSortData (chk_parts, 0).ToList<IDictionary>();
		
		// One extra slot is reserved at index 0 for the drop icon when a pilot is assigned: 5
		// sorted pilots give 6 slots.
		int dataCount = 0;
		if(up_pilot == true){
			dataCount = units_sorting_data.Count() + 1;
		}else{
			dataCount = units_sorting_data.Count();
		}
		scrollView.Init(dataCount, (item, index) => {
			if (0 > index || dataCount <= index) {
				return;
			}

			// Slot 0 is swapped for a new template instance at the same position and scale.
			// Reaching slot 1 refreshes the info labels. The decrement below only changes the
			// local copy.
			if(up_pilot == true){
				if(index == 1){
					sortManager.SetLabelInfo();
				}else if(index == 0){
					GameObject obj = NGUITools.AddChild(scrollView.gameObject, scrollView.TemplatePrefab);
					obj.transform.localPosition = item.Target.transform.localPosition;
					obj.transform.localScale = item.Target.transform.localScale;
					NGUITools.Destroy(item.Target);
					item.Target = obj;
					return;
				}
				
				index--;
			}
		}, (item, index) => {
			if (0 > index || dataCount <= index) {
				return;
			}
			
			if(up_pilot == true){
				if(index == 0){
					// The bound slot 0 becomes a drop icon, and the recycled target is destroyed
					// and replaced in the item.
					GameObject obj = NGUITools.AddChild(scrollView.gameObject, dropIconPrefab);
					obj.transform.localPosition = item.Target.transform.localPosition;
					NGUITools.Destroy(item.Target);
					item.Target = obj;
					return;
				}
				
				// Every later slot shows the entry one before it: with a pilot assigned, slot 3
				// shows units_sorting_data[2].
				index--;
			}

			iconManager.CreateMSIcon (units_sorting_data, item.Target, index);
		}, () => {
			scrollView.ResetPosition();
			sortManager.SetLabelSort();
			// Stored under a key made from the scene name just before SetLabelInfo runs.
			PlayerPrefs.SetInt(Application.loadedLevelName + "PilotInfoInt", 5);
			sortManager.SetLabelInfo();
		});
		
	}

	/// <summary>
	/// Pilot選択画面
	/// </summary>
	public void OnPressedPilotImage (GameObject obj) {
		// Advances the tutorial step on every press, including repeated presses.
		MSPilotTutorial.currentStep++;
		
		// 音
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		
		// This local hides the field of the same name; the id comes from the pressed object's
		// child label, not from the field.
		string user_unit_id = obj.transform.Find ("user_unit_id").GetComponent<UILabel> ().text;
		
		PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
		PlayerPrefs.SetInt (Application.loadedLevelName + "ms_tab", (int)GameDataConstant.ListTab.PilotList);
		
		Instantiate (msPilotDetailedPrefab);
	}
	
	/// <summary>
	/// 戻るボタン処理実行
	/// </summary>
	public void OnPressedBackButton()
	{
		// 音
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), AudioClipLoader.Instance);

		BackButtonController.Instance.Pop();
	}

	// 長押し判定を行う
	public void OnLongPressedIconButton(GameObject obj) {
		// 音
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_MS_PILOT_ICON.GetSoundName(), AudioClipLoader.Instance);

		// Overwrites "dock_user_unit_id" with the pressed pilot's id so the detail prefab shows
		// that pilot, not the unit on this screen.
		string user_unit_id = obj.GetComponent<DockUnitIcon> ().userUnitId;

		PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);

		Instantiate (msPilotDetailedPrefab);
	}

	/// <summary>
	/// 位置決定確認画面。
	/// </summary>
	public void OnPressedIconButton (GameObject obj) {
		// The pilot goes under its own key, and the unit key is rewritten from the field. The
		// long-press and pilot-image handlers may have overwritten it with another id.
		PlayerPrefs.SetString("dock_pilot_user_unit_id", obj.GetComponent<DockUnitIcon>().userUnitId);
		PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
		
		Instantiate (pilotSelectPopPrefab);
	}

	/// <summary>
	/// Lets other objects poll whether setup or the request has finished; see the note on isEnd in
	/// Awake.
	/// </summary>
	public bool IsEnd()
	{
		return isEnd;
	}
}
