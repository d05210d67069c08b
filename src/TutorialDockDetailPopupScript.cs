/*
 * Fills a tutorial dock detail popup for one owned unit, either as a mobile suit (MS) view in
 * StatusWindow or as a pilot view in PilotStatusWindow, using the lists cached in
 * DockResponseManager and the id stored under the PlayerPrefs key "dock_user_unit_id". Start opens
 * the popup, picks the view from a per-scene tab key, and then disables the MS window's action
 * buttons. MSSetting and PilotSetting each record the id of the linked pilot or MS. The switch
 * methods write that id back to PlayerPrefs before rebuilding the other view. Button handlers play
 * a sound and then either load another target or hide the popup and spawn a prefab, while the
 * priority sliders feed ChgPriority, which posts to the server.
 */
using System.Collections;
using Evmelio.Common;
using Evmelio.Manager;
using FenvaTo;
using FenvaTo.ServerRequest;
using System;
using System.Collections.Generic;
using Evmelio.Util;
using MiniJSON;
using UnityEngine;


public class TutorialDockDetailPopupScript : MonoBehaviour {
	/// <summary>
	/// Id of the unit on display, re-read from PlayerPrefs by each setting method and parsed to
	/// long by ChgPriority, so it must hold a numeric string.
	/// </summary>
	public string user_unit_id;
	/// <summary>
	/// Prefabs spawned by the button handlers below, each after the tagged panel's "Popup" child is
	/// hidden.
	/// </summary>
	public GameObject msDetailPrefab;
	public GameObject prDetailPrefab;
	public GameObject sellDesitionPrefab;
	public GameObject prsellDesitionPrefab;
	public GameObject dropCheckPrefab;
	public GameObject dropCheck2Prefab;
	public GameObject skillDetailPrefab;
	public GameObject skillDetailPRPrefab;
	public GameObject readerChgPopPrefab;
	public GameObject skillDelPopPrefab;
	public GameObject priorityPopPrefab;
	/// <summary>
	/// References to DockResponseManager.units and pilots, taken again on every setting call; each
	/// entry is a dictionary keyed by field name whose values are read through ToString.
	/// </summary>
	IList units;
	IList pilots;
	/// <summary>
	/// Decides which trigger Toggle fires next; it starts false so the first call opens the popup.
	/// </summary>
	bool isShowing = false;
	public Animator animator;
	/// <summary>
	/// User_unit_id of the pilot aboard the shown MS, set only by MSSetting when a matching pilot
	/// is found and otherwise left at its previous value; ChgPilotDetail and OnPressedPRDetailBtn
	/// read it.
	/// </summary>
	public string pilot_id;
	/// <summary>
	/// User_unit_id of the MS carrying the shown pilot, set only by PilotSetting; ChgMSDetail and
	/// OnPressedMSDetailBtn read it.
	/// </summary>
	public string ms_id;
	/// <summary>
	/// Slider values from 0 to 9 captured by showSliderCount and posted by ChgPriority; both stay 0
	/// until a slider reports.
	/// </summary>
	int attack_priority;
	int defense_priority;


	/// <summary>
	/// Toggle runs first so the popup is placed and its open animation started. PlayerPrefs.GetInt
	/// returns 0 for a missing key, so with no saved tab the MS view is shown; a stored value other
	/// than 0 or 1 fills neither view.
	/// </summary>
	void Start ()
	{

		Toggle ();
		if (PlayerPrefs.GetInt (Application.loadedLevelName + "ms_tab") == 0) {
			GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow").gameObject.SetActive (true);
			GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow").gameObject.SetActive (false);
			MSSetting ();
		} else if (PlayerPrefs.GetInt (Application.loadedLevelName + "ms_tab") == 1) {
			GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow").gameObject.SetActive (false);
			GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow").gameObject.SetActive (true);
			PilotSetting ();
		}

		// These disables run after the setting methods, so they override any button those methods
		// enabled. For example, PilotOutBtn is enabled by MSSetting when the MS has a pilot, but
		// it ends up disabled here. Transform.Find also reaches inactive children, so this works
		// when the pilot tab has hidden StatusWindow.
		var windows = GameObject.FindGameObjectWithTag ("DetailContainer");
		var statusWindow = windows.transform.Find ("StatusWindow");
		var skillPanel = statusWindow.Find ("SkillPanel");

		//powerUpBtn
		UIButton powerUpBtn = statusWindow.Find ("PowerUpBtn").GetComponent<UIButton> ();
		powerUpBtn.isEnabled = false;
		//leaderSetBtn
		UIButton leaderSetBtn = statusWindow.Find ("LeaderSetBtn").GetComponent<UIButton> ();
		leaderSetBtn.isEnabled = false;
		//pilotChgBtn
		UIButton pilotChgBtn = statusWindow.Find ("ChgPilot").GetComponent<UIButton> ();
		pilotChgBtn.isEnabled = false;
		//pilotOutBtn
		UIButton pilotOutBtn = statusWindow.Find ("PilotOutBtn").GetComponent<UIButton> ();
		pilotOutBtn.isEnabled = false;
		//msDetailBtn
		UIButton msDetailBtn = statusWindow.Find ("DetailBtn").GetComponent<UIButton> ();
		msDetailBtn.isEnabled = false;
		//skillDetailBtn
		UIButton skillDetailBtn = skillPanel.Find ("SkillDetail").GetComponent<UIButton> ();
		skillDetailBtn.isEnabled = false;
		//sellBtn
		UIButton sellBtn = statusWindow.Find ("SaleBtn").GetComponent<UIButton> ();
		sellBtn.isEnabled = false;

	}

