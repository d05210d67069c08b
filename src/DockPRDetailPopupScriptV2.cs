/*
 * Fills a dock popup with one pilot's details and handles its open, close and history actions.
 * InitData opens the popup through Toggle and then runs PilotSetting. PilotSetting picks the pilot
 * from DockResponseManager.pilots whose user_unit_id matches the value saved in PlayerPrefs. It
 * then writes that pilot's name, rarity, level, limit icons and up to three skill panels and tabs.
 * For pilots whose pilot_type is not "11", it also starts HistorySet, whose server reply later
 * sets history_text and the history button asynchronously.
 */
using FenvaTo;
using FenvaTo.ServerRequest;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class DockPRDetailPopupScriptV2 : Evmelio.Dock.AbstractDetailPopupController
{
	
	//ユニットId(Userのユニット)
	public string user_unit_id;

	public GameObject msDetailPrefab;
	public HistoryPopManager2V2 historyPrefab;



	IList units;
	IList pilots;

	/// <summary>
	/// Chooses which animator trigger Toggle fires next; it starts false, so the first Toggle opens
	/// the popup.
	/// </summary>
	bool isShowing = false;
	public Animator animator;


	public string pilot_id;

	public string ms_id;


	public UILabel lbSeries;

	public UILabel lbGender;


	int attack_priority = 0;

	int defense_priority = 0;

	/// <summary>
	/// Set only by a successful HistorySet reply, and set to an empty string when the reply has no
	/// text.
	/// </summary>
	string history_text;
	
	
	[SerializeField] Evmelio.DockV2.DockState140Controller dockState140Controller;
	[SerializeField] Transform statusWindow;
	[SerializeField] Transform statusPanel;
	[SerializeField] Transform emblem;
	
	/// <summary>
	/// Index 0 is the tab selected at start, and indices 1 to 3 pair with detailsSkillPanels 0 to 2
	/// and skill slots 1 to 3, so at least four entries are needed.
	/// </summary>
	[SerializeField] List<UIToggle> tabs;
	
	[SerializeField] UILabel levelLabel;
	[SerializeField] UILabel nextLevelLabel;
	[SerializeField] UISlider nextLevelBar;
	
	[SerializeField] UILabel attackLabel;
	[SerializeField] UILabel defenseLabel;
	[SerializeField] UILabel affiliationLabel;
	[SerializeField] UILabel totalCostLabel;
	
	[SerializeField] UISprite raritySprite;
	[SerializeField] UILabel nameLabel;
	
	
	[SerializeField] UITexture imageTexture;
	
	
	/// <summary>
	/// Needs four entries; entry i shows its level icon when limitover_part is greater than i.
	/// </summary>
	[SerializeField] List<UISprite> limits;
	
	[SerializeField] List<DetailsSkillPanel> detailsSkillPanels;
	
	void Start()
	{
		// Marks the first tab as the one NGUI turns on at start, so the popup opens on it rather
		// than on a skill tab.
		tabs[0].startsActive = true;
	}
	public void InitData()
	{
		
		Toggle();
		
		PilotSetting();
		
		

	}


	//history 設定

	void HistorySet(string unit_id)
	{
		string path = "/api/unit/text/" + unit_id;


		//テキスト生成
		ServerRequestJson jsonReq = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + path, ResponseType.Text, 0);
		
		// Runs after the request coroutine finishes, so history_text and the button change after
		// PilotSetting has already returned.
		jsonReq.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse)
		{
			//エラー判定
			DockResponse response = new DockResponse();
			response.error = new Error();
			
			IDictionary error = req.Error;
			// The boxed value is unboxed as long and then narrowed to int; unboxing a boxed long
			// straight to int would throw.
			response.error.error_code = (int)((long)error["error_code"]);
			response.error.error_message = (string)error["error_message"];
			
			Debug.Log("errorCode: " + response.error.error_code);
			
			// The request counts as failed when the code is non-zero, with or without a message.
			if(response.error.error_code != 0)
			{
				
				SetEnableHistoryButton(false, -1);
				
			} else{			
				//history_text  console Instantiateで呼び出し
				history_text = jsonResponse["text"] as string ?? string.Empty;			
				// Passes the text length, so an empty text disables the button with 0, while an
				// error code passes -1.
				SetEnableHistoryButton(history_text.Length > 0, history_text.Length);

				
			}
			
		};
		jsonReq.FailRequestEvent += delegate (IServerRequest loginRequest, string reason)
		{
			// A failed request shows the shared error dialog and leaves the history button as it
			// was.
			Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
		};
		StartCoroutine(jsonReq.Request());

	}








	//パイロット設定
	void PilotSetting()
	{

		user_unit_id = PlayerPrefs.GetString("detail_dock_pilot_user_unit_id", "0");

		units = DockResponseManager.units;
		pilots = DockResponseManager.pilots;


		// Matching is a plain string comparison of user_unit_id.
		foreach(IDictionary pilot in pilots)
		{
			
			Debug.Log ("user_unit_id : " + pilot["user_unit_id"].ToString());
			if(pilot["user_unit_id"].ToString() == user_unit_id)
			{
				Debug.Log ("user_unit_id 2 : " + pilot["user_unit_id"].ToString());
				
				
				//無効パイロットカード判定 
				bool pilotFlg = pilot["pilot_type"].ToString() == "11";
				
				// A pilot_type of "11" skips history, series and gender, hides the emblem and
				// skill tabs, and leaves level, stats and skill panels unwritten.
				if(!pilotFlg)
				{
					//history生成
					HistorySet(pilot["unit_id"].ToString());
				

					//作品の種別取得
					if(pilot.Contains("series"))
					{
						IList seriesInfo = pilot["series"] as IList;
						
						string s = string.Empty;
						
						foreach(object seri in seriesInfo)
						{
							IDictionary serieslist =  seri as IDictionary;
							
							// Only series entries whose series_id has four or more characters are
							// listed, one name per line; with none, the label ends up empty.
							if(serieslist["series_id"].ToString().Length >= 4)
								s += serieslist["name"] + "\n";
						}
						
						lbSeries.text = s;
						
					}
					
					
					//性別
					lbGender.text = string.Empty;
					
					// Any value other than "1" or "2" leaves the label empty.
					if (pilot.Contains("sex")){
						string gender = pilot["sex"].ToString();
						
						if (gender == "1")
							lbGender.text = "男性";
						else if (gender == "2")
							lbGender.text = "女性";
					}
					
				} else {

					SetEnableHistoryButton(false, -1);
					
				}
				
									
				string s2 = string.Empty;
				// Read for every matched pilot but dereferenced only when pilotFlg is false.
				IDictionary affiliationInfo = pilot["affiliation"] as IDictionary;
													
				if(pilotFlg)
				{
					emblem.gameObject.SetActive(false);

					tabs[1].gameObject.SetActive(false);
					tabs[2].gameObject.SetActive(false);
					tabs[3].gameObject.SetActive(false);
				} else {
					emblem.GetComponent<UISprite>().spriteName = affiliationInfo["image"].ToString();
					s2 = affiliationInfo["name"].ToString();						
				}


				//パイロット画像設定

				IDictionary info = new Dictionary<string, object>();
				// The image manager's pilot_id key receives the pilot's unit_id, and its unit_id
				// key receives ms_id.
				info.Add("pilot_id", pilot["unit_id"]);
				info.Add("unit_id", pilot["ms_id"]);

				// Needs a scene object named MSPilotManager; its target texture is assigned before
				// the data call.
				GameObject.Find("MSPilotManager").GetComponent<MSPilotManager>().pilotTexture = imageTexture;
				GameObject.Find("MSPilotManager").GetComponent<MSPilotManager>().SetDataFromJson(info);

				nameLabel.text = pilot["pilot_name"].ToString();

				// Rarity values outside the listed cases, such as "11", leave the sprite name
				// unchanged.
				switch (pilot["rarity"].ToString())
				{
				case "1": raritySprite.spriteName = "ico_rearity_n"; break;
				case "2": raritySprite.spriteName = "ico_rearity_np"; break;
				case "3": case "4": raritySprite.spriteName = "ico_rearity_r"; break;
				case "5": case "6": case "7": raritySprite.spriteName = "ico_rearity_rp"; break;
				case "8": case "9": raritySprite.spriteName = "ico_rearity_sr"; break;
				case "10": raritySprite.spriteName = "ico_rearity_srp"; break;
				case "13": raritySprite.spriteName = "ico_rearity_ur"; break;
				}


				//パイロット情報表示判定
				if(!pilotFlg){
				
									
					//・必要ポイント(exp)
					int requariedPoint =  100 -  int.Parse(pilot["exp"].ToString());
					// Treats 100 exp as a full level: exp 30 gives a next-level label of 70 and a
					// bar of 0.3.
					int point =  int.Parse(pilot["exp"].ToString());
						
					//レベルラベル
					levelLabel.text = string.Format("{0}", pilot["level"]) + "/" + string.Format("{0}", pilot["max_level"]);
					nextLevelLabel.text = requariedPoint.ToString();
					nextLevelBar.value = point/100f;
					
					
					
					attackLabel.text = string.Format("{0}", pilot["attack"]) + "%";
					defenseLabel.text = string.Format("{0}", pilot["defense"]) + "%";
					
					affiliationLabel.text = s2;
					totalCostLabel.text = string.Format("{0}", pilot["total_cost"]);
					
					// For example, limitover_part 2 fills the first two icons and sets the other
					// two to ico_limit_none.
					int limitLevel = int.Parse(pilot["limitover_part"].ToString());
					limits[0].spriteName = limitLevel >= 1 ? "ico_limit_v1" : "ico_limit_none";
					limits[1].spriteName = limitLevel >= 2 ? "ico_limit_v2" : "ico_limit_none";
					limits[2].spriteName = limitLevel >= 3 ? "ico_limit_v3" : "ico_limit_none";
					limits[3].spriteName = limitLevel >= 4 ? "ico_limit_v4" : "ico_limit_none";
					
					
					// max_skill 2 shows the panels and tabs for slots 1 and 2 and hides slot 3.
					int skillIncl = int.Parse(pilot["max_skill"].ToString());
					
					bool hasSkillA = skillIncl >= 1;
					bool hasSkillB = skillIncl >= 2;
					bool hasSkillC = skillIncl >= 3;
					
					detailsSkillPanels[0].gameObject.SetActive(hasSkillA);
					detailsSkillPanels[1].gameObject.SetActive(hasSkillB);
					detailsSkillPanels[2].gameObject.SetActive(hasSkillC);
					
					
					tabs[1].gameObject.SetActive(hasSkillA);
					tabs[2].gameObject.SetActive(hasSkillB);
					tabs[3].gameObject.SetActive(hasSkillC);
					
					
					// Clears every panel first, so a slot with no entry in skills keeps no text
					// from an earlier pilot.
					foreach(DetailsSkillPanel detailsSkill in detailsSkillPanels){
						detailsSkill.skillLabel.text = string.Empty;
						detailsSkill.nextSkillLabel.text = string.Empty;
						detailsSkill.skillNextLevelBar.value = 0;
						detailsSkill.skillExplianLabel.text = string.Empty;
					}
					
					
					
					IList skills = pilot["skills"] as IList;
					
					foreach(IDictionary skill in skills)
					{
						// Slots other than 1 to 3 are ignored.
						int slot = int.Parse(skill["slot"].ToString());
						
						if(slot == 1)
						{
							UpdateSkillView(detailsSkillPanels[0], tabs[1].transform, skill);
						} else if(slot == 2){
							UpdateSkillView(detailsSkillPanels[1], tabs[2].transform, skill);
						} else if(slot == 3){
							UpdateSkillView(detailsSkillPanels[2], tabs[3].transform, skill);
						}
					}
					
					// The break sits inside the non-"11" branch, so after a type "11" match the
					// loop keeps checking later pilots.
					break;
					
				}			
			}			
		}
	}
	
	
	
	
	
	
	
	protected void UpdateSkillView(DetailsSkillPanel skillPanel, Transform skillTab, IDictionary skillData)
	{
		// The exp needed for the next level is level squared times 10 plus 1: level 3 with exp 40
		// gives 91, a label of 51 and a bar of about 0.44.
		double nextSkillLevelExp = Math.Pow(int.Parse(skillData["level"].ToString()), 2) * 10 + 1;
		
		double nextSkillPoint = nextSkillLevelExp - int.Parse(skillData["exp"].ToString());
		
		int point = int.Parse(skillData["exp"].ToString());
		
		int skill_id = int.Parse(skillData["skill_id"].ToString());
		
		// The tab is activated whatever max_skill says, so any skill entry for a slot makes that
		// slot's tab visible.
		skillTab.gameObject.SetActive(true);
		
		// A skill_id of 0 or below marks an empty slot, whose panel stays visible but blank.
		if(skill_id > 0)
		{
			skillPanel.gameObject.SetActive(true);
			
			skillPanel.skillLabel.text = skillData["name"].ToString() + "Lv" + skillData["level"].ToString();
			skillPanel.nextSkillLabel.text = nextSkillPoint.ToString();
			skillPanel.skillNextLevelBar.value = (float)(point / nextSkillLevelExp);
			skillPanel.skillExplianLabel.text = skillData["explain"].ToString();
		}
		else
		{
			skillPanel.gameObject.SetActive(true);

			skillPanel.skillLabel.text = string.Empty;
			skillPanel.nextSkillLabel.text = string.Empty;
			skillPanel.skillNextLevelBar.value = 0;
			skillPanel.skillExplianLabel.text = string.Empty;
		}
	}
	
	
	
	
	// メニュー開閉
	public void Toggle(){
		
		if(!isShowing){
			
			// Resets the local position to the origin, which undoes removeMenu's offset to x 1000.
			this.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			
			animator.SetTrigger("start");
			isShowing = true;
		}else{
			
			animator.SetTrigger("close");
			isShowing = false;
		}
	}
	
	
	public void removeMenu(){      

		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
		
			// Moves the popup off screen before destroying the controller's object.
			this.gameObject.transform.localPosition = new Vector3(1000f, 0f, 0f);
		
		
			Destroy(dockState140Controller.gameObject);
	}
	
	
	public void OnPressedCloseBtn()
	{
		//効果音
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

		//ポップアップのボタンを復活させる
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(true);

		removeMenu();
	}
	
	public void OnPressedHistoryBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);

		// The popup is hidden, not destroyed, and this object is handed to the history popup
		// through PopInit.
		gameObject.SetActive(false);

		HistoryPopManager2V2 historyPop = Instantiate(historyPrefab);
		
		historyPop.PopInit(this.gameObject);
    }
	
	
	/// <summary>
	/// Requests the emblem atlas bundle, which LoadSprite swaps into the given sprite's atlas.
	/// </summary>
	private void LoadEmblem(UISprite sprite)
	{
		string url = "Atlas/AffiliationEmblemAtlas";
		
		StartCoroutine(LoadSprite(url, sprite));
	}
	
	IEnumerator LoadSprite(string url, UISprite targetSprite) 
	{
		// Caching の準備が出来るまで少し待つ
		while (!Caching.ready)
		{
			// Polls once per frame until Unity's cache reports ready, and only then builds the
			// bundle request.
			yield return null;
		}	
	
		BundleFileRequest req = new BundleFileRequest(GameConfig.AssetHome, new BundleFileInfo(BundleFileInfo.BundleType.Image, url.ToLower(), 1));
		
		
		req.SuccessRequestEvent += delegate (IServerRequest request, object response) {
		
			AssetBundle emblemBundle = null as AssetBundle;
			
			emblemBundle = response as AssetBundle;
			
			if (emblemBundle != null)
			{
                UnityEngine.Object[] unityObjects = emblemBundle.LoadAllAssets();
				
				// Only the first asset in the bundle is used; if it is not a GameObject, nothing
				// changes.
				GameObject atlasPrefab = unityObjects[0] as GameObject;
					
				if (atlasPrefab)
				{				
					
					// Sets the replacement on the sprite's existing atlas, so every sprite that
					// uses that reference atlas draws from the loaded one.
					targetSprite.atlas.replacement = atlasPrefab.GetComponent<UIAtlas>();				
				}
			}
		};
		
		// Failures and timeouts are only logged, and the sprite keeps its current atlas.
		req.FailRequestEvent += delegate (IServerRequest request, string reason) {
			
			
			Debug.LogError("Error " + reason);
			
		};
		req.TimeoutEvent += delegate (IServerRequest request) {
			
			
			Debug.LogError("Timeout");
			
		};
		
		// Runs as a separate coroutine, so LoadSprite ends right after starting the request.
		StartCoroutine(req.Request());
		
	}
}
