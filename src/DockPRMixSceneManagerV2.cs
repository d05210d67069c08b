/*
 * Runs the screen where a base pilot is combined with a material unit picked from a scrolling icon
 * list. Awake either requests /api/unit/index or, when the cached data is current, leaves Start to
 * build the list at once. SetupList fills the status window from the base pilot, whose id is
 * stored under "dock_user_unit_id", and wires icon taps. Tapping an icon records it as the
 * material. SR-class icons pass through a confirmation popup first. Then /api/unit/mix_pilot is
 * requested with execute false, and its reply feeds the mix check popup. The shared PlayerPrefs
 * key is overwritten by long presses, so it is restored to the base id before each request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmelio.Common;
using Evmelio.Dock;
using Evmelio.Manager;
using FenvaTo;
using FenvaTo.ServerRequest;
using MiniJSON;
using UnityEngine;

public class DockPRMixSceneManagerV2 : AbstractDockSceneController
{
	public string user_unit_id;

	/// <summary>
	/// Set once the list is built. On the request path it is also set when the server returned an
	/// error.
	/// </summary>
	protected bool isEnd;

	public GameObject msPilotDetailedPrefab;

	public GameObject sortPopPRPrefab;

	public ArrayList labelSortNameArr = new ArrayList();

	public ArrayList labelInfoNameArr = new ArrayList();

	public GameObject MixCheckPopPrefab;

	private GameObject mixCheckPop;

	public GameObject srMSChkPrefab;

	public GameObject srChkObj;

	public string ms_unit_id;

	public string base_pilot_cost;

	public int ms_cost;

	public int pilot_cost;

	/// <summary>
	/// The "pilot" record from the last mix_pilot reply.
	/// </summary>
	public IDictionary dumy_unit;

	/// <summary>
	/// The base pilot record that StatusSetting found.
	/// </summary>
	public IDictionary up_unit;

	/// <summary>
	/// Unboxed straight to long because MiniJSON returns integers as long.
	/// </summary>
	public long yeen_cost;

	public IList skills;

	public UILabel pageTitle;

	public string title;

	/// <summary>
	/// Shown in pageTitle while the mix check popup is open. title is put back when that popup is
	/// removed.
	/// </summary>
	public string confirm;

	[SerializeField]
	private DockDetailPopupStatusWindow statusWindow;

	[SerializeField]
	private UIDraggablePanel2 scrollView;

	/// <summary>
	/// Overwritten on each accepted icon tap and sent as material_user_unit_id.
	/// </summary>
	public string material_user_unit_id = string.Empty;

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Switching menus also destroys any open mix check popup.
	/// </summary>
	protected override void OnClickMenu(CommonMenuManager.MenuType type)
	{
		base.OnClickMenu(type);
		if (mixCheckPop)
		{
			UnityEngine.Object.Destroy(mixCheckPop);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		if (appMain.isStandAlone)
		{
			return;
		}
		// The key joins the scene name with "ms_tab".
		PlayerPrefs.SetInt(Application.loadedLevelName + "ms_tab", 1);
		SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, false, 60);
		// With cached data no request is made, and Start builds the list instead.
		if (!DockResponseManager.needToGetUnitsData)
		{
			return;
		}
		ServerRequestJson serverRequestJson = CreateCommonRequest(GameConfig.ServerDomain + "/api/unit/index", ResponseType.Text, true);
		serverRequestJson.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary response)
		{
			// This handler reads the shared DockResponseManager.m_response and does not populate
			// it itself.
			if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
			{
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, null, string.Empty);
			}
			else
			{
				this.SetupList();
			}
			this.isEnd = true;
		};
		AddCommonEvent(serverRequestJson);
		StartCoroutine(serverRequestJson.Request(null));
	}

	private void Start()
	{
		// Awake's standalone early return does not skip this, so the list is still built from the
		// cache in standalone mode.
		if (!DockResponseManager.needToGetUnitsData)
		{
			this.SetupList();
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
			this.isEnd = true;
		}
	}

	private void SetupList()
	{
		this.StatusSetting();
		// Needs a scene object named "ListManager" that carries both an IconManager and a
		// SortManager.
		GameObject gameObject = GameObject.Find("ListManager");
		IconManager iconManager = gameObject.GetComponent<IconManager>();
		SortManager sortManager = gameObject.GetComponent<SortManager>();
		iconManager.onSelect = new Action<GameObject>(this.OnPressedIconButton);
		iconManager.onLongSelect = new Action<GameObject>(this.OnLongPressedIconButton);
		// The sorted list is captured by the callbacks below, and its count fixes how many list
		// items the scroll view manages.
		List<IDictionary> units_sorting_data = iconManager.GetUnitSortData(null, 0).ToList<IDictionary>();
		this.scrollView.Init(units_sorting_data.Count<IDictionary>(), delegate(UIListItem item, int index)
		{
		}, delegate(UIListItem item, int index)
		{
			// Indexes outside the captured list are ignored, so recycled items past the end get no
			// icon.
			if (0 > index || units_sorting_data.Count<IDictionary>() <= index)
			{
				return;
			}
			iconManager.CreateMSIcon(units_sorting_data, item.Target, index, 0L);
		}, delegate()
		{
			// Runs after the list is set up. It resets the scroll position and sort labels, and
			// sets the scene's "PilotInfoInt" preference to 0 before the info labels are
			// refreshed.
			this.scrollView.ResetPosition();
			sortManager.SetLabelSort();
			PlayerPrefs.SetInt(Application.loadedLevelName + "PilotInfoInt", 0);
			sortManager.SetLabelInfo();
		});
	}

	private void StatusSetting()
	{
		this.user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
		// Searches the pilots list, not the units list. Only the first match is used, because the
		// method returns after filling it.
		foreach (IDictionary dictionary in DockResponseManager.pilots)
		{
			if (dictionary["user_unit_id"].ToString() == this.user_unit_id)
			{
				this.up_unit = dictionary;
				IDictionary dictionary2 = new Dictionary<string, object>();
				// The pilot image is looked up by the record's unit_id, passed under the key
				// "pilot_id".
				dictionary2.Add("pilot_id", dictionary["unit_id"]);
				GameObject gameObj = this.statusWindow.msFrame.gameObject;
				GameObject.Find("DockImageManager").GetComponent<DockImage>().SetDataFromJson(dictionary2, gameObj, DockImage.For.PILOT);
				this.statusWindow.nameLabel.text = dictionary["pilot_name"].ToString();
				// Several rarity values share one icon, for example 5, 6 and 7 all map to "rp".
				// Values that are not listed, such as 11 or 12, leave the sprite as it was.
				switch (dictionary["rarity"].ToString())
				{
				case "1":
					this.statusWindow.raritySprite.spriteName = "ico_rearity_n";
					break;
				case "2":
					this.statusWindow.raritySprite.spriteName = "ico_rearity_np";
					break;
				case "3":
				case "4":
					this.statusWindow.raritySprite.spriteName = "ico_rearity_r";
					break;
				case "5":
				case "6":
				case "7":
					this.statusWindow.raritySprite.spriteName = "ico_rearity_rp";
					break;
				case "8":
				case "9":
					this.statusWindow.raritySprite.spriteName = "ico_rearity_sr";
					break;
				case "10":
					this.statusWindow.raritySprite.spriteName = "ico_rearity_srp";
					break;
				case "13":
					this.statusWindow.raritySprite.spriteName = "ico_rearity_ur";
					break;
				}
				this.statusWindow.level1Label.text = string.Format("{0}", dictionary["level"]) + "/" + string.Format("{0}", dictionary["max_level"]);
				// Experience is treated as a percentage toward the next level. An exp of 35 shows
				// 65 remaining and a bar at 0.35.
				int num = 100 - int.Parse(dictionary["exp"].ToString());
				int num2 = int.Parse(dictionary["exp"].ToString());
				this.statusWindow.nextLevelLabel.text = num.ToString();
				this.statusWindow.nextLevelBar.value = (float)num2 / 100f;
				// All four icons are cleared first. The loop then numbers the first limitover_part
				// icons, so 2 gives v1 and v2 with the rest blank. The value must not exceed the
				// number of sprites.
				this.statusWindow.limitSprites[0].spriteName = "ico_limit_none";
				this.statusWindow.limitSprites[1].spriteName = "ico_limit_none";
				this.statusWindow.limitSprites[2].spriteName = "ico_limit_none";
				this.statusWindow.limitSprites[3].spriteName = "ico_limit_none";
				for (int i = 0; i < int.Parse(dictionary["limitover_part"].ToString()); i++)
				{
					int num3 = i + 1;
					this.statusWindow.limitSprites[i].spriteName = "ico_limit_v" + num3.ToString();
				}
				this.statusWindow.attack1Label.text = string.Format("{0}", dictionary["attack"]) + "%";
				this.statusWindow.defense1Label.text = string.Format("{0}", dictionary["defense"]) + "%";
				// A panel is active when its 1-based position is at most max_skill, so max_skill 2
				// shows only the first two panels. Every panel is reset to "-" with its progress
				// widgets hidden.
				int num4 = int.Parse(dictionary["max_skill"].ToString());
				int num5 = 1;
				foreach (SkillPanel skillPanel in this.statusWindow.skillPanels)
				{
					bool active = num4 >= num5;
					skillPanel.nextleveltextObject.SetActive(false);
					skillPanel.skillNextLevelBar.gameObject.SetActive(false);
					skillPanel.nextSkillLabel.gameObject.SetActive(false);
					skillPanel.skillLabel.text = "-";
					skillPanel.gameObject.SetActive(active);
					num5++;
				}
				IList list = dictionary["skills"] as IList;
				num5 = 0;
				// Skills fill panels in list order, whatever their slot. The slot only decides
				// whether the label is filled, and only slots 1 to 3 are. The list must not hold
				// more entries than there are panels.
				foreach (IDictionary dictionary3 in list)
				{
					SkillPanel skillPanel2 = this.statusWindow.skillPanels[num5];
					int num6 = int.Parse(dictionary3["slot"].ToString());
					string text = string.Format("{0} Lv{1}", dictionary3["name"].ToString(), dictionary3["level"].ToString());
					if (num6 == 1 || num6 == 2 || num6 == 3)
					{
						skillPanel2.skillLabel.gameObject.SetActive(true);
						skillPanel2.skillLabel.text = text;
						if (dictionary3["exp"] != null)
						{
							skillPanel2.nextleveltextObject.SetActive(true);
							skillPanel2.skillNextLevelBar.gameObject.SetActive(true);
							skillPanel2.nextSkillLabel.gameObject.SetActive(true);
							// The exp needed is level squared times 10 plus 1. At level 3 that is
							// 91, so an exp of 40 shows 51 remaining and a bar near 0.44.
							double num7 = Math.Pow((double)int.Parse(dictionary3["level"].ToString()), 2.0) * 10.0 + 1.0;
							double num8 = num7 - (double)int.Parse(dictionary3["exp"].ToString());
							int num9 = int.Parse(dictionary3["exp"].ToString());
							skillPanel2.skillNextLevelBar.value = (float)num9 / (float)num7;
							skillPanel2.nextSkillLabel.text = num8.ToString();
						}
					}
					num5++;
				}
				this.skills = list;
				this.statusWindow.totalCostLabel.text = string.Format("{0}", dictionary["total_cost"]);
				return;
			}
		}
	}

	public bool IsEnd()
	{
		return this.isEnd;
	}

	public void ChkSR()
	{
		// The material id is already recorded when this runs, so the confirmation can proceed
		// through SelectMSIcon_forSR.
		UnityEngine.Object.Instantiate(this.srMSChkPrefab);
	}

	public void OnPressedDesitionBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		this.pageTitle.text = this.confirm;
		this.mixCheckPop = (GameObject)UnityEngine.Object.Instantiate(this.MixCheckPopPrefab);
		// The popup prefab must have a child named "Popup" carrying a MixCheckPopScript. Its
		// onRemove event restores the normal title.
		this.mixCheckPop.transform.Find("Popup").GetComponent<MixCheckPopScript>().onRemove += delegate()
		{
			this.pageTitle.text = this.title;
		};
	}

	public void OnPressedSortTabButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		UnityEngine.Object.Instantiate(this.sortPopPRPrefab);
	}

	public void OnPressedBackButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		// Back closes an open mix check popup first. Only when none is open does it leave the
		// screen.
		if (this.mixCheckPop != null)
		{
			this.mixCheckPop.transform.Find("Popup").GetComponent<MixCheckPopScript>().removeMenu();
			return;
		}
		SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
	}

	public void OnLongPressedIconButton(GameObject obj)
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MS_PILOT_ICON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		string userUnitId = obj.GetComponent<DockUnitIcon>().userUnitId;
		// This overwrites the shared key with the pressed icon's id so the detail prefab can read
		// it. That is why the tap paths write the base id back before requesting.
		PlayerPrefs.SetString("dock_user_unit_id", userUnitId);
		UnityEngine.Object.Instantiate(this.msPilotDetailedPrefab);
	}

	public void OnPressedIconButton(GameObject obj)
	{
		DockUnitIcon component = obj.GetComponent<DockUnitIcon>();
		// Icons whose block overlay is active in the hierarchy cannot be chosen.
		if (component.block.activeInHierarchy)
		{
			return;
		}
		this.material_user_unit_id = component.userUnitId;
		// Rarity is read from the icon's sprite name. SR, SR+ and UR material go through ChkSR
		// instead of requesting directly.
		if (component.raritySprite.spriteName == "ico_rearity_sr" || component.raritySprite.spriteName == "ico_rearity_srp" || component.raritySprite.spriteName == "ico_rearity_ur")
		{
			this.ChkSR();
			return;
		}
		PlayerPrefs.SetString("dock_user_unit_id", this.user_unit_id);
		this.RequestSelectingPilotIcon();
	}

	/// <summary>
	/// This follows the same path as a normal tap, using the material id recorded before ChkSR.
	/// </summary>
	public void SelectMSIcon_forSR()
	{
		PlayerPrefs.SetString("dock_user_unit_id", this.user_unit_id);
		this.RequestSelectingPilotIcon();
	}

	private void RequestSelectingPilotIcon()
	{
		string path = "/api/unit/mix_pilot";
		ServerRequestJson serverRequestJson = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + path, ResponseType.Text, 0, 30f, true);
		serverRequestJson.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse)
		{
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();
			IDictionary dictionary = req.Error;
			DockResponseManager.m_response.error.error_code = (int)((long)dictionary["error_code"]);
			DockResponseManager.m_response.error.error_message = (string)dictionary["error_message"];
			Debug.Log("errorCode: " + DockResponseManager.m_response.error.error_code);
			if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
			{
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message, null, string.Empty);
			}
			else
			{
				DockResponseManager.SetData(jsonResponse);
				this.dumy_unit = (jsonResponse["pilot"] as IDictionary);
				this.yeen_cost = (long)jsonResponse["yeen_cost"];
				this.OnPressedDesitionBtn();
			}
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
		};
		serverRequestJson.FailRequestEvent += delegate(IServerRequest loginRequest, string reason)
		{
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
		};
		// The request sends execute false with move_skill_slot 0. The reply's pilot and yeen_cost
		// then open the mix check popup through OnPressedDesitionBtn.
		IDictionary value = new Dictionary<string, object>
		{
			["execute"] = false,
			["base_user_unit_id"] = this.user_unit_id,
			["material_user_unit_id"] = this.material_user_unit_id,
			["move_skill_slot"] = 0
		};
		string text = Json.Serialize(value);
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("post_nonce", ApiManager.Nonce);
		wwwform.AddField("input", text);
		// The loading overlay shown here is dismissed in both the success and the failure handler.
		SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, false, 60);
		StartCoroutine(serverRequestJson.Request(wwwform));
	}
}
