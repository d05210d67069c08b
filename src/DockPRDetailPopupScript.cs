/*
 * Fills a pilot detail popup in the dock from pilot records already held by DockResponseManager,
 * choosing the record whose user_unit_id matches the id saved in PlayerPrefs. On Start it fires
 * the opening animation and then writes name, rarity, series, gender, level, experience,
 * limit-over marks and up to three skill slots into child objects found by path. It also hands the
 * pilot's ids to MSPilotManager for the illustration. A separate server request for the pilot's
 * text decides whether the history button is enabled. The close button reopens the underlying
 * detail popup and destroys this panel; the history button hides it and spawns the history prefab.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Evmelio.Dock;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Common;

public class DockPRDetailPopupScript : AbstractDetailPopupController {

	/// <summary>
	/// Overwritten in PilotSetting from PlayerPrefs and compared as a string with each pilot's
	/// user_unit_id.
	/// </summary>
	public string user_unit_id;
	public GameObject msDetailPrefab;
	public GameObject historyPrefab;

	private IList units;
	private IList pilots;
	/// <summary>
	/// Decides which trigger Toggle fires next; it starts false, so the first Toggle opens the
	/// popup.
	/// </summary>
	private bool isShowing = false;
	public Animator animator;

	public string pilot_id;
	public string ms_id;

	public UILabel lbSeries, lbGender;
	private int attack_priority = 0;
	private int defense_priority = 0;
	/// <summary>
	/// Set only by HistorySet's success callback, so it stays null until that response arrives.
	/// </summary>
	private string history_text;

	void Start () {
		Toggle ();
		PilotSetting ();
	}

	private void HistorySet(string unit_id) {
		string path = "/api/user/index";
		path =  "/api/unit/text/" + unit_id;
		ServerRequestJson request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + path, ResponseType.Text, 0, 30);
		// The double cast unboxes error_code as a long, so the value must arrive boxed as a long;
		// any other boxed type throws here.
		request.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse) {
			DockResponse response = new DockResponse ();
			response.error = new Error ();
			IDictionary error = req.Error;
			response.error.error_code = (int)(long)error ["error_code"];
			response.error.error_message = (string)error ["error_message"];
			Debug.Log("errorCode: " + response.error.error_code);

			// A response counts as an error when the code is nonzero, with or without a message.
			if (response.error.error_code != 0) {
				SetEnableHistoryButton (false, -1);
				return;
			}

			// A missing or non-string "text" becomes empty, which disables the button; for
			// example, "abc" enables it with length 3.
			history_text = jsonResponse["text"] as string ?? String.Empty;

			SetEnableHistoryButton (history_text.Length > 0, history_text.Length);
		};

		// On failure only the shared request-failed error is shown; the history button state is
		// left as it was.
		request.FailRequestEvent += (loginRequest, reason) => {
			ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, (string)null, String.Empty);
			return;
		};
		// The request runs as a coroutine on this object, so PilotSetting goes on filling the
		// window before the history result is known.
		StartCoroutine(request.Request(null));
	}

	private void PilotSetting() {
		// Each Find or FindGameObjectWithTag call returns null when the object is absent, and the
		// next member access then throws.
		GameObject popup = GameObject.FindGameObjectWithTag ("MSDetailContainer");
		Transform detail = popup.transform.Find ("StatusWindow");
		Transform statusPanel = detail.Find("StatusPanel");
		Transform emblem = detail.Find ("Emblem");

		// Without a saved id the default "0" is matched against the records.
		user_unit_id = PlayerPrefs.GetString ("detail_dock_pilot_user_unit_id","0");

		units = DockResponseManager.units;
		pilots = DockResponseManager.pilots;
		
		// The break further down runs only for a matched non-dummy record, so after a dummy match
		// the loop keeps scanning the rest of the list.
		foreach (IDictionary u in pilots) {
			if (u ["user_unit_id"].ToString () == user_unit_id) {
				// pilot_type "11" marks a dummy record. It gets no history request and a disabled
				// history button, and its emblem and skill tabs are hidden.
				bool isDummyGundam = u ["pilot_type"].ToString () == "11";
				if( !isDummyGundam ) {
					HistorySet (u ["unit_id"].ToString ());

					// Series
					if( u.Contains("series") ) {
						IList seriesList = u["series"] as IList;
						string seriesText = string.Empty;
						foreach (object series in seriesList) {
							IDictionary series_map = series as IDictionary;
							// Only series whose series_id has at least four characters are listed,
							// one per line; with ids "0012" and "12", only the first name appears.
							if (series_map ["series_id"].ToString ().Length >= 4) { 
								seriesText += series_map ["name"] + "\n";
							}
						}
						lbSeries.text = seriesText;
					}

					// Cleared first so that any sex value other than "1" or "2" leaves the label
					// blank.
					lbGender.text = string.Empty;
					if( u.Contains("sex") ) {
						string sex = u ["sex"].ToString ();
						switch (sex) {
						case "1":
							lbGender.text = "男性";
							break;
						case "2":
							lbGender.text = "女性";
							break;
						default:
							break;
						}
					}
				} else {
					SetEnableHistoryButton (false, -1);
				}


				string affiliation_name = string.Empty;
				IDictionary affiliation = u ["affiliation"] as IDictionary;

				if(isDummyGundam) {
					emblem.gameObject.SetActive (false);

					detail.Find("Tab02").gameObject.SetActive (false); 
					detail.Find("Tab03").gameObject.SetActive (false); 
					detail.Find("Tab04").gameObject.SetActive (false); 
				} else {
					// The emblem sprite and affiliation name are set only when skill_ms is absent
					// or 0; otherwise the emblem keeps its current sprite and the affiliation
					// label stays empty.
					int skill_ms = u.Contains("skill_ms") ? GAWUtils.GetInt( u, "skill_ms" ) : 0 ;
					if( skill_ms == 0 ) {
						UISprite sp = emblem.GetComponent<UISprite> ();
						sp.spriteName = affiliation ["image"].ToString ();
						affiliation_name = affiliation ["name"].ToString ();
					}
				}

				// The record's unit_id goes under "pilot_id" and its ms_id under "unit_id". The
				// texture is assigned before SetDataFromJson so the manager draws into this
				// popup's image.
				IDictionary sendData = new Dictionary<string,object> ();
				sendData.Add ("pilot_id", u ["unit_id"]);
				sendData.Add ("unit_id", u ["ms_id"]);

				UITexture pilot_illust = detail.Find ("Image").GetComponent<UITexture> ();
				MSPilotManager msPilotManager = GameObject.Find ("MSPilotManager").GetComponent<MSPilotManager> ();
				msPilotManager.pilotTexture = pilot_illust;
				msPilotManager.SetDataFromJson (sendData);

				detail.Find ("UpperInfo/Name").GetComponent<UILabel> ().text = u["pilot_name"].ToString ();

				// Rarity codes map to sprite groups: for example, "6" gives ico_rearity_rp. Codes
				// 11 and 12, and any other unlisted value, clear the sprite.
				switch (u ["rarity"].ToString ()) {
				case "1":
					detail.Find ("UpperInfo/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_n";
					break;
				case "2":
					detail.Find ("UpperInfo/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_np";
					break;
				case "3":
				case "4":
					detail.Find ("UpperInfo/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_r";
					break;
				case "5":
				case "6":
				case "7":
					detail.Find ("UpperInfo/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_rp";
					break;
				case "8":
				case "9":
					detail.Find ("UpperInfo/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_sr";
					break;
				case "10":
						detail.Find ("UpperInfo/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_srp";
						break;
					case "13":
						detail.Find ("UpperInfo/Rarity").GetComponent<UISprite> ().spriteName = "ico_rearity_ur";
					break;
				default:
					detail.Find ("UpperInfo/Rarity").GetComponent<UISprite> ().spriteName = string.Empty;
					break;
				}

				if( !isDummyGundam ) {
					// exp is treated as progress out of 100: exp 35 shows 65 remaining and a bar
					// at 0.35. int.Parse throws on a non-integer value.
					int noNextExp = 100 - int.Parse (u ["exp"].ToString ());
					int totalCost = int.Parse (u ["exp"].ToString ());

					statusPanel.Find ("Level").GetComponent<UILabel> ().text = string.Format( "{0}", u["level"] ) + "/" + string.Format( "{0}", u["max_level"] );
	
					statusPanel.Find ("NextLevel").GetComponent<UILabel> ().text = noNextExp.ToString ();
					statusPanel.Find ("NextLevelBar").GetComponent<UISlider> ().value = totalCost / 100f;

					statusPanel.Find ("Attack").GetComponent<UILabel> ().text = string.Format( "{0}", u["attack"] ) + "%";
					statusPanel.Find ("Defense").GetComponent<UILabel> ().text = string.Format( "{0}", u["defense"] ) + "%";
					
					statusPanel.Find ("affiliation").GetComponent<UILabel> ().text = affiliation_name;
					statusPanel.Find ("TotalCost").GetComponent<UILabel> ().text = string.Format( "{0}", u["total_cost"] );
	
					// Marks fill in order: a value of 2 gives v1, v2, none, none, and anything
					// from 4 up lights all four.
					int limitover_part = int.Parse (u ["limitover_part"].ToString ());
	
					statusPanel.Find ("limit01").GetComponent<UISprite> ().spriteName = limitover_part >= 1 ? "ico_limit_v1" : "ico_limit_none";
					statusPanel.Find ("limit02").GetComponent<UISprite> ().spriteName = limitover_part >= 2 ? "ico_limit_v2" : "ico_limit_none";
					statusPanel.Find ("limit03").GetComponent<UISprite> ().spriteName = limitover_part >= 3 ? "ico_limit_v3" : "ico_limit_none";
					statusPanel.Find ("limit04").GetComponent<UISprite> ().spriteName = limitover_part >= 4 ? "ico_limit_v4" : "ico_limit_none";
					
					// max_skill toggles both panels and tabs; for example, 2 enables slots 1 and 2
					// and hides slot 3. All three panels are then blanked so that values from
					// earlier data do not remain.
					int max_slot = int.Parse (u ["max_skill"].ToString ());
	
					UnityEngine.Transform skill1Panel = detail.Find("SkillPanel1/SkillPanel");
					UnityEngine.Transform skill2Panel = detail.Find("SkillPanel2/SkillPanel");
					UnityEngine.Transform skill3Panel = detail.Find("SkillPanel3/SkillPanel");
					UnityEngine.Transform skill1TabPanel = detail.Find("Tab02");
					UnityEngine.Transform skill2TabPanel = detail.Find("Tab03");
					UnityEngine.Transform skill3TabPanel = detail.Find("Tab04");
					
					bool enableSkillSlot1 = max_slot >= 1;
					bool enableSkillSlot2 = max_slot >= 2;
					bool enableSkillSlot3 = max_slot >= 3;
					
					skill1Panel.gameObject.SetActive( enableSkillSlot1  );
					skill2Panel.gameObject.SetActive( enableSkillSlot2 );
					skill3Panel.gameObject.SetActive( enableSkillSlot3 );
					
					skill1TabPanel.gameObject.SetActive( enableSkillSlot1 );
					skill2TabPanel.gameObject.SetActive( enableSkillSlot2 );
					skill3TabPanel.gameObject.SetActive( enableSkillSlot3 );
					
					skill1Panel.Find ("Skill").GetComponent<UILabel> ().text = string.Empty;
					skill1Panel.Find ("NextSkill").GetComponent<UILabel> ().text = string.Empty;
					skill1Panel.Find ("SkillNextLevelBar").GetComponent<UISlider> ().value = 0;
					skill1Panel.Find ("SkillExplian").GetComponent<UILabel> ().text = string.Empty;

					skill2Panel.Find ("Skill").GetComponent<UILabel> ().text = string.Empty;
					skill2Panel.Find ("NextSkill").GetComponent<UILabel> ().text = string.Empty;
					skill2Panel.Find ("SkillNextLevelBar").GetComponent<UISlider> ().value = 0;
					skill2Panel.Find ("SkillExplian").GetComponent<UILabel> ().text = string.Empty;

					skill3Panel.Find ("Skill").GetComponent<UILabel> ().text = string.Empty;
					skill3Panel.Find ("NextSkill").GetComponent<UILabel> ().text = string.Empty;
					skill3Panel.Find ("SkillNextLevelBar").GetComponent<UISlider> ().value = 0;
					skill3Panel.Find ("SkillExplian").GetComponent<UILabel> ().text = string.Empty;
					
					// Each skill is routed by its slot number 1–3, and other slots are ignored.
					// UpdateSkillView re-activates the tab and panel it is given, even for a slot
					// beyond max_skill.
					IList skills = u ["skills"] as IList;
					
					foreach (IDictionary item in skills) {
						// Not use DummyGundam

						int slot = int.Parse(item ["slot"].ToString ());
						if (slot == 1) {
							UpdateSkillView( skill1Panel, skill1TabPanel, item );				
						} else if (slot == 2) {
							UpdateSkillView( skill2Panel, skill2TabPanel, item );
						} else if (slot == 3) {
							UpdateSkillView( skill3Panel, skill3TabPanel, item );
						}
					}
					// Stops the search after the first non-dummy match.
					break;
				}
			}
		}
	}

	/// <summary>
	/// The next-level threshold is level² × 10 + 1. For level 3 with exp 40, the threshold is 91,
	/// 51 remains and the bar sits at 40/91 ≈ 0.44. A skill_id of 0 or less shows an active but
	/// blank panel.
	/// </summary>
	protected void UpdateSkillView(UnityEngine.Transform skillPanel, UnityEngine.Transform skillTab, IDictionary skillData)
	{
		double nextExp = Math.Pow (int.Parse (skillData ["level"].ToString ()), 2) * 10 + 1;
		double noNextExp = nextExp - int.Parse (skillData ["exp"].ToString ());
		int totalExp = int.Parse (skillData ["exp"].ToString ());

		int skill_id = int.Parse (skillData ["skill_id"].ToString ());
		
		skillTab.gameObject.SetActive( true );	
		if (skill_id > 0)
		{
			skillPanel.gameObject.SetActive( true );			
			skillPanel.Find ("Skill").GetComponent<UILabel> ().text = skillData ["name"].ToString () + "Lv" + skillData ["level"].ToString ();
			skillPanel.Find ("NextSkill").GetComponent<UILabel> ().text = noNextExp.ToString ();
			skillPanel.Find ("SkillNextLevelBar").GetComponent<UISlider> ().value = totalExp / (float)nextExp;
			skillPanel.Find ("SkillExplian").GetComponent<UILabel> ().text = skillData ["explain"].ToString ();			
		}
		else
		{
			skillPanel.gameObject.SetActive( true );
			skillPanel.Find ("Skill").GetComponent<UILabel> ().text = string.Empty;
			skillPanel.Find ("NextSkill").GetComponent<UILabel> ().text = string.Empty;
			skillPanel.Find ("SkillNextLevelBar").GetComponent<UISlider> ().value = 0;
			skillPanel.Find ("SkillExplian").GetComponent<UILabel> ().text = string.Empty;
		}
	}

	void Update () {
		
	}

	/// <summary>
	/// Alternates between the "start" and "close" animator triggers; opening also moves the popup
	/// back to the origin.
	/// </summary>
	public void Toggle () {
		
		if ( !isShowing ) { 
			this.gameObject.transform.localPosition = new Vector3 (0, 0, 0);
			animator.SetTrigger ("start");
			isShowing = true;
		} else {
			
			animator.SetTrigger ("close");
			isShowing = false;			
		}
	}

	/// <summary>
	/// Moves this object off to x = 1000, then destroys the object tagged PRDetailPopPanel.
	/// </summary>
	public void removeMenu()
	{
		this.gameObject.transform.localPosition = new Vector3(1000, 0, 0);
		Destroy(GameObject.FindGameObjectWithTag ("PRDetailPopPanel"));
		
	}

	/// <summary>
	/// Re-activates the Popup child of the DetailPopPanel before this panel is removed.
	/// </summary>
	public void OnPressedCloseBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), 
		                                      SingletonMonoBehaviour<AudioClipLoader>.Instance);
		GameObject.FindWithTag ("DetailPopPanel").transform.Find ("Popup").gameObject.SetActive (true);
		removeMenu ();
	}

	/// <summary>
	/// Hides this panel's Popup child and creates a new instance of historyPrefab.
	/// </summary>
	public void OnPressedHistoryBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),
		                                      SingletonMonoBehaviour<AudioClipLoader>.Instance);

		GameObject.FindGameObjectWithTag ("PRDetailPopPanel").transform.Find ("Popup").gameObject.SetActive (false);
		Instantiate (historyPrefab);
	}

	/// <summary>
	/// Starts a coroutine that loads the affiliation emblem atlas bundle into the sprite's atlas.
	/// </summary>
	private void LoadEmblem(UISprite sprite) {
		string url = "Atlas/AffiliationEmblemAtlas";	
		
		StartCoroutine(LoadSprite(url, sprite));

	}
	
	private IEnumerator LoadSprite( string url, UISprite targetSprite ) {
		// Waits one frame at a time until Unity's cache system is ready before requesting the
		// bundle.
		while (!Caching.ready) {
			yield return null;
		}
		
		// The bundle path is lowercased before the request is built.
		BundleFileRequest req = new BundleFileRequest(GameConfig.AssetHome, 
		                                              new BundleFileInfo(BundleFileInfo.BundleType.Image, url.ToLower(), 1));
		req.SuccessRequestEvent += delegate (IServerRequest request, object response) {

			AssetBundle bundle = response as AssetBundle;
			if (bundle != null) {
				// The first loaded asset is taken as the atlas prefab, and its UIAtlas becomes the
				// replacement for the sprite's current atlas.
				UnityEngine.Object[] prefabs = bundle.LoadAllAssets ();
				GameObject prefab = prefabs[0] as GameObject;
				if (prefab) {
					targetSprite.atlas.replacement = prefab.GetComponent<UIAtlas>();
				}
			}
		};
		// Failures and timeouts are only logged; the sprite keeps its existing atlas.
		req.FailRequestEvent += delegate(IServerRequest request, string reason) {
			Debug.LogError("Error " + reason);
		};
		req.TimeoutEvent += (IServerRequest request) => {
			Debug.LogError("Timeout");
		};
		this.StartCoroutine(req.Request(null));

	}
}
