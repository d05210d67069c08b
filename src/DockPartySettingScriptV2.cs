/*
 * Builds the dock screen that edits an attack party and a defense party. Awake requests all party
 * data, then fills the lower unit list, the upper party grids and the cost label once. Party data
 * lives in static lists on DockResponseManager (party, party_attack, party_defense, units), and
 * every later method reads from them. party_flag decides which list and which cost each refresh
 * uses; Update switches it when the upper scroll view centers on the other party.
 * GetPartyInfoWithCost re-requests one party for a new cost limit and, on success, rebuilds its
 * upper icons, the lower list's placement marks and the cost label, in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Evmelio.Api;
using Evmelio.Common;
using Evmelio.Util;
using Evmelio.Manager;
using Evmelio.Dock;
using FenvaTo;
using FenvaTo.ServerRequest;


public class DockPartySettingScriptV2 : AbstractDockSceneController 
{
	#region Variables
	//Inspectorに表示
	[SerializeField] GameObject upIconPrefab;
	/// <summary>
	/// Instantiated by OnPressedMSButton after the chosen unit id has been stored in PlayerPrefs
	/// under "dock_user_unit_id".
	/// </summary>
	[SerializeField] GameObject msPilotDetailedPrefab;
	/// <summary>
	/// Instantiated as is, with no further setup, by OnPressedSettingPower.
	/// </summary>
	[SerializeField] GameObject settingPowerPrefab;

	//画面更新時(起動時)に必ず0が代入される。以下変数はすべてprivate
	[SerializeField] int party_flag = 0;				//0:攻撃 1:防衛
	/// <summary>
	/// Current cost limit for the attack party, set from the user's attack energy maximum at load
	/// and from the cost string passed to GetPartyInfoWithCost.
	/// </summary>
	[SerializeField] int party_cost_attack = 0;			//攻撃コスト
	[SerializeField] int party_cost_defense = 0;		//防衛コスト
	//表示切替用
	[SerializeField] GameObject DefenceParty;
	[SerializeField] GameObject AttackParty;
	[SerializeField] GameObject LeftArrowSprite;
	[SerializeField] GameObject RightArrowSprite;
	[SerializeField] GameObject UnitScrollView;
	[SerializeField] GameObject ListManager;
	[SerializeField] GameObject AtkUpGrid;
	[SerializeField] GameObject AtkDownGrid;
	[SerializeField] GameObject DefUpGrid;
	[SerializeField] GameObject DefDownGrid;
	[SerializeField] GameObject DefenceSum;
	[SerializeField] UILabel StgPowLabel;
    [SerializeField] UICenterOnChild UpperScrollViewGrid; 	// 画面上部のスキのGrid
	/// <summary>
	/// Private copies of the serialized references, filled in Awake and read each frame by Update.
	/// </summary>
	UICenterOnChild _gridCenter;
	GameObject _leftArrowSprite;
	GameObject _rightArrowSprite;

	/// <summary>
	/// Energy maxima recorded by PartyCostSetting_Once; this class writes them nowhere else, while
	/// the current costs above can change later.
	/// </summary>
	[SerializeField] int party_cost_attack_origin = 0;
	[SerializeField] int party_cost_defense_origin = 0;
	
	#endregion





	#region Virtual Methods
	protected override void Awake()
	{
		base.Awake();
		
		_gridCenter = UpperScrollViewGrid;
		_leftArrowSprite = LeftArrowSprite;
		_rightArrowSprite = RightArrowSprite;
		
		// ドック画面で最後に表示されたのは私です
		PlayerPrefs.SetString("dock_scene_last_visited", Application.loadedLevelName);
		
		// The screen starts in the attack view with the left arrow shown and the right arrow
		// hidden, the same arrow state Update sets when party_flag becomes 0.
		LeftArrowSprite.gameObject.SetActive(true);
		RightArrowSprite.gameObject.SetActive(false);
		
		//ドック画面オープン(再スタート)時はMS一覧を常に「始動度順」で開始。
		PlayerPrefs.SetInt(Application.loadedLevelName + "ms_tab", (int)GameDataConstant.ListTab.MsList);

		//通信処理（ドック画面情報取得）
		string url = "/api/user/index";
		url = "/api/dock/party/all";
		// Units and pilots are requested only while DockResponseManager.needToGetUnitsData is
		// true, and the success handler clears it; after the first load the request becomes
		// "/api/dock/party/all?with_units=0&with_pilots=0".
		if (!DockResponseManager.needToGetUnitsData) {
			url += "?with_units=0&with_pilots=0"; //初回以外はいらない
		}
		// ローディング開始
		LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
        
		// The request is only built here; it is sent when the coroutine started at the end of
		// Awake runs.
		ServerRequestJson request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + url, ResponseType.Text);
		request.SuccessRequestEvent += (ServerRequestJson req, IDictionary jsonResponse) =>
		{
            // A new DockResponse is created for each reply, so its error fields hold only this
            // reply's values.
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();
            IDictionary error = req.Error;
            DockResponseManager.m_response.error.error_code = (int)(long)error["error_code"];
            DockResponseManager.m_response.error.error_message = (string)error["error_message"];
            // An error is shown only when the code is nonzero and the message is non-empty; the
            // handler then returns, so no data is stored and neither list is built.
            if(DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty){
                ErrorManager.Instance.ShowError((int)DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, null, string.Empty);
                return;
            }

			// The whole reply is stored first, then units are marked as loaded so later requests
			// add with_units=0&with_pilots=0.
			DockResponseManager.SetData(jsonResponse);
			DockResponseManager.needToGetUnitsData = false; //更新不要
			// All three fields point to the same list from the reply, which carries both parties;
			// UpperIconSettig and SetBlockToIcon pick entries by party_type, so this shared list
			// still works for either view.
			DockResponseManager.party = jsonResponse["party"] as IList;
			DockResponseManager.party_attack = jsonResponse["party"] as IList;
			DockResponseManager.party_defense = jsonResponse["party"] as IList;

			//ドック下部一覧生成----------------------------------------------------------------------------

			// MSダウン一覧作成
			UIDraggablePanel2 scrollView = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();
			IconManager iconManager = GameObject.Find("ListManager").GetComponent<IconManager>();
			SortManager sortManager = GameObject.Find("ListManager").GetComponent<SortManager>();
			// Taps on lower-list icons open the unit detail prefab through OnPressedMSButton.
			iconManager.onSelect = this.OnPressedMSButton;

			// Sorted unit data is captured once here; both the count given to Init and the bounds
			// check below use this same list.
			List<IDictionary> units_sorting_data = iconManager.GetUnitSortData(null, 0).ToList();
            GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>().Init(units_sorting_data.Count(),
                (item, index) => { },
			    (item, index) => {
                    // Item indexes outside the captured list are skipped without creating an icon.
                    if (index < 0 || units_sorting_data.Count() <= index) return;
                    iconManager.CreateMSIcon(units_sorting_data, item.Target, index);
                    // Each created icon immediately gets the placement marks of the party selected
                    // by party_flag.
                    SetBlockToIcon(item.Target);
                }, 
                ()=>{
                    // Passed as the last callback to Init; it resets the scroll position and
                    // refreshes the sort and info labels.
                    scrollView.ResetPosition();
                    sortManager.SetLabelSort();
                    sortManager.SetLabelInfo();
                }
            );

            // ドック上部キャラクター一覧作成
            UpperIconSettig_Once();
		
            // Costs are set after the upper grids are built; both read DockResponseManager.party
            // stored above.
            PartyCostSetting_Once();
		
		};
		
        // AddCommonEvent is attached before the request coroutine starts.
        AddCommonEvent(request);
		StartCoroutine(request.Request());
	}
	#endregion
    
	#region Call Api
	/// <summary>
	/// Example: in the attack view, after units have loaded, cost "30" sends
	/// "/api/dock/party/attack?cost=30&amp;with_units=0&amp;with_pilots=0" and sets
	/// party_cost_attack to 30 before any reply arrives.
	/// </summary>
	public void GetPartyInfoWithCost(string cost)
	{		
		LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
		string url = "/api/user/index"; 		//UserInfo
		// Both limits are saved before either is changed, so an error reply can restore them.
		int prev_cost_attack = party_cost_attack;
		int prev_cost_defense = party_cost_defense;


		//通信処理（Party情報取得）
		if(0 == party_flag){
			url = "/api/dock/party/attack?cost=" + cost;
			// int.Parse throws on a string that is not a whole number, before the cost is changed
			// or a request is created.
			party_cost_attack = int.Parse(cost);
		}
		else if(1 == party_flag){
			url = "/api/dock/party/defense?cost=" + cost;
			Debug.Log(url);

			party_cost_defense = int.Parse(cost);

		}
		if (!DockResponseManager.needToGetUnitsData) {
			// The cost query already begins with "?", so these flags are appended with "&".
			url += "&with_units=0&with_pilots=0"; //初回以外はいらない
		}
		ServerRequestJson request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + url, ResponseType.Text);
		// Loading is dismissed before the error check, so an error response also clears the
		// overlay. An error response shows the error and restores the previous cost limits.
		request.SuccessRequestEvent += (ServerRequestJson req, IDictionary jsonResponse) => {
			LoadingManager.Instance.Dismiss();

		
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();
            IDictionary error = req.Error;
            DockResponseManager.m_response.error.error_code = (int)(long)error["error_code"];
            DockResponseManager.m_response.error.error_message = (string)error["error_message"];
            if(DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty){
                party_cost_attack = prev_cost_attack;
                party_cost_defense = prev_cost_defense;
                PartyCostSetting();
                ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, null, string.Empty);
                return;
            }

			// units and pilots are replaced only when the reply carries them, so replies sent with
			// with_units=0 keep the lists from the first load.
			if(jsonResponse.Contains("units")){
				DockResponseManager.units = jsonResponse["units"] as IList;
			}
			if(jsonResponse.Contains("pilots")){
				DockResponseManager.pilots = jsonResponse["pilots"] as IList;
			}
			// party always holds the latest reply, whichever side it was requested for.
			DockResponseManager.party = jsonResponse["party"] as IList;

			// Only the matching party slot is overwritten, so the other party keeps its earlier list.
			if(party_flag == 0){
				DockResponseManager.party_attack = jsonResponse["party"] as IList;				
			}
			else if(party_flag == 1){
				DockResponseManager.party_defense = jsonResponse["party"] as IList;
			}

			//上部
			UpperIconSettig();
			
			//下部
			DownIconSetting();

			//コスト
			PartyCostSetting();
		};
		AddCommonEvent(request);
		StartCoroutine(request.Request());
	}
	#endregion






	#region Call Methods(From Request)
	/// <summary>
	/// Rebuilds only the upper grids of the party selected by party_flag. It first stops every
	/// coroutine started on this component. It then destroys "AtkIcon"-tagged objects whose
	/// grandparent (icon, grid, party panel) is the current party's panel, and recreates forward
	/// units in UpGrid and back units in DownGrid. The other party's icons stay in place.
	/// </summary>
	public void UpperIconSettig(){		
		StopAllCoroutines();   //実行コルーチンの停止
		
		//古い子要素を削除----------------------------------------------------------------------------
		GameObject[] old_parent_array = GameObject.FindGameObjectsWithTag("AtkIcon");
		
		for(int i = 0; i < old_parent_array.Length; i++)
		{
			if(party_flag == 0) {
				if(old_parent_array[i].transform.parent.transform.parent.name == "AttackParty") {
					NGUITools.Destroy(old_parent_array[i]);
				}
			}
			else if(party_flag == 1) {
				if(old_parent_array[i].transform.parent.transform.parent.name == "DefenceParty") {
					NGUITools.Destroy(old_parent_array[i]);
				}
			}
		}
		
		//上部アイコンの作成----------------------------------------------------------------------------
		GameObject upGridAtk = GameObject.Find("AttackParty/UpGrid");
		GameObject downGridAtk = GameObject.Find("AttackParty/DownGrid");
		GameObject upGridDfc = GameObject.Find("DefenceParty/UpGrid");
		GameObject downGridDfc = GameObject.Find("DefenceParty/DownGrid");
		
		//最初に設定
		IList list = DockResponseManager.party;
		if(party_flag == 0){
			list = DockResponseManager.party_attack;
		}
		else if(party_flag == 1){
			list = DockResponseManager.party_defense;
		}
		
		
		//前衛&後衛アイコン作成
		//PartyをForeachで回す
		foreach (IDictionary dict in list) {
			// Only the entry whose party_type matches the current view is used, and its power
			// value becomes that party's total label.
			if(party_flag == 0 && dict["party_type"].ToString() == "attack") {
				Debug.Log ("Case1");
				GameObject.Find("AttackSum").GetComponent<UILabel>().text = dict["power"].ToString();
				IDictionary ms_list_atk = dict["units"] as IDictionary;
				
				//UpperGrid作成
				foreach (long uu_id_atk in ms_list_atk["forward"] as IList) {
					// Each forward id yields at most one icon (see CreateIcon), and leader_unit
					// decides which frame it gets.
					CreateIcon(upGridAtk, uu_id_atk, dict["leader_unit"].ToString());
				}
				// Reposition lays out the grid once, after all of its icons have been added.
				GameObject.Find("AttackParty/UpGrid").GetComponent<UIGrid>().Reposition();
				
				//DownGrid作成
				foreach (long uu_id_atk in ms_list_atk["back"] as IList) {
					CreateIcon(downGridAtk, uu_id_atk, dict["leader_unit"].ToString());
				}
				GameObject.Find("AttackParty/DownGrid").GetComponent<UIGrid>().Reposition();

			}
			else if(party_flag == 1 && dict["party_type"].ToString() == "defense") {
				Debug.Log ("Case2");
				GameObject.Find("DefenceSum").GetComponent<UILabel>().text = dict["power"].ToString();
				IDictionary ms_list_def = dict["units"] as IDictionary;
				
				//UpperGrid作成
				foreach (long uu_id_def in ms_list_def["forward"] as IList) {
					CreateIcon(upGridDfc, uu_id_def, dict["leader_unit"].ToString());
				}
				GameObject.Find("DefenceParty/UpGrid").GetComponent<UIGrid>().Reposition();
				
				//DownGrid作成
				foreach (long uu_id_def in ms_list_def["back"] as IList) {
					CreateIcon(downGridDfc, uu_id_def, dict["leader_unit"].ToString());
				}
				GameObject.Find("DefenceParty/DownGrid").GetComponent<UIGrid>().Reposition();				
			}
		}
		
		GameObject.Find("ListManager").GetComponent<SortManager>().SetLabelInfo();
	}
	
	/// <summary>
	/// Builds both parties' upper grids from the combined list DockResponseManager.party and is
	/// called right after the first load. Unlike UpperIconSettig, it neither stops coroutines nor
	/// removes existing icons, so it relies on the grids being empty.
	/// </summary>
	public void UpperIconSettig_Once(){
		
		// 新規作成
		GameObject upGridAtk = GameObject.Find("AttackParty/UpGrid");
		GameObject downGridAtk = GameObject.Find("AttackParty/DownGrid");
		GameObject upGridDfc = GameObject.Find("DefenceParty/UpGrid");
		GameObject downGridDfc = GameObject.Find("DefenceParty/DownGrid");
		//最初に設定
		IList list = DockResponseManager.party;
		foreach (IDictionary dict in list) {
			// The branch is chosen by party_type alone, not by party_flag, so both parties are
			// filled whichever view is centered; entries of any other type are skipped.
			if(dict["party_type"].ToString() == "attack") {
				Debug.Log ("Case1");
				
				GameObject.Find("AttackSum").GetComponent<UILabel>().text = dict["power"].ToString();
				IDictionary ms_list_atk = dict["units"] as IDictionary;
				
				//UpperGrid作成
				foreach (long uu_id_atk in ms_list_atk["forward"] as IList) {
					CreateIcon(upGridAtk, uu_id_atk, dict["leader_unit"].ToString());
				}
				GameObject.Find("AttackParty/UpGrid").GetComponent<UIGrid>().Reposition();
				
				//DownGrid作成
				foreach (long uu_id_atk in ms_list_atk["back"] as IList) {
					CreateIcon(downGridAtk, uu_id_atk, dict["leader_unit"].ToString());
				}
				GameObject.Find("AttackParty/DownGrid").GetComponent<UIGrid>().Reposition();
			}
			else if(dict["party_type"].ToString() == "defense") {
				GameObject.Find("DefenceSum").GetComponent<UILabel>().text = dict["power"].ToString();
				IDictionary ms_list_def = dict["units"] as IDictionary;
				
				//UpperGrid作成
				foreach (long uu_id_def in ms_list_def["forward"] as IList) {
					CreateIcon(upGridDfc, uu_id_def, dict["leader_unit"].ToString());
				}
				GameObject.Find("DefenceParty/UpGrid").GetComponent<UIGrid>().Reposition();
				
				//DownGrid作成
				foreach (long uu_id_def in ms_list_def["back"] as IList) {
					CreateIcon(downGridDfc, uu_id_def, dict["leader_unit"].ToString());
				}
				GameObject.Find("DefenceParty/DownGrid").GetComponent<UIGrid>().Reposition();				
			}
			
		}
		
		GameObject.Find("ListManager").GetComponent<SortManager>().SetLabelInfo();
	}
	
	/// <summary>
	/// ドック下部ユニット一覧の部隊配置情報を更新する
	/// </summary>
	public void DownIconSetting()
	{
		// FindGameObjectsWithTag returns only active objects, so only list icons that currently
		// exist and are active get their placement marks refreshed for the current party.
		GameObject[] objects = GameObject.FindGameObjectsWithTag("MSListIcon");		
		foreach (GameObject obj in objects) {
			this.SetBlockToIcon(obj);
		}
	}
	#endregion



	#region Call Methods
	public void OnPressedMSButton(GameObject obj)
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		// The detail prefab receives the unit id through PlayerPrefs, so the id is stored before
		// Instantiate.
		string userUnitId = obj.GetComponent<DockUnitIcon>().userUnitId;
		PlayerPrefs.SetString("dock_user_unit_id", userUnitId);
		Instantiate(msPilotDetailedPrefab);
	}
	
	/// <summary>
	/// ドックコストの表示変更
	/// </summary>
	public void PartyCostSetting()
	{
		// The label is looked up by path on each call; values of party_flag other than 0 and 1
		// leave it unchanged.
		if(0 == party_flag){
			GameObject.Find ("SettingPower/Label").GetComponent<UILabel>().text = party_cost_attack.ToString();
		}
		else if(1 == party_flag){
			GameObject.Find ("SettingPower/Label").GetComponent<UILabel>().text = party_cost_defense.ToString();
		}
	}
	
	/// <summary>
	/// Sets both current and origin costs from the user's energy maxima.
	/// </summary>
	private void PartyCostSetting_Once()
	{
		// Both cost maxima come from the user index response held by ApiManager, not from the dock
		// reply.
		Evmelio.Api.User.Index _index_response = ApiManager.GetResponse<Evmelio.Api.User.Index>();
		Evmelio.Api.Common.GameUser _user = _index_response.user;
		int at_cost_max = _user.attack_energy_max;
		int df_cost_max = _user.defense_energy_max;
		
		//最初に設定
		IList list = DockResponseManager.party;
		// Costs are set only for party types present in the list, so an empty list leaves the
		// costs and the label as they were. The label is rewritten on each pass, so after the loop
		// it shows the cost for the current party_flag.
		foreach (IDictionary dict in list) {
			if(dict["party_type"].ToString() == "attack") {
				party_cost_attack = at_cost_max;
				party_cost_attack_origin = at_cost_max;
			}
			else if(dict["party_type"].ToString() == "defense") {
				party_cost_defense = df_cost_max;
				party_cost_defense_origin = df_cost_max;
			}
			if (0 == party_flag) {
				GameObject.Find ("SettingPower/Label").GetComponent<UILabel>().text = party_cost_attack.ToString();
			}
			else if (1 == party_flag) {
				GameObject.Find ("SettingPower/Label").GetComponent<UILabel>().text = party_cost_defense.ToString();
			}
		}
	}
	
	/// <summary>
	/// ドック総力を押したときの処理
	/// </summary>
	public void OnPressedSettingPower()
	{
		Instantiate(settingPowerPrefab);
	}
	
	/// <summary>
	/// バックボタンを押したときの処理
	/// </summary>
	public void OnPressedBackButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		BackButtonController.Instance.Pop();
	}

	/// <summary>
	/// Sets the placement marks on one list icon from the party the current view shows.
	/// party_attack and party_defense can still hold the combined list from Awake, so the
	/// party_type check picks the right entry. Each matching entry passes its forward and back id
	/// lists to SetPartyBlockInfo, in list order.
	/// </summary>
	public void SetBlockToIcon(GameObject msListIcon)
	{
		DockUnitIcon iconData = msListIcon.GetComponent<DockUnitIcon>();
		if(party_flag == 0){
			foreach (IDictionary dct in DockResponseManager.party_attack) {
				IDictionary units = dct["units"] as IDictionary;
				if(dct["party_type"].ToString() == "attack") {
					iconData.SetPartyBlockInfo(units["forward"] as IList, units["back"] as IList);
				}
			}
		}
		else if(party_flag == 1){
			foreach (IDictionary dct in DockResponseManager.party_defense) {
				IDictionary units = dct["units"] as IDictionary;
				if(dct["party_type"].ToString() == "defense") {
					iconData.SetPartyBlockInfo(units["forward"] as IList, units["back"] as IList);
				}
			}
		}
	}
	
	/// <summary>
	/// Create single MS Icon
	/// </summary>
	/// <param name="grid">Upper Grid</param>
	/// <param name="user_unit_id">User unit identifier</param>
	/// <param name="leader_unit">Leader unit.</param>
	void CreateIcon(GameObject grid, long user_unit_id, string leader_unit)
	{
		// Linear search through every loaded unit; ids are compared as text, so a long id of 1234
		// matches a stored value that prints as "1234".
		foreach(IDictionary currUnit in DockResponseManager.units) {
			if (currUnit["user_unit_id"].ToString() == user_unit_id.ToString()) {
				GameObject msIconPrefab = (GameObject) Instantiate(upIconPrefab);
				// Setting transform.parent keeps the world scale, which changes localScale under a
				// scaled grid; restoring the saved local scale keeps the icon at the prefab's
				// size.
				Vector3 msIconScale = msIconPrefab.transform.localScale;
				msIconPrefab.transform.parent = grid.transform;
				msIconPrefab.transform.localScale = msIconScale;
				
				DockUnitIcon msData = msIconPrefab.GetComponent<DockUnitIcon>();
				
				Action<GameObject> colliderAction = this.OnPressedMSButton;
				msData.CreateMSIcon(currUnit, colliderAction);
				
				// フレームのスプライトを指定
				if(leader_unit == currUnit["user_unit_id"].ToString()){
					msData.frameSprite.spriteName = "frm_unitleader_sht_v2";
				}
				else{
					msData.frameSprite.spriteName = "frm_unit_sht_v2";
				}

				// The search stops at the first matching unit, so one id never creates more than
				// one icon.
				break;
			}
		}
	}
	
	/// <summary>
	/// Swaps the "Type" child sprite between "ico_type_sly" and the range-type sprite for ms_type
	/// once a second, in an endless loop, until the coroutine is stopped (for example by
	/// StopAllCoroutines in UpperIconSettig).
	/// </summary>
	IEnumerator ShowSpecialEffets(GameObject msIcon, int ms_type)
	{
		while(true)
		{
			if(msIcon.transform.Find("Type").GetComponent<UISprite>().spriteName == "ico_type_sly")
			{
				msIcon.transform.Find("Type").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(ms_type);
			}
			else
			{
				msIcon.transform.Find("Type").GetComponent<UISprite>().spriteName = "ico_type_sly";
			}
			yield return new WaitForSeconds(1.0f);
		}
	}
    #endregion Call Methods

	
	#region Call From Editor
	// 攻撃・防衛パーティーの切り替えを監視する
	protected override void Update()
	{
		base.Update();
        // Polls the centered child every frame but acts only when the view changes side, so the
        // lower list and the cost label refresh once per switch. Example: dragging from attack to
        // defense sets party_flag to 1, hides the left arrow and shows the right one.
        if(_gridCenter.centeredObject.name == "AttackParty") {
			if(1 == party_flag){
				party_flag = 0;
				_leftArrowSprite.SetActive(true);
				_rightArrowSprite.SetActive(false);
				DownIconSetting();
				PartyCostSetting();
			}
        }
        else if(_gridCenter.centeredObject.name == "DefenceParty" && party_flag == 0) {
			party_flag = 1;
			_leftArrowSprite.SetActive(false);
			_rightArrowSprite.SetActive(true);
			DownIconSetting();
			PartyCostSetting();
        }
	}
	
	/// <summary>
	/// 右ボタン押下時、防衛パーティーをセンターに置く
	/// </summary>
	public void OnPressedRightBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		// This only moves the view; Update notices the new centered child and performs the party
		// switch.
		UpperScrollViewGrid.CenterOn(DefenceParty.transform);
	}

	/// <summary>
	/// 左ボタンクリック時、攻撃パーティーをセンターに置く
	/// </summary>
	public void OnPressedLeftBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		UpperScrollViewGrid.CenterOn(AttackParty.transform);
	}
	#endregion

}
