/*
 * Drives a dock scene where the player picks a material MS unit to merge into a base unit or, on
 * the "DockMSAwake" scene, previews an awakening of the base unit. On Awake the unit list is
 * fetched from /api/unit/index unless DockResponseManager already holds it, in which case Start
 * does the setup; both paths end in SetupList. SetupList fills the status window via StatusSetting
 * for the unit whose id is stored under the PlayerPrefs key "dock_user_unit_id", then either sends
 * the awake preview or builds the scrolling icon list. Tapping an icon either opens a rarity
 * confirmation or posts a mix preview with execute set to false, and a successful preview opens
 * the mix check popup through SetPageTitle. State is shared through that PlayerPrefs key, the
 * static DockResponseManager data and the fields below.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Dock;
using Evmelio.Util;
using Evmelio.Common;
using Evmelio.Manager;
using System.Linq;
using FenvaTo.ServerRequest;
using MiniJSON;

/// <summary>
/// Scene controller; the base class supplies Update, Awake, menu handling and the common request
/// helpers used here.
/// </summary>
public class DockMSMixSceneManager : Evmelio.Dock.AbstractDockSceneController {
	/// <summary>
	/// Base unit id, re-read from PlayerPrefs "dock_user_unit_id" (default "0") before each use.
	/// </summary>
	public string user_unit_id;
	/// <summary>
	/// Becomes true once setup finishes or its error is shown; read through IsEnd.
	/// </summary>
	protected bool isEnd = false;
	public GameObject msPilotDetailedPrefab;		//カーソルmsユニット詳細画面
	public GameObject sortPopPRPrefab;			    //ソート画面
	public GameObject MixCheckPopPrefab;			//変化先、合わせ先画面
	//合成する
	public GameObject srMSChkPrefab;				//確認プレハブ

	/// <summary>
	/// Popup created by SetPageTitle; destroyed on menu clicks and closed by the back button on
	/// non-awake scenes.
	/// </summary>
	private GameObject mixCheckPop;
	public GameObject srChkObj;

	public string ms_unit_id;
	public string base_pilot_cost;
	public int ms_cost;
	public int pilot_cost;

	/// <summary>
	/// Holds the "unit" object from the latest mix or awake preview response.
	/// </summary>
	public IDictionary dumy_unit;
	/// <summary>
	/// Dictionary of the base unit found by StatusSetting.
	/// </summary>
	public IDictionary up_unit;
	/// <summary>
	/// Base unit dictionary captured when the awake preview succeeds.
	/// </summary>
	public IDictionary awaked_unit;

	public ArrayList labelSortNameArr = new ArrayList();
	public ArrayList labelInfoNameArr = new ArrayList();


	/// <summary>
	/// Unit chosen from the list; sent as material_user_unit_id in the mix preview.
	/// </summary>
	public string material_user_unit_id = string.Empty;

	/// <summary>
	/// Awake preview results; awake_executable falls back to 0 when "executable" is absent.
	/// </summary>
	public IList awake_items;
	public long yeen_cost;
	public int awake_executable;
	public string awake_message;

	public string origin_skill_id;
	public IList skills;

	public UILabel pageTitle;
	public string title;
	public string confirm;

	/// <summary>
	/// Set by StatusSetting when the unit has "special_effects"; enables the sprite swap in Update.
	/// </summary>
	private bool showSpecialEffets = false;
	private GameObject ShowSpecialEffetsIcon = null;
	string ShowSpecialEffetsType = null;
	//Alternate interval
	private float interval = 1f;
	/// <summary>
	/// Time of the next sprite swap; only moved forward while the swap is active.
	/// </summary>
	private float nextTime;

	[SerializeField]
	GameObject remodelingLabel;
	[SerializeField]
	PartsPanel[] remodelingPanel;
	/// <summary>
	/// Fills remodelingLabel and remodelingPanel from the unit in StatusSetting.
	/// </summary>
	RemodelingSumScript sum = new RemodelingSumScript();

	/*スキル欄の設定*/
	[SerializeField]
	SkillPanel[] _skillPanel;
	/// <summary>
	/// Returns the per-slot skill type table that StatusSetting consumes while placing typed
	/// skills.
	/// </summary>
	SkillTitleChange _skillTitleChange = new SkillTitleChange();

	/// <summary>
	/// Once Time.time passes nextTime, swaps the type icon between the literal "ico_type_sly" and
	/// the sprite for ShowSpecialEffetsType, then schedules the next swap interval seconds later;
	/// with interval 1 the icon alternates about once a second.
	/// </summary>
	protected override void Update () {
		base.Update();
        
		if (Time.time > nextTime)
		{
			if (showSpecialEffets == true && ShowSpecialEffetsIcon != null)
			{
				// Any sprite other than the literal is treated as the type sprite, so the first
				// swap always shows the literal.
				if (ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName == "ico_type_sly")
				{
					ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(ShowSpecialEffetsType);
				}
				else
				{
					ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = "ico_type_sly";
				}
				nextTime = Time.time + interval;
			}
		}
	}

	/// <summary>
	/// After the base menu handling, removes the mix check popup if one is open.
	/// </summary>
	protected override void OnClickMenu(CommonMenuManager.MenuType type) {
		base.OnClickMenu(type);
		if (mixCheckPop)
        {
			Destroy(mixCheckPop);
        }
	}

	public void ChkSR(){
		Instantiate(srMSChkPrefab);
	}

	/// <summary>
	/// Requests an awake preview for the base unit with execute false and the next awake count;
	/// success stores the results and opens the mix check popup.
	/// </summary>
	private void RequestAwake() {
		string path = "/api/user/index";
		IDictionary curUnit = null;

		path = "/api/unit/awake";
		ServerRequestJson request = ServerRequest.NewJsonRequest (
			FenvaTo.GameConfig.ServerDomain + path,
			ResponseType.Text, 0, 30f, true);

		// Rebuilds DockResponseManager.m_response from req.Error; error_code is cast through long
		// because MiniJSON parses integers as long.
		request.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse) {
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error ();
			IDictionary errorDict = req.Error;
			DockResponseManager.m_response.error.error_code = (int)((long)errorDict["error_code"]);
			DockResponseManager.m_response.error.error_message = (string)errorDict["error_message"];

			Debug.Log( "errorCode: " + DockResponseManager.m_response.error.error_code );
			// An error is shown only when the code is nonzero and the message is non-empty; a
			// nonzero code with an empty message falls through to the success path.
			if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
				ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);	
				return;
			}

			// The id and matching unit are looked up again when the response arrives, as they may
			// have changed while the request was in flight.
			user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
			IList sourceUnits = DockResponseManager.units;
            foreach (IDictionary sourceUnit in sourceUnits) {
				if (sourceUnit["user_unit_id"].ToString() == user_unit_id) {
					curUnit = sourceUnit;
					break;
				}
			}

			// These results are written to the component on the "DockMSMixSceneScript" object
			// found by name, not through this.
			GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().dumy_unit = jsonResponse ["unit"] as IDictionary;
			GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().awaked_unit = curUnit;
			GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().awake_items = jsonResponse ["items"] as IList;
			GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().awake_executable = GAWUtils.GetInt(jsonResponse, "executable", 0);
			GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().awake_message = GAWUtils.GetString(jsonResponse, "message");
			// Opens the mix check popup and switches the title to confirm.
			SetPageTitle();
		};
		// A transport failure only shows an error; no awake fields are updated.
		request.FailRequestEvent += delegate(IServerRequest loginRequest, string reason) {
			ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);	
		};
		var input = new Dictionary<string, object>();

		//ここに来る場合は
		//取り込み先、もしくは取り込み元どちらにもMSユニットが選択されている
		//選択が解除されている可能性があるため、
		//playerPrefから取り込み先MSユニットIDを取得しなおす.
		user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");

		foreach(IDictionary sourceUnit in DockResponseManager.units){
			if(sourceUnit["user_unit_id"].ToString() == user_unit_id){
				curUnit = sourceUnit;
				break;
			}
		}

		// Missing "awake_count" counts as 0, so the request asks for awake count 1; a stored count
		// of 2 sends 3.
		int awake_count = curUnit.Contains ("awake_count") == true ? GAWUtils.GetInt (curUnit, "awake_count") : 0;

		input ["execute"] = false;
		// The id is read straight from PlayerPrefs, matching the one just used to find curUnit.
		input ["user_unit_id"] = PlayerPrefs.GetString ("dock_user_unit_id", "0");
		input ["awake_count"] = awake_count + 1;
		string ex_input = Json.Serialize (input);
		WWWForm wwwForm = new WWWForm ();
		// The server receives a nonce plus the JSON-encoded input as form fields.
		wwwForm.AddField ("post_nonce", ApiManager.Nonce);
		wwwForm.AddField ("input", ex_input);
		StartCoroutine(request.Request( wwwForm ));
	}

	/// <summary>
	/// Standalone mode skips all setup. Otherwise resets the tab pref, shows the loading overlay
	/// and, only when units must be fetched, requests /api/unit/index; when cached data is used
	/// Start completes setup.
	/// </summary>
	protected override void Awake () {
		base.Awake ();
		if (appMain.isStandAlone == true) {
			return;
		}
		PlayerPrefs.SetInt (Application.loadedLevelName + "ms_tab", 0);
		nextTime = Time.time;
		LoadingManager.Instance.Show (null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, false, 60);
		if (DockResponseManager.needToGetUnitsData == false) {
			return;
		}
		// Built with the base class helper; AddCommonEvent attaches the shared handlers before the
		// request starts.
		ServerRequestJson request = CreateCommonRequest(FenvaTo.GameConfig.ServerDomain + "/api/unit/index", FenvaTo.ServerRequest.ResponseType.Text, true);
		request.SuccessRequestEvent += (req, response) => {
			//全体で使う処理を実施.
			if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
				ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);	
			} else {
				SetupList ();
			}
			// Set even after an error so anything waiting on IsEnd does not wait forever.
			isEnd = true;
		};
		AddCommonEvent (request);
		StartCoroutine (request.Request (null));
	}

	/// <summary>
	/// Covers the cached-data path that Awake returns early on: sets up immediately and removes the
	/// loading overlay Awake showed.
	/// </summary>
	void Start () {
		if (DockResponseManager.needToGetUnitsData == false) {
			SetupList();
			LoadingManager.Instance.Dismiss();
			isEnd = true;
		}
	}

	/// <summary>
	/// Fills the status window first; the awake scene then sends its preview instead of building
	/// the icon list.
	/// </summary>
	private void SetupList () {
		StatusSetting ();
		if (Application.loadedLevelName == "DockMSAwake") {
			RequestAwake ();
			return;
		}
		GameObject manager = GameObject.Find("ListManager");

		UIDraggablePanel2 scrollView = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();
		IconManager iconManager = manager.GetComponent<IconManager>();
		SortManager sortManager = manager.GetComponent<SortManager>();

		// Tap picks a material unit; long press opens its details.
		iconManager.onSelect = new System.Action<GameObject>(this.OnClickIconButton);
		iconManager.onLongSelect = new System.Action<GameObject>(this.OnLongClickIconButton);
		ShineUIController.sShineTriggered = false;

		// The list is copied once, so the scroll view's count and index checks work on this fixed
		// snapshot.
		List<IDictionary> units_sorting_data = iconManager.GetUnitSortData ().ToList();
        
		// The scroll view is sized to the snapshot; its index callback skips indexes outside
		// 0..Count-1 and builds an icon for valid ones.
		scrollView.Init( units_sorting_data.Count(),  (item, index) => {
            // on StartUp
			},  (item, index) => {
	            // on ChangeIndex
	            if ( index < 0 || index >= units_sorting_data.Count() ) {
	                return;
	            }

	            iconManager.CreateMSIcon(units_sorting_data, item.Target, index, 0);
			}, () => {
				// Runs when the list is ready: resets scrolling, shows the sort label, then resets
				// the info pref to 0 before showing the info label.
				scrollView.ResetPosition ();
				sortManager.SetLabelSort ();
				//先にソート名を表示して後から生成中と表示する
				PlayerPrefs.SetInt(Application.loadedLevelName+"MsInfoInt", 0);
				sortManager.SetLabelInfo ();
			});
	}

	/// <summary>
	/// Finds the first unit whose user_unit_id equals the stored id and fills the status window
	/// from it; when no unit matches, nothing is changed.
	/// </summary>
	private void StatusSetting() {
		//ここに来る場合は
		//取り込み先、もしくは取り込み元どちらにもMSユニットが選択されている
		//選択が解除されている可能性があるため、
		//playerPrefから取り込み先MSユニットIDを取得しなおす.
		user_unit_id = PlayerPrefs.GetString ("dock_user_unit_id", "0");

		foreach(IDictionary unit in DockResponseManager.units){
			if(unit["user_unit_id"].ToString() == user_unit_id){
				up_unit = unit;
				IDictionary json = new Dictionary<string, object>();
				json.Add( "unit_id",  unit["unit_id"]);

				GameObject statusWindow = GameObject.Find("DockRoot/StatusWindow/MSFrame").transform.gameObject;
				GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson( json, statusWindow , DockImage.For.MS);

				ms_unit_id = unit["unit_id"].ToString();

				GameObject.Find("StatusWindow/Name").GetComponent<UILabel>().text = unit["ms_name"].ToString();			//MS名
				GameObject.Find("DockRoot/StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName =  ImageUtil.GetSpriteNameByRarity(unit["rarity"].ToString());
				GameObject.Find("DockRoot/StatusWindow/Level").GetComponent<UILabel>().text = unit["level"].ToString() + "/" + unit["max_level"].ToString(); //レベル


				//経験値ゲージ
				float remain_exp = 100 - int.Parse(unit["exp"].ToString()); //100から引いてるのはremain_expで計算するからです
				float exp = int.Parse(unit["exp"].ToString());
				GameObject.Find("DockRoot/StatusWindow/NextLevel").GetComponent<UILabel>().text = remain_exp.ToString();
				GameObject.Find("DockRoot/StatusWindow/NextLevelBar").GetComponent<UISlider>().value = exp/100;


				//リミット解除
				if( int.Parse(unit["limitover_part"].ToString()) == 1 ){
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_none";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_none";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_none";
				}else if( int.Parse(unit["limitover_part"].ToString()) == 2 ){
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_none";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_none";
				}else if( int.Parse(unit["limitover_part"].ToString()) == 3 ){
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_v3";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_none";
				}else if( int.Parse(unit["limitover_part"].ToString()) == 4 ){
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit01").GetComponent<UISprite>().spriteName = "ico_limit_v1";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit02").GetComponent<UISprite>().spriteName = "ico_limit_v2";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit03").GetComponent<UISprite>().spriteName = "ico_limit_v3";
					GameObject.Find("DockRoot").transform.Find("StatusWindow/limit04").GetComponent<UISprite>().spriteName = "ico_limit_v4";
				}

				sum.remodelingSum(unit, remodelingLabel, remodelingPanel);

				GameObject.Find("DockRoot/StatusWindow/Attack").GetComponent<UILabel>().text = unit["ms_attack"].ToString();	//機体攻撃力
				GameObject.Find("DockRoot/StatusWindow/Defense").GetComponent<UILabel>().text = unit["ms_defense"].ToString();	//機体防御力
            // Speed is optional; without it the label keeps its previous text.
            if (unit.Contains("speed")) {
                GameObject.Find("DockRoot/StatusWindow/Speed").GetComponent<UILabel>().text = unit["speed"].ToString();			//機体スピード
            }

				//地形の取得
				//地形:陸
				//地形:空
				switch (unit["field_type"].ToString()) {
					case "0":
						GameObject.Find("DockRoot").transform.Find("StatusWindow/FieldType/type1/Sprite").gameObject.SetActive(true);
						GameObject.Find("DockRoot").transform.Find("StatusWindow/FieldType/type2/Sprite").gameObject.SetActive(true);
						break;
					case "1":
						GameObject.Find("DockRoot").transform.Find("StatusWindow/FieldType/type1/Sprite").gameObject.SetActive(true);
						GameObject.Find("DockRoot").transform.Find("StatusWindow/FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_ground_s";
						break;
					case "2":
						GameObject.Find("DockRoot").transform.Find("StatusWindow/FieldType/type1/Sprite").gameObject.SetActive(true);
						GameObject.Find("DockRoot").transform.Find("StatusWindow/FieldType/type1/Sprite").GetComponent<UISprite>().spriteName = "ico_rand_space_s";
						break;
					default:
						break;
					}

				IList skills = unit["skills"] as IList;
				// A unit without "max_skill" gets 0 slots.
				int max_skill = unit.Contains("max_skill") == true ? GAWUtils.GetInt(unit, "max_skill") : 0;

				int awake_count = 0;
				if (unit.Contains("awake_count"))
				{
					awake_count = int.Parse(unit["awake_count"].ToString());
				}
				var skillType = _skillTitleChange.TitleChange ( max_skill, awake_count, _skillPanel ); //スキル枠トグル

				// When there are fewer skills than slots, the panel numbered max_skill is shown
				// with the slot-open text on the awake scene and "-" elsewhere.
				if(skills.Count < max_skill) {
					for(var i = max_skill; i <= max_skill; i++) {
						Transform noSkill = GameObject.Find("DockRoot").transform.Find("StatusWindow/SkillPanel"+string.Format("{0}",i)).transform;
						noSkill.gameObject.SetActive(true);

						bool isAwakeSkillEnabled = ( Application.loadedLevelName == "DockMSAwake" );
						string showText = ( isAwakeSkillEnabled == true ) ? "[00ffff]スキル枠開放" : "-";
						GAWUtils.SetSkillSlotOpenInfo( noSkill, showText );
					}
				}

				//スキル
				if (skills.Count > 0)
				{
					// Untyped skills take slots 1, 2, 3 in order; a typed skill scans the type
					// table for the first slot of its type and zeroes it so a second skill of that
					// type cannot reuse it. With table [2,1,0], a type 1 skill lands in slot 2.
					int slot_id = 1;
					int untyped_slot_id = 1;
					foreach(IDictionary skill in skills){
						slot_id = untyped_slot_id;
						int slot = int.Parse(skill["slot"].ToString());
						if( skill.Contains("skill_type") ){
							slot_id = 1;
							for(var i = 0;i < max_skill;i++){
								if( skillType[slot_id -1] == int.Parse(skill["skill_type"].ToString()) ){
									skillType[slot_id -1] = 0;
									break;
								}
								slot_id++;
							}
						}
						Transform s = GameObject.Find("DockRoot").transform.Find("StatusWindow/SkillPanel"+string.Format("{0}",slot_id)).transform;
						s.gameObject.SetActive(true);
						string skillStr = string.Format("{0} Lv{1}", skill["name"].ToString(), skill["level"].ToString());
						// Overwritten on every pass, so it ends with the id of the last skill
						// listed.
						origin_skill_id = skill["skill_id"].ToString();
						s.Find("Skilltext").gameObject.SetActive(true);
						s.Find("Skill").gameObject.SetActive(true);
						s.Find("Skill").GetComponent<UILabel>().text = skillStr;
						if (skill["exp"] != null)
						{
							s.Find("nextleveltext").gameObject.SetActive(true);
							s.Find("SkillNextLevelBar").gameObject.SetActive(true);
							s.Find("NextSkill").gameObject.SetActive(true);
							// The next-level threshold is level squared times 10 plus 1: level 3
							// gives 91, and exp 40 shows 51 remaining with the bar at about 0.44.
							double level = System.Math.Pow(int.Parse(skill["level"].ToString()), 2) * 10 + 1;
							double skill_remain_exp = level - int.Parse(skill["exp"].ToString());
							int skill_exp = int.Parse(skill["exp"].ToString());
							s.Find("SkillNextLevelBar").GetComponent<UISlider>().value = (float)(skill_exp / level);
							s.Find("NextSkill").GetComponent<UILabel>().text = skill_remain_exp.ToString();
						}

						// Only untyped skills advance untyped_slot_id in order. Typed skills pick
						// their own slot above.
						if( skill.Contains("skill_type") == false){
							untyped_slot_id++;
						}

					}
				}

				// Stores the unit's skill list in the field, which the local variable above
				// shadows.
				this.skills = skills;
				GameObject.Find("DockRoot/StatusWindow/TotalCost").GetComponent<UILabel>().text = unit["ms_cost"].ToString();
				ms_cost = int.Parse(unit["ms_cost"].ToString());
				pilot_cost = int.Parse(unit["pilot_cost"].ToString());
				GameObject.Find("DockRoot/StatusWindow/Movement").GetComponent<UILabel>().text = unit["movement"].ToString();

				GameObject.Find("DockRoot/StatusWindow/MSFrame/Type").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType( unit["ms_type"].ToString() );
				// The type name is kept so Update can switch the icon back to it.
				if (unit.Contains("special_effects"))
				{
					showSpecialEffets = true;
					ShowSpecialEffetsIcon = GameObject.Find("DockRoot/StatusWindow/MSFrame/Type").gameObject;
					ShowSpecialEffetsType = unit["ms_type"].ToString();
				}

                // Stops at the first match, so a duplicate id later in the list is ignored.
                break;
			}
		}
    }

	public bool IsEnd ()
	{
		return this.isEnd;
	}

	/// <summary>
	/// Handler that opens the mix check popup.
	/// </summary>
	public void OnPressedDesitionBtn(){
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		SetPageTitle();
	}

	/// <summary>
	/// Shows the confirm title and creates the mix check popup; removing the popup restores the
	/// normal title.
	/// </summary>
	private void SetPageTitle() {
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		pageTitle.text = confirm;
		mixCheckPop = Instantiate(MixCheckPopPrefab) as GameObject;
        GameObject mixCheckPopup = mixCheckPop.transform.Find("Popup").gameObject;
        mixCheckPopup.GetComponent<MixCheckPopScript>().onRemove += () => {
			pageTitle.text = title;
        };
    }

	/// <summary>
	/// Opens the sort popup.
	/// </summary>
	public void OnPressedSortTabButton(){
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		Instantiate(sortPopPRPrefab);
	}

	/// <summary>
	/// Outside the awake scene an open popup is closed first; otherwise, or when none is open, the
	/// back stack is popped.
	/// </summary>
	public void OnPressedBackButton(){ //戻る
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), AudioClipLoader.Instance);

		if(Application.loadedLevelName != "DockMSAwake" && mixCheckPop != null){
			mixCheckPop.transform.Find("Popup").GetComponent<MixCheckPopScript>().removeMenu();
			return ;
		}

		BackButtonController.Instance.Pop ();
	}

	/// <summary>
	/// Blocked icons are ignored. The three listed rarity sprites go through the ChkSR
	/// confirmation; any other unit is previewed at once.
	/// </summary>
	void OnClickIconButton( GameObject obj ) {
		DockUnitIcon icon = obj.GetComponent<DockUnitIcon> ();
		if ( icon.block.activeInHierarchy ) {
			return;
		}

		material_user_unit_id = icon.userUnitId;
		if(icon.raritySprite.spriteName == "ico_rearity_sr" || icon.raritySprite.spriteName == "ico_rearity_srp" || icon.raritySprite.spriteName == "ico_rearity_ur" ) {

			ChkSR();
		} else {
			// A long press overwrites this key with the pressed unit, so the base id is written
			// back before the request reads it.
			PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
			RequestSelectingMSIcon();
		}
	}

	/// <summary>
	/// Stores the pressed unit in the shared key so the detail prefab shows that unit.
	/// </summary>
	void OnLongClickIconButton( GameObject obj ) {
		SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_PUSH_MS_PILOT_ICON.GetSoundName(), AudioClipLoader.Instance);

		DockUnitIcon icon = obj.GetComponent<DockUnitIcon> ();
		string unitId = icon.userUnitId;

		PlayerPrefs.SetString("dock_user_unit_id", unitId);
		Instantiate( msPilotDetailedPrefab );
	}
	
	/// <summary>
	/// Continues after the rarity confirmation with the same steps as the direct branch of
	/// OnClickIconButton.
	/// </summary>
	public void SelectMSIcon_forSR(){
		PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
		RequestSelectingMSIcon();
	}
	
	
	/// <summary>
	/// Previews merging material_user_unit_id into the base unit with execute false and
	/// move_skill_slot 0; the loading overlay shown before sending is dismissed by both the success
	/// and failure handlers.
	/// </summary>
	private void RequestSelectingMSIcon() {
		string path = "/api/user/index";
		
		path = "/api/unit/mix_ms";
		ServerRequestJson request = ServerRequest.NewJsonRequest (
			FenvaTo.GameConfig.ServerDomain + path,
			ResponseType.Text, 0, 30f, true);
		
		request.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse) {
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error ();
			IDictionary errorDict = req.Error;
			DockResponseManager.m_response.error.error_code = (int)((long)errorDict["error_code"]);
			DockResponseManager.m_response.error.error_message = (string)errorDict["error_message"];
			
			Debug.Log( "errorCode: " + DockResponseManager.m_response.error.error_code );
			if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty) {
				ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);	
			} else {
				// Only a response without a shown error updates DockResponseManager, dumy_unit and
				// yeen_cost and opens the popup.
				DockResponseManager.SetData(jsonResponse);
				dumy_unit = jsonResponse ["unit"] as IDictionary;
				// yeen_cost is unboxed as long, matching MiniJSON's integer type.
				yeen_cost = (long)jsonResponse ["yeen_cost"];
				SetPageTitle();
			}
			
			LoadingManager.Instance.Dismiss ();
		};
		request.FailRequestEvent += delegate(IServerRequest loginRequest, string reason) {
			ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);	
			LoadingManager.Instance.Dismiss ();
		};
		string json;

		Dictionary<string, object> jsonData = new Dictionary<string, object> ();
		jsonData ["execute"] = false;
		jsonData ["base_user_unit_id"] = PlayerPrefs.GetString ("dock_user_unit_id", "0");
		jsonData ["material_user_unit_id"] = material_user_unit_id;
		jsonData ["move_skill_slot"] = 0;

		json = Json.Serialize (jsonData);
		WWWForm wwwForm = new WWWForm ();
		wwwForm.AddField ("post_nonce", ApiManager.Nonce);
		wwwForm.AddField ("input", json);
		request.SuppressAllError ();
		LoadingManager.Instance.Show (null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, false, 60);
		StartCoroutine (request.Request (wwwForm));
	}
}
