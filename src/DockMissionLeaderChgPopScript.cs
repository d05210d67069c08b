/*
 * Builds the detail popup for one dock unit on the mission party screen and lets the player make
 * it the party leader. Start opens the popup through Toggle, then MSSetting finds the unit whose
 * user_unit_id is stored in PlayerPrefs among the unit and pilot records held by
 * DockResponseManager. It fills the StatusWindow labels, sprites, skill panels and special-effect
 * markers from that record. Update then blinks the unit type icon when the unit has special
 * effects. The button handlers play a sound, then either store an id in PlayerPrefs and
 * instantiate another detail prefab, or change the party leader through MissionPartyManager and
 * close the popup.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class DockMissionLeaderChgPopScript : MonoBehaviour
{

	public GameObject skillDetailPrefab;
	public GameObject forceSkillDetailPrefab;
	public GameObject prDetailPrefab;
	public GameObject msDetailPrefab;

	public string user_unit_id;

	/// <summary>
	/// Starts false, so the first Toggle call, made from Start, opens the popup.
	/// </summary>
	private bool isShowing;

	public Animator animator;

	/// <summary>
	/// The pilot's user_unit_id, copied from the unit record's pilot_id by MSSetting and handed to
	/// the pilot detail popup.
	/// </summary>
	public string pilot_id;
	/// <summary>
	/// Set to the unit's user_unit_id, not its unit_id, and handed to the MS detail popup.
	/// </summary>
	public string ms_id;

	/// <summary>
	/// Records from DockResponseManager; each entry is read as an IDictionary keyed by field name.
	/// </summary>
	private IList units;
	private IList pilots;

	public string pilotSelectLevel = "DockPilotSelect";

	//--試作機エフェクト追加
	//--運気アイコン点滅用変数
	private bool showSpecialEffets = false;
	/// <summary>
	/// Blink state is set only when the unit record has special_effects; the type string is kept so
	/// the normal range-type sprite can be restored between blinks.
	/// </summary>
	private GameObject ShowSpecialEffetsIcon = null;
	private string ShowSpecialEffetsType = null;
	/// <summary>
	/// Seconds between blink frames; nextTime holds the Time.time after which the next swap may
	/// happen.
	/// </summary>
	private float interval = 1;
	private float nextTime;
	
	[SerializeField]
	private GameObject remodelingLabel;

	[SerializeField]
	private PartsPanel[] remodelingPanel;
	/// <summary>
	/// Holds the remodeling names and explanations filled by remodelingSum in MSSetting, which
	/// partsDetailBtn later reads by panel number.
	/// </summary>
	private RemodelingSumScript sum = new RemodelingSumScript();

	[SerializeField]
	private PartsDetailPopUpScript _popUpScript;

	[SerializeField]
	private SkillPanel[] _skillPanel;
	private SkillTitleChange _skillTitleChange = new SkillTitleChange();

	void Start()
	{
		Toggle();
		MSSetting();

		// The first swap can happen on the very next frame, then once per interval.
		nextTime = Time.time;
	}

	void Update ()
	{
		//--運気アイコン点滅
		//--試作機エフェクト追加
		if((Time.time > nextTime) && (showSpecialEffets == true) && (ShowSpecialEffetsIcon != null)){
			// Each time the timer passes, the icon flips between "ico_type_sly" and the range-type
			// sprite for the stored type, so it alternates once per interval (1 second by
			// default).
			if(ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName == "ico_type_sly"){
				ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(ShowSpecialEffetsType);
			}else{
				ShowSpecialEffetsIcon.GetComponent<UISprite>().spriteName = "ico_type_sly";
			}
			nextTime = Time.time + interval;
		}
	}

	/// <summary>
	/// Fills the status window for the unit whose id was saved under "dock_user_unit_id", falling
	/// back to "0". Only the first matching unit is processed because of the break at the end of
	/// the loop; if none matches, the window keeps its prefab contents.
	/// </summary>
	private void MSSetting()
	{
		GameObject detailContainer = GameObject.FindGameObjectWithTag("DetailContainer");
		Transform statusWindow = detailContainer.transform.Find("StatusWindow");

		 
		// The priority button is shown only when the popup runs inside the DockPartySetting scene.
		if (Application.loadedLevelName == "DockPartySetting") {
			GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/PrioritySetBtn").gameObject.SetActive(true);
		}
		
		user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");




		units =  DockResponseManager.units;
		pilots = DockResponseManager.pilots;

		var missionPartyMgr = MissionPartyManager.Instance;
		foreach (IDictionary ms in units) {
			if (ms ["user_unit_id"].ToString () == user_unit_id) {
				this.ms_id = ms ["user_unit_id"].ToString ();
				// The leader frame sprite set here is checked again at the end of this method to
				// lock the leader button, so this step must stay before that check.
				if (MissionPartyManager.HasPartyLeaderUnitId (user_unit_id)) {
					GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/MSFrame").GetComponent<UISprite>().spriteName = "frm_unitleader_sht";
				}
				// param collects unit_id and, when a pilot is found, pilot_id; it is passed to
				// DockImage for both the pilot frame and the MS frame.
				var param = new Dictionary<string, object> ();
				param.Add ("unit_id", ms ["unit_id"]);

				// The pilot rarity stays hidden unless a pilot record matches the unit's pilot_id
				// below.
				statusWindow.Find ("PilotFrame/Rarity").gameObject.SetActive (false);
				foreach (IDictionary pilot in pilots) {
					if (pilot ["user_unit_id"].ToString () ==  ms ["pilot_id"].ToString ()) {
						
						statusWindow.Find ("PilotName").GetComponent<UILabel> ().text = pilot ["pilot_name"].ToString ();
						// One star is the default; only match values "0", "2" and "3" from the
						// first pilot_matches entry for this unit's unit_id change it, and any
						// other value keeps one star.
						statusWindow.Find ("MatchInfo").GetComponent<UISprite> ().spriteName = "ico_fit_star1";



						foreach (IDictionary matches in (IList)pilot ["pilot_matches"]) {
							if (matches ["ms_id"].ToString () == ms ["unit_id"].ToString ()) {
								switch (matches ["match"].ToString()) {
								case "0":
									statusWindow.Find ("MatchInfo").GetComponent<UISprite> ().spriteName = "ico_fit_star0";
									break;
								case "2":
									statusWindow.Find ("MatchInfo").GetComponent<UISprite> ().spriteName = "ico_fit_star2";
									break;
								case "3":
									statusWindow.Find ("MatchInfo").GetComponent<UISprite> ().spriteName = "ico_fit_star3";
									break;
								}
								break;
							}
						}

						statusWindow.Find ("PRDetailBtn").gameObject.SetActive (true);
						this.pilot_id = ms ["pilot_id"].ToString ();
						statusWindow.Find ("PilotFrame/Rarity").gameObject.SetActive(true);
						statusWindow.transform.Find ("PilotFrame/Rarity").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRarity (pilot ["rarity"].ToString ());
						

						// The pilot's unit_id, not its user_unit_id, goes into param for image
						// loading.
						param.Add ("pilot_id", pilot ["unit_id"]);
						var _pilotFrame = statusWindow.Find ("PilotFrame").transform.gameObject;
						GameObject	.Find ("DockImageManager").GetComponent<DockImage> ().SetDataFromJson (param, _pilotFrame, DockImage.For.PILOT);
						break;
					}
				}
				// The MS frame for the image is found under this object's own Container path,
				// while the other lookups go through the DetailContainer tag.
				var _MSFrame = base.transform.Find ("Container/StatusWindow/MSFrame").transform.gameObject;
				GameObject.Find ("DockImageManager").GetComponent<DockImage> ().SetDataFromJson (param, _MSFrame, DockImage.For.MS);

				GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/Name").GetComponent<UILabel>().text = ms["ms_name"].ToString();
				GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/MSFrame/Rarity").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRarity(ms["rarity"].ToString());	
				GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/MSFrame/Type").GetComponent<UISprite>().spriteName = Evmelio.Util.ImageUtil.GetSpriteNameByRangeType(ms["ms_type"].ToString());

				//--試作機エフェクト追加
				GameObject _ShowSpecialEffetsIcon = GameObject.FindGameObjectWithTag("DetailContainer").transform.Find("StatusWindow/MSFrame/Type").gameObject;
				
				if (ms.Contains("special_effects")) {

					showSpecialEffets = true;
					ShowSpecialEffetsIcon = _ShowSpecialEffetsIcon;
					ShowSpecialEffetsType = ms["ms_type"].ToString();

					// Every marker under Slayer is hidden first, then each effect in order turns
					// on its own markers. Ratios are parsed as float and compared exactly, so a
					// ratio other than those listed shows only the EventLimited or FbLimited
					// label.
					var SlayerTransform = statusWindow.Find ("Slayer");
					SlayerTransform.gameObject.SetActive(true);
					SlayerTransform.Find("EventLimited").gameObject.SetActive(false);
					SlayerTransform.Find("FbLimited").gameObject.SetActive(false);
					SlayerTransform.Find("fatkx15").gameObject.SetActive(false);
					SlayerTransform.Find("fatkx2").gameObject.SetActive(false);
					SlayerTransform.Find("fatkx3").gameObject.SetActive(false);
					SlayerTransform.Find("flatkx5").gameObject.SetActive(false);
					SlayerTransform.Find("atkx5").gameObject.SetActive(false);
					SlayerTransform.Find("ptx15").gameObject.SetActive(false);

					IList spes_effects = ms["special_effects"] as IList;
					
					foreach (IDictionary spe in spes_effects) {
						
						//戦場
						if (spe["type"].ToString().Equals("battle")) {
							SlayerTransform.Find("EventLimited").gameObject.SetActive(true);
							
							//指揮官機
							if (spe["target"].ToString().Equals("self")) {
								if (float.Parse(spe["ratio"].ToString()).Equals(5f)){
									SlayerTransform.Find("atkx5").gameObject.SetActive(true);
								}
							}
							//パーティー
							if (spe["target"].ToString().Equals("party")) {
								if (float.Parse(spe["ratio"].ToString()).Equals(1.5f)){
									SlayerTransform.Find("fatkx15").gameObject.SetActive(true);
								}else if (float.Parse(spe["ratio"].ToString()).Equals(2f)){
									SlayerTransform.Find("fatkx2").gameObject.SetActive(true);
								}else if (float.Parse(spe["ratio"].ToString()).Equals(3f)){
									SlayerTransform.Find("fatkx3").gameObject.SetActive(true);
								}
							}
						}
						//フリートバトル
						if (spe["type"].ToString().Equals("fleet")) {
							//指揮官機
							if (spe["target"].ToString().Equals("self")) {
								// For a fleet effect aimed at self, ratio 5 also shows flatkx5.
								SlayerTransform.Find("FbLimited").gameObject.SetActive(true);
								if (float.Parse(spe["ratio"].ToString()).Equals(5f)){
									SlayerTransform.Find("flatkx5").gameObject.SetActive(true);
								}
							}
							//パーティー
							if (spe["target"].ToString().Equals("party")) {
								// A fleet effect aimed at the party shows EventLimited instead of
								// FbLimited; since effects are applied in order, it also hides an
								// FbLimited turned on by an earlier fleet self effect.
								SlayerTransform.Find("FbLimited").gameObject.SetActive(false);
								SlayerTransform.Find("EventLimited").gameObject.SetActive(true);
								if (float.Parse(spe["ratio"].ToString()).Equals(1.5f)){
									SlayerTransform.Find("fatkx15").gameObject.SetActive(true);
								}else if (float.Parse(spe["ratio"].ToString()).Equals(2f)){
									SlayerTransform.Find("fatkx2").gameObject.SetActive(true);
								}else if (float.Parse(spe["ratio"].ToString()).Equals(3f)){
									SlayerTransform.Find("fatkx3").gameObject.SetActive(true);
								}
							}
						}
						//ポイント
						if (spe["type"].ToString().Equals("point")) {
							SlayerTransform.Find("ptx15").gameObject.SetActive(true);
						}
					}
				}
								
				statusWindow.Find("Level").GetComponent<UILabel>().text = string.Format("{0}",ms["level"]);
				statusWindow.Find("Level2").GetComponent<UILabel>().text = "/" + string.Format("{0}",ms["max_level"]);

				// exp is read as a percentage toward the next level: exp 35 gives a remaining
				// label of 65 and a bar value of 0.35.
				var exp100p = 100 - int.Parse(ms["exp"].ToString());
				var exp = int.Parse(ms["exp"].ToString());
				
				statusWindow.Find("NextLevel").GetComponent<UILabel>().text = exp100p.ToString();
				statusWindow.Find("NextLevelBar").GetComponent<UISlider>().value = exp/100f;

				// GetLimitList turns limitover_part into one sprite name per limit icon, written
				// to limit01, limit02 and so on in order.
				string[] poses = Evmelio.Util.ImageUtil.GetLimitList(int.Parse(ms["limitover_part"].ToString()));
				for (int i=0; i<poses.Length; i++) {
					statusWindow.Find("limit0" + string.Format("{0}",i+1)).GetComponent<UISprite>().spriteName = poses[i];
 				}

				//--機体改修
				sum.remodelingSum(ms,remodelingLabel,remodelingPanel);

				// With a pilot bonus the breakdown is shown too: attack 120, ms_attack 100 and
				// pilot_attack 20 give "120" and "(100+20)". With "0" only the total is written
				// and Attack2 is left untouched.
				if (ms["pilot_attack"].ToString() != "0") {
					statusWindow.Find("Attack").GetComponent<UILabel>().text = string.Format("{0}",ms["attack"]);
					statusWindow.Find("Attack2").GetComponent<UILabel>().text = "(" + string.Format("{0}",ms["ms_attack"]) + "+" + ms["pilot_attack"].ToString() + ")";
				} else {
					statusWindow.Find("Attack").GetComponent<UILabel>().text = string.Format("{0}",ms["attack"]);
				}

				if (ms["pilot_defense"].ToString() != "0") {
					statusWindow.Find("Defense").GetComponent<UILabel>().text = string.Format("{0}",ms["defense"]);
					statusWindow.Find("Defense2").GetComponent<UILabel>().text = "(" + string.Format("{0}",ms["ms_defense"]) + "+" + ms["pilot_defense"].ToString() + ")";
				} else {
					statusWindow.Find("Defense").GetComponent<UILabel>().text = string.Format("{0}",ms["defense"]);
				}

				// field_type "0" shows both field markers, "1" only type1, "2" only type2; other
				// values show neither.
				switch (ms["field_type"].ToString())
				{
				case "0":
					statusWindow.Find ("FieldType/type1/Sprite").gameObject.SetActive (true);
					statusWindow.Find ("FieldType/type2/Sprite").gameObject.SetActive (true);
					break;
				case "1":
					statusWindow.Find ("FieldType/type1/Sprite").gameObject.SetActive (true);
					break;
				case "2":
					statusWindow.Find ("FieldType/type2/Sprite").gameObject.SetActive (true);
					break;
				}
				
				// max_skill and awake_count default to 0 when absent; TitleChange turns them into
				// a list of skill types, one per panel, which typed skills are matched against
				// below.
				var max_skill = ms.Contains("max_skill") ? GAWUtils.GetInt(ms, "max_skill") : 0;
				IList skill = ms["skills"] as IList;
				var awake_count = 0;
				if(ms.Contains("awake_count")){
					awake_count = int.Parse(ms["awake_count"].ToString());
				}
				List<int> skill_list = _skillTitleChange.TitleChange(max_skill, awake_count, _skillPanel);
				
				if (skill.Count > 0) {
					
					var count = 1;
					var untypedCount = 1;
					
					// An untyped skill takes the next panel from untypedCount, which advances only
					// after untyped skills. A typed skill scans skill_list from the start for its
					// skill_type, takes that panel and zeroes the entry, so a second skill of the
					// same type lands on the next matching panel. With skill_list [1,2,2], two
					// type-2 skills go to SkillPanel2 and SkillPanel3.
					foreach (IDictionary sk in skill) {
						var slot_num = int.Parse(sk["slot"].ToString());
						count = untypedCount;
						
						if (sk.Contains("skill_type")) {
							// 共通
							count = 1;
							
							for (int i = 0; i < max_skill; i++) {
								
								if (skill_list[count - 1] == int.Parse(sk["skill_type"].ToString())) {
									
									skill_list[count - 1] = 0;
									break;
								}
								
								count++;
							}
						}
						
						// Panels are named SkillPanel1, SkillPanel2 and so on, so count is
						// one-based.
						var skillTransform = statusWindow.Find ("SkillPanel" + string.Format("{0}",count));
						
						var skillName = sk["name"].ToString();
						var skillLevel = sk["level"].ToString();
						var skillExp = sk["exp"].ToString();
						var skillExplain = sk["explain"].ToString();
						
						//スキル名
						skillTransform.gameObject.SetActive(true);
						skillTransform.Find ("SkillDetail").gameObject.SetActive(true);
						skillTransform.Find ("Skill").GetComponent<UILabel>().text = skillName  + "Lv" + skillLevel;
						
						// The strings are locals declared inside the loop body, so each button's
						// closure keeps its own skill's values.
						EventDelegate.Set(skillTransform.Find ("SkillDetail").GetComponent<UIButton>().onClick, () => {
							OnPressedSkillDetailBtn(skillName, skillLevel, skillExp, skillExplain);
						});
						
						// Untyped skills fill panels in order with their own counter; typed ones
						// reset count to their own panel.
						if (!sk.Contains("skill_type")) {
							untypedCount++;
						}
					}
				}
				
				//--強襲スキル
				if (ms ["force_skill"] != null) {
					statusWindow.Find("MapSkillPanel").gameObject.SetActive(false);
					// The force_skill record's name goes to MapSkillPanel/Skill, and its detail
					// button is turned on.
					IDictionary forceSkill = ms ["force_skill"] as IDictionary;
					statusWindow.Find("MapSkillPanel/Skill").GetComponent<UILabel>().text = forceSkill["name"].ToString();
					
					statusWindow.Find("MapSkillPanel/SkillDetail").gameObject.SetActive(true);
				}
				//コスト
				if (ms["pilot_cost"] != null && !ms["pilot_cost"].ToString().Equals("0")) {
					// A cost breakdown appears only when pilot_cost is present and not "0";
					// total_cost 25 from ms_cost 18 and pilot_cost 7 reads "25(18+7)".
					statusWindow.Find ("TotalCost").GetComponent<UILabel>().text = string.Format("{0}",ms["total_cost"]) + "(" + string.Format("{0}",ms["ms_cost"]) + "+" + ms["pilot_cost"] + ")";
				} else {
					statusWindow.Find ("TotalCost").GetComponent<UILabel>().text = ms["total_cost"].ToString();
				}
				
				statusWindow.Find("Movement").GetComponent<UILabel>().text = string.Format("{0}",ms["movement"]);
				
				// Speed is written only when the record has the key; otherwise the label keeps its
				// prefab text.
				if(ms.Contains("speed")){
					statusWindow.Find("Speed").GetComponent<UILabel>().text = string.Format("{0}",ms["speed"]);
				}

				// Relies on the leader frame set earlier: a unit that already leads its party gets
				// the already-set text and a disabled button.
				if (statusWindow.Find ("MSFrame").GetComponent<UISprite> ().spriteName == "frm_unitleader_sht") {
					statusWindow.Find ("LeaderSetBtn/Label").GetComponent<UILabel> ().text = "隊長機設定済み";
					statusWindow.Find ("LeaderSetBtn").GetComponent<UIButton> ().isEnabled = false;
				}

				break;
			}
		}
	}


	/// <summary>
	/// The first call moves the popup to the origin and fires "start"; the next call fires "close",
	/// alternating on isShowing.
	/// </summary>
	public void Toggle()
	{
		if (!isShowing) {
			this.gameObject.transform.localPosition = new Vector3 (0, 0, 0);
			animator.SetTrigger("start");
			this.isShowing = true;
		} else {
			animator.SetTrigger("close");
			this.isShowing = false;
		}
	}

	/// <summary>
	/// Moves the popup off to x 1000 and destroys the object tagged DetailPopPanel, closing the
	/// whole popup.
	/// </summary>
	public void removeMenu()
	{
		//キャンセル音設定
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), AudioClipLoader.Instance);

		this.gameObject.transform.localPosition = new Vector3 (1000, 0, 0);
		UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel"));
	}
	
	/// <summary>
	/// Makes this unit the leader of every party that shows it: each AtkIcon whose user_unit_id
	/// label matches is traced three parents up to a name like "Party3", giving party index 2.
	/// SetParty then runs once after all matches, before the popup is moved away and destroyed.
	/// </summary>
	public void OnPressedReaderChgBtn()
	{
		//押下音設定(メニューボタン)
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

		GameObject[] AtkIcons = GameObject.FindGameObjectsWithTag("AtkIcon");

		foreach (GameObject AtkIcon in AtkIcons) {
			if(AtkIcon.transform.Find("user_unit_id").GetComponent<UILabel>().text == user_unit_id){
				string parentName = AtkIcon.transform.parent.parent.parent.name;
				var partyIndex = int.Parse (parentName.Replace ("Party", string.Empty)) - 1;
				MissionPartyManager.Instance.SetPartyLeaderUnitIdStr (partyIndex, user_unit_id);
			}
		}
		GameObject.Find ("MissionPartyManager").GetComponent<MissionPartyManager> ().SetParty ();
		this.gameObject.transform.localPosition = new Vector3 (1000, 0, 0);
		UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("DetailPopPanel"));
	}

	/// <summary>
	/// Order matters: the instantiated prefab must create the object tagged MessagePopPanel before
	/// its Popup child can be found and given the skill text.
	/// </summary>
	public void OnPressedSkillDetailBtn(string skillName, string skillLevel, string skillExp, string skillExplain)
	{
		//押下音設定(メニューボタン)
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

		
		// Hides only the Popup child, keeping DetailPopPanel alive behind the new popup.
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
		UnityEngine.Object.Instantiate(skillDetailPrefab);

		GameObject parentObj = GameObject.FindWithTag("MessagePopPanel");
		Transform popUpInstance = parentObj.transform.Find("Popup");
		popUpInstance.GetComponent<SkillDetailPopupScript>().SetSkillData(skillName, skillLevel, skillExp, skillExplain);
	}
	
	/// <summary>
	/// Passes no data directly; only the id saved under "dock_user_unit_id" goes along with the new
	/// prefab.
	/// </summary>
	public void OnPressedForceSkillDetailBtn()
	{
		//押下音設定(メニューボタン)
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
		UnityEngine.Object.Instantiate(forceSkillDetailPrefab);
	}

	public void OnPressedPRDetailBtn2()
	{
		//押下音設定(メニューボタン)
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		// pilot_id is left unchanged when MSSetting found no matching pilot.
		PlayerPrefs.SetString("detail_dock_pilot_user_unit_id", pilot_id);
		UnityEngine.Object.Instantiate(prDetailPrefab);
	}

	public void OnPressedMSDetailBtn()
	{
		//押下音設定(メニューボタン)
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		PlayerPrefs.SetString("detail_dock_user_unit_id", this.ms_id);
		UnityEngine.Object.Instantiate(msDetailPrefab);
	}

	public void OnPressedPilotChgBtn(){

		//押下音設定(メニューボタン)
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		// With the default pilotSelectLevel the target string is "unity:DockPilotSelect".
		LoadTargetControl.LoadTarget("unity:" + pilotSelectLevel, false, true, true);
	}

	/// <summary>
	/// partsCount.num indexes the name and explanation lists that remodelingSum filled in
	/// MSSetting, so this works only after MSSetting has run for a unit.
	/// </summary>
	public void partsDetailBtn(PartsPanel partsCount)
	{
		//押下音設定
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);

		PartsDetailPopUpScript instance = GameObject.Instantiate(_popUpScript) as PartsDetailPopUpScript;
		var num = partsCount.num;
		instance.SetData(sum._name[num].ToString(), sum._explain[num].ToString());
	}

}
