/*
 * Builds and edits a single chronicle party that includes one rental unit, on top of
 * MissionPartyManager. UpperIconSettig reads DockResponseManager.chronicle_parties and places one
 * icon per unit, and the rental unit's slot gets a fixed, non-draggable icon. TotalCostSet then
 * fills the cost, movement and skill labels. Auto order posts the chosen field type, stores the
 * returned party, clears the icons and runs AutoSet, which rebuilds everything once the old icons
 * are gone. SendConfirmRequest posts the formation by slot position and moves the chronicle flow
 * to STATE_004 when the response arrives.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Manager;
using Evmelio.Api.Events.Chronicle;
using Evmelio.Chronicle;
using Evmelio.Common;
using MiniJSON;
using FenvaTo;
using FenvaTo.ServerRequest;

public class ChroniclePartyManager : MissionPartyManager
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
    protected GameObject _pfDockDetailPopupPrefab2;
    [SerializeField]
    protected RentalUnitDetailPopup _pfRentalUnitDetailPopup;

    [SerializeField]
    protected GameObject[] _goGrids;

    [SerializeField]
    protected GameObject[] _goPlaceables;

    /// <summary>
    /// Field type chosen in the auto-order dialog, sent as "field_type" by SendAutoOrderRequest.
    /// </summary>
    protected int _selectedFieldType;

    protected int _selectedRarity;

    protected AutoOptionDialog.TYPE_ARRANGEMENT _selectedArrangement;

    /// <summary>
    /// Rental unit data looked up in UpperIconSettig. TotalCostSet reads its "total_cost" and
    /// "movement", so UpperIconSettig must have run first.
    /// </summary>
    protected IDictionary _rentalUnit;

    /// <summary>
    /// Icon created once for the rental slot. ClearParty keeps it, and UpperIconSettig creates it
    /// only while this is null.
    /// </summary>
    protected DockUnitIcon _rentalUnitIcon;

    private PartyUnitCounterScript _partyUnitCounter;

    private UIGrid _grid;

    protected override void Awake()
    {
        AddRawResponseListener(OnRawReponse);
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        // Only the first party is used, so its counter supplies the slot grids that
        // UpperIconSettig fills.
        _partyUnitCounter = _parties[0].GetComponent<PartyUnitCounterScript>();
        _grid = _partyUnitCounter.GetComponentInParent<UIGrid>();
        SetEnabledMissionButton(saveButton, true);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        SetEnabledMissionButton(saveButton, true);
    }

    protected virtual void OnDisable()
    {
        ClearParty();
    }

    /// <summary>
    /// An icon counts as a party icon when its great-grandparent's name starts with "Party". Each
    /// one except the rental icon is untagged before it is destroyed, so later
    /// FindGameObjectsWithTag calls, such as the wait loop in AutoSet, stop seeing it at once.
    /// Leader ids, cost and the front/back counters are then reset.
    /// </summary>
    public override void ClearParty()
    {
        GameObject[] unitIconArr = GameObject.FindGameObjectsWithTag("AtkIcon");
        foreach (GameObject unitIcon in unitIconArr)
        {
            GameObject partyGameObject = unitIcon.transform.parent.parent.parent.gameObject;
            if (partyGameObject.name.StartsWith("Party", StringComparison.CurrentCulture))
            {
                DockUnitIcon dockUnitIcon = unitIcon.GetComponent<DockUnitIcon>();
                if (dockUnitIcon != _rentalUnitIcon)
                {
                    unitIcon.tag = "Untagged";
                    NGUITools.Destroy(unitIcon);
                }
            }
        }

        party1_reader_unit_id = string.Empty;
        party2_reader_unit_id = string.Empty;
        party3_reader_unit_id = string.Empty;
        party_flag = 1;
        totalCost = 0;
		originalFrontCount = 0;
		originalBackCount = 0;
    }

    public override void SetParty()
    {
        LeaderChk();
        TotalCostSet();
        DownIconSetting();

        ResetSlots();
        InvalidateSlots();

        SetEnabledMissionButton(saveButton, true);
    }

    protected void OnRawReponse(string rawResponse_)
    {
        // Ignores the raw text and reads "power" from the first stored chronicle party. It stays 0
        // when the key is missing or does not parse.
        IList jsonResponse = DockResponseManager.chronicle_parties as IList;

        IDictionary map = jsonResponse[0] as IDictionary;
        int power = 0;
        if (map.Contains("power"))
        {
            int.TryParse(map["power"].ToString(), out power);
        }
        _powers[0] = power;
        _dockMissionPartyConsole.power = power;
    }

    public override void SendConfirmRequest()
    {
        List<object> partyConfirmRequest = new List<object>();

        GameObject party = _parties[0];
        PartyUnitCounterScript partyUnitCounterScript = party.GetComponent<PartyUnitCounterScript>();
        DockIconUnitData[] dockIcons = partyUnitCounterScript.GetDockIconUnitDatas();
        // Position is the 1-based index into the icon array and advances even for empty slots. For
        // icons [A, null, B], A is sent as position 1 and B as position 3.
        int position = 0;
        List<object> formations = new List<object>();
        foreach (DockIconUnitData dii in dockIcons)
        {
            Dictionary<string, long> map = new Dictionary<string, long>();

			if (dii != null)
			{
				map.Add("position", position + 1);
				map.Add("ms", dii.userUnitId);
				// A pilot id of 0 means no pilot, so the "pilot" key is left out.
				if (dii.userPilotId != 0)
				{
					map.Add("pilot", long.Parse(dii.userPilotId.ToString()));
				}
			}

            // Null slots leave the map empty, so they add no formation entry.
            if (map.Count > 0)
            {
				formations.Add(map);
            }
            position += 1;
        }
		Dictionary<string,object> formationAry = new Dictionary<string,object>();
		formationAry.Add("formation",formations);
		partyConfirmRequest.Add(formationAry);

		// The listener removes itself in OnConfirmResponse, so each confirm handles a single
		// response.
		ApiManager.AddResponseListener<DockUnit>(OnConfirmResponse);
		ApiManager.StartRequest<DockUnit>(partyConfirmRequest, null, true, true, false, true, null, false);
    }

	private void OnConfirmResponse(Evmelio.Api.Common.ResponseBase response_) {
		ApiManager.RemoveResponseListener<DockUnit>(OnConfirmResponse);
		
		ChronicleManager.ChangeState(ChronicleManager.STATE.STATE_004, false, null);
	}

    public override void OnPressedAutoOrder()
    {
        GameObject go = NGUITools.AddChild(null, _autoOptionWindow);
        AutoOptionDialog scr = go.GetComponent<AutoOptionDialog>();

        // OK stores the dialog's choices, opens the auto-set confirmation popup and closes the
        // dialog. Cancel only closes the dialog.
        scr.dialogOkDelegate = () =>
        {
            _selectedFieldType = scr.FieldType;
            _selectedRarity = scr.Rarity;
            _selectedArrangement = scr.Arrangement;

            Instantiate(autoSetCheckedPopupPrefab);
            Destroy(scr.gameObject);
        };

        scr.dialogCancelDelegate = () =>
        {
            Destroy(scr.gameObject);
        };
    }

    public override void SendAutoOrderRequest()
    {
        // The loading overlay is dismissed at the end of AutoSet or in the fail handler.
        SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);

        String path = "/api/user/index";
		// A path that already starts with "/api" is used unchanged. Any other path is prefixed, so
		// "/auto" becomes "/api/dock/auto".
		path = (apiPathAuto.StartsWith("/api", StringComparison.CurrentCulture)) ? apiPathAuto : "/api/dock" + apiPathAuto;

        ServerRequestJson m_reqGetAutoOrder = ServerRequest.NewJsonRequest
            (GameConfig.ServerDomain + path, ResponseType.Text, 0, 30f, true);

        m_reqGetAutoOrder.SuccessRequestEvent
            += (ServerRequestJson req, IDictionary jsonResponse) =>
        {
            DockResponseManager.m_response = new DockResponse();
            DockResponseManager.m_response.error = new Error();
            IDictionary err = req.Error;
            DockResponseManager.m_response.error.error_code = (int)(long)err["error_code"];
            DockResponseManager.m_response.error.error_message = (string)err["error_message"];

            // The server error is shown only when both a non-zero code and a non-empty message are
            // present. Otherwise the response is treated as a party.
            if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != String.Empty)
            {
                SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, null, string.Empty);
            }
            else
            {
                IList parties = jsonResponse["chronicle_parties"] as IList;

                IDictionary map = parties[0] as IDictionary;
                // UpperIconSettig reads "party_no" from each party, so the first party is tagged
                // as party 1 before it is stored.
                map.Add("party_no", 1);
                parties[0] = map;

                DockResponseManager.chronicle_parties = parties;

                DockResponseManager.user = jsonResponse["user"] as IDictionary;

                // Icons are cleared before AutoSet(1) starts, so its wait can only end once at
                // most one tagged icon remains.
                ClearParty();
                StartCoroutine(AutoSet(1));
            }
        };

		m_reqGetAutoOrder.FailRequestEvent += new FenvaTo.ServerRequest.BaseServerRequest.FailEventHandler((FenvaTo.ServerRequest.IServerRequest loginRequest, string reason) => {
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
		});

        WWWForm wwwForm = new WWWForm();
        // Only the field type is posted, as JSON in the "input" form field.
        string str = Json.Serialize(new Dictionary<string, object> { { "field_type", _selectedFieldType } });

        wwwForm.AddField("input", str);

        StartCoroutine(m_reqGetAutoOrder.Request(wwwForm));
    }

    /// <summary>
    /// _goGrids and _goPlaceables are paired by index. A placeable is hidden when its grid has no
    /// icon.
    /// </summary>
    protected override void InvalidateSlots()
    {
        for (int i = 0; i < _goGrids.Length; i++)
        {
            if (_goGrids[i].transform.childCount == 0)
            {
                _goPlaceables[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Makes every grid visible and hides every placeable. InvalidateSlots then decides each slot
    /// again from the grid contents.
    /// </summary>
    protected override void ResetSlots()
    {
        for (int i = 0; i < _goGrids.Length; i++)
        {
            _goGrids[i].SetActive(true);
            _goPlaceables[i].SetActive(false);
        }
    }

    protected override IEnumerator AutoSet(int count = 0)
    {
        // Waits frame by frame until the count of "AtkIcon"-tagged objects drops to count, so the
        // rebuild does not see icons that are still being removed.
        while (GameObject.FindGameObjectsWithTag("AtkIcon").Length > count)
        {
            yield return null;
        }

        ResetSlots();
        _dockMissionPartyConsole.ClearInfo();

        UpperIconSettig();
        DownIconSetting();
        TotalCostSet();
        SetParty();

        // Saving is allowed when the party has cost or when the caller passed a non-zero count.
        // Auto order passes 1, so saving is always allowed after it.
        SetEnabledMissionButton(saveButton, totalCost > 0 || count > 0);

        _sortManager.SetLabelInfo();

        LoadingManager loadingManager = SingletonMonoBehaviour<LoadingManager>.Instance;
        loadingManager.Dismiss();
    }

    /// <summary>
    /// Stores the parties only when the response has "chronicle_parties", tagging the first one as
    /// party 1. When the key is missing, needToGetUnitsData is set so unit data is fetched instead.
    /// </summary>
    protected override void SetPartyInfoData(IDictionary jsonResponse)
    {
        if (jsonResponse.Contains("chronicle_parties"))
        {
            IList parties = jsonResponse["chronicle_parties"] as IList;

            IDictionary map = parties[0] as IDictionary;
            map.Add("party_no", 1);
            parties[0] = map;
            jsonResponse["chronicle_parties"] = parties;

            DockResponseManager.chronicle_parties = jsonResponse["chronicle_parties"] as IList;

            DockResponseManager.needToGetUnitsData = false;
        }
        else
        {
            DockResponseManager.needToGetUnitsData = true;
        }
    }

    protected override void TotalCostSet()
    {
        // Keeps two sums. The local totalCost covers the rental unit and units under "Party1" and
        // feeds the Cost label. totalCost2 covers the rental unit and every tagged icon whose unit
        // is found, and is stored in this.totalCost.
        int totalCost = 0;
        float moveRate = 0;

        DockUnitIcon dockUnitIcon = null;
        IDictionary unit = null;
		int totalCost2 = 0;
        // Both skill labels are reset to a default text first. Only the leader's data overwrites
        // them.
        GameObject.Find("MapWeapon/Label").GetComponent<UILabel>().text = "なし";
        GameObject.Find("LeaderSkill/Label").GetComponent<UILabel>().text = "なし";

        GameObject[] unitIconArr = GameObject.FindGameObjectsWithTag("AtkIcon");

        totalCost += int.Parse(_rentalUnit["total_cost"].ToString());
        moveRate += float.Parse(_rentalUnit["movement"].ToString());
		totalCost2 += int.Parse(_rentalUnit["total_cost"].ToString());
        // Each counted unit adds 0.000001 to the movement sum before it is floored for display.
        // For example, a movement of 5.0 plus two units shows 5.
        moveRate += 0.000001f;

        foreach (GameObject unitIcon in unitIconArr)
        {
            dockUnitIcon = unitIcon.GetComponent<DockUnitIcon>();
            unit = DockResponseManager.GetUnitByUnitUserId(dockUnitIcon.userUnitId);

            if (unit == null)
            {
                // Icons whose id is not in DockResponseManager's unit list add no cost or
                // movement.
                continue;
            }

            if (unitIcon.transform.parent.parent.parent.name == "Party1")
            {
                totalCost += int.Parse(unit["total_cost"].ToString());
                moveRate += float.Parse(unit["movement"].ToString());
            }

            totalCost2 += int.Parse(unit["total_cost"].ToString());
            moveRate += 0.000001f;
        }

        foreach (IDictionary oneUnitIDictionary in DockResponseManager.units)
        {
            // Only the party 1 leader sets the map weapon and leader skill labels. The loop stops
            // at the first match.
            if (oneUnitIDictionary["user_unit_id"].ToString() == party1_reader_unit_id)
            {
                if (oneUnitIDictionary["force_skill"] != null)
                {
                    IDictionary weaponMap = oneUnitIDictionary["force_skill"] as IDictionary;
                    GameObject.Find("MapWeapon/Label").GetComponent<UILabel>().text = weaponMap["name"].ToString();
                }

                if (oneUnitIDictionary["pilot_id"].ToString() != "0")
                {
                    foreach (IDictionary onePilotIDictionary in DockResponseManager.pilots)
                    {
                        // The unit's "pilot_id" is matched against each pilot's "user_unit_id" to
                        // find the leader's pilot skill.
                        if (oneUnitIDictionary["pilot_id"].ToString() == onePilotIDictionary["user_unit_id"].ToString())
                        {
                            if (onePilotIDictionary["pilot_skill"] != null)
                            {
                                IDictionary skillMap = onePilotIDictionary["pilot_skill"] as IDictionary;
                                GameObject.Find("LeaderSkill/Label").GetComponent<UILabel>().text = skillMap["name"].ToString();
                            }
                            break;
                        }
                    }
                }

                break;
            }
        }

        GameObject.Find("Cost/Label").GetComponent<UILabel>().text = string.Format("{0}", totalCost);
        GameObject.Find("MovementRate/Label").GetComponent<UILabel>().text = string.Format("{0}", Math.Floor(moveRate));

        this.totalCost = totalCost2;

        string totalCostText;

        // When CheckTotalCostIsOkay fails, the cost is wrapped in NGUI colour tags to show it in
        // red against "attack_energy_max".
        if (CheckTotalCostIsOkay())
        {
            totalCostText = (totalCost2).ToString() + "/" + DockResponseManager.user["attack_energy_max"].ToString();
        }
        else
        {
            totalCostText = "[ff0000]" + (totalCost2).ToString() + "[-]" + "/" + DockResponseManager.user["attack_energy_max"].ToString();
        }

        GameObject.Find("Party1/CommandRate/total_cost").GetComponent<UILabel>().text = totalCostText;
    }

    public override void UpperIconSettig()
    {
        // Stops any running coroutine, including a pending AutoSet wait, before the icons are
        // rebuilt.
        StopAllCoroutines();
        partyUserUnitIds.Clear();

        ChronicleState003Controller activeStateController = ChronicleManager.GetActiveStateController<ChronicleState003Controller>();
        // The rental unit is resolved from the active state-003 controller's rental unit id.
        _rentalUnit =  DockResponseManager.GetRentalUnitByUnitUserId(activeStateController.rentalUnit.user_unit_id.ToString());

        foreach (IDictionary into_cpParties in DockResponseManager.chronicle_parties)
        {
            string partyNo = into_cpParties["party_no"].ToString();
			int frontCount = 0;
			int backCount = 0;
			IList unitList = into_cpParties["units"] as IList;
            foreach (IDictionary iDictionary in unitList)
            {
                int position = 0;
                int.TryParse(iDictionary["position"].ToString(), out position);
                string userUnitId = iDictionary["ms_unit_id"].ToString();
                // Positions 1 to 3 are front slots and the rest are back slots. The grid index is
                // the position minus one.
                bool isFront = (position <= 3);
                UIGrid grid = this._partyUnitCounter.GetGridAt(position - 1);

                // The slot matching the rental unit's position gets the rental icon, but only if
                // none exists yet. Otherwise that slot gets no new icon, since ClearParty keeps
                // the old one.
                if (position != activeStateController.rentalUnit.position)
                {
                    GameObject partyIconPre = CreateUnitIcon(grid, userUnitId);
                    MissionDownIconScript downIconScript = partyIconPre.GetComponent<MissionDownIconScript>();
                    downIconScript.leaderChgPopPrefab = _pfDockDetailPopupPrefab2;
                }
                else if (this._rentalUnitIcon == null)
                {
                    GameObject partyIconPre = CreateRentalUnitIcon(grid, userUnitId);
                    _rentalUnitIcon = partyIconPre.GetComponent<DockUnitIcon>();
                    MissionDownIconScript downIconScript = partyIconPre.GetComponent<MissionDownIconScript>();
                    // The rental icon cannot be dragged, and clicking it opens the rental detail
                    // popup instead.
                    downIconScript.dragEnabled = false;
                    downIconScript.onClickEvent.AddListener(OnRentalIconClicked);
                }

                // Every unit id is recorded, including the rental unit's id.
                partyUserUnitIds.Add(userUnitId);

				if(isFront)
				{
					frontCount ++;
				}
				else
				{
					backCount ++;
				}
            }
			// These counts add up across calls until ClearParty sets them back to zero.
			originalFrontCount += frontCount;
			originalBackCount += backCount;
        }
    }

    protected void OnRentalIconClicked(DockUnitIcon dockUnitIcon_)
    {
        RentalUnitDetailPopup popup = Instantiate(_pfRentalUnitDetailPopup) as RentalUnitDetailPopup;
        popup.dockImage = _dockImage;
        popup.SetData(dockUnitIcon_);
    }

    /// <summary>
    /// Searches DockResponseManager.rental_units for the id and returns null if it is not found.
    /// </summary>
    protected virtual GameObject CreateRentalUnitIcon(UIGrid uiGrid_, string user_unit_id)
    {
		foreach (IDictionary iDictionary in DockResponseManager.rental_units) {

			if(iDictionary["user_unit_id"].ToString().Equals(user_unit_id)) {
				GameObject prefab = Instantiate(_rentalUnitIconPrefab) as GameObject;
				
				// Setting transform.parent keeps the world scale, so the prefab's own local scale
				// is restored afterwards.
				var scale = prefab.transform.localScale;
				prefab.transform.parent = uiGrid_.transform;
				prefab.transform.localScale = scale;
				prefab.transform.localRotation = Quaternion.identity;
				prefab.transform.localPosition = Vector3.zero;
				
				DockUnitIcon icon = prefab.GetComponent<DockUnitIcon>();
				icon.CreateMSIcon(iDictionary, null, null, 0L);
				
				var spr = icon.frameSprite;
				spr.spriteName = "frm_unit_sht_v2";
				
				// Units matching any of the three party leader ids get the leader frame instead of
				// the normal one.
				if (icon.userUnitId == party1_reader_unit_id ||
				    icon.userUnitId == party2_reader_unit_id ||
				    icon.userUnitId == party3_reader_unit_id)
				{
					spr.spriteName = "frm_unitleader_sht_v2";
				}
				uiGrid_.Reposition ();

				return prefab;
			}
		}
        return null;
    }

    /// <summary>
    /// Works like CreateRentalUnitIcon but searches DockResponseManager.units, uses upIconPrefab
    /// and removes UIDragScrollView from the new icon.
    /// </summary>
    protected GameObject CreateUnitIcon(UIGrid uiGrid_, string user_unit_id)
    {
		foreach (IDictionary iDictionary in DockResponseManager.units) {
				if(iDictionary["user_unit_id"].ToString().Equals(user_unit_id)) {	
					GameObject prefab = Instantiate(upIconPrefab) as GameObject;

					var scale = prefab.transform.localScale;
					prefab.transform.parent = uiGrid_.transform;
					prefab.transform.localScale = scale;
					prefab.transform.localRotation = Quaternion.identity;
					prefab.transform.localPosition = Vector3.zero;

					Destroy(prefab.GetComponent<UIDragScrollView>());

					DockUnitIcon icon = prefab.GetComponent<DockUnitIcon>();
					icon.CreateMSIcon(iDictionary, null, null, 0L);

					var spr = icon.frameSprite;
					spr.spriteName = "frm_unit_sht_v2";

					if (icon.userUnitId == party1_reader_unit_id ||
					    icon.userUnitId == party2_reader_unit_id ||
					    icon.userUnitId == party3_reader_unit_id)
					{
						spr.spriteName = "frm_unitleader_sht_v2";
					}
					uiGrid_.Reposition ();

					return prefab;
				}
		}
		return null;
    }
}
