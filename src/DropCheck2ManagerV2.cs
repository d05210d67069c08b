/*
 * Confirms taking a pilot off its unit and fills a status window describing that unit. Start opens
 * the popup and runs MSSetting. MSSetting finds the pilot by the PlayerPrefs id, takes its ms_id,
 * and finds the unit in DockResponseManager.units whose user_unit_id equals it. The confirm button
 * posts to the embark endpoint. On success it writes the returned unit and pilot back into
 * DockResponseManager, destroys the detail popup and itself, and spawns a ResultPopupManagerV2
 * with a message. PopInit supplies the detail popup that both removeMenu and the success path use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using FenvaTo.ServerRequest;
using Evmelio.Manager;
using Evmelio.Common;
using Evmelio.Util;
using FenvaTo;
public class DropCheck2ManagerV2 : MonoBehaviour
{
	bool isShowing = false;

	public Animator animator;

	public string user_unit_id;

	IList units;
	IList pilots;

	public ResultPopupManagerV2 rusultPopPrefab;

	[SerializeField]
	GameObject popupObject;

	GameObject detailPopup;

	[SerializeField]
	DockDetailPopupStatusWindow statusWindow;

	public void PopInit(GameObject _detailPopup)
	{
		detailPopup = _detailPopup;
	}

	void Start()
	{
		Toggle();
		MSSetting();
	}

	public void Toggle()
	{
		if(isShowing == false)
		{
			popupObject.transform.localPosition = new Vector3(0f,0f,0f);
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
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), AudioClipLoader.Instance);
		// In DockMSSelect and DockPilotSelect the detail popup is left hidden; in any other scene
		// detailPopup must have been set by PopInit.
		if(Application.loadedLevelName != "DockMSSelect" && Application.loadedLevelName != "DockPilotSelect")
		{
			detailPopup.gameObject.SetActive(true);
		}
		popupObject.transform.localPosition = new Vector3(1000f,0f,0f);
		Destroy(gameObject);
	}

	/// <summary>
	/// Raises the pressed desition button event.
	/// </summary>
	public void OnPressedDesitionBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		
		string method = "/api/user/index";

		method = "/api/unit/embark";

		var request = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + method,
		                                           ResponseType.Text, 0, 30, true);
		
		request.SuccessRequestEvent += (req, jsonResponse) =>
		{

			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();
			
			IDictionary jsonError = req.Error;
			
			DockResponseManager.m_response.error.error_code = (int)(long)jsonError["error_code"];
			DockResponseManager.m_response.error.error_message = (string)jsonError["error_message"];

			Debug.Log("errorCode: "+ DockResponseManager.m_response.error.error_code);

			if(DockResponseManager.m_response.error.error_code != 0
			   && DockResponseManager.m_response.error.error_message != string.Empty)
			{
				
				ErrorManager.Instance.ShowError(DockResponseManager.m_response.error.error_code,
				                                DockResponseManager.m_response.error.error_message);
			}
			else
			{
				// Both lookups use as, so a missing or non-object value reaches the update methods
				// as null.
				IDictionary unitRes = jsonResponse["unit"] as IDictionary;
				IDictionary pilotRes = jsonResponse["pilot"] as IDictionary;


				//ここでunit表を書き換える必要がある
				DockResponseManager.UpdateUnitData(unitRes);
				
				//ここでpilot表を書き換える必要がある
				DockResponseManager.UpdatePilotData(pilotRes);


				//PopUpMSDetailを消す
				if(detailPopup)
				{
					Destroy(detailPopup);
				}

				if(gameObject)
				{
					Destroy(gameObject);
				}

				// Destroy is deferred to the end of the frame, so the result popup is created
				// while this object still exists and then outlives it.
				ResultPopupManagerV2 popup = Instantiate(rusultPopPrefab) as ResultPopupManagerV2;
				popup.checkTextLabel.text = "パイロットを降ろしました。";

			}
		};

		request.FailRequestEvent += (loginRequest, reason) =>
		{
			ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
		};

		// The pilot id is read again from PlayerPrefs rather than from the user_unit_id field, and
		// it goes out alongside a fixed user_unit_id of 0 and execute true.
		var param = new Dictionary<string,object> {
			{"execute", true},
			{"user_unit_id", 0},
			{"pilot_user_unit_id", long.Parse(PlayerPrefs.GetString("dock_user_unit_id", "0"))}
		};

		var input = Json.Serialize(param);
		
		var wwwform = new WWWForm();
		wwwform.AddField("post_nonce", ApiManager.Nonce);
		wwwform.AddField("input", input);

		StartCoroutine(request.Request(wwwform));
	}

	//MS搭乗時と、Party解除時にステータス
	//アイコンをロード
	void MSSetting()
	{
		//パーティを解除した時に存在する
		if(Application.loadedLevelName == "DockPartySetting")
		{
			// The priority button is enabled only when this popup is opened in the
			// DockPartySetting scene.
			statusWindow.prioritySetBtn.gameObject.SetActive(true);
		}

		user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
		
		// If no pilot matches, ms_id stays empty and the unit loop only fills the window for a
		// unit whose id string is also empty.
		string ms_id = string.Empty;
		
		pilots = DockResponseManager.pilots;
		units = DockResponseManager.units;
		
		foreach(IDictionary pilot in pilots)
		{
			if(pilot["user_unit_id"].ToString() == user_unit_id)
			{
				ms_id = pilot["ms_id"].ToString();
				break;
			}
		}
		
		foreach(IDictionary unit in units)
		{
			if(unit["user_unit_id"].ToString() == ms_id)
			{
				// Only the exact string "10" swaps in the leader frame; any other value leaves the
				// frame sprite unchanged.
				if(unit["attack_priority"].ToString() == "10")
				{
					statusWindow.msFrame.spriteName = "frm_unitleader";
				}
				
				//画像
				
				IDictionary imageId = new Dictionary<string, object>();
				imageId.Add("unit_id", unit["unit_id"]);
				
				GameObject unitGo = statusWindow.msFrame.gameObject;
				// Looks the image manager up by object name on every call, so a missing
				// DockImageManager object or DockImage component throws here.
				GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(imageId, unitGo, DockImage.For.MS);
				
				statusWindow.nameLabel.text = unit["ms_name"].ToString();
				
				// Several rarity codes share an icon, e.g. "3" and "4" both give ico_rearity_r;
				// codes such as "11" or "12" fall to default and keep the prefab sprite.
				switch (unit["rarity"].ToString())
				{
				case "1":
					statusWindow.raritySprite.spriteName = "ico_rearity_n";
					break;
				case "2":
					statusWindow.raritySprite.spriteName = "ico_rearity_np";
					break;
				case "3":
				case "4":
					statusWindow.raritySprite.spriteName = "ico_rearity_r";
					break;
				case "5":
				case "6":
				case "7":
					statusWindow.raritySprite.spriteName = "ico_rearity_rp";
					break;
				case "8":
				case "9":
					statusWindow.raritySprite.spriteName = "ico_rearity_sr";
					break;
				case "10":
					statusWindow.raritySprite.spriteName = "ico_rearity_srp";
					break;
				case "13":
					statusWindow.raritySprite.spriteName = "ico_rearity_ur";
					break;
				default:
					break;
				}
				
				statusWindow.typeSprite.spriteName = ImageUtil.GetSpriteNameByRangeType(unit["ms_type"].ToString());

				statusWindow.level1Label.text = unit["level"].ToString() + "/" + unit["max_level"].ToString();

				// exp is treated as a percentage toward the next level, e.g. exp 35 shows 65
				// remaining and a bar at 0.35.
				int left = (100 - int.Parse(unit["exp"].ToString()));
				int exp = int.Parse(unit["exp"].ToString());

				statusWindow.nextLevelLabel.text = left.ToString();
				statusWindow.nextLevelBar.value = exp / 100f;

				// Resets all four icons first, so a lower limitover_part than the previous unit's
				// clears the leftovers; the loop then sets icons v1 up to that count, e.g. 2 gives
				// v1, v2, none, none.
				statusWindow.limitSprites[0].spriteName = "ico_limit_none";
				statusWindow.limitSprites[1].spriteName = "ico_limit_none";
				statusWindow.limitSprites[2].spriteName = "ico_limit_none";
				statusWindow.limitSprites[3].spriteName = "ico_limit_none";

				for(int i = 0; i < int.Parse(unit["limitover_part"].ToString()); i++)
				{
					int part_parts = i+1;
					statusWindow.limitSprites[i].spriteName = "ico_limit_v" + part_parts;
				}

				statusWindow.attack1Label.text = "[ff0000]" + unit["ms_attack"].ToString();
				statusWindow.defense1Label.text = "[ff0000]" + unit["ms_defense"].ToString();


				// "0" shows both field icons with their prefab sprites, "1" and "2" show only the
				// first with the ground or space sprite, and any other value changes nothing.
				switch (unit["field_type"].ToString())
				{
				case "0":
					statusWindow.fieldType1Sprite.gameObject.SetActive(true);
					statusWindow.fieldType2Sprite.gameObject.SetActive(true);
					break;
				case "1":
					statusWindow.fieldType1Sprite.gameObject.SetActive(true);
					statusWindow.fieldType1Sprite.spriteName = "ico_rand_ground";
					break;
				case "2":
					statusWindow.fieldType1Sprite.gameObject.SetActive(true);
					statusWindow.fieldType1Sprite.spriteName = "ico_rand_space";
					break;
				default:
					break;
				}
				
				IList skills = unit["skills"] as IList;
				// Only the first skill is shown, via the break inside the loop; skills must be a
				// non-null list, or Count throws.
				if(skills.Count > 0)
				{
					foreach(IDictionary skill in skills)
					{
						statusWindow.mapSkillPanelSkillLabel.text = skill["name"].ToString()
							+ "Lv" + skill["level"].ToString();
						break;
					}
				}

				statusWindow.totalCostLabel.text = "[ff0000]" + unit["total_cost"].ToString();

				statusWindow.movementLabel.text = unit["movement"].ToString();

				break;
			}
		}
	}
}
