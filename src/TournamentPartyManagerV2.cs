/*
 * Drives a tournament party formation screen on top of MissionPartyManager: it builds unit icons
 * from the shared DockResponseManager data (tournament_parties, units, pilots, user), totals costs
 * and leader details into labels, and sends the chosen formation to the server. Manual layout goes
 * through UpperIconSettig and CreateUnitIcon, placing each unit by its position 1 to 6. Auto
 * ordering posts a field type, stores the returned parties, clears current icons and runs AutoSet
 * to lay the forward and back lists into _goGrids. Icons are found through the "AtkIcon" tag, so
 * clearing untags them before cost totals are recomputed. Confirming reads slot data from the
 * first party and may open a web view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenvaTo;
using FenvaTo.ServerRequest;
using UnityEngine;

public class TournamentPartyManagerV2 : MissionPartyManager {
	[SerializeField] protected GameObject _autoOptionWindow;	// 自動編成条件指定画面
	[SerializeField] protected GameObject _rentalUnitIconPrefab;	// レンタルユニットアイコンプレハブ
	[SerializeField] protected SortManager _sortManager;	// ソートマネージャ
	[SerializeField] protected DockImage _dockImage;
	[SerializeField] protected GameObject _pfDockDetailPopupPrefab2;
	[SerializeField] protected RentalUnitDetailPopup _pfRentalUnitDetailPopup;
	[SerializeField] protected GameObject[] _goGrids;
	[SerializeField] protected GameObject[] _goPlaceables;
	/// <summary>
	/// Sent as "field_type" in the auto-order request body.
	/// </summary>
	protected int _selectedFieldType;	// 自動編成： 選択されたフィールドタイプ
	protected int _selectedRarity;	// 自動編成件： 選択されたレアリティ
	protected AutoOptionDialog.TYPE_ARRANGEMENT _selectedArrangement;	// 自動編成条件： 編成条件
	protected IDictionary _rentalUnit = null;	// レンタルユニット
	/// <summary>
	/// ClearParty leaves this icon in place when it removes the other party icons.
	/// </summary>
	protected DockUnitIcon _rentalUnitIcon = null;	// レンタルユニットアイコン
	
	[SerializeField]
	private UILabel mapWeaponLabel = null;
	[SerializeField]
	private UILabel leaderSkillLabel = null;
	[SerializeField]
	private UILabel costLabel = null;
	[SerializeField]
	private UILabel movementRateLabel = null;
	[SerializeField]
	private UILabel totalCostLabel = null;

	/// <summary>
	/// Counter on the first party object, whose grids UpperIconSettig fills by position.
	/// </summary>
	private PartyUnitCounterScript _partyUnitCounter;
	private UIGrid _grid;
	/// <summary>
	/// Sent as "time_type" with the confirmed formation; it stays 0 when no load argument is given
	/// or it does not parse.
	/// </summary>
	private int _timeType = 0;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake() 
	{
		// Listeners are added before base.Awake so they are in place before the base class starts
		// any request.
		AddRawResponseListener(this.OnRawReponse);
		AddStartRequestErrorListener(OnStartErrorReponse);
		base.Awake();
	}

	/// <summary>
	/// 開始
	/// </summary>
	protected override void Start()
	{
		base.Start();
		// Only the first party object is used; the cached counter supplies the per-position grids.
		_partyUnitCounter = _parties[0].GetComponent<PartyUnitCounterScript>();
		_grid = _partyUnitCounter.GetComponentInParent<UIGrid>();

		string number_ = LoadTargetControl.GetArguments();
		if (!string.IsNullOrEmpty(number_))
		{
			int.TryParse(number_, out _timeType);
		}

		SetEnabledMissionButton(saveButton, true);
		
	}

	/// <summary>
	/// 開始する
	/// </summary>
	protected override void OnEnable() 
	{
		// The flag is raised before base.OnEnable runs, so the enable logic sees that unit data
		// must be fetched again.
		DockResponseManager.needToGetUnitsData = true;
		base.OnEnable();
		SetEnabledMissionButton (saveButton, true);
	}

	protected virtual void OnDisable()
	{
		// パーティをクリア
		ClearParty();
	}

	/// <summary>
	/// パーティをクリア
	/// </summary>
	public override void ClearParty() 
	{
		// Party-side icons sit three levels below their party root, so the great-grandparent's
		// name tells party icons from list icons.
		GameObject[] icons_ = GameObject.FindGameObjectsWithTag("AtkIcon");
		foreach(GameObject icon_ in icons_){
			GameObject party_ = icon_.transform.parent.parent.parent.gameObject;
			if(party_.name.StartsWith("Party", StringComparison.Ordinal)){		// 編成側のアイコン群
				DockUnitIcon du_ = icon_.GetComponent<DockUnitIcon>();
				if(du_ != _rentalUnitIcon){	// レンタルアイコンはそのまま
					// Untagging first stops later "AtkIcon" searches, such as TotalCostSet or
					// AutoSet, from counting an icon whose destruction has not yet happened.
					icon_.tag = "Untagged";
					NGUITools.Destroy(icon_);
				}
			}
		}
		// Leader ids, party flag, costs and front/back counts go back to their start values so the
		// next layout can rebuild them; the Upper methods add to the front/back counts.
		party1_reader_unit_id = string.Empty;
		party2_reader_unit_id = string.Empty;
		party3_reader_unit_id = string.Empty;
		party_flag = 1;
		totalCost = 0;
		originalFrontCount = 0;
		originalBackCount = 0;
	}

	/// <summary>
	/// パーティをセットする
	/// </summary>
	public override void SetParty() 
	{
		LeaderChk();
		TotalCostSet();
        DownIconSetting();
		ResetSlots();
		InvalidateSlots();
		SetEnabledMissionButton(saveButton, true);
	}

	/// <summary>
	/// エラー時
	/// </summary>
	/// <param name="error_"></param>
	protected void OnStartErrorReponse(Error error_)
	{
		gameObject.transform.parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// 生レスポンス
	/// </summary>
	protected void OnRawReponse(string rawResponse_)
	{
		// Only the first tournament party is read; a missing or non-numeric "power" leaves the
		// power at 0.
		IList parties = DockResponseManager.tournament_parties;
		IDictionary party1 = parties[0] as IDictionary;
		int powerValue =
			0;
		if (party1.Contains("power"))
		{
			int.TryParse (party1 ["power"].ToString (), out powerValue);
		}
		_powers [0] = powerValue;
		_dockMissionPartyConsole.power = powerValue;

		DockResponseManager.BuildActivePilotList(parties);
	}

	/// <summary>
	/// 編成確定依頼
	/// </summary>
	public override void SendConfirmRequest()
	{
		// The request argument is a one-element list holding a dictionary of "formation" and
		// "time_type".
		List<object> unitIdsAndPilots_ = new List<object>();

		GameObject party_ = _parties[0];
		PartyUnitCounterScript ucs_ = party_.GetComponent<PartyUnitCounterScript>();
		DockIconUnitData[] udatas_ = ucs_.GetDockIconUnitDatas();
		int i = 0;

		// formation格納用リスト
		var formationList = new List<object>() ;
		foreach (DockIconUnitData udata_ in udatas_)
		{
			Dictionary<string, long> dic_ = new Dictionary<string, long>();
			// Empty slots add nothing, but i still advances, so positions stay tied to slots:
			// slots [A, empty, B] send positions 1 and 3.
			if (udata_ != null)
			{
				dic_.Add("position", i + 1);
				dic_.Add("ms", udata_.userUnitId);
				dic_.Add("pilot", long.Parse(udata_.userPilotId.ToString()));
			}
			if (dic_.Count > 0)
			{
				formationList.Add(dic_);
			}
			++i;
		}
		
		var battleInfo = new Dictionary<string, object>();
		battleInfo["formation"] = formationList;
		battleInfo["time_type"] = _timeType;
		unitIdsAndPilots_.Add(battleInfo);

		Evmelio.Manager.ApiManager.AddResponseListener<Evmelio.Api.Dock.Tournament.TournamentUnit>(this.OnConfirmResponse);
		Evmelio.Manager.ApiManager.StartRequest<Evmelio.Api.Dock.Tournament.TournamentUnit>(unitIdsAndPilots_, null, true, true, false, true, null, false);
	}

	/// <summary>
	/// 自動編成警告画面表示
	/// </summary>
	public override void OnPressedAutoOrder()
	{
		// This only opens the confirmation popup; the request itself is sent by
		// SendAutoOrderRequest.
		GameObject.Instantiate(this.autoSetCheckedPopupPrefab);
	}


	/// <summary>
	/// 自動編成依頼
	/// </summary>
	public override void SendAutoOrderRequest()
	{
		// ローディング表示
		LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false);

        string url = "/api/user/index";
        // The starting value is always replaced: the auto path, formatted with 1, is used as is
        // when it already starts with "/api", and otherwise gets "/api/dock" in front.
        url = apiPathAuto.StartsWith("/api", StringComparison.Ordinal) ?
            string.Format(apiPathAuto, 1) : 
            "/api/dock" + string.Format(apiPathAuto, 1);
		// 送信
		ServerRequestJson jsonRequest = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + url, ResponseType.Text);
		// 成功
		jsonRequest.SuccessRequestEvent += delegate(ServerRequestJson apiJson, IDictionary jsonResponse) {
			DockResponseManager.m_response = new DockResponse ();
			DockResponseManager.m_response.error = new Error ();

			IDictionary dic = apiJson.Error;
			DockResponseManager.m_response.error.error_code = (int)(long)dic ["error_code"];
			DockResponseManager.m_response.error.error_message = (string)dic ["error_message"];

			// The error popup appears only when the code is non-zero and the message is non-empty;
			// otherwise the response is treated as success.
			if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
				ErrorManager.Instance.ShowError (
					DockResponseManager.m_response.error.error_code, 
					DockResponseManager.m_response.error.error_message
				);
			}
			else{
                DockResponseManager.tournament_parties = jsonResponse["tournament_parties"] as IList;
				DockResponseManager.user = jsonResponse["user"] as IDictionary;
				// The old icons are cleared before AutoSet(1), which waits until their tagged
				// count falls before building the new layout.
				ClearParty ();
				StartCoroutine(AutoSet (1));
			}
		};
		// 失敗
		jsonRequest.FailRequestEvent += delegate(IServerRequest loginRequest, string error)
		{
			LoadingManager.Instance.Dismiss();
			ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, error);
		};

        // 入力内容をセットする
        WWWForm form = new WWWForm();

        // The request body is a form field "input" holding JSON with the selected field type.
        string strJson = MiniJSON.Json.Serialize(new Dictionary<string, object>()
        {
            {  "field_type", _selectedFieldType },
        });
        form.AddField("input", strJson);

        StartCoroutine(jsonRequest.Request(form));
	}

	/// <summary>
	/// 設定されていないパーティアイコンスロットを隠す
	/// </summary>
	protected override void InvalidateSlots() 
	{
		// _goGrids and _goPlaceables are parallel arrays; each grid with no child icon gets its
		// placeable marker hidden.
		for (int i = 0; i < _goGrids.Length; i++) 
		{
			if(_goGrids[i].transform.childCount == 0)
			{
				_goPlaceables[i].SetActive (false);
			}
		}
	}

	/// <summary>
	/// パーティアイコンスロットをリセットする
	/// </summary>
	protected override void ResetSlots() 
	{
		for (int i = 0; i < _goGrids.Length; i++) 
		{
			_goGrids[i].SetActive (true);
			_goPlaceables[i].SetActive (false);
		}
	}

	/// <summary>
	/// 自動編成
	/// </summary>
	protected override IEnumerator AutoSet(int count = 0) 
	{
		// Waits a frame at a time until no more than count "AtkIcon" objects remain; with count 1,
		// one leftover icon is allowed.
		while ((GameObject.FindGameObjectsWithTag("AtkIcon").Length > count))
		{
			yield return null;
		}
    	ResetSlots();
		_dockMissionPartyConsole.ClearInfo();
		UpperIconSettigByAuto();
        DownIconSetting();
        TotalCostSet();
        SetParty ();
        // With count above 0 the save button is always enabled, even at zero total cost.
        SetEnabledMissionButton(saveButton, (totalCost > 0 || count > 0));
        _sortManager.SetLabelInfo();
        LoadingManager.Instance.Dismiss();
		yield break;
	}

	/// <summary>
	/// パーティ上側情報のデータを設定する
	/// </summary>
	/// <param name="jsonResponse"></param>
	protected override void SetPartyInfoData(IDictionary jsonResponse) 
	{
		// Units and parties are cached only when the response carries tournament_parties, but the
		// refetch flag is raised either way.
		if (jsonResponse.Contains("tournament_parties")) 
		{
			IList parties = jsonResponse["tournament_parties"] as IList;
			IDictionary party_1 = parties[0] as IDictionary;
			DockResponseManager.units = jsonResponse["units"] as IList;
			DockResponseManager.tournament_parties = jsonResponse["tournament_parties"] as IList;
			DockResponseManager.needToGetUnitsData = true;
		}
		DockResponseManager.needToGetUnitsData = true;
	}

	/// <summary>
	/// 消費EN等の必要情報の表示
	/// </summary>
	protected override void TotalCostSet()
	{
		// cost and the movement sum cover only icons under "Party1"; totalCostValue covers every
		// tagged icon whose unit is found.
		int cost = 0;
		float digRate = 0;
		DockUnitIcon du = null;
		IDictionary unit = null;
		mapWeaponLabel.text = "なし";
		leaderSkillLabel.text = "なし";
		int totalCostValue = 0;

		GameObject[] icons = GameObject.FindGameObjectsWithTag("AtkIcon");
		foreach (GameObject icon in icons)
		{
			du = icon.GetComponent<DockUnitIcon>();
			unit = DockResponseManager.GetUnitByUnitUserId(du.userUnitId);

			if (unit == null)
				continue;
			
			if (icon.transform.parent.parent.parent.name == "Party1")
			{
				cost += int.Parse(unit["total_cost"].ToString());
				digRate += float.Parse(unit["movement"].ToString());
			}

			totalCostValue += int.Parse (unit ["total_cost"].ToString ());
			// The tiny per-icon amount lifts a sum that float rounding left just under a whole
			// number before Math.Floor: 2.9999998 plus two icons' amounts becomes 3.0000018 and
			// floors to 3.
			digRate += 0.000001f;
		}

		// Only the first party's leader fills the map weapon and leader skill labels; if it is not
		// found both keep "なし".
		foreach (IDictionary user_unit in (IList)DockResponseManager.units)
		{
			if (user_unit["user_unit_id"].ToString() == party1_reader_unit_id)
			{
				// マップ武器の欄を登録
				if (user_unit ["force_skill"] != null) 
				{
					IDictionary force_skill = user_unit ["force_skill"] as IDictionary;
					mapWeaponLabel.text = force_skill ["name"].ToString ();
				}
				// パイロットスキルの欄を登録
				if (user_unit["pilot_id"].ToString() != "0")
				{
					foreach (IDictionary p in (IList)DockResponseManager.pilots)
					{
						// The unit's pilot_id is matched against each pilot entry's "user_unit_id"
						// field.
						if (user_unit["pilot_id"].ToString() == p["user_unit_id"].ToString())
						{
							if (p["pilot_skill"] != null)
							{
								IDictionary skill = p ["pilot_skill"] as IDictionary;
								leaderSkillLabel.text = skill ["name"].ToString ();
							}
							break;
						}
					}
				}
				break;
			}
		}
		costLabel.text = string.Format("{0}", cost);
		movementRateLabel.text = string.Format("{0}", Math.Floor(digRate));
		totalCost = totalCostValue;

		// 現在の書き込みコストと、全体編成ユニット数の書き込みコストが、
		// 作戦立案可能回数を満たしているかどうか表示メソッド
		string thisEncost;
		if(CheckTotalCostIsOkay()){
			thisEncost = totalCostValue.ToString() + "/"+ DockResponseManager.user["attack_energy_max"].ToString();
		} else {
			// When CheckTotalCostIsOkay fails, the total is wrapped in NGUI colour tags so it
			// shows in red before the attack_energy_max limit.
			thisEncost = "[ff0000]" + totalCostValue.ToString() + "[-]/" + DockResponseManager.user["attack_energy_max"].ToString();
		}
		totalCostLabel.text = thisEncost;
	}


	/// <summary>
	/// パーティ上側情報を登録
	/// </summary>
	public override void UpperIconSettig() 
	{
		// Coroutines are stopped first so a pending AutoSet cannot place icons over this layout.
		StopAllCoroutines();
		partyUserUnitIds.Clear();

		foreach (IDictionary item in DockResponseManager.tournament_parties) 
		{
			int frontCount =
				0;
			int backCount = 
				0;
			
			IList units = item ["units"] as IList;
			foreach (IDictionary unitPosition in units)
			{
				int posNumber = 0;
				int.TryParse(unitPosition["position"].ToString(), out posNumber);

				string user_unit_id = unitPosition["ms_unit_id"].ToString();
				// Positions 1 to 3 count as front and 4 to 6 as back; grid index is position minus
				// 1, so position 4 goes to grid 3.
				bool isFront = posNumber <= 3;//1,2,3→前 4,5,6→後

				UIGrid grid = _partyUnitCounter.GetGridAt(posNumber - 1);

				GameObject go = CreateUnitIcon(grid, user_unit_id);
				MissionDownIconScript script = go.GetComponent<MissionDownIconScript>();
				script.pilotSelectLevel = "DockTournamentPilotSelect";
				script.leaderChgPopPrefab = _pfDockDetailPopupPrefab2;
                partyUserUnitIds.Add(user_unit_id);
                if (isFront) {
                	frontCount += 1;
                } else {
                	backCount += 1;
                }
			}
			// Counts are added to the totals across every party in the list.
			originalFrontCount += frontCount;
			originalBackCount += backCount;
		}
	}


	/// <summary>
	/// パーティ上側情報を登録
	/// </summary>
	protected void UpperIconSettigByAuto() 
	{
		StopAllCoroutines();
		partyUserUnitIds.Clear();

		IList parties = DockResponseManager.tournament_parties;
		IDictionary party1 = parties[0] as IDictionary;
		int frontCount =
			0;
		int backCount = 
			0;
		
		// The auto response holds "units" as a dictionary of "forward" and "back" id lists rather
		// than a positioned list.
		IDictionary units = party1["units"] as IDictionary;
		IList demoUnitsForward = units["forward"] as IList;
		foreach (long unitUserIdForward in demoUnitsForward) {
			CreateIcon(_goGrids[frontCount].gameObject, unitUserIdForward.ToString());
			partyUserUnitIds.Add(unitUserIdForward.ToString());
			frontCount++;
		}
		IList demoUnitsBack = units["back"] as IList;
		foreach (long unitUserIdBack in demoUnitsBack) {
			// Back units start at grid 3: forward [a, b] and back [c] fill grids 0, 1 and 3.
			CreateIcon(_goGrids[backCount + 3].gameObject, unitUserIdBack.ToString());
			partyUserUnitIds.Add(unitUserIdBack.ToString());
			backCount++;
		}
		originalFrontCount += frontCount;
		originalBackCount += backCount;
	}

	/// <summary>
	/// Searches the cached units for the id and returns null when none match.
	/// </summary>
	protected GameObject CreateUnitIcon(UIGrid uiGrid_, string user_unit_id)
	{
		foreach (IDictionary unit in DockResponseManager.units)
		{
			if (unit["user_unit_id"].ToString() == user_unit_id)
			{
				GameObject icon = (GameObject)GameObject.Instantiate(upIconPrefab);
				// The prefab scale is saved because setting transform.parent keeps the world scale
				// and changes localScale; it is restored after reparenting.
				Vector3 scale = icon.transform.localScale;

				long pilotId = GetPilotIdByUnit(unit);

				icon.transform.parent = uiGrid_.transform;
				icon.transform.localScale = scale;
				icon.transform.localRotation = Quaternion.identity;
				icon.transform.localPosition = Vector3.zero;

				// ドラッグスクロールビューを削除する
				GameObject.Destroy(icon.GetComponent<UIDragScrollView>());

				// MSアイコン生成
				DockUnitIcon du = icon.GetComponent<DockUnitIcon>();
				du.CreateMSIcon(unit, null, null, pilotId);
				du.frameSprite.spriteName = "frm_unit_sht_v2";
				// A unit that is the leader of any of the three parties gets the leader frame
				// instead of the normal one.
				if (du.userUnitId == party1_reader_unit_id || du.userUnitId == party2_reader_unit_id || du.userUnitId == party3_reader_unit_id){
					du.frameSprite.spriteName = "frm_unitleader_sht_v2";
				}
				
				// Reposition lays the new child out inside its grid.
				uiGrid_.Reposition();
				return icon;
			}
		}
		
		return null;
	}

	/// <summary>
	/// 確認
	/// </summary>
	private void OnConfirmResponse(Evmelio.Api.Common.ResponseBase response_)
	{
		// 遷移先のURLが返ってきていたらWebViewへ遷移する
		if (!string.IsNullOrEmpty(response_.url))
		{
			// Without a returned URL the response is left unhandled here.
			LoadTargetControl.LoadTarget("webview:" + response_.url, false, true, true);
		}
	}
}
