/*
 * Manages the single tournament party editor on top of the mission party base class. Start reads
 * the time type from the scene argument. The raw-response listener takes power and pilots from
 * DockResponseManager.tournament_parties, and UpperIconSettig or UpperIconSettigByAuto turn those
 * parties into unit icons in the Party1 slot grids. TotalCostSet then recomputes the labels and
 * console stats from every "AtkIcon"-tagged icon. SendConfirmRequest posts the formation, and
 * SendAutoOrderRequest fetches an automatic formation before running AutoSet. Much of the shared
 * state, such as the leader ids, totalCost and the front and back counts, is held in fields of the
 * base class.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Evmelio.Api.Dock.Tournament;

public class TournamentPartyManager : MissionPartyManager
{
    [SerializeField]
    protected GameObject _autoOptionWindow;

    [SerializeField]
    protected GameObject _rentalUnitIconPrefab;

    [SerializeField]
    protected SortManager _sortManager;

    [SerializeField]
    protected DockImage _dockImage;

    [SerializeField]
	protected RentalUnitDetailPopup _pfRentalUnitDetailPopup;

    [SerializeField]
    protected GameObject[] _goGrids;

    [SerializeField]
    protected GameObject[] _goPlaceables;

	/// <summary>
	/// Sent as field_type in the auto-order request.
	/// </summary>
	protected int _selectedFieldType = 0;
	protected int _selectedRarity = 0;
	protected AutoOptionDialog.TYPE_ARRANGEMENT _selectedArrangement;

	/// <summary>
	/// The rental unit's icon is kept out of ClearParty's deletion, so it survives a party reset.
	/// </summary>
	protected IDictionary _rentalUnit;
	protected DockUnitIcon _rentalUnitIcon;

	private PartyUnitCounterScript _partyUnitCounter;
	private UIGrid _grid;
	/// <summary>
	/// Stays 0 unless the scene argument parses as an integer; it is sent as time_type on confirm.
	/// </summary>
	private int _timeType = 0;

	public GameObject _tournamentParty;

    protected override void Awake()
    {
		// Listeners are registered before base.Awake runs. The centred object name is set after
		// it.
		AddRawResponseListener(OnRawReponse);
		AddStartRequestErrorListener(OnStartErrorReponse);
        
		base.Awake();

		_lastCenteredObjectName = _tournamentParty.name;
    }

	protected override void Start()
    {
		base.Start ();
		_partyUnitCounter = _parties [0].GetComponent <PartyUnitCounterScript> ();
		_grid = _partyUnitCounter.GetComponentInParent<UIGrid>();

		// int.TryParse writes 0 on failure. For example, "2" gives 2, and "abc" leaves _timeType
		// at 0.
		var arg = LoadTargetControl.GetArguments ();
		if (!string.IsNullOrEmpty (arg)) {
			int.TryParse (arg, out _timeType);
		}
		SetEnabledMissionButton(saveButton, true);
	}

	protected override void OnEnable()
	{
		// Set before base.OnEnable so that the enable path sees that unit data must be fetched
		// again.
		DockResponseManager.needToGetUnitsData = true;
		base.OnEnable ();
		SetEnabledMissionButton (saveButton, true);
	}

	protected virtual void OnDisable()
	{
		ClearParty ();
	}


    public override void ClearParty()
    {
		// Only icons whose great-grandparent name starts with "Party" are removed, so icons in
		// other lists stay.
		GameObject[] tagObj = GameObject.FindGameObjectsWithTag("AtkIcon");
		foreach (GameObject g in tagObj) {
			var obj = g.transform.parent.parent.parent.gameObject;
			if (obj.name.StartsWith ("Party")) {
				var icon = g.GetComponent <DockUnitIcon>();
				if (icon != _rentalUnitIcon) {
					// Retagging first takes the icon out of later "AtkIcon" searches at once, even
					// though Unity destroys the object only at the end of the frame.
					g.tag = "Untagged";
					NGUITools.Destroy (g);
				}
			}
		}

		party1_reader_unit_id = string.Empty;
		party2_reader_unit_id = string.Empty;
		party3_reader_unit_id = string.Empty;
		// Resets selection to party 1 and zeroes the cost and the original front and back counts;
		// the icon builders add to these counts.
		party_flag = 1;
		totalCost = 0;
		originalFrontCount = 0;
		originalBackCount = 0;
    }

    public override void SetParty()
    {
        // The order matters: leader and cost data must be current before icons and slots are
        // rebuilt. The button states come last because they depend on the rebuilt party.
        LeaderChk();
        CheckPartyHasNoMS();
		TotalCostSet();

		DownIconSetting();
        ResetSlots();
        InvalidateSlots();
        PartyChangeFlgTrue();
		// Save is enabled only when the party differs from its loaded state. The dissolve button
		// state is checked with index -1.
		SetEnabledMissionButton(saveButton, CheckPartyHasChanged());
		SetEnabledMissionButton(dissolveButton, CheckNeedForDissolveButton(-1));
    }

	protected void OnStartErrorReponse(Error error_)
	{
		// If the request cannot start, the whole parent object of this editor is hidden.
		transform.parent.gameObject.SetActive (false);
	}

	protected void OnRawReponse(string rawResponse_)
	{
		IList responseList = DockResponseManager.tournament_parties;
		// Only the first party is read. Its power defaults to 0 when the key is missing or does
		// not parse, and the same value goes to both _powers[0] and the console.
		IDictionary response1 = responseList [0] as IDictionary;

		var power1 = 0;
		if (response1.Contains ("power")) {
			int.TryParse (response1["power"].ToString (), out power1);
		}
		_powers [0] = power1;

		_dockMissionPartyConsole.power = power1;
		
		DockResponseManager.BuildActivePilotList (responseList);
	}

	public override void SendConfirmRequest()
    {
		var jsonRequest = new List<object>();

		// ----------- Party JSON -----------
		GameObject partyGameObject = _parties [0];
		var unitCounter = partyGameObject.GetComponent <PartyUnitCounterScript> ();
		var dockIconUnitDatas = unitCounter.GetDockIconUnitDatas ();

		// --------- Array of units ---------
		int formation_num = 0;
		var formation = new List<object>();
		// position is the 1-based slot index and counts empty slots too. For example, slots [A,
		// empty, B] send A at position 1 and B at position 3; the empty slot sends nothing.
		foreach (var dockIconUnitData in dockIconUnitDatas)
		{
			var unit = new Dictionary<string, long>();
			if (dockIconUnitData != null)
			{
				unit.Add("position", formation_num + 1);
				unit.Add("ms", dockIconUnitData.userUnitId);
				// The pilot id is passed through its string form so that it can be parsed as a
				// long.
				unit.Add("pilot", Int64.Parse(dockIconUnitData.userPilotId.ToString()));
			}
			if (unit.Count > 0)
			{
				formation.Add(unit);
			}
			formation_num++;
		}
			
		// --------- Array of Party ---------
		var party = new Dictionary<string, object>();
		// With no leader chosen, leader_unit is sent as 0; otherwise the leader id string must
		// parse as a long.
		long leader = 0;
		if (_leaderUnitIds [0] != string.Empty) {
			leader = Int64.Parse (_leaderUnitIds [0]);
		}
		party["leader_unit"] = leader;
		party["formation"] = formation;
		party["time_type"] = _timeType;
		jsonRequest.Add(party);

		// ----------- Execute ------------
		Evmelio.Manager.ApiManager.AddResponseListener<TournamentUnit>(OnConfirmResponse);
		// The response goes to OnConfirmResponse, which opens a web view only when it carries a
		// URL.
		Evmelio.Manager.ApiManager.StartRequest<TournamentUnit>(jsonRequest, null, true, true, false, true, null, false);
    }

    public override void OnPressedAutoOrder()
    {
        // Auto order only opens a confirmation popup here; the request itself is sent by
        // SendAutoOrderRequest.
        GameObject.Instantiate(autoSetCheckedPopupPrefab);
    }

	public override void SendAutoOrderRequest()
	{
		Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null,
			"Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);

		string path = "/api/user/index";
		// Paths that already start with "/api" are used as formatted. Other paths get "/api/dock"
		// in front. For example, "/party/auto/{0}" becomes "/api/dock/party/auto/1".
		if (apiPathAuto.StartsWith ("/api")) {
			path = string.Format (apiPathAuto, 1);
		} else {
			path = "/api/dock" + string.Format (apiPathAuto, 1);
		}
		var request = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest ( FenvaTo.GameConfig.ServerDomain + path, FenvaTo.ServerRequest.ResponseType.Text, 0, 30, true);
		request.SuccessRequestEvent += ( req, jsonResponse) => {
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();

			var dic = req.Error;
			// The error code arrives as a boxed long and is narrowed to int.
			DockResponseManager.m_response.error.error_code = (int)(long)dic["error_code"];
			DockResponseManager.m_response.error.error_message = (string)dic["error_message"];

			// An error is shown only when the code is nonzero and the message is non-empty.
			// Otherwise the response is treated as success.
			if( DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
			{
				Evmelio.Common.SingletonMonoBehaviour <ErrorManager>.Instance.ShowError( DockResponseManager.m_response.error.error_code,
					DockResponseManager.m_response.error.error_message, null, string.Empty);
			}else{
				// The new parties are stored before ClearParty and AutoSet, because AutoSet
				// rebuilds the icons from DockResponseManager.tournament_parties.
				DockResponseManager.tournament_parties = jsonResponse["tournament_parties"] as IList;
				DockResponseManager.user = jsonResponse["user"] as IDictionary;
				ClearParty ();
				// Passing 1 lets AutoSet continue while one tagged icon remains, such as the
				// rental icon that ClearParty keeps.
				StartCoroutine(AutoSet (1));
			}
		};
		
		request.FailRequestEvent += ( loginRequest, reason) =>
		{
			Evmelio.Common.SingletonMonoBehaviour <LoadingManager>.Instance.Dismiss ();
			Evmelio.Common.SingletonMonoBehaviour <ErrorManager>.Instance.ShowError( ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
		};

		WWWForm form = new WWWForm ();
		// The field type travels as a JSON string in the form field "input", for example
		// {"field_type":0}.
		var fieldObject = new Dictionary<string, object>() {
			{ "field_type", _selectedFieldType},
		};
		var input = MiniJSON.Json.Serialize(fieldObject);
		form.AddField ("input", input);
		StartCoroutine(request.Request(form));
	}

	protected override void InvalidateSlots()
	{
		// 無効化されたIconの非表示
		for (int i = 0; i < _goGrids.Length; i++) {
			// _goPlaceables is indexed in step with _goGrids, so both arrays need the same length.
			if (_goGrids [i].transform.childCount == 0) {
				_goPlaceables [i].SetActive (false);
			}
		}
	}

	/// <summary>
	/// Makes every grid visible and hides every placeable marker, so InvalidateSlots starts from a
	/// known state.
	/// </summary>
	protected override void ResetSlots()
	{
		for (int i = 0; i < _goGrids.Length; i++) {
			_goGrids [i].SetActive (true);
			_goPlaceables [i].SetActive (false);
		}
	}

	protected override IEnumerator AutoSet(int count = 0)
	{
		// これで生成破棄が終わるのを待つ
		while( GameObject.FindGameObjectsWithTag("AtkIcon").Length > count ) {
			yield return null;
		}

		ResetSlots ();

		var partyIndex = 0;
		// Each party's leader id is stored by its index before the icons are created, so
		// CreateIcon can mark leaders.
		foreach (IDictionary o in DockResponseManager.tournament_parties) {
			SetPartyLeaderUnitIdStr (partyIndex, o ["leader_unit"].ToString ());
			partyIndex++;
		}
		_dockMissionPartyConsole.ClearInfo ();

		UpperIconSettigByAuto ();
		DownIconSetting ();
		TotalCostSet ();
		SetParty ();
		// With count 1, as from auto order, save stays enabled even when the total cost is 0.
		SetEnabledMissionButton (saveButton, totalCost > 0 || count > 0);
        _sortManager.SetLabelInfo();

		Evmelio.Common.SingletonMonoBehaviour <LoadingManager>.Instance.Dismiss ();
	}

	protected override void SetPartyInfoData(IDictionary jsonResponse)
	{
		// Units and parties are replaced only when the response has tournament parties; the
		// refetch flag is set either way.
		if (jsonResponse.Contains ("tournament_parties")) {
			var parties = jsonResponse ["tournament_parties"] as IList;
			var party = parties [0] as IDictionary;

			DockResponseManager.units = jsonResponse["units"] as IList;
			DockResponseManager.tournament_parties = jsonResponse ["tournament_parties"] as IList;
            DockResponseManager.needToGetUnitsData = true;
		}

		DockResponseManager.needToGetUnitsData = true;
	}

	protected override void TotalCostSet()
	{
		// This local shadows the totalCost field; it is copied into the field after the loop.
		var totalCost = 0;
		var totalPower = 0;
		var totalDefense = 0;
		var totalSpeed = 0;
		var totalCost1 = 0f;
		var totalMove = 0f;
		var moveForCal = 0f;
		var party1Cost = 0;

		UnityEngine.GameObject.Find("MapWeapon/Label").GetComponent<UILabel>().text = "なし";
		UnityEngine.GameObject.Find("LeaderSkill/Label").GetComponent<UILabel>().text = "なし";

		var arrayTag = UnityEngine.GameObject.FindGameObjectsWithTag("AtkIcon");
		DockUnitIcon unitIcon = null;
		IDictionary unit = null;

		// Icons whose unit is not in DockResponseManager are skipped and add nothing.
		foreach (var icon in arrayTag)
		{
			unitIcon = icon.GetComponent<DockUnitIcon>();
			unit = DockResponseManager.GetUnitByUnitUserId(unitIcon.userUnitId);
			if (unit == null)
			{
				continue;
			}

			// party1のcostだけ別で取得
			if (icon.transform.parent.parent.parent.name == "Party1")
			{
				party1Cost += Int32.Parse(unit["total_cost"].ToString());
				moveForCal += float.Parse(unit["movement"].ToString());
			}

			totalCost += Int32.Parse(unit["total_cost"].ToString());
			totalCost1 += float.Parse(unit["movement"].ToString());
			totalPower += Int32.Parse(unit["power"].ToString());
			totalDefense += Int32.Parse(unit["defense"].ToString());
			totalSpeed += Int32.Parse(unit["speed"].ToString());
			totalMove += float.Parse(unit["movement"].ToString());
			moveForCal += 0.000001f;
		}

		// Searches for the Party1 leader. Its force skill name goes to the map-weapon label, and
		// the skill of the pilot whose user_unit_id matches the unit's pilot_id goes to the
		// leader-skill label. When either is missing, the placeholder set above stays.
		foreach (IDictionary unit1 in DockResponseManager.units)
		{
			if (unit1["user_unit_id"].ToString() == this.party1_reader_unit_id)
			{
				if (unit1["force_skill"] != null)
				{
					var forceSkill = unit1["force_skill"] as IDictionary;
					UnityEngine.GameObject.Find("MapWeapon/Label").GetComponent<UILabel>().text = forceSkill["name"].ToString();
				}
				if (unit1["pilot_id"].ToString() != "0")
				{
					foreach(IDictionary pilot in DockResponseManager.pilots)
					{
						if (unit1["pilot_id"].ToString() == pilot["user_unit_id"].ToString())
						{
							if (pilot["pilot_skill"] != null)
							{
								var pilotSkill = pilot["pilot_skill"] as IDictionary;
								UnityEngine.GameObject.Find("LeaderSkill/Label").GetComponent<UILabel>().text = pilotSkill["name"].ToString();
							}
							break;
						}
					}
				}
				break;
			}
		}
		// Party1のCostをSetする
		UnityEngine.GameObject.Find("Cost/Label").GetComponent<UILabel>().text = string.Format("{0}", party1Cost);
		// The movement rate is shown floored. For example, Party1 movements 3.5 and 2.0 display as
		// 5.
		UnityEngine.GameObject.Find("MovementRate/Label").GetComponent<UILabel>().text = string.Format("{0}", Math.Floor(moveForCal));

		// Partyの総合パワー
		_dockMissionPartyConsole.power = totalPower;
		_dockMissionPartyConsole.defense = totalDefense;
		_dockMissionPartyConsole.speed = totalSpeed;
		_dockMissionPartyConsole.cost = totalCost;
		_dockMissionPartyConsole.move = totalMove;

		this.totalCost = totalCost;

		var text = "";
		// A total that fails the check is wrapped in an NGUI red color tag. For example, cost 0
		// with a maximum of 120 shows "[ff0000]0[-]/120".
		if (CheckTotalCostIsOkay()) {
			text = totalCost.ToString() + "/" + DockResponseManager.user[ "attack_energy_max" ].ToString();
		} else {
			text = "[ff0000]" + totalCost.ToString() + "[-]/" + DockResponseManager.user[ "attack_energy_max" ].ToString();
		}
		GameObject.Find("Party1/CommandRate/total_cost").GetComponent<UILabel>().text = text;
	}

	public override void UpperIconSettig()
	{
		// AutoSetのcoroutineが残っているとGridがNULLになるので
		StopAllCoroutines ();
		partyUserUnitIds.Clear ();
		foreach( IDictionary party in DockResponseManager.tournament_parties ) {
			var forward_count = 0;
			var back_count = 0;
			// Create Unit icons to tournament party slots
			var units = party ["units"] as IList;
			foreach( IDictionary unit in units ) {
				var position = 0;
				// position is 1-based: 1 to 3 count as forward, and higher values count as back.
				// For example, position 4 goes to grid index 3 and adds one to back_count.
				int.TryParse( unit ["position"].ToString (), out position );
				var user_unit_id = unit ["ms_unit_id"].ToString ();
				var is_forward = position <= 3;
				var parent_grid = _partyUnitCounter.GetGridAt( position - 1 );
				var iconObject = CreateUnitIcon( parent_grid, user_unit_id );
				var frontController = iconObject.GetComponent <MissionDownIconScript> ();
				frontController.pilotSelectLevel = "DockTournamentPilotSelect";
				partyUserUnitIds.Add( user_unit_id );
				if (is_forward) {
					forward_count++;
				} else {
					back_count++;
				}
			}
			// Counts are added to the originals rather than assigned, so ClearParty must zero them
			// before a rebuild.
			originalFrontCount += forward_count;
			originalBackCount += back_count;
		}
	}

	// 自動編成設定時のユニットアイコン生成処理
	protected void UpperIconSettigByAuto()
	{
		// AutoSetのcoroutineが残っているとGridがNULLになるので
		StopAllCoroutines ();
		partyUserUnitIds.Clear ();

		var parties = DockResponseManager.tournament_parties;
		// Only the first party is used. Its units come as "forward" and "back" lists of long ids.
		var party1 = parties [0] as IDictionary;
		var front_count = 0;
		var back_count = 0;
		var units_hash = party1 ["units"] as IDictionary;
		// Create Unit icons to tournament party slots
		var front_list = units_hash ["forward"] as IList;
		foreach (long user_unit_id in front_list) {
			// Slot names follow the order in the lists. For example, the second forward unit goes
			// to "Party1/Slot_A2/Grid", and the first back unit goes to "Party1/Slot_B1/Grid".
			var front_parent_name = string.Format( "Party{0}/Slot_A{1}/Grid", 1, front_count + 1 );
			var front_slot = GameObject.Find (front_parent_name);
			CreateIcon (front_slot, user_unit_id.ToString());
			partyUserUnitIds.Add( user_unit_id.ToString () );
			front_count++;
		}
		// Create Unit icons to back slots
		var back_list = units_hash ["back"] as IList;
		foreach (long user_unit_id in back_list) {
			var back_parent_name = string.Format( "Party{0}/Slot_B{1}/Grid", 1, back_count + 1 );
			var back_slot = GameObject.Find (back_parent_name);
			CreateIcon (back_slot, user_unit_id.ToString());
			partyUserUnitIds.Add( user_unit_id.ToString () );
			back_count++;
		}
		originalFrontCount += front_count;
		originalBackCount += back_count;
	}

	// TournamentVS用のユニットアイコン生成
	protected GameObject CreateUnitIcon(UIGrid uiGrid_, string user_unit_id)
	{
		foreach (IDictionary unitObj in DockResponseManager.units) {
			if (unitObj ["user_unit_id"].ToString() == user_unit_id) {
				// Returns null when no unit has the given id; callers then get no icon.
				var obj = GameObject.Instantiate(upIconPrefab) as GameObject;

				// The prefab scale is saved and restored, because assigning transform.parent keeps
				// the world scale and so changes the local scale.
				var tempScale = obj.transform.localScale;
				var pilot_id = GetPilotIdByUnit( unitObj );

				obj.transform.parent = uiGrid_.transform;
				obj.transform.localScale = tempScale;
				obj.transform.localRotation = Quaternion.identity;
				obj.transform.localPosition = Vector3.zero;

				// The drag-scroll component is removed, so the icon does not scroll the list it
				// was created from.
				GameObject.Destroy(obj.GetComponent<UIDragScrollView>());

				var iconController = obj.GetComponent <DockUnitIcon> ();
				iconController.CreateMSIcon( unitObj, null, null, pilot_id );

				iconController.frameSprite.spriteName = "frm_unit_sht_v2";
				// Any unit that matches one of the three party leader ids gets the leader frame
				// instead of the normal frame.
				if( iconController.userUnitId == party1_reader_unit_id ||
				    iconController.userUnitId == party2_reader_unit_id ||
				    iconController.userUnitId == party3_reader_unit_id ) {
					iconController.frameSprite.spriteName = "frm_unitleader_sht_v2";
				}
				uiGrid_.Reposition ();

				return obj;
			}
		}

		return null;
	}

	private void OnConfirmResponse( Evmelio.Api.Common.ResponseBase response_ )
	{
		// With no URL, the confirm response does nothing else.
		if (!string.IsNullOrEmpty (response_.url)) {
			LoadTargetControl.LoadTarget ("webview:"  + response_.url, false, true, true);
		}
	}

	protected override bool CheckTotalCostIsOkay()
	{
		// Only a positive total passes. No upper limit, such as attack_energy_max, is checked
		// here.
		if (totalCost <= 0) {
			return false;
		}

		return true;
	}

	// 部隊解散
    public override void OnPressedDelPartyBtn()
    {
		// The message names the current party_flag. Choosing yes clears the icons, refreshes the
		// party state and clears the console info. Choosing no does nothing.
		CommonYesNoPopup.OpenPopup ("[00FFFF]部隊" + party_flag + " [-]を解散します。\nよろしいですか？", string.Empty
			, () => {
				ClearParty ();
				SetParty ();
				console.ClearInfo ();
			}, null, NGUIText.Alignment.Automatic, NGUIText.Alignment.Automatic, string.Empty, string.Empty);
    }
}
