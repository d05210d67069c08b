/*
 * Party-formation screen for league battles, built on MissionPartyManager. SetPartyInfoData stores
 * DockResponseManager.league_parties. The first time UpperIconSettig runs, it creates one party
 * prefab per entry and indexes each party's six slot grids and "Impossible" overlays; ResetParties
 * clears this so the next call rebuilds. For auto-ordering, OnPressedAutoOrder records the options
 * chosen in a dialog, and SendAutoOrderRequest posts them. On success it removes the current unit
 * icons and waits in AutoSet before redrawing the screen. TotalCostSet sums cost, movement and
 * power per party from the "AtkIcon" objects and shows the figures for the party chosen by
 * party_flag.
 */
using Evmelio.Dialog;
using FenvaTo.ServerRequest;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class PvpPartyManager : MissionPartyManager
{
	[UnityEngine.SerializeField]
	protected UnityEngine.GameObject _dummyParty;
	
    [UnityEngine.SerializeField]
	protected UnityEngine.GameObject _pfParty;
	
    [UnityEngine.SerializeField]
	protected UnityEngine.GameObject _autoOptionWindow;
	
    [UnityEngine.SerializeField]
	protected UnityEngine.GameObject _autoOptionWindowLimit;
	
    /// <summary>
    /// These three fields hold the last choices confirmed in the auto-order dialog;
    /// SendAutoOrderRequest sends them.
    /// </summary>
    protected int _selectedFieldType;
	
    protected int _selectedRarity;
	
    protected AutoOptionDialog.TYPE_ARRANGEMENT _selectedArrangement;

    private const string DIALOG_TITLE = "発動中編成ボーナス";
    
    private const string PATH_VIEW_ACHIEVEMEMT = "Prefabs/Common/AchievementView";

    private const string PATH_VIEW_ACHIEVEMEMT_BONUS = "Prefabs/Common/AchievementWeeklyBonusView";
    
    [UnityEngine.SerializeField]
	protected SortManager _sortManager;

    /// <summary>
    /// UpperIconSettig fills this with six entries per party, at index party × 6 + slot position;
    /// _goPlaceables uses the same layout for the "Impossible" overlays.
    /// </summary>
    [UnityEngine.SerializeField]
    protected UnityEngine.GameObject[] _goGrids;

    [UnityEngine.SerializeField]
    protected UnityEngine.GameObject[] _goPlaceables;
    
    private const string LIMITED_BATTLE_TITLE = "限定戦部隊編成";

    [UnityEngine.SerializeField]
    protected UILabel _leagueTitle;

    [UnityEngine.SerializeField]
    protected UILabel _seriesTitle;

    [UnityEngine.SerializeField]
    protected UILabel _segmentName;

    [UnityEngine.SerializeField]
    protected UILabel _unitLimitLeague;

    [UnityEngine.SerializeField]
    protected TweenAlpha _twSeries;

    private int _seriesIndex;
    
    public override void UpperIconSettig()
    {
        // Party objects are built only once; ResetParties clears _inited to force a rebuild.
        if (!this._inited)
        {
            IList league_parties = DockResponseManager.league_parties;
            int count = league_parties.Count;
            this._parties = new GameObject[count];
            int num = 0;
            // Shrinks the leader id and power arrays to the party count when they are longer, so
            // each per-party index lines up with a league party.
            if (this._leaderUnitIds.Length > count)
            {
                Array.Resize<string>(ref this._leaderUnitIds, count);
                Array.Resize<int>(ref this._powers, count);
            }
            MissionPartyManager.LoopMaxCount = count;
            // Six slot entries per party: positions 0 to 2 are Slot_A1 to A3, and positions 3 to 5
            // are Slot_B1 to B3.
            int num2 = count * 6;
            this._goPlaceables = new GameObject[num2];
            this._goGrids = new GameObject[num2];
            int num3 = 0;
            for (int i = 0; i < count; i++)
            {
                int num4 = i + 1;
                IDictionary iDictionary = league_parties[i] as IDictionary;
                GameObject gameObject = NGUITools.AddChild(this._gridCenter.gameObject, this._pfParty);
                Transform transform = gameObject.transform;
                // Parties are named Party1, Party2 and so on. TotalCostSet and the left and right
                // buttons parse that number back into an index, so this naming must stay in step
                // with them.
                gameObject.name = string.Format("Party{0}", num4);
               
               
                PartyUnitCounterScript component = gameObject.GetComponent<PartyUnitCounterScript>();
                component.UpdateView(iDictionary);
                for (int j = 0; j < 3; j++)
                {
                    int num5 = j + 1;
                    // Only the {1} placeholder is used, so the lookups are Slot_A1 to Slot_A3 and
                    // Slot_B1 to Slot_B3 inside this party's object. Example: for the second party
                    // (i = 1, num3 = 6) and j = 1, Slot_A2 fills index 7 and Slot_B2 fills index
                    // 10.
                    Transform transform2 = transform.Find(string.Format("Slot_A{1}", num4, num5));
                    Transform transform3 = transform.Find(string.Format("Slot_B{1}", num4, num5));
                    this._goPlaceables[num3 + j] = transform2.Find("Impossible").gameObject;
                    this._goPlaceables[num3 + j + 3] = transform3.Find("Impossible").gameObject;
                    this._goGrids[num3 + j] = transform2.Find("Grid").gameObject;
                    this._goGrids[num3 + j + 3] = transform3.Find("Grid").gameObject;
                }
                num3 += 6;
                this._parties[num++] = gameObject;
            }
            // The grid is laid out before centering, so CenterOn targets the first party's final
            // position.
            base._gridCenter.GetComponent<UIGrid>().Reposition();
            base._gridCenter.GetComponent<UICenterOnChild>().CenterOn(this._parties[0].transform);
            this._inited = true;
        }
        // The base setup runs on every call, after the party objects exist.
        base.UpperIconSettig();
    }

    public override void OnPressedAutoOrder()
    {
        bool isLimited = false;
        IDictionary limitO = DockResponseManager.LimitedConditions;
        // Any non-null LimitedConditions marks a limited battle, which uses the alternate options
        // window.
        isLimited = (limitO != null);
        GameObject autoOptionWindowPrefab = null;
        if (isLimited)
        {
            autoOptionWindowPrefab = NGUITools.AddChild(null, this._autoOptionWindowLimit);
        }
        else
        {
            autoOptionWindowPrefab = NGUITools.AddChild(null, this._autoOptionWindow);
        }
        AutoOptionDialog scr = autoOptionWindowPrefab.GetComponent<AutoOptionDialog>();
        // On OK, the dialog's choices are copied out before the dialog is destroyed, and the
        // autoSetCheckedPopupPrefab popup is created. Cancel only destroys the dialog, so earlier
        // choices are kept.
        scr.dialogOkDelegate = (() =>
        {
            this._selectedFieldType = scr.FieldType;
            this._selectedRarity = scr.Rarity;
            this._selectedArrangement = scr.Arrangement;
            UnityEngine.Object.Instantiate<GameObject>(this.autoSetCheckedPopupPrefab);
            UnityEngine.Object.Destroy(scr.gameObject);
        });
        scr.dialogCancelDelegate = (() =>
        {
            UnityEngine.Object.Destroy(scr.gameObject);
        });
    }
    
    public override void SendAutoOrderRequest()
    {
        // The loading overlay stays up until AutoSet finishes or the request fails.
        LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
        string path ="/api/user/index";
        // The request goes to "/api/dock" followed by apiPathAuto, with 1 substituted into it.
        path = "/api/dock" + string.Format(this.apiPathAuto, 1);
        ServerRequestJson request = ServerRequest.NewJsonRequest(FenvaTo.GameConfig.ServerDomain + path, ResponseType.Text, 0, 30f, true);
        request.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse)
        {
            // A new DockResponse is created for every reply. Its error fields are read from the
            // request's error dictionary, which must hold "error_code" as a boxed long and
            // "error_message" as a string.
            DockResponseManager.m_response=new DockResponse();
            DockResponseManager.m_response.error = new Error();         
            var error = req.Error;
            DockResponseManager.m_response.error.error_code = (int)(long)error["error_code"];
            DockResponseManager.m_response.error.error_message = (string)error["error_message"];
            // An error is shown only when the code is nonzero and the message is non-empty; any
            // other reply takes the success path.
            if ((DockResponseManager.m_response.error.error_code != 0) && 
                (DockResponseManager.m_response.error.error_message != string.Empty))
            {
                ErrorManager.Instance.ShowError
                (
                    DockResponseManager.m_response.error.error_code, 
                    DockResponseManager.m_response.error.error_message,
                    null,
                    string.Empty
                );   
            }
            else
            {
                DockResponseManager.party = jsonResponse["party"] as IList;
                DockResponseManager.user = jsonResponse["user"] as IDictionary;
                // Leader ids are cleared, and each party's leader is set to "0" before the icons
                // are rebuilt from the new party data.
                MissionPartyManager.ResetAllPartyLeaderUnitId();
                for (int i = 0; i < DockResponseManager.party.Count; i++)
                {
                    this.SetPartyLeaderUnitIdStr(i, "0");
                }
				
                // Icons removed this way can still be found by tag until the frame ends, so
                // AutoSet(0) waits until none remain before rebuilding.
                UnityEngine.GameObject[] array = UnityEngine.GameObject.FindGameObjectsWithTag("AtkIcon");
                for (int j = 0; j < array.Length; j++)
                {
                    GameObject obj = array[j];
                    NGUITools.Destroy(obj);
                }
                base.StartCoroutine(this.AutoSet(0));
            }
        };
        request.FailRequestEvent += delegate(IServerRequest loginRequest, string reason)
        {
            LoadingManager.Instance.Dismiss();
            ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
        };
        // The options travel as a single JSON string in the form field "input".
        UnityEngine.WWWForm wWWForm = new UnityEngine.WWWForm();
        IDictionary dictionary = new Dictionary<string, object>();
        dictionary["arrangement"] = (int)this._selectedArrangement;

        dictionary["field_type"] = this._selectedFieldType;
        // Sent as 0; only arrangement, field type and rarity come from the dialog.
        dictionary["warroir_type"] = 0;
        dictionary["rarity"] = this._selectedRarity;
        string json = MiniJSON.Json.Serialize(dictionary);
        wWWForm.AddField("input", json);
        base.StartCoroutine(request.Request(wWWForm));
    }
    
    protected override void InvalidateSlots()
    {
        // Hides the "Impossible" overlay of each slot whose grid holds no units, so empty slots
        // show as placeable.
        for (int i = 0; i < this._goGrids.Length; i++)
        {
            if (this._goGrids[i] != null && this._goGrids[i].transform.childCount == 0)
            {
                this._goPlaceables[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// This override is empty, so the ResetSlots step in AutoSet does nothing on this screen.
    /// </summary>
    protected override void ResetSlots()
    {
    }

    protected override IEnumerator AutoSet(int count = 0)
    {
        // Yields one frame at a time until at most count "AtkIcon" objects remain, so the rebuild
        // below does not see icons still pending destruction.
        while (UnityEngine.GameObject.FindGameObjectsWithTag("AtkIcon").Length > count)
        {
            yield return null;
        }
        this.ResetSlots();
        this._dockMissionPartyConsole.ClearInfo();
        this.UpperIconSettig();
        this.DownIconSetting();
        // TotalCostSet reads the "AtkIcon" objects, so it runs after both icon-setting steps. The
        // loading overlay is dismissed only after the whole redraw.
        this.TotalCostSet();
        this.SetParty();
        this._sortManager.SetLabelInfo();
        LoadingManager.Instance.Dismiss();
        yield break;
    }

    public void OnPartyBonusClick()
    {
        DialogManager.InitWithPrefab();

        // Both prefabs are loaded once per click and reused for every row added below.
        GameObject achievementViewPrefab = Resources.Load<GameObject>(PATH_VIEW_ACHIEVEMEMT);
        GameObject weeklyBonusViewPrefab = Resources.Load<GameObject>(PATH_VIEW_ACHIEVEMEMT_BONUS);
        
        DialogScrollable dialog = DialogManager.Open<DialogScrollable>();
        dialog.title = DIALOG_TITLE;
        dialog.onOk = new DialogScrollable.OnOkCallback((target) => { target.Close(); });

        if (DockResponseManager.achievements != null)
        {
            foreach (IDictionary itemTitle in DockResponseManager.achievements)
            {
                int party_no = int.Parse(itemTitle["party_no"].ToString());
                IList itemAbility = itemTitle["achievement"] as IList;
                bool isShowWeekly = false;
                
                // Only the achievement entry whose party_no equals party_flag is listed; all other
                // entries are skipped.
                if(party_no != party_flag)
                {
                    continue;
                }
                
                if (itemAbility != null)
                {
                    AchievementWeeklyBonusView view_W = null;
                    foreach (IDictionary item in itemAbility)
                    {
                        int id = int.Parse(item["achieve_id"].ToString());
                        GameObject go = dialog.AddObject(achievementViewPrefab);
                        AchievementView view = go.GetComponent<AchievementView>();
                        view.achievementId = id;
                        view.text = item["name"].ToString();

                        // A weekly-bonus row follows its achievement row only when the item has a
                        // "weekly_bonus" key. It is marked active when that value is above zero,
                        // so "1" gives true and "0" gives false.
                        if (item.Contains("weekly_bonus"))
                        {
                            GameObject go_w = dialog.AddObject(weeklyBonusViewPrefab);
                            view_W = go_w.GetComponent<AchievementWeeklyBonusView>();
                            view_W.text = item["effect"].ToString();
                            view_W.isWeeklyBonus = (int.Parse(item["weekly_bonus"].ToString()) > 0);
                        }
                    }
                    // The scroll layout is refreshed after the party's rows are added; the view is
                    // scrolled to the top once, after the loop.
                    dialog.UpdateScrollItems();
                }
                
            }
            dialog.UpdateScrollViewToTop();
        }
        
    }

    protected override bool CheckNeedForDissolveButton(int partyIndex = -1)
    {
        int partyCount = MissionPartyManager.GetPartyCount();
        // The last party never gets the dissolve button. Example: with 4 parties, index 3 returns
        // false, and index 1 returns true only if its leader id is not "0". With the default −1
        // and zero parties, this test also matches and returns false.
        if (partyIndex == partyCount - 1)
        {
            return false;
        }
        string partyLeaderUnitIdStr = MissionPartyManager.Instance.GetPartyLeaderUnitIdStr(partyIndex);
        return partyLeaderUnitIdStr != "0";
    }
        
    protected override void TotalCostSet()
    {
        // Both labels start as "なし" and are replaced only if the shown party's leader has a force
        // skill or a pilot skill.
        UnityEngine.GameObject.Find("MapWeapon/Label").GetComponent<UILabel>().text = "なし";
        UnityEngine.GameObject.Find("LeaderSkill/Label").GetComponent<UILabel>().text = "なし";
        UnityEngine.GameObject[] array = UnityEngine.GameObject.FindGameObjectsWithTag("AtkIcon");
        int partyCount = MissionPartyManager.GetPartyCount();
        int[] array2 = new int[partyCount];
        float[] array3 = new float[partyCount];
        this._powers = new int[partyCount];
        int num = 0;
        bool isLimited = false;
        GameObject[] array4 = array;
        for (int i = 0; i < array4.Length; i++)
        {
            GameObject gameObject = array4[i];
            // Each icon sits three levels below its party object. The party's name "PartyN" gives
            // index N − 1, so an icon under Party2 adds to index 1.
            string text = gameObject.transform.parent.transform.parent.transform.parent.name;
            DockUnitIcon component = gameObject.GetComponent<DockUnitIcon>();
            IDictionary unitByUnitUserId = DockResponseManager.GetUnitByUnitUserId(component.userUnitId);
            int num2 = int.Parse(text.Replace("Party", string.Empty)) - 1;
            // An icon whose unit is not found in the response adds nothing to the totals.
            if (unitByUnitUserId != null)
            {
                int num3 = int.Parse(unitByUnitUserId["total_cost"].ToString());
                float num4 = float.Parse(unitByUnitUserId["movement"].ToString());
                int num5 = int.Parse(unitByUnitUserId["power"].ToString());
                array2[num2] += num3;
                array3[num2] += num4;
                this._powers[num2] += num5;
                num += num3;
            }
        }
        for (int j = 0; j < array3.Length; j++)
        {
            // Adds a tiny amount before the Floor below, so a sum that should be whole but is
            // stored just under it, such as 2.9999998 for 3, still floors to 3.
            array3[j] += 1E-06f;
        }
        // party_flag is 1-based; num6 is the index of the party whose figures are shown.
        int num6 = party_flag-1;

        foreach (IDictionary unit in DockResponseManager.units) 
        {
            string userUnitId = unit["user_unit_id"].ToString();
            // Looks for the unit that leads the shown party. Its force skill names the map weapon,
            // and its pilot's skill names the leader skill.
            if (MissionPartyManager.Instance.GetPartyLeaderUnitIdStr(num6) == userUnitId)
            {
                IDictionary force_skill = unit["force_skill"] as IDictionary;
                string pilot_id = unit["pilot_id"].ToString();
                if (force_skill != null) 
                {
                    UnityEngine.GameObject.Find("MapWeapon/Label").GetComponent<UILabel>().text = force_skill["name"].ToString();
                }
                // A pilot_id of "0" means no pilot is assigned, so the pilot search is skipped.
                if(pilot_id != "0")
                {
                    foreach (IDictionary pilot in DockResponseManager.pilots)
                    {
                        if (pilot_id == pilot["user_unit_id"].ToString())
                        {
                            IDictionary pilot_skill = pilot["pilot_skill"] as IDictionary;
                            if (pilot_skill != null)
                            {
                                UnityEngine.GameObject.Find("LeaderSkill/Label").GetComponent<UILabel>().text = pilot_skill["name"].ToString();
                            }		
                            break;
                        }
                    }
                }
                break;
            }
        }
        UnityEngine.GameObject.Find("Cost/Label").GetComponent<UILabel>().text = string.Format("{0}", array2[num6]);
        UnityEngine.GameObject.Find("MovementRate/Label").GetComponent<UILabel>().text = string.Format("{0}", UnityEngine.Mathf.Floor(array3[num6]));
        // The shown party's power is stored on the console, where CheckTotalCostIsOkay reads it.
        this._dockMissionPartyConsole.power = this._powers[num6];
        
        string segName = DockResponseManager.SegmentName;

        IDictionary limitO = DockResponseManager.LimitedConditions;
        isLimited = (limitO != null);
        // In a limited battle, the league title becomes LIMITED_BATTLE_TITLE, the unit-limit label
        // is shown, and the segment name and the condition's "description" text are filled in.
        if (isLimited)
        {
            _leagueTitle.text = LIMITED_BATTLE_TITLE;
            _unitLimitLeague.gameObject.SetActive(true);
            _segmentName.text = segName.ToString();
            string explainLeageLimit = limitO["description"].ToString();
            _seriesTitle.text = explainLeageLimit;
        }
    }

    protected override void SetPartyInfoData(IDictionary jsonResponse)
    {
        // When the reply holds league parties, they are stored and the party and power arrays are
        // sized to match; otherwise needToGetUnitsData is set to true.
        if (jsonResponse.Contains("league_parties"))
        {
            DockResponseManager.league_parties = (jsonResponse["league_parties"] as IList);
            DockResponseManager.needToGetUnitsData = false;
            IList league_parties = DockResponseManager.league_parties;
            int count = league_parties.Count;
            this._parties = new GameObject[count];
            this._powers = new int[count];
        }
        else
        {
            DockResponseManager.needToGetUnitsData = true;
        }
    }

    public void ResetParties()
    {
        // Clearing _inited makes the next UpperIconSettig call create the party objects again. The
        // slot arrays are emptied along with the destroyed parties.
        this._inited = false;
        for (int i = 0; i < this._parties.Length; i++)
        {
            UnityEngine.Object.Destroy(this._parties[i]);
        }
        this._parties = new GameObject[0];
        this._goGrids = new GameObject[0];
        this._goPlaceables = new GameObject[0];
    }
    protected override bool CheckTotalCostIsOkay()
    {
        // Rejects a shown party whose total power is zero, such as a party with no units.
        if (this._dockMissionPartyConsole.power == 0)
        {
            return false;
        }
        return true;
    }
	
	public override void OnPressedRightBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(
            SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),
            AudioClipLoader.Instance);
		string name = this._gridCenter.centeredObject.name;
		// Example: with three parties and Party3 centered, index 2 becomes 3 % 3 = 0, so Party1 is
		// centered next.
		int num = int.Parse(name.Replace("Party", string.Empty)) - 1;
		num = (++num % this._parties.Length);
		this._gridCenter.CenterOn(this._parties[num].transform);
	}
	
	public override void OnPressedLeftBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(
            SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),
            AudioClipLoader.Instance);
		string name = this._gridCenter.centeredObject.name;
		int num = int.Parse(name.Replace("Party", string.Empty)) - 1;
		// Adding the length before the modulo keeps the index non-negative. From Party1, index 0
		// becomes (−1 + 3) % 3 = 2, which is Party3.
		num = ((--num + this._parties.Length) % this._parties.Length);
		this._gridCenter.CenterOn(this._parties[num].transform);
	}
	
	public override void OnPressedDelPartyBtn()
	{
		// The confirmation names party number party_flag. On yes, the party is cleared, the party
		// state is reapplied, and the console info is cleared.
		CommonYesNoPopup.OpenPopup(
			"[00FFFF]部隊" + party_flag + " [-]を解散します。\nよろしいですか？", 
			string.Empty, 
			delegate
			{
			    this.ClearParty();
                this.SetParty();
                console.ClearInfo();
			}, 
			null, 
			NGUIText.Alignment.Automatic, 
			NGUIText.Alignment.Automatic, 
			string.Empty, 
			string.Empty
		);
	}
}