	void Update ()
	{

	}

	/// <summary>
	/// Finds the unit whose user_unit_id equals the stored id and writes its data into
	/// StatusWindow; only the first match is used, and nothing changes if none matches.
	/// </summary>
	void MSSetting ()
	{
		var windows = GameObject.FindGameObjectWithTag ("DetailContainer");
		var statusWindow = windows.transform.Find ("StatusWindow");
		var skillPanel = statusWindow.Find ("SkillPanel");
		var msFrame = statusWindow.Find ("MSFrame");

		// PrioritySetBtn is switched on only in the DockPartySetting scene; elsewhere it keeps the
		// active state it already has.
		if (Application.loadedLevelName == "DockPartySetting") {
			statusWindow.Find ("PrioritySetBtn").gameObject.SetActive (true);
		} 

		user_unit_id = PlayerPrefs.GetString ("dock_user_unit_id", "0");
		units = DockResponseManager.units;
		pilots = DockResponseManager.pilots;

		// Collects the image keys passed to DockImage: unit_id always, and pilot_id only when a
		// linked pilot is found.
		IDictionary parameter = new Dictionary<string,object> ();
		foreach (IDictionary unit in units) {
			if (unit ["user_unit_id"].ToString () == user_unit_id) {


				// An attack_priority of "10" changes the frame sprite and disables selling, leader
				// setting and, in the party scene, priority setting.
				if (unit ["attack_priority"].ToString () == "10") {
					// this MS is the leader
					UISprite frm_unit = msFrame.GetComponent<UISprite> ();
					frm_unit.spriteName = "frm_unitleader";

					//sellBtn
					UIButton sellBtn = statusWindow.Find ("SaleBtn").GetComponent<UIButton> ();
					sellBtn.isEnabled = false;
					//leaderSetBtn
					UIButton leaderSetBtn = statusWindow.Find ("LeaderSetBtn").GetComponent<UIButton> ();
					leaderSetBtn.isEnabled = false;

					//prioritySetBtn
					if (Application.loadedLevelName == "DockPartySetting") {
						UIButton prioritySetBtn = statusWindow.Find ("PrioritySetBtn").GetComponent<UIButton> ();
						prioritySetBtn.isEnabled = false;
					}


				}


				// Links the pilot by matching the pilot's user_unit_id to the unit's pilot_id. At
				// most one pilot may match, since Dictionary.Add rejects a second "pilot_id" key.
				foreach (IDictionary pilot in pilots) {
					if (pilot ["user_unit_id"].ToString () == unit ["pilot_id"].ToString ()) {

						parameter.Add ("pilot_id", pilot ["unit_id"]);
					}

				}

				parameter.Add ("unit_id", unit ["unit_id"]);
				var msFrames = msFrame.transform.gameObject;
				GameObject.Find ("DockImageManager").GetComponent<DockImage> ().SetDataFromJson (parameter, msFrames, DockImage.For.BOTH);
				// Rarity codes map to icons in groups: 1 n, 2 np, 3–4 r, 5–7 rp, 8–9 sr, 10 srp
				// and 13 ur; any other code leaves the sprite as it was.
				switch (unit ["rarity"].ToString ()) {
				case "1":
					msFrame.Find ("Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_n";
					break;
				case "2":
					msFrame.Find ("Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_np";
					break;
				case "3":
				case "4":
					msFrame.Find ("Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_r";
					break;
				case "5":
				case "6":
				case "7":
					msFrame.Find ("Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_rp";
					break;
				case "8":
				case "9":
					msFrame.Find ("Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_sr";
					break;
				case "10":
					msFrame.Find ("Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_srp";
					break;
				case "13":
					msFrame.Find ("Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_ur";
					break;
				}

				//typeAttack
				msFrame.Find ("Type").GetComponent<UISprite> ().spriteName = ImageUtil.GetSpriteNameByRangeType (unit ["ms_type"].ToString ());


				// Name, level, limit icons, stats, field type, skill, cost and movement are
				// written only when ms_type is not "6"; for that type those widgets keep their
				// previous contents.
				if (unit ["ms_type"].ToString () != "6") {
					//ムウでない場合
					int nextLevel = 100 - int.Parse (unit ["exp"].ToString ());
					// Exp is read as a percentage toward the next level, so exp 35 shows 65
					// remaining and a bar at 0.35. The float cast keeps the division from
					// truncating to 0.
					int nexLevelBar = int.Parse (unit ["exp"].ToString ());

					UILabel name = statusWindow.Find ("Name").GetComponent<UILabel> ();
					name.text = unit ["ms_name"].ToString ();

					UILabel level = statusWindow.Find ("Level").GetComponent<UILabel> ();
					level.text = unit ["level"].ToString () + "/" + unit ["max_level"].ToString ();

					UILabel nextLevelText = statusWindow.Find ("NextLevel").GetComponent<UILabel> ();
					nextLevelText.text = nextLevel.ToString ();

					UISlider nextLevelSlider = statusWindow.Find ("NextLevelBar").GetComponent<UISlider> ();
					nextLevelSlider.value = (float)nexLevelBar / 100.0f;

					//限界突破
					int limitover_part = int.Parse (unit ["limitover_part"].ToString ());
					// One icon per limit-break step: limitover_part 2 gives the v1 and v2 icons
					// and two empty slots, and any value of 4 or more shows all four.
					UISprite limit01 = statusWindow.Find ("limit01").GetComponent<UISprite> ();
					limit01.spriteName = limitover_part >= 1 ? "ico_limit_v1" : "ico_limit_none";
					UISprite limit02 = statusWindow.Find ("limit02").GetComponent<UISprite> ();
					limit02.spriteName = limitover_part >= 2 ? "ico_limit_v2" : "ico_limit_none";
					UISprite limit03 = statusWindow.Find ("limit03").GetComponent<UISprite> ();
					limit03.spriteName = limitover_part >= 3 ? "ico_limit_v3" : "ico_limit_none";
					UISprite limit04 = statusWindow.Find ("limit04").GetComponent<UISprite> ();
					limit04.spriteName = limitover_part >= 4 ? "ico_limit_v4" : "ico_limit_none";


					//attack + pilot_attack
					if (unit ["pilot_attack"].ToString () != "0") {
						// A nonzero pilot bonus shows the total with its parts, so attack 1200,
						// ms_attack 1000 and pilot_attack 200 read "1200(1000+200)"; a bonus of
						// "0" shows the total alone. Defense follows the same rule.
						UILabel attack = statusWindow.Find ("Attack").GetComponent<UILabel> ();
						attack.text = unit ["attack"].ToString () + "(" + unit ["ms_attack"].ToString () + "+" + unit ["pilot_attack"].ToString () + ")";
					} else {
						UILabel attack = statusWindow.Find ("Attack").GetComponent<UILabel> ();
						attack.text = unit ["attack"].ToString ();
					}

					//defense + pilot_defense
					if (unit ["pilot_defense"].ToString () != "0") {
						UILabel defense = statusWindow.Find ("Defense").GetComponent<UILabel> ();
						defense.text = unit ["defense"].ToString () + "(" + unit ["ms_defense"].ToString () + "+" + unit ["pilot_defense"].ToString () + ")";
					} else {
						UILabel defense = statusWindow.Find ("Defense").GetComponent<UILabel> ();
						defense.text = unit ["defense"].ToString ();
					}

					//fieldType
					switch (unit ["field_type"].ToString ()) {
					case "0":
						statusWindow.Find ("FieldType/type1/Sprite").gameObject.SetActive (true);
						statusWindow.Find ("FieldType/type2/Sprite").gameObject.SetActive (true);
						break;
					case "1":
						statusWindow.Find ("FieldType/type1/Sprite").gameObject.SetActive (true);
						statusWindow.Find ("FieldType/type1/Sprite").GetComponent<UISprite> ().spriteName = "ico_rand_ground";
						break;
					case "2":
						statusWindow.Find ("FieldType/type1/Sprite").gameObject.SetActive (true);
						statusWindow.Find ("FieldType/type1/Sprite").GetComponent<UISprite> ().spriteName = "ico_rand_space";
						break;
					}


					//skill_name
					IList skills = unit ["skills"] as IList;

					// Only the first skill is shown because the loop breaks after one pass; an
					// empty list leaves the skill label and detail button as they were.
					if (skills.Count > 0) {						
						foreach (IDictionary skill in skills) {
							skillPanel.Find ("SkillDetail").gameObject.SetActive (true);
							var skill_name = skillPanel.Find ("Skill").GetComponent<UILabel> ();
							skill_name.text = skill ["name"].ToString () + "Lv" + skill ["level"].ToString ();
							break;
						}
					}



					UILabel totalCost = statusWindow.Find ("TotalCost").GetComponent<UILabel> ();
					totalCost.text = unit ["ms_cost"].ToString ();

					UILabel movement = statusWindow.Find ("Movement").GetComponent<UILabel> ();
					movement.text = unit ["movement"].ToString ();
				}


				// A pilot_id of "0" means no pilot is aboard, so the pilot buttons are disabled
				// and the label offers selection instead of change.
				if (unit ["pilot_id"].ToString () == "0") {
					var chgMsLabel = statusWindow.Find ("PilotChgBtn/Label").GetComponent<UILabel> ();
					chgMsLabel.text = "パイロット選択";

					UIButton pilotOutBtn = statusWindow.Find ("ChgPilot").GetComponent<UIButton> ();
					pilotOutBtn.isEnabled = false;

					//パイロット下ろすボタン
					UIButton pilotOutBtn2 = statusWindow.Find ("PilotOutBtn").GetComponent<UIButton> ();
					pilotOutBtn2.isEnabled = false;

				} else {
					var chgMsLabel = statusWindow.Find ("PilotChgBtn/Label").GetComponent<UILabel> ();
					chgMsLabel.text = "パイロット変更";

					foreach (IDictionary pilot in pilots) {
						if (pilot ["user_unit_id"].ToString () == unit ["pilot_id"].ToString ()) {
							//マッチ対象、非対象描写
							var matchInfo = msFrame.Find ("MatchInfo").GetComponent<UISprite> ();
							// The icon starts at star1, and the first pilot_matches row for this
							// unit_id may override it; a match of "1" or any value other than 0, 2
							// or 3 keeps star1.
							matchInfo.spriteName = "ico_fit_star1"; // default

							//Rateによる変更
							foreach (IDictionary row in (IList)pilot["pilot_matches"]) {

								if (row ["ms_id"].ToString () == unit ["unit_id"].ToString ()) {
									switch (row ["match"].ToString ()) {
									case "0":
										matchInfo.spriteName = "ico_fit_star0";
										break;
									case "2":
										matchInfo.spriteName = "ico_fit_star2";
										break;
									case "3":
										matchInfo.spriteName = "ico_fit_star3";
										break;
									}
									break;
								}
							}



							//ディテール前のセリフ再生用変数設定
							this.pilot_id = unit ["pilot_id"].ToString ();
							//パイロット下ろすボタン
							UIButton pilotOutBtn = statusWindow.Find ("PilotOutBtn").GetComponent<UIButton> ();
							pilotOutBtn.isEnabled = true;
							break;
						}

					}
				}
				// For ms_type "6", pilot change, power-up, leader and pilot-out buttons are
				// disabled and the match icon is hidden. This runs after the pilot branch above,
				// so it overrides that branch's PilotOutBtn enable.
				if (unit ["ms_type"].ToString () == "6") {
//ムウの場合
					//パイロット変更ボタン
					UIButton pilotChgBtn = statusWindow.Find ("PilotChgBtn").GetComponent<UIButton> ();
					pilotChgBtn.isEnabled = false;
					//強化ボタン
					UIButton pilotPowerUPBtn = statusWindow.Find ("PowerUpBtn").GetComponent<UIButton> ();
					pilotPowerUPBtn.isEnabled = false;
					//リーダーセットボタン
					UIButton pilotLeaderSetBtn = statusWindow.Find ("LeaderSetBtn").GetComponent<UIButton> ();
					pilotLeaderSetBtn.isEnabled = false;
					UIButton pilotOutBtn = statusWindow.Find ("ChgPilot").GetComponent<UIButton> ();
					pilotOutBtn.isEnabled = false;

					//パイロット下ろすボタン
					UIButton pilotOutBtn2 = statusWindow.Find ("PilotOutBtn").GetComponent<UIButton> ();
					pilotOutBtn2.isEnabled = false;
				}


				//ムウの場合ＭＳ側でRating描写無し
				if (unit ["ms_type"].ToString () == "6") {
					GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow/MSFrame/MatchInfo").gameObject.SetActive (false);
				}



				// Stops after the first unit with the stored id.
				break;
			}
		}

	}

	/// <summary>
	/// Mirrors MSSetting for a pilot: it finds the pilot whose user_unit_id equals the stored id,
	/// fills PilotStatusWindow and looks up the MS that carries it.
	/// </summary>
	void PilotSetting ()
	{
		var windows = GameObject.FindGameObjectWithTag ("DetailContainer");
		var statusWindow = windows.transform.Find ("PilotStatusWindow");
		var pilotFrame = statusWindow.Find ("MSFrame");

		user_unit_id = PlayerPrefs.GetString ("dock_user_unit_id", "0");
		units = DockResponseManager.units;
		pilots = DockResponseManager.pilots;

		foreach (IDictionary pilot in pilots) {
			if (pilot ["user_unit_id"].ToString () == user_unit_id) {

				IDictionary parameter = new Dictionary<string, object> ();
				parameter.Add ("pilot_id", pilot ["unit_id"]);
				// Images go to the frame found under this popup's own transform, while sprites and
				// labels use the frame found through the tagged container.
				var pilotFrames = this.transform.Find ("Container/PilotStatusWindow/MSFrame").transform.gameObject;
				UILabel name = statusWindow.Find ("Name").GetComponent<UILabel> ();
				name.text = pilot ["pilot_name"].ToString ();
				switch (pilot ["rarity"].ToString ()) {
				case "1":
					pilotFrame.Find ("Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_n";
					break;
				case "2":
					pilotFrame.Find ("Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_np";
					break;
				case "3":
				case "4":
					pilotFrame.Find ("Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_r";
					break;
				case "5":
				case "6":
				case "7":
					pilotFrame.Find ("Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_rp";
					break;
				case "8":
				case "9":
					pilotFrame.Find ("Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_sr";
					break;
				case "10":
					pilotFrame.Find ("Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_srp";
					break;
				case "13":
					pilotFrame.Find ("Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_ur";
					break;
				}
				// A pilot_type of "11" skips the level, limit, stat, skill and cost widgets, which
				// keep their previous contents.
				if (pilot ["pilot_type"].ToString () != "11") {
					//ハワードでない場合
					int nextLevel = 100 - int.Parse (pilot ["exp"].ToString ());
					// Follows the same percentage rule as the MS view: exp 80 shows 20 remaining
					// and a bar at 0.8.
					int nexLevelBar = int.Parse (pilot ["exp"].ToString ());

					var level = statusWindow.Find ("Level").GetComponent<UILabel> ();
					level.text = pilot ["level"].ToString () + "/" + pilot ["max_level"].ToString ();

					UILabel nextLevelText = statusWindow.Find ("NextLevel").GetComponent<UILabel> ();
					nextLevelText.text = nextLevel.ToString ();

					UISlider nextLevelSlider = statusWindow.Find ("NextLevelBar").GetComponent<UISlider> ();
					nextLevelSlider.value = (float)nexLevelBar / 100.0f;


					//限界突破
					int limitover_part = int.Parse (pilot ["limitover_part"].ToString ());
					UISprite limit01 = statusWindow.Find ("limit01").GetComponent<UISprite> ();
					limit01.spriteName = limitover_part >= 1 ? "ico_limit_v1" : "ico_limit_none";
					UISprite limit02 = statusWindow.Find ("limit02").GetComponent<UISprite> ();
					limit02.spriteName = limitover_part >= 2 ? "ico_limit_v2" : "ico_limit_none";
					UISprite limit03 = statusWindow.Find ("limit03").GetComponent<UISprite> ();
					limit03.spriteName = limitover_part >= 3 ? "ico_limit_v3" : "ico_limit_none";
					UISprite limit04 = statusWindow.Find ("limit04").GetComponent<UISprite> ();
					limit04.spriteName = limitover_part >= 4 ? "ico_limit_v4" : "ico_limit_none";

					var attack = statusWindow.Find ("Attack").GetComponent<UILabel> ();
					// Pilot attack and defense are shown as percentages with no breakdown.
					attack.text = pilot ["attack"].ToString () + "%";

					var defense = statusWindow.Find ("Defense").GetComponent<UILabel> ();
					defense.text = pilot ["defense"].ToString () + "%";


					//slotの数
					int maxSkill = int.Parse (pilot ["max_skill"].ToString ());
					// max_skill decides how many of the three slots start visible, and all three
					// labels are cleared. For example, max_skill 2 shows panels 1 and 2 and hides
					// panel 3.
					Transform skillPanel1 = statusWindow.Find ("SkillPanel1");
					Transform skillPanel2 = statusWindow.Find ("SkillPanel2");
					Transform skillPanel3 = statusWindow.Find ("SkillPanel3");
					bool isSkill1 = maxSkill >= 1;
					bool isSkill2 = maxSkill >= 2;
					bool isSkill3 = maxSkill >= 3;
					skillPanel1.gameObject.SetActive (isSkill1);
					skillPanel2.gameObject.SetActive (isSkill2);
					skillPanel3.gameObject.SetActive (isSkill3);
					skillPanel1.Find ("Skill").gameObject.SetActive (isSkill1);
					skillPanel2.Find ("Skill").gameObject.SetActive (isSkill2);
					skillPanel3.Find ("Skill").gameObject.SetActive (isSkill3);
					skillPanel1.Find ("Skill").GetComponent<UILabel> ().text = "";
					skillPanel2.Find ("Skill").GetComponent<UILabel> ().text = "";
					skillPanel3.Find ("Skill").GetComponent<UILabel> ().text = "";


					//skillDeleteButton
					UIButton skillDelbtn = statusWindow.Find ("SkillDelbtn").GetComponent<UIButton> ();
					// Starts disabled and is enabled below only if a skill sits in slot 2 or 3.
					skillDelbtn.isEnabled = false;




					//ロストマジック
					IList skills = pilot ["skills"] as IList;
					// Each skill activates the panel for its slot regardless of max_skill, so a
					// skill in slot 3 shows panel 3 even when max_skill is 1. A skill_id of 0 or
					// less leaves the label empty, and slots outside 1–3 are ignored.
					foreach (IDictionary skill in skills) {
						var slot = int.Parse (skill ["slot"].ToString ());
						var skill_id = int.Parse (skill ["skill_id"].ToString ());
						string skillText = skill_id > 0 ? String.Format ("{0}Lv{1}", skill ["name"].ToString (), skill ["level"].ToString ()) : "";
						Debug.Log (skillText);

						// Slot 1 never enables the delete button; only entries in slots 2 and 3
						// do, even when their label is empty.
						if (slot == 1) {
							skillPanel1.gameObject.SetActive (true);
							skillPanel1.Find ("SkillDetail").gameObject.SetActive (true);
							skillPanel1.Find ("Skill").gameObject.SetActive (true);
							skillPanel1.Find ("Skill").GetComponent<UILabel> ().text = skillText;

						} else if (slot == 2) {
							skillPanel2.gameObject.SetActive (true);
							skillPanel2.Find ("SkillDetail").gameObject.SetActive (true);
							skillPanel2.Find ("Skill").gameObject.SetActive (true);
							skillPanel2.Find ("Skill").GetComponent<UILabel> ().text = skillText;
							//ロストマジックがセットされていたら
							skillDelbtn.isEnabled = true;
						} else if (slot == 3) {
							skillPanel3.gameObject.SetActive (true);
							skillPanel3.Find ("SkillDetail").gameObject.SetActive (true);
							skillPanel3.Find ("Skill").gameObject.SetActive (true);
							skillPanel3.Find ("Skill").GetComponent<UILabel> ().text = skillText;

							//ロストマジックがセットされていたら
							skillDelbtn.isEnabled = true;
						}
					}

					var totalCost = statusWindow.Find ("TotalCost").GetComponent<UILabel> ();
					totalCost.text = pilot ["total_cost"].ToString ();
				}


				//ＭＳ変更ボタン
				UIButton chgMS = statusWindow.Find ("ChgMS").GetComponent<UIButton> ();
				// These defaults assume no MS carries this pilot, and the loop below reverses them
				// when one does.
				chgMS.isEnabled = false;
				var chgMsLabel = statusWindow.Find ("MSChgBtn/Label").GetComponent<UILabel> ();
				chgMsLabel.text = "MS選択";

				//パイロット下ろすボタン
				UIButton pilotOutBtn2 = statusWindow.Find ("PilotOutBtn").GetComponent<UIButton> ();
				pilotOutBtn2.isEnabled = false;

				// The carrying MS is the first unit whose pilot_id equals this pilot's
				// user_unit_id; it supplies ms_id and the unit_id image key.
				foreach (IDictionary unit in units) {
					if (unit ["pilot_id"].ToString () == pilot ["user_unit_id"].ToString ()) {

						//ディテール前のセリフ再生用変数設定
						this.ms_id = unit ["user_unit_id"].ToString ();

						parameter.Add ("unit_id", unit ["unit_id"]);

						//MS変更ボタン
						chgMS.isEnabled = true;
						//MS選択変更の切り替え
						chgMsLabel.text = "MS変更";

						//パイロット下ろすボタン
						UIButton pilotOutBtn = statusWindow.Find ("PilotOutBtn").GetComponent<UIButton> ();
						pilotOutBtn.isEnabled = true;
						break;
					}
				}

				// DockImage receives either pilot_id alone or both keys, depending on whether the
				// loop above found an MS.
				GameObject.Find ("DockImageManager").GetComponent<DockImage> ().SetDataFromJson (parameter, pilotFrames, DockImage.For.BOTH);
				// Darkens the MS texture in the pilot frame to about 27 percent grey at full
				// alpha.
				Color mAlpha = new Color (0.270588249f, 0.270588249f, 0.270588249f, 1f);
				pilotFrames.transform.Find ("MS").GetComponent<UITexture> ().color = mAlpha;







				//ハワードの場合
				if (pilot ["pilot_type"].ToString () == "11") {

					//ＭＳ側Rating非表示
					GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow/MSFrame/MatchInfo").gameObject.SetActive (false);
					//ＭＳ変更ボタン
					chgMS.isEnabled = false;
					//MS選択変更の切り替え
					UIButton chgMsBTN = statusWindow.Find ("MSChgBtn").GetComponent<UIButton> ();
					// For pilot_type "11", this block overrides the earlier enables. ChgMS,
					// MSChgBtn, pilot-out, power-up and skill delete are all disabled, and the
					// match icon is hidden.
					chgMsBTN.isEnabled = false;
					//パイロット下ろすボタン
					pilotOutBtn2 = statusWindow.Find ("PilotOutBtn").GetComponent<UIButton> ();
					pilotOutBtn2.isEnabled = false;

					//強化ボタン
					UIButton pilotPowerUPBtn = statusWindow.Find ("PowerUpBtn").GetComponent<UIButton> ();
					pilotPowerUPBtn.isEnabled = false;
					//ロストマジック削除ボタン
					UIButton skillDelbtn = statusWindow.Find ("SkillDelbtn").GetComponent<UIButton> ();
					skillDelbtn.isEnabled = false;
				}


				// Stops after the first pilot with the stored id.
				break;
			}
		}

	}

	/// <summary>
	/// Writes pilot_id before calling PilotSetting because that method reads the id back from
	/// PlayerPrefs; with the order swapped, the previous unit would be shown.
	/// </summary>
	public void ChgPilotDetail ()
	{
		PlayerPrefs.SetString ("dock_user_unit_id", pilot_id);
		GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow").gameObject.SetActive (false);
		GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow").gameObject.SetActive (true);
		PilotSetting ();
	}

	/// <summary>
	/// Follows the same pattern toward the MS view, using the ms_id left by the last PilotSetting
	/// call.
	/// </summary>
	public void ChgMSDetail ()
	{
		PlayerPrefs.SetString ("dock_user_unit_id", ms_id);
		GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("StatusWindow").gameObject.SetActive (true);
		GameObject.FindGameObjectWithTag ("DetailContainer").transform.Find ("PilotStatusWindow").gameObject.SetActive (false);
		MSSetting ();
	}

	/// <summary>
	/// Plays the menu sound and hands a target string to LoadTargetControl; the next three handlers
	/// differ only in that string.
	/// </summary>
	public void OnPressedPilotChgBtn ()
	{
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName (), AudioClipLoader.Instance);
		LoadTargetControl.LoadTarget ("unity:TutorialDockPilotSelect");
	}

	public void OnPressedPowerUpBtn ()
	{
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName (), AudioClipLoader.Instance);
		LoadTargetControl.LoadTarget ("unity:DockMSMix");
	}

	public void OnPressedPRPowerUpBtn ()
	{
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName (), AudioClipLoader.Instance);
		LoadTargetControl.LoadTarget ("unity:DockPRMix");
	}

	public void OnPressedMSChgBtn ()
	{
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName (), AudioClipLoader.Instance);
		LoadTargetControl.LoadTarget ("unity:DockMSSelect");

	}

	/// <summary>
	/// Alternates on each call. Opening moves the popup to local origin and fires "start"; closing
	/// fires "close" and leaves the position as it is.
	/// </summary>
	public void Toggle () {
		if (!isShowing) {
			gameObject.transform.localPosition = new Vector3 (0f, 0f, 0f);
			animator.SetTrigger("start");
			isShowing = true;
		} else {
			animator.SetTrigger("close");
			isShowing = false;
		}
	}

	/// <summary>
	/// Moves the popup to x 1000 and destroys the object tagged DetailPopPanel; isShowing is not
	/// reset here.
	/// </summary>
	public void removeMenu () {
		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_CLOSE_POPUP.GetSoundName (), AudioClipLoader.Instance);
		gameObject.transform.localPosition = new Vector3 (1000f, 0f, 0f);
		Destroy ( GameObject.FindGameObjectWithTag("DetailPopPanel"));
	}

	/// <summary>
	/// Maps the slider value to 0–9 by multiplying by 10 and rounding down, with 1.0 capped at 9
	/// since it would give 10; for example, 0.47 shows 4. The label is then parsed into the
	/// priority field matching the slider's name, and other names only update the label.
	/// </summary>
	public void showSliderCount (GameObject obj) {

		if (obj.GetComponent<UISlider> ().value == 1.0f) {
			obj.transform.Find ("Num").GetComponent<UILabel> ().text = "9";
		} else {
			obj.transform.Find ("Num").GetComponent<UILabel> ().text = (Math.Floor (obj.GetComponent<UISlider> ().value * 10)).ToString ();
		}

		if (obj.name == "AttackSlider") {
			attack_priority = int.Parse (obj.transform.Find ("Num").GetComponent<UILabel> ().text);
		} else if (obj.name == "DefenseSlider") {
			defense_priority = int.Parse (obj.transform.Find ("Num").GetComponent<UILabel> ().text);
		}
	}

	/// <summary>
	/// Posts the shown unit's priorities to /api/unit/priority. Both handlers are attached before
	/// the coroutine starts so no response is missed.
	/// </summary>
	public void ChgPriority (GameObject obj) {
		var api = "/api/unit/priority";
		ServerRequestJson req = ServerRequest.NewJsonRequest (GameConfig.ServerDomain + api, ResponseType.Text);
		req.SuccessRequestEvent += delegate(ServerRequestJson re, IDictionary jsonResponse) {
			// Each success replaces DockResponseManager.m_response with a new DockResponse that
			// holds only the error fields.
			DockResponseManager.m_response = new DockResponse ();
			//リクエストの成否取得
			DockResponseManager.m_response.error = new Error();
			//リクエストの成否
			IDictionary responseError = re.Error;
			// MiniJSON yields integers as long, so unboxing needs the (long) cast before narrowing
			// to int.
			DockResponseManager.m_response.error.error_code = (int)(long)responseError["error_code"];
			DockResponseManager.m_response.error.error_message = (string)responseError["error_message"];
			Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);
			// The tween on obj plays in reverse unless the server returned both a nonzero code and
			// a nonempty message.
			if( DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
			{
			} else {
				obj.GetComponent<TweenScale>().PlayReverse();
			}
		};
		// Request failures are passed to ErrorManager with code -1 and the given reason.
		req.FailRequestEvent += delegate(IServerRequest loginRequest, string reason) {
			//更新情報取得失敗、エラー出力
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError (-1, reason);
		};

		// user_unit_id is parsed to long here, so a non-numeric id throws before any request is
		// sent.
		var result1 = new Dictionary<string, object> () {
			{ "user_unit_id", long.Parse(user_unit_id) },
			{ "attack_priority", attack_priority },
			{ "defense_priority", defense_priority }
		};
		string encodedParam = Json.Serialize (result1);
		WWWForm parameter = new WWWForm ();
		parameter.AddField ("post_nonce", ApiManager.Nonce);
		//問い合わせのカウンターを使用して重複したポストリクエストを除去する
		parameter.AddField ("input", encodedParam);


		// The coroutine runs on this component, so it stops if this popup's GameObject is
		// destroyed first.
		StartCoroutine (req.Request (parameter));
	}

	/// <summary>
	/// Hides the "Popup" child, stores ms_id under "detail_dock_user_unit_id" and spawns the MS
	/// detail prefab; ms_id is assigned only by PilotSetting.
	/// </summary>
	public void OnPressedMSDetailBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		PlayerPrefs.SetString("detail_dock_user_unit_id", ms_id);
		Instantiate(msDetailPrefab);
	}

	/// <summary>
	/// Does the same for the pilot, using pilot_id, which only MSSetting assigns.
	/// </summary>
	public void OnPressedPRDetailBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		PlayerPrefs.SetString("detail_dock_pilot_user_unit_id", pilot_id);
		Instantiate(prDetailPrefab);
	}


	/// <summary>
	/// The sell, drop, leader and skill handlers share one shape: play a sound, hide "Popup" and
	/// instantiate the matching prefab, with no id written to PlayerPrefs.
	/// </summary>
	public void OnPressedMSSellBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		Instantiate(sellDesitionPrefab);
	}

	public void OnPressedPRSellBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		Instantiate(prsellDesitionPrefab);
	}

	/// <summary>
	/// Unlike the other popup handlers, this one plays no sound before hiding "Popup".
	/// </summary>
	public void SetPriorityPop()
	{
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		Instantiate(priorityPopPrefab);
	}

	public void OnPressedPilotOutBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		Instantiate(dropCheckPrefab);
	}

	public void OnPressedMSOutBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		Instantiate(dropCheck2Prefab);
	}


	/// <summary>
	/// Spawns the leader change popup after hiding the current one.
	/// </summary>
	public void OnPressedReaderChgBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		Instantiate(readerChgPopPrefab);
	}

	public void OnPressedSkillDetailBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		Instantiate(skillDetailPrefab);
	}

	/// <summary>
	/// Spawns the skill delete popup.
	/// </summary>
	public void OnPressedSkillDelBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		Instantiate(skillDelPopPrefab);
	}

	/// <summary>
	/// Spawns the pilot skill detail prefab, which is separate from the MS skill detail prefab
	/// above.
	/// </summary>
	public void OnPressedSkillDetailPRBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(false);
		Instantiate(skillDetailPRPrefab);
	}
}
