/*
 * Shows the status of the unit saved under the "dock_user_unit_id" preference. On confirmation it
 * posts an embark request for that unit with a pilot_user_unit_id of 0. Start opens the popup
 * through Toggle and then fills the status window from DockResponseManager.units via MSSetting.
 * OnPressedDesitionBtn builds the request. Its success handler either sends server errors to
 * ErrorManager or writes the returned unit and pilot data into DockResponseManager, then replaces
 * this popup with a result popup. PopInit must supply the detail panel and popup before removeMenu
 * or the success path uses them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Util;

public class DropCheckManagerV2 : MonoBehaviour
{
	/// <summary>
	/// Appended to "/api/unit" to form the request path, so the default posts to
	/// "/api/unit/embark".
	/// </summary>
	public string apiEmbarkPath = "/embark";

	/// <summary>
	/// Selects which trigger Toggle fires next; false means the next call opens the popup.
	/// </summary>
	private bool isShowing = false;
	public Animator animator;

	public ResultPopupManagerV2 rusultPopPrefab;

	/// <summary>
	/// MSSetting overwrites this with the preference value and compares it against each unit's
	/// user_unit_id as a string.
	/// </summary>
	public string user_unit_id = "";
	IList units;

	[SerializeField]
	GameObject popupObject;

	GameObject detailPopPanel;
	GameObject detailPopup;

	[SerializeField]
	DockDetailPopupStatusWindow statusWindow;

	/// <summary>
	/// removeMenu and the success handler of OnPressedDesitionBtn use these references, so this
	/// must run before either of them.
	/// </summary>
	public void PopInit(GameObject _detailPopPanel, GameObject _detailPopup)
	{
		detailPopPanel = _detailPopPanel;
		detailPopup = _detailPopup;
	}
	
	void Start()
	{
		Toggle();
		MSSetting();
	}
	
	/// <summary>
	/// Alternates between the "start" and "close" animator triggers. Only opening resets
	/// popupObject to the origin, so the first call from Start shows the popup.
	/// </summary>
	public void Toggle()
	{
		if(!isShowing)
		{
			popupObject.transform.localPosition = new Vector3(0, 0, 0);
			animator.SetTrigger("start");
			isShowing = true;
		}
		else
		{
			animator.SetTrigger("close");
			isShowing = false;
		}
	}

	public void removeMenu()
	{
		SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance );

		// In the three listed selection scenes the detail popup is not re-shown. In any other
		// scene detailPopup must already be set by PopInit, or this line throws.
		if(Application.loadedLevelName != "DockMSSelect" && Application.loadedLevelName != "DockPilotSelect" && Application.loadedLevelName != "DockTournamentPilotSelect")    // character detail page from DockMSSelect or DockPilotSelect
		{
			detailPopup.SetActive(true);
		}

		// Moving the popup to x = 1000 takes it out of view before the object is destroyed at the
		// end of the frame.
		popupObject.transform.localPosition = new Vector3(1000, 0, 0);
		Destroy(gameObject);
	}

	public void OnPressedDesitionBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance );

		string api = "/api/user/index";
		api = "/api/unit" + apiEmbarkPath;

		// Create unsent request object
		ServerRequestJson req = ServerRequest.NewJsonRequest( GameConfig.ServerDomain + api, ResponseType.Text, 0, 30f, true );
		
        // Runs when the request completes; the server's error block decides between showing an
        // error and applying the returned data.
        req.SuccessRequestEvent += delegate( ServerRequestJson imReq, IDictionary jsonResponse )
		{            	
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();

			IDictionary ierror = imReq.Error;
			// The JSON parser yields integers as long, so the boxed value is unboxed as long
			// before narrowing to int. A missing error_code throws here, because unboxing null
			// fails.
			DockResponseManager.m_response.error.error_code = (int)((long)ierror["error_code"]);
			DockResponseManager.m_response.error.error_message = (string)ierror["error_message"];
			
			Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code );
			
			if (ierror.Contains("error_title"))
			{
				DockResponseManager.m_response.error.error_title = ierror["error_title"].ToString();
			}
			
			if (ierror.Contains("link"))
			{
				DockResponseManager.m_response.error.link = ierror["link"].ToString().Trim();
			}
			
			// An error is shown only when the code is non-zero and the message is non-empty; a
			// zero code goes to the success branch.
			if(DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
			{
				if ( ErrorManager.HasCommonError( DockResponseManager.m_response.error.error_code ) )
				{
					SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, DockResponseManager.m_response.error.link, string.Empty);
				}
				else
				{
					// For codes that are not common errors, the dialog's callback either opens the
					// server-supplied link or, with no link, closes this popup.
					SingletonMonoBehaviour<ErrorManager>.Instance.ShowError( DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_title, DockResponseManager.m_response.error.error_message, () =>
                    {
                        if(!string.IsNullOrEmpty(DockResponseManager.m_response.error.link))
                        {
                            LoadTargetControl.LoadTarget(DockResponseManager.m_response.error.link, true, false, true );
                        }
                        else
                        {
                            removeMenu();
                        }
					});					
				}

			}
			else
			{
				// The cached unit and pilot data are replaced before the popups are destroyed, so
				// screens that read DockResponseManager afterwards see the new state.
				DockResponseManager.UpdateUnitData(jsonResponse["unit"] as IDictionary);
				DockResponseManager.UpdatePilotData(jsonResponse["pilot"] as IDictionary);
				
				if(detailPopPanel)
					Destroy(detailPopPanel);
				if(gameObject)
					Destroy(gameObject);
				
				ResultPopupManagerV2 rslt = Instantiate(rusultPopPrefab) as ResultPopupManagerV2;
                rslt.checkTextLabel.text = "パイロットを降ろしました。";
			}

		};
		
		// Transport failures, as opposed to server-reported errors, show the request-failed error
		// and leave this popup open.
		req.FailRequestEvent += delegate( IServerRequest imReq, string reason )
		{
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError( ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty );
		};

		IDictionary sentData = new Dictionary<string, object>{
			{"execute", true},
			{"user_unit_id", long.Parse(PlayerPrefs.GetString("dock_user_unit_id", "0")) },
			{"pilot_user_unit_id", 0}
		};
		
		string jsonString = Json.Serialize( sentData );
		WWWForm form = new WWWForm();
        // The nonce travels next to the JSON payload, which is sent as the single "input" form
        // field.
        form.AddField("post_nonce", ApiManager.Nonce);
		form.AddField( "input", jsonString );		
		
		// call request
		StartCoroutine( req.Request(form) );
	}
	
	void MSSetting()
	{
		if(Application.loadedLevelName == "DockPartySetting") {
			statusWindow.prioritySetBtn.gameObject.SetActive(true);
		}

		// Uses the same preference key as the request body, so the unit shown here is the unit
		// sent to the server.
		user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");

		units = DockResponseManager.units;
		// Only the first unit with a matching id is shown, because the loop breaks after filling
		// the window.
		foreach (IDictionary dict in units) {
			if(dict["user_unit_id"].ToString() == user_unit_id) {
				// An attack_priority of "10" switches the frame to the leader sprite; any other
				// value keeps the current frame.
				if(dict["attack_priority"].ToString() == "10") {
					statusWindow.msFrame.spriteName = "frm_unitleader";
				}

                IDictionary temp = new Dictionary<string, object>();
                temp.Add("unit_id", dict["unit_id"]);
				GameObject msPortrait = statusWindow.msFrame.gameObject;
                GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(temp, msPortrait, DockImage.For.MS);
				statusWindow.nameLabel.text = dict["ms_name"].ToString();
				statusWindow.raritySprite.spriteName = ImageUtil.GetSpriteNameByRarity(dict["rarity"].ToString());
				statusWindow.typeSprite.spriteName = ImageUtil.GetSpriteNameByRangeType(dict["ms_type"].ToString());
				
				statusWindow.level1Label.text = dict["level"].ToString() + "/" + dict["max_level"].ToString();
				// Experience counts against 100 points per level: exp 35 shows 65 remaining and
				// sets the bar to 0.35.
				int nextLevel1 = 100 - int.Parse(dict["exp"].ToString());
				int level1 = int.Parse(dict["exp"].ToString());
				statusWindow.nextLevelLabel.text = nextLevel1.ToString();
				statusWindow.nextLevelBar.value = level1 / 100f;

				string[]limit = ImageUtil.GetLimitList(GAWUtils.GetInt(dict, "limitover_part"));
				// Sets one sprite per entry returned by GetLimitList, so limitSprites needs at
				// least that many slots.
				for(int i=0; i<limit.Length; i++) {
					statusWindow.limitSprites[i].spriteName = limit[i];
				}

				statusWindow.attack1Label.text = "[ff0000]" + dict["ms_attack"].ToString();
				statusWindow.defense1Label.text = "[ff0000]" + dict["ms_defense"].ToString();

				// A field_type of "0" activates both field sprites with their current sprite
				// names. Any other value activates only the first sprite and sets its sprite name
				// from the type.
				if(dict["field_type"].ToString() == "0") {
					statusWindow.fieldType1Sprite.gameObject.SetActive(true);
					statusWindow.fieldType2Sprite.gameObject.SetActive(true);
				}
				else {
					statusWindow.fieldType1Sprite.gameObject.SetActive(true);
					statusWindow.fieldType1Sprite.spriteName = ImageUtil.GetSpriteNameByFieldType(dict["field_type"].ToString());
				}

				IList skill = dict["skills"] as IList;
				int skillCount = 0;

				//skill list
				if(skill.Count > 0) {
					foreach (IDictionary des in skill) {
						// The check stops once skillCount reaches 3, so at most three skill panels
						// (indices 0 to 2) are filled and any further skills are not shown.
						if(skillCount > 2) break;

						SkillPanel skillPanel = statusWindow.skillPanels[skillCount];

						string skillName = des["name"].ToString();
						string skillLevel = des["level"].ToString();
						string skillEXP = des["exp"].ToString();
						string skillExplain = des["explain"].ToString();
										
						skillPanel.gameObject.SetActive(true);
						skillPanel.skillLabel.text = skillName + "Lv" + skillLevel;

						skillCount ++;
					}
				}		
				statusWindow.totalCostLabel.text = "[ff0000]" + dict["ms_cost"].ToString();
				statusWindow.movementLabel.text = dict["movement"].ToString();
				
				if(dict.Contains("speed")) {
					statusWindow.speedLabel.text = "[ff0000]" + dict["ms_speed"].ToString();
				}	

				break;
			}
		}
	}
}
