/*
 * Builds the scrollable list of unit or pilot icons for a sale screen and lets the player mark
 * icons and open a sell confirmation popup. Awake requests /api/unit/index and, on success, stores
 * units, pilots and party in DockResponseManager's static fields before calling CreateMSIcon.
 * CreateMSIcon reads the tab, filter and sort settings from PlayerPrefs keys prefixed with the
 * scene name, filters and orders the records, and fills one icon per record. It then repositions
 * the grid and calls SetLabelInfo. SetLabelInfo shows only the stat label chosen by a stored
 * index, and OnPressedLabelInfo steps that index and redraws.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System.Linq;
using Evmelio.Common;
using FenvaTo.ServerRequest;
using FenvaTo;

public class MSSaleSceneManager : MonoBehaviour {
	/// <summary>
	/// Instantiated by OnPressedDecideButton; the prefab must carry a DockSellDecidePopup
	/// component, or the Show call there throws.
	/// </summary>
	public GameObject msSaleCheckPrefab;

	/// <summary>
	/// Toggled onto an icon by OnPressedMSButton, which finds an existing copy by this prefab's
	/// name plus "(Clone)".
	/// </summary>
	public GameObject selectMarkPrefab;

	/// <summary>
	/// Opened by OnPressedSortTabButton when ms_tab is 0; sortPopPRPrefab is opened for any other
	/// tab value.
	/// </summary>
	public GameObject sortPopPrefab;
	public GameObject sortPopPRPrefab;

	/// <summary>
	/// Each clone must have children named user_unit_id, MS, MatchInfo (with a child Label),
	/// Rarity, Type, LvLabel, AttackLabel, DefenseLabel, TotalCostLabel, LankLabel, MovementLabel
	/// and FieldTypeLabel, because CreateMSIcon calls GetComponent on each Find result. The start
	/// of CreateMSIcon only clears icons tagged MSListIcon, and SetLabelInfo only reaches labels
	/// that carry matching tags.
	/// </summary>
	public GameObject msIconPrefab;

	public ArrayList labelSortNameArr = new ArrayList();
	/// <summary>
	/// Indexed by the stored info index in SetLabelInfo, so it must hold an entry for every index
	/// that can be stored. Its order should follow SetLabelInfo's cases: 0 level, 1 attack, 2
	/// defense, 3 field type, 4 total cost, 5 match, 6 rank, 7 movement.
	/// </summary>
	public ArrayList labelInfoNameArr = new ArrayList();

	/// <summary>
	/// Set by Awake's success callback whether or not the server reported an error. A failed
	/// request leaves it false.
	/// </summary>
	protected bool isEnd;

	public GameObject nowLoadingPopupPrefab;
	/// <summary>
	/// Holds the popup between ShowNowLoadingPopup and CloseNowLoadingPopup; it is null whenever no
	/// popup is open.
	/// </summary>
	private NowLoadingPopup nowLoadingPopup;

	/// <summary>
	/// Fills units and pilots from a JSON text asset in Resources instead of the server, then
	/// builds the icons. It does not set party. A missing asset makes textAsset null, and reading
	/// its text throws.
	/// </summary>
	private void SetForDev(){
		object jsonObject = Resources.Load("Dummy/Dock/dock_dummy", typeof(TextAsset));
		TextAsset textAsset = (TextAsset)jsonObject;
		Debug.Log(textAsset.text);
		
		IDictionary response = Json.Deserialize(textAsset.text) as IDictionary;
		DockResponseManager.units = response["units"] as IList;
		DockResponseManager.pilots = response["pilots"] as IList;
		CreateMSIcon();
	}

	/// <summary>
	/// Rebuilds every icon from DockResponseManager.units (tab 0) or DockResponseManager.pilots
	/// (tab 1). Any field read with ToString must be present and non-null, or this throws. Fields
	/// read through string.Format turn a null value into an empty string instead.
	/// </summary>
	public void CreateMSIcon(){

		GameObject[] objArr = GameObject.FindGameObjectsWithTag("MSListIcon");

		foreach( GameObject o in objArr ){
			NGUITools.Destroy(o);
		}

		// Unity's Destroy only takes effect at the end of the frame. DetachChildren empties the
		// grid at once, so old icons are not counted when Reposition runs below.
		UIGrid grid = GameObject.Find("UnitPanelGrid").GetComponent<UIGrid>();
		grid.transform.DetachChildren();

		List<IDictionary> targetList = new List<IDictionary>();

		string sortType = "all";
		int sortInt = 0;
		int sortChg = 1;
		// Each tab keeps its own filter, sort key and direction. The defaults are "all", key 0 and
		// descending (1). A tab value other than 0 or 1 keeps these defaults.
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 0){
			sortType = PlayerPrefs.GetString(Application.loadedLevelName + "MsSortinfo1", "all");
			sortInt = PlayerPrefs.GetInt(Application.loadedLevelName + "MsSortInt",0);
			sortChg = PlayerPrefs.GetInt(Application.loadedLevelName + "MsSortChgInt",1);
		}
		else if( PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 1 ) {
			sortType = PlayerPrefs.GetString(Application.loadedLevelName + "PilotSortinfo1", "all");
			sortInt = PlayerPrefs.GetInt(Application.loadedLevelName + "PilotSortInt",0);
			sortChg = PlayerPrefs.GetInt(Application.loadedLevelName + "PilotSortChgInt",1);
		}

		//targetListの作成
		int tabInt = PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab");
		// For units, "all" keeps every record and "2" to "6" keep records whose ms_type equals
		// that value. Any other stored filter keeps none, so the list comes out empty.
		if(tabInt == 0){
			foreach (IDictionary unit in DockResponseManager.units) {
				if(sortType == "all"){
					targetList.Add(unit);
				}
				else if(sortType == "2"){
					if(unit["ms_type"].ToString() == "2") {
						targetList.Add(unit);
					}
				}
				else if(sortType == "3"){
					if(unit["ms_type"].ToString() == "3") {
						targetList.Add(unit);
					}
				}
				else if(sortType == "4"){
					if(unit["ms_type"].ToString() == "4") {
						targetList.Add(unit);
					}
				}
				else if(sortType == "5"){
					if(unit["ms_type"].ToString() == "5") {
						targetList.Add(unit);
					}
				}
				else if(sortType == "6"){
					if(unit["ms_type"].ToString() == "6") {
						targetList.Add(unit);
					}
				}
			}	
		} else {
			// Pilots only know "all" and filter "6", which keeps pilots whose pilot_type is "11".
			// Any other filter gives an empty list.
			foreach (IDictionary pilot in DockResponseManager.pilots) {
				if(sortType == "all"){
					targetList.Add(pilot);
				}
				else if(sortType == "6"){
					if(pilot["pilot_type"].ToString() == "11") {
						targetList.Add(pilot);
					}
				}
			}	
		}

		//ソート処理
		IEnumerable<IDictionary> sortArray = targetList.Select(unit => unit);
		if(tabInt == 0){
			// sortChg 0 sorts ascending; any other value sorts descending.
			if(sortChg == 0){
				switch(sortInt){
					case 0:
						sortArray = targetList.OrderBy(unit => unit["attack"]);
						break;
					case 1:
						sortArray = targetList.OrderBy(unit => unit["defense"]);
						break;
					case 2:
						sortArray = targetList.OrderBy(unit => unit["total_cost"]);
						break;
					case 3:
						sortArray = targetList.OrderBy(unit => unit["rarity"]);
						break;
					case 4:
						sortArray = targetList.OrderBy(unit => unit["rank"]);
						break;
					case 5:
						sortArray = targetList.OrderBy(unit => unit["created"]);
						break;
					case 6:
						sortArray = targetList.OrderBy(unit => unit["level"]);
						break;
					case 7:
						sortArray = targetList.OrderBy(unit => unit["movement"]);
						break;
				}	
			} else {
				switch(sortInt){
					case 0:
						sortArray = targetList.OrderByDescending(unit => unit["attack"]);
						break;
					case 1:
						sortArray = targetList.OrderByDescending(unit => unit["defense"]);
						break;
					case 2:
						sortArray = targetList.OrderByDescending(unit => unit["total_cost"]);
						break;
					case 3:
						sortArray = targetList.OrderByDescending(unit => unit["rarity"]);
						break;
					case 4:
						sortArray = targetList.OrderByDescending(unit => unit["rank"]);
						break;
					case 5:
						sortArray = targetList.OrderByDescending(unit => unit["created"]);
						break;
					case 6:
						sortArray = targetList.OrderByDescending(unit => unit["level"]);
						break;
					case 7:
						sortArray = targetList.OrderByDescending(unit => unit["movement"]);
						break;
				}	
			}
		} 
		else {
			// Pilot sort keys use a different index order from units: 0 is rarity here but attack
			// for units.
			if(sortChg == 0){
				switch(sortInt){
					case 0:
						sortArray = targetList.OrderBy(unit => unit["rarity"]);
						break;
					case 1:
						sortArray = targetList.OrderBy(unit => unit["level"]);
						break;
					case 2:
						sortArray = targetList.OrderBy(unit => unit["rank"]);
						break;
					case 3:
						sortArray = targetList.OrderBy(unit => unit["total_cost"]);
						break;
					case 4:
						sortArray = targetList.OrderBy(unit => unit["attack"]);
						break;
					case 5:
						sortArray = targetList.OrderBy(unit => unit["defense"]);
						break;
					case 6:
						sortArray = targetList.OrderBy(unit => unit["created"]);
						break;
				}	
			} else {
				switch(sortInt){
					case 0:
						sortArray = targetList.OrderByDescending(unit => unit["rarity"]);
						break;
					case 1:
						sortArray = targetList.OrderByDescending(unit => unit["level"]);
						break;
					case 2:
						sortArray = targetList.OrderByDescending(unit => unit["rank"]);
						break;
					case 3:
						sortArray = targetList.OrderByDescending(unit => unit["total_cost"]);
						break;
					case 4:
						sortArray = targetList.OrderByDescending(unit => unit["attack"]);
						break;
					case 5:
						sortArray = targetList.OrderByDescending(unit => unit["defense"]);
						break;
					case 6:
						sortArray = targetList.OrderByDescending(unit => unit["created"]);
						break;
				}	
			}
		}

		GameObject gridObject = GameObject.Find("UnitPanelGrid");
		foreach (IDictionary unit in sortArray) {

			// Assigning transform.parent keeps the world scale and rewrites localScale. Restoring
			// the saved value keeps the prefab's own scale under the grid.
			GameObject msIconObj = (GameObject)Object.Instantiate(msIconPrefab);
			Vector3 originScale = msIconObj.transform.localScale;
			msIconObj.transform.parent = gridObject.transform;
			msIconObj.transform.localScale = originScale;

			string baseMsId = unit["user_unit_id"].ToString();
			string subMsId = unit["unit_id"].ToString();
			string pilotId = string.Empty;

			string msType = string.Empty;
			string movement = string.Empty;
			string fieldType = string.Empty;

			string pilotCost = string.Empty;
			// Only unit records carry pilot_id, ms_type, movement, field_type and pilot_cost. For
			// pilots these stay empty, so the movement label is blank and no field-type case
			// matches.
			if(tabInt == 0 ){
				pilotId = unit["pilot_id"].ToString();

				msType = unit["ms_type"].ToString();
				movement = unit["movement"].ToString();
				fieldType = unit["field_type"].ToString();

				pilotCost = string.Format("{0}",unit["pilot_cost"]);
			}
			string rarity = unit["rarity"].ToString();
			string lv = string.Format("{0}",unit["level"]);
			string maxLv = string.Format("{0}",unit["max_level"]);
			string priAtk = string.Format("{0}",unit["attack"]);
			string priAtkSub = string.Empty;
			string priDef = string.Format("{0}",unit["defense"]);
			string priDefSub = string.Empty;
			string totalCost = string.Format("{0}",unit["total_cost"]);
			string totalCostSub = string.Empty;
			
			string msCost = string.Format("{0}",unit["ms_cost"]);
			string lank = string.Format("{0}",unit["rank"]);
			string lankSub = string.Empty;

			if(tabInt == 0){
				if(unit["attack_priority"].ToString() == "10") {
				}
			}else if(tabInt == 1){
				foreach( IDictionary msUnit in DockResponseManager.units ){
					if(unit["user_unit_id"].ToString() == msUnit["pilot_id"].ToString() && msUnit["attack_priority"].ToString() == "10") {
						break;
					}
				}
			}

			msIconObj.transform.Find("user_unit_id").GetComponent<UILabel>().text = baseMsId;

			// Collects the ids that DockImage receives: unit_id always comes first, then pilot_id.
			// Each path adds each key at most once, because Dictionary.Add throws on a duplicate
			// key.
			IDictionary jsonDict = new Dictionary<string,object>();
			if(tabInt == 0){
				jsonDict.Add("unit_id",unit["unit_id"]);
			}else{
				// For a pilot, unit_id comes from the unit whose pilot_id equals this pilot's
				// user_unit_id. If no unit has this pilot, the key is never added.
				foreach( IDictionary msUnit in DockResponseManager.units ){
					if(msUnit["pilot_id"].ToString() == unit["user_unit_id"].ToString()){
						jsonDict.Add("unit_id",msUnit["unit_id"]);
						break;
					}
				}
				// Pilot icons get a fixed grey tint on the MS texture. Their attack and defense
				// are shown with a "%" suffix.
				Color col = new Color(0.27058825f,0.27058825f,0.27058825f,1.0f);
				msIconObj.transform.Find("MS").GetComponent<UITexture>().color = col;
				priAtkSub = unit["attack"].ToString() + "%";
				priDefSub = unit["defense"].ToString() + "%";
				totalCostSub = string.Format("{0}",unit["total_cost"]);
				lankSub = string.Format("{0}",unit["rank"]);
			}

			//相性表示
			msIconObj.transform.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star0";
			if(tabInt == 0){
				if(pilotId != "0"){
					msIconObj.transform.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star1";
					foreach( IDictionary pilot in DockResponseManager.pilots){
						if(pilot["user_unit_id"].ToString() == pilotId){
							jsonDict.Add("pilot_id",pilot["unit_id"]);
							priAtkSub = pilot["attack"].ToString() + "%";
							priDefSub = pilot["defense"].ToString() + "%";
							totalCostSub = string.Format("{0}",pilot["total_cost"]);
							lankSub = string.Format("{0}",pilot["rank"]);

							foreach( IDictionary pilotMatch in (IList)pilot["pilot_matches"]){
								if(pilotMatch["ms_id"].ToString() == unit["unit_id"].ToString()){
									switch(pilotMatch["match"].ToString()){
									case "0" :
										msIconObj.transform.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star0";
										break;
									case "2" :
										msIconObj.transform.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star2";
										break;
									case "3" :
										msIconObj.transform.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star3";
										break;
									}
									break;
								}
							}
							break;
						}
					}
				} else {
					// A unit without a pilot still sends an explicit null pilot_id.
					jsonDict.Add("pilot_id",null);
				}
			}else{
				// For a pilot, the match is looked up against the unit whose user_unit_id equals
				// the pilot's ms_id. That unit's unit_id is then used as the key into the pilot's
				// own pilot_matches. An ms_id of "0" leaves star0.
				jsonDict.Add("pilot_id",unit["unit_id"]);

				if(unit["ms_id"].ToString() != "0"){

					foreach( IDictionary msUnit in DockResponseManager.units){
						if(unit["ms_id"].ToString() == msUnit["user_unit_id"].ToString()){
							msIconObj.transform.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star1";
							foreach( IDictionary pilotMatch in (IList)unit["pilot_matches"]){
								if(pilotMatch["ms_id"].ToString() == msUnit["unit_id"].ToString()){

									switch(pilotMatch["match"].ToString()){
									case "0" :
										msIconObj.transform.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star0";
										break;
									case "2" :
										msIconObj.transform.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star2";
										break;
									case "3" :
										msIconObj.transform.Find("MatchInfo").GetComponent<UISprite>().spriteName = "ico_fit_star3";
										break;
									}
									break;
								}
							}
							break;
						}
					}
				}
			}

			//レアリティ
			switch(rarity){
				case "1" :
					msIconObj.transform.Find("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_n";
					break;
				case "2" :
					msIconObj.transform.Find("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_np";
					break;
				case "3" :
				case "4" :
					msIconObj.transform.Find("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_r";
					break;
				case "5" :
				case "6" :
				case "7" :
					msIconObj.transform.Find("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_rp";
					break;
				case "8" :
				case "9" :
					msIconObj.transform.Find("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_sr";
					break;
				case "10" :
					msIconObj.transform.Find("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_srp";
					break;
				case "13" :
					msIconObj.transform.Find("Rarity").GetComponent<UISprite>().spriteName = "ico_rearity_ur";
					break;
			}

			// Only unit icons get a type sprite; the Type object is hidden for pilots further
			// down.
			if(tabInt == 0){
				//タイプ
				switch(msType){
					case "2":
						msIconObj.transform.Find("Type").GetComponent<UISprite>().spriteName = "ico_type_srt";
						break;
					case "3":
						msIconObj.transform.Find("Type").GetComponent<UISprite>().spriteName = "ico_type_mid";
						break;
					case "4":
						msIconObj.transform.Find("Type").GetComponent<UISprite>().spriteName = "ico_type_lng";
						break;
					case "5":
						msIconObj.transform.Find("Type").GetComponent<UISprite>().spriteName = "ico_type_fgt";
						break;
					case "6":
						msIconObj.transform.Find("Type").GetComponent<UISprite>().spriteName = "ico_type_oth";
						break;
				}
			}

			//レベル
			msIconObj.transform.Find("LvLabel").GetComponent<UILabel>().text = "Lv. " + lv + "/" + maxLv;

			//攻撃
			if(tabInt == 0){
				// NGUI reads [rrggbb]…[-] as a color span, so only the prefix is colored.
				msIconObj.transform.Find("AttackLabel").GetComponent<UILabel>().text = "[ff0000]攻 [-]" + priAtk;

				//防御
				msIconObj.transform.Find("DefenseLabel").GetComponent<UILabel>().text = "[06a2cb]耐 [-]" + priDef;

				//総合コスト
				if(pilotCost != "0"){
					msIconObj.transform.Find("TotalCostLabel").GetComponent<UILabel>().text = totalCost + "(" + msCost + "+" + pilotCost + ")";
				}else{
					msIconObj.transform.Find("TotalCostLabel").GetComponent<UILabel>().text = totalCost;
				}

				//ランク
				msIconObj.transform.Find("LankLabel").GetComponent<UILabel>().text = "+" + lank;
			}else{
				msIconObj.transform.Find("AttackLabel").GetComponent<UILabel>().text = "[ff0000]攻 [-]" + priAtkSub;
				//防御
				msIconObj.transform.Find("DefenseLabel").GetComponent<UILabel>().text = "[06a2cb]耐 [-]" + priDefSub;
				//総合コスト
				msIconObj.transform.Find("TotalCostLabel").GetComponent<UILabel>().text = totalCostSub;
				//ランク
				msIconObj.transform.Find("LankLabel").GetComponent<UILabel>().text = "+" + lankSub;
			}

			//移動力
			msIconObj.transform.Find("MovementLabel").GetComponent<UILabel>().text = movement;

			//地上適性
			switch(fieldType){
			case "0":
				msIconObj.transform.Find("FieldTypeLabel").GetComponent<UILabel>().text = "宇宙 / 地上";
				break;
			case "1":
				msIconObj.transform.Find("FieldTypeLabel").GetComponent<UILabel>().text = "地上";
				break;
			case "2":
				msIconObj.transform.Find("FieldTypeLabel").GetComponent<UILabel>().text = "宇宙";
				break;
			}
			if(tabInt == 1){
				msIconObj.transform.Find("Type").gameObject.SetActive(false);
			}
			// Hands the collected ids and the new icon to the DockImage component on
			// DockImageManager. The lookup is repeated for each icon.
			GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(jsonDict, msIconObj, DockImage.For.BOTH);
		}

		// These steps must follow the loop: the grid lays out the new children, the scroll view
		// returns to the start, and SetLabelInfo can only find labels that already exist.
		UIGrid uigrid = GameObject.Find("UnitScrollView/UnitPanelGrid").GetComponent<UIGrid>();
		uigrid.Reposition();

		UIScrollView scroll = GameObject.Find("UnitScrollView").GetComponent<UIScrollView>();
		scroll.ResetPosition();

		SortManager sort = GameObject.Find("ListManager").GetComponent<SortManager>();
		sort.SetLabelSort();

		SetLabelInfo();
	}


	/// <summary>
	/// Forces the unit tab on every scene load, so the first list always uses the unit filter and
	/// sort settings.
	/// </summary>
	protected virtual void Awake() {

		PlayerPrefs.SetInt( Application.loadedLevelName + "ms_tab", 0 );

		string url = "/api/user/index";
		url = "/api/unit/index";
		ServerRequestJson request = ServerRequest.NewJsonRequest(
			GameConfig.ServerDomain + url,
			ResponseType.Text
			);
		// The cast (int)(long) requires error_code to be a JSON integer. A missing key or another
		// numeric type throws inside the callback.
		request.SuccessRequestEvent += (
			(ServerRequestJson req, IDictionary jsonResponse) => {

				// エラーの設定
				DockResponseManager.m_response = new DockResponse();
				DockResponseManager.m_response.error = new Error();
				IDictionary errorDict = req.Error;
				DockResponseManager.m_response.error.error_code = (int)((long)errorDict["error_code"]);
				DockResponseManager.m_response.error.error_message = (string)errorDict["error_message"];

				// The error is shown only when the code is nonzero and the message is non-empty. A
				// nonzero code with an empty message still falls through to storing the data.
				if ( DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty ) {
					ErrorManager.Instance.ShowError( DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, null, string.Empty );
				}
				else {

					DockResponseManager.units = jsonResponse["units"] as IList;
					DockResponseManager.pilots = jsonResponse["pilots"] as IList;
					DockResponseManager.party = jsonResponse["party"] as IList;
					CreateMSIcon();
				}
				isEnd = true;
				return;
			}
			);
		// The failure path shows an error but leaves isEnd false, so IsEnd keeps returning false.
		request.FailRequestEvent += (
			(IServerRequest loginRequest, string reason) => {
				ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
				return;
			}
			);
		StartCoroutine(
			request.Request()
			);
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}


	//ソートボタン 入力イベント
	public void OnPressedSortTabButton(){
		// The popup prefab is chosen from the current tab, so each tab's popup can offer its own
		// keys.
		SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance );

		//[ms_tab]が0の場合
		if( PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 0  ){
			Instantiate( sortPopPrefab );
		}else{
			Instantiate( sortPopPRPrefab );
		}
	}

	public void SortTabClose(){
		SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_CLOSE_POPUP.GetSoundName(), AudioClipLoader.Instance );
		// Removes the first active object tagged SortPopPanel.
		Destroy( GameObject.FindGameObjectWithTag("SortPopPanel" ) );
	}

	//MS選択状態ボタン 入力イベント
	public void OnPressedMSButton( GameObject obj ){
		
		// Toggles a selection mark on the pressed icon. Instantiate names a clone as the prefab
		// name plus "(Clone)", which is how a second press finds and removes the mark.
		SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_PUSH_MS_PILOT_ICON.GetSoundName(), AudioClipLoader.Instance );

		Transform childObj = obj.transform.Find(selectMarkPrefab.name + "(Clone)");
		if(childObj != null){
			NGUITools.Destroy(childObj.gameObject);
		}else{
			var msSelectObject = (GameObject)Object.Instantiate(selectMarkPrefab);
			msSelectObject.transform.parent = obj.transform;
			// Zero position and unit scale place the mark exactly on the icon after reparenting.
			msSelectObject.transform.localPosition = Vector3.zero;
			msSelectObject.transform.localScale = Vector3.one;
		}
	}

	//クリアボタン 入力イベント
	public void OnPressedClearButton(){
		SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance );
	}

	//決定状態ボタン 入力イベント
	public void OnPressedDecideButton(){
		SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance );	
		// The popup is created new on each press.
		GameObject popupSale = (GameObject)Instantiate( msSaleCheckPrefab );
		DockSellDecidePopup popup = popupSale.GetComponent<DockSellDecidePopup>();
		popup.Show();
	}

	/// レスポンスデータの取得が完了していればtrueを返します
	public bool IsEnd() {
		return isEnd;
	}

	///情報の内容を表示する
	public void SetLabelInfo(){
		
		int intTemp = 0;
		
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 0){	
			intTemp = PlayerPrefs.GetInt(Application.loadedLevelName + "MsInfoInt",0);
		}else if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 1){
			intTemp = PlayerPrefs.GetInt(Application.loadedLevelName + "PilotInfoInt",0);
		}
		
		UILabel infoLabel  = GameObject.FindGameObjectWithTag( "LabelInfo" ).GetComponent<UILabel>();
		
		infoLabel.text = labelInfoNameArr[intTemp].ToString();
		
		GameObject[] objlist0 = GameObject.FindGameObjectsWithTag("LvLabel");
		GameObject[] objlist1 = GameObject.FindGameObjectsWithTag("AttackLabel");
		GameObject[] objlist2 = GameObject.FindGameObjectsWithTag("DefenseLabel");
		GameObject[] objlist3 = GameObject.FindGameObjectsWithTag("TotalCostLabel");
		GameObject[] objlist4 = GameObject.FindGameObjectsWithTag("MovementLabel");
		GameObject[] objlist5 = GameObject.FindGameObjectsWithTag("FieldTypeLabel");
		GameObject[] objlist6 = GameObject.FindGameObjectsWithTag("LankLabel");
		GameObject[] objlist7 = GameObject.FindGameObjectsWithTag("MatchInfo");
		
		//レベル
		if(intTemp == 0)
		foreach(GameObject lvLabel in objlist0)
		{
			lvLabel.GetComponent<UILabel>().enabled = true;
		}else
		foreach(GameObject lvLabel in objlist0)
		{
			if(lvLabel.GetComponent<UILabel>().enabled)
			{
				lvLabel.GetComponent<UILabel>().enabled = false;
			}
		}
		
		//攻撃
		if(intTemp == 1)
		foreach(GameObject lvLabel in objlist1)
		{
			lvLabel.GetComponent<UILabel>().enabled = true;
		}else
		foreach(GameObject lvLabel in objlist1)
		{
			if(lvLabel.GetComponent<UILabel>().enabled)
			{
				lvLabel.GetComponent<UILabel>().enabled = false;
			}
		}
		
		//防御
		if(intTemp == 2)
		foreach(GameObject lvLabel in objlist2)
		{
			lvLabel.GetComponent<UILabel>().enabled = true;
		}else
		foreach(GameObject lvLabel in objlist2)
		{
			if(lvLabel.GetComponent<UILabel>().enabled)
			{
				lvLabel.GetComponent<UILabel>().enabled = false;
			}
		}
		
		//地上/宇宙
		if(intTemp == 3)
		foreach(GameObject lvLabel in objlist5)
		{
			lvLabel.GetComponent<UILabel>().enabled = true;
		}else
		foreach(GameObject lvLabel in objlist5)
		{
			if(lvLabel.GetComponent<UILabel>().enabled)
			{
				lvLabel.GetComponent<UILabel>().enabled = false;
			}
		}
		
		//総合コスト
		if(intTemp == 4)
		foreach(GameObject lvLabel in objlist3)
		{
			lvLabel.GetComponent<UILabel>().enabled = true;
		}else
		foreach(GameObject lvLabel in objlist3)
		{
			if(lvLabel.GetComponent<UILabel>().enabled)
			{
				lvLabel.GetComponent<UILabel>().enabled = false;
			}
		}
		
		//相性
		if(intTemp == 5)
		foreach(GameObject lvLabel in objlist7)
		{
			lvLabel.GetComponent<UISprite>().enabled = true;
			
			lvLabel.transform.Find("Label").GetComponent<UILabel>().gameObject.SetActive(true);
		}else
		foreach(GameObject lvLabel in objlist7)
		{
			// A MatchInfo whose sprite is already disabled is skipped, so its child Label is left
			// as it was.
			if(lvLabel.GetComponent<UISprite>().enabled)
			{
				lvLabel.GetComponent<UISprite>().enabled = false;
				
				lvLabel.transform.Find("Label").GetComponent<UILabel>().gameObject.SetActive(false);
			}
		}
		
		//ランク
		if(intTemp == 6)
		foreach(GameObject lvLabel in objlist6)
		{
			lvLabel.GetComponent<UILabel>().enabled = true;
		}else
		foreach(GameObject lvLabel in objlist6)
		{
			if(lvLabel.GetComponent<UILabel>().enabled)
			{
				lvLabel.GetComponent<UILabel>().enabled = false;
			}
		}
		
		
		//移動力
		if(intTemp == 7)
		foreach(GameObject lvLabel in objlist4)
		{
			lvLabel.GetComponent<UILabel>().enabled = true;
		}else
		foreach(GameObject lvLabel in objlist4)
		{
			if(lvLabel.GetComponent<UILabel>().enabled)
			{
				lvLabel.GetComponent<UILabel>().enabled = false;
			}
		}
		
	}
	
	/// <summary>
	/// Advances the info index of the current tab and wraps to 0 after the last entry. Example:
	/// with 8 names, index 7 becomes 0.
	/// </summary>
	public void OnPressedLabelInfo(){
		SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance );

		int intTemp = 0;
		
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 0){	
			intTemp = PlayerPrefs.GetInt(Application.loadedLevelName + "MsInfoInt",0);
		}else if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 1){
			intTemp = PlayerPrefs.GetInt(Application.loadedLevelName + "PilotInfoInt",0);
		}
		
		if(intTemp + 1 == labelInfoNameArr.Count){
			intTemp = 0;
		}else{
			intTemp++;
		}

		//タブが1の場合。
		if(
			PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 1 
			&& labelInfoNameArr[intTemp] == "地形適性"
			){
					intTemp++;
		}
		else if(
			PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 1 &&
			labelInfoNameArr[intTemp] == "移動力" 
		){
			intTemp = 0;
		}
		
		// The index is saved per tab before the redraw, so switching tabs keeps each tab's choice.
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 0){
			PlayerPrefs.SetInt(Application.loadedLevelName + "MsInfoInt",intTemp);
		}else if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 1){
			PlayerPrefs.SetInt(Application.loadedLevelName + "PilotInfoInt",intTemp);
		}
		
		SetLabelInfo();
	}

	#region private methods
	/// ローディング中のポップアップ表示
	private void ShowNowLoadingPopup() {
		GameObject settingPopupObj = (GameObject)Instantiate( nowLoadingPopupPrefab );
		nowLoadingPopup = settingPopupObj.GetComponent<NowLoadingPopup>();
		nowLoadingPopup.Show(60);
	}

	/// ローディング中のポップアップ非表示
	private void CloseNowLoadingPopup() {
		// A call without an open popup does nothing, and clearing the field afterwards makes
		// repeated calls harmless.
		if( nowLoadingPopup == null ){
			return;
		}
		// DestroyImmediate removes the popup at once rather than at the end of the frame.
		DestroyImmediate( nowLoadingPopup.gameObject );
		nowLoadingPopup = null;
	}
	#endregion
}
