/*
 * Drives the dock party screen, which shows attack and defense parties side by side. party_flag (0
 * attack, 1 defense) is the switch that nearly every method reads. Awake, unless the app runs
 * standalone, fetches all parties once, stores them in DockResponseManager, fills the unit scroll
 * list, and draws both parties and their cost limits. Update watches which party is centered,
 * flips party_flag, toggles the arrows, and refreshes list-icon blocks and the cost label.
 * GetPartyInfoWithCost re-fetches the current party under a new cost limit and redraws it,
 * restoring the old limits if the server reports an error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmelio.Common;
using Evmelio.Dock;
using Evmelio.Util;
using FenvaTo;
using FenvaTo.ServerRequest;
using UnityEngine;

public class DockPartySettingScript : AbstractDockSceneController
{
	public GameObject upIconPrefab;

	public GameObject msPilotDetailedPrefab;

	public GameObject settingPowerPrefab;

	/// <summary>
	/// 0 selects the attack party and 1 the defense party; most methods do nothing for any other
	/// value.
	/// </summary>
	public int party_flag;

	public int party_cost_attack;

	public int party_cost_defense;

	/// <summary>
	/// Set only by PartyCostSetting_Once from the user's energy maximum; the non-origin fields
	/// change with each cost request.
	/// </summary>
	public int party_cost_attack_origin;

	public int party_cost_defense_origin;

	private UICenterOnChild _gridCenter;

	private GameObject _leftArrowSprite;

	private GameObject _rightArrowSprite;

	protected override void Update()
	{
		base.Update();
		// The party_flag checks make each branch run once per switch, not every frame while a
		// party stays centered.
		if (_gridCenter.centeredObject.name == "AttackParty")
		{
			if (party_flag == 1)
			{
				party_flag = 0;
				_leftArrowSprite.SetActive(value: true);
				_rightArrowSprite.SetActive(value: false);
				DownIconSetting();
				PartyCostSetting();
			}
		}
		else if (_gridCenter.centeredObject.name == "DefenceParty" && party_flag == 0)
		{
			party_flag = 1;
			_leftArrowSprite.SetActive(value: false);
			_rightArrowSprite.SetActive(value: true);
			DownIconSetting();
			PartyCostSetting();
		}
	}

	public void OnPressedRightBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
		// Only recenters the grid; Update notices the new centered child and does the refresh.
		GameObject.Find("UpperScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("UpperScrollView/Grid/DefenceParty").transform);
	}

	public void OnPressedLeftBtn()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
		GameObject.Find("UpperScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("UpperScrollView/Grid/AttackParty").transform);
	}

	protected override void Awake()
	{
		base.Awake();
		_gridCenter = GameObject.Find("UpperScrollView/Grid").GetComponent<UICenterOnChild>();
		_leftArrowSprite = GameObject.Find("DockPartySettingRoot/Button").transform.Find("LeftArrowSprite").gameObject;
		_rightArrowSprite = GameObject.Find("DockPartySettingRoot/Button").transform.Find("RightArrowSprite").gameObject;
		// In standalone mode no request is made, so the lists and icons stay unfilled.
		if (!appMain.isStandAlone)
		{
			PlayerPrefs.SetString("dock_scene_last_visited", Application.loadedLevelName);
			GameObject.Find("DockPartySettingRoot/Button").transform.Find("LeftArrowSprite").gameObject.SetActive(value: true);
			GameObject.Find("DockPartySettingRoot/Button").transform.Find("RightArrowSprite").gameObject.SetActive(value: false);
			PlayerPrefs.SetInt(Application.loadedLevelName + "ms_tab", (int)GameDataConstant.ListTab.MsList);
			string path = "/api/user/index";
			path = "/api/dock/party/all";
			// Unit and pilot data are omitted when already cached; "?" starts the query here,
			// while GetPartyInfoWithCost appends with "&" after its cost parameter.
			if (!DockResponseManager.needToGetUnitsData)
			{
				path += "?with_units=0&with_pilots=0";
			}
			Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true);
			ServerRequestJson loginRequest = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + path, ResponseType.Text, 0, 30f, true);
			loginRequest.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse)
			{
				DockResponseManager.m_response = new DockResponse();
				DockResponseManager.m_response.error = new Error();
				IDictionary error = req.Error;
				DockResponseManager.m_response.error.error_code = (int)(long)error["error_code"];
				DockResponseManager.m_response.error.error_message = (string)error["error_message"];
				if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
				{
					Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);
				}
				else
				{
					DockResponseManager.SetData(jsonResponse);
					// After the first full fetch, later requests skip units and pilots.
					DockResponseManager.needToGetUnitsData = false;
					// All three lists hold the same combined response list; readers pick entries
					// by party_type.
					DockResponseManager.party = jsonResponse["party"] as IList;
					DockResponseManager.party_attack = jsonResponse["party"] as IList;
					DockResponseManager.party_defense = jsonResponse["party"] as IList;
					UIDraggablePanel2 scrollView = GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>();
					IconManager iconManager = GameObject.Find("ListManager").GetComponent<IconManager>();
					SortManager sortManager = GameObject.Find("ListManager").GetComponent<SortManager>();
					iconManager.onSelect = OnPressedMSButton;
					List<IDictionary> units_sorting_data = Enumerable.ToList(iconManager.GetUnitSortData());
					GameObject.Find("UnitScrollView").GetComponent<UIDraggablePanel2>().Init(Enumerable.Count(units_sorting_data), delegate
					{
					}, delegate(UIListItem item, int index)
					{
						// The bounds check guards against list items asking for indexes beyond the
						// sorted data.
						if (index >= 0 && Enumerable.Count(units_sorting_data) > index)
						{
							iconManager.CreateMSIcon(units_sorting_data, item.Target, index);
							SetBlockToIcon(item.Target);
						}
					}, delegate
					{
						scrollView.ResetPosition();
						sortManager.SetLabelSort();
						sortManager.SetLabelInfo();
					});
					// The _Once variants draw both parties and set both limits, which the
					// flag-based methods never do.
					UpperIconSettig_Once();
					PartyCostSetting_Once();
				}
			};
			AddCommonEvent(loginRequest);
			StartCoroutine(loginRequest.Request());
		}
	}

	public void GetPartyInfoWithCost(string cost)
	{
		Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true);
		string path = "/api/user/index";
		// The old limits are kept so the error path can restore them.
		int prev_cost_attack = party_cost_attack;
		int prev_cost_defense = party_cost_defense;
		if (party_flag == 0)
		{
			path = "/api/dock/party/attack?cost=" + cost;
			// int.Parse throws on non-numeric input before any request is sent.
			party_cost_attack = int.Parse(cost);
		}
		else if (party_flag == 1)
		{
			path = "/api/dock/party/defense?cost=" + cost;
			Debug.Log(path);
			party_cost_defense = int.Parse(cost);
		}
		if (!DockResponseManager.needToGetUnitsData)
		{
			path += "&with_units=0&with_pilots=0";
		}
		ServerRequestJson loginRequest = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + path, ResponseType.Text, 0, 30f, true);
		// The loading indicator shown at the top is dismissed first, so both outcomes clear it.
		loginRequest.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse)
		{
			Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
			DockResponseManager.m_response = new DockResponse();
			DockResponseManager.m_response.error = new Error();
			IDictionary error = req.Error;
			DockResponseManager.m_response.error.error_code = (int)(long)error["error_code"];
			DockResponseManager.m_response.error.error_message = (string)error["error_message"];
			// An error response dismisses loading, shows the error and restores the previous cost limits.
			if (DockResponseManager.m_response.error.error_code != 0 && DockResponseManager.m_response.error.error_message != string.Empty)
			{
				party_cost_attack = prev_cost_attack;
				party_cost_defense = prev_cost_defense;
				PartyCostSetting();
				Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(DockResponseManager.m_response.error.error_code, DockResponseManager.m_response.error.error_message);
			}
			else
			{
				// Units and pilots appear only when the request did not exclude them, so existing
				// caches are kept otherwise.
				if (jsonResponse.Contains("units"))
				{
					DockResponseManager.units = jsonResponse["units"] as IList;
				}
				if (jsonResponse.Contains("pilots"))
				{
					DockResponseManager.pilots = jsonResponse["pilots"] as IList;
				}
				DockResponseManager.party = jsonResponse["party"] as IList;
				// party_flag is read from the scene object when the response arrives, so a party
				// switch while waiting decides which list is replaced.
				if (GameObject.Find("DockPartySettingScript").GetComponent<DockPartySettingScript>().party_flag == 0)
				{
					DockResponseManager.party_attack = jsonResponse["party"] as IList;
				}
				else if (GameObject.Find("DockPartySettingScript").GetComponent<DockPartySettingScript>().party_flag == 1)
				{
					DockResponseManager.party_defense = jsonResponse["party"] as IList;
				}
				UpperIconSettig();
				DownIconSetting();
				PartyCostSetting();
			}
		};
		AddCommonEvent(loginRequest);
		StartCoroutine(loginRequest.Request());
	}

	public void UpperIconSettig()
	{
		// Stops every coroutine started on this component before redrawing.
		StopAllCoroutines();
		// Only icons whose grandparent is the current party's container are destroyed; the other
		// party's icons stay.
		GameObject[] array = GameObject.FindGameObjectsWithTag("AtkIcon");
		foreach (GameObject gameObject in array)
		{
			if (party_flag == 0)
			{
				if (gameObject.transform.parent.transform.parent.name == "AttackParty")
				{
					NGUITools.Destroy(gameObject);
				}
			}
			else if (party_flag == 1 && gameObject.transform.parent.transform.parent.name == "DefenceParty")
			{
				NGUITools.Destroy(gameObject);
			}
		}
		GameObject grid = GameObject.Find("AttackParty/UpGrid");
		GameObject grid2 = GameObject.Find("AttackParty/DownGrid");
		GameObject grid3 = GameObject.Find("DefenceParty/UpGrid");
		GameObject grid4 = GameObject.Find("DefenceParty/DownGrid");
		IList iList = DockResponseManager.party;
		if (party_flag == 0)
		{
			iList = DockResponseManager.party_attack;
		}
		else if (party_flag == 1)
		{
			iList = DockResponseManager.party_defense;
		}
		// Only the entry whose party_type matches the current flag is drawn; others are skipped.
		foreach (IDictionary item in iList)
		{
			if (party_flag == 0 && item["party_type"].ToString() == "attack")
			{
				UnityEngine.Debug.Log("Case1");
				GameObject.Find("AttackSum").GetComponent<UILabel>().text = item["power"].ToString();
				IDictionary dictionary = item["units"] as IDictionary;
				foreach (long item2 in dictionary["forward"] as IList)
				{
					// The leader id goes to each icon so CreateIcon can give the leader its
					// distinct frame.
					CreateIcon(grid, item2, item["leader_unit"].ToString());
				}
				// Reposition lays out the grid after all children are added; adding icons without
				// it leaves them unarranged.
				GameObject.Find("AttackParty/UpGrid").GetComponent<UIGrid>().Reposition();
				foreach (long item3 in dictionary["back"] as IList)
				{
					CreateIcon(grid2, item3, item["leader_unit"].ToString());
				}
				GameObject.Find("AttackParty/DownGrid").GetComponent<UIGrid>().Reposition();
			}
			else if (party_flag == 1 && item["party_type"].ToString() == "defense")
			{
				UnityEngine.Debug.Log("Case2");
				GameObject.Find("DefenceSum").GetComponent<UILabel>().text = item["power"].ToString();
				IDictionary dictionary2 = item["units"] as IDictionary;
				foreach (long item4 in dictionary2["forward"] as IList)
				{
					CreateIcon(grid3, item4, item["leader_unit"].ToString());
				}
				GameObject.Find("DefenceParty/UpGrid").GetComponent<UIGrid>().Reposition();
				foreach (long item5 in dictionary2["back"] as IList)
				{
					CreateIcon(grid4, item5, item["leader_unit"].ToString());
				}
				GameObject.Find("DefenceParty/DownGrid").GetComponent<UIGrid>().Reposition();
			}
		}
		GameObject.Find("ListManager").GetComponent<SortManager>().SetLabelInfo();
	}

	/// <summary>
	/// Draws both parties without clearing existing icons, so it suits only the first load.
	/// </summary>
	public void UpperIconSettig_Once()
	{
		GameObject grid = GameObject.Find("AttackParty/UpGrid");
		GameObject grid2 = GameObject.Find("AttackParty/DownGrid");
		GameObject grid3 = GameObject.Find("DefenceParty/UpGrid");
		GameObject grid4 = GameObject.Find("DefenceParty/DownGrid");
		IList party = DockResponseManager.party;
		foreach (IDictionary item in party)
		{
			if (item["party_type"].ToString() == "attack")
			{
				UnityEngine.Debug.Log("Case1");
				GameObject.Find("AttackSum").GetComponent<UILabel>().text = item["power"].ToString();
				IDictionary dictionary = item["units"] as IDictionary;
				foreach (long item2 in dictionary["forward"] as IList)
				{
					CreateIcon(grid, item2, item["leader_unit"].ToString());
				}
				GameObject.Find("AttackParty/UpGrid").GetComponent<UIGrid>().Reposition();
				foreach (long item3 in dictionary["back"] as IList)
				{
					CreateIcon(grid2, item3, item["leader_unit"].ToString());
				}
				GameObject.Find("AttackParty/DownGrid").GetComponent<UIGrid>().Reposition();
			}
			else if (item["party_type"].ToString() == "defense")
			{
				GameObject.Find("DefenceSum").GetComponent<UILabel>().text = item["power"].ToString();
				IDictionary dictionary2 = item["units"] as IDictionary;
				foreach (long item4 in dictionary2["forward"] as IList)
				{
					CreateIcon(grid3, item4, item["leader_unit"].ToString());
				}
				GameObject.Find("DefenceParty/UpGrid").GetComponent<UIGrid>().Reposition();
				foreach (long item5 in dictionary2["back"] as IList)
				{
					CreateIcon(grid4, item5, item["leader_unit"].ToString());
				}
				GameObject.Find("DefenceParty/DownGrid").GetComponent<UIGrid>().Reposition();
			}
		}
		GameObject.Find("ListManager").GetComponent<SortManager>().SetLabelInfo();
	}

	public void DownIconSetting()
	{
		// Each lower-list icon tagged MSListIcon gets the current party's membership.
		GameObject[] array = GameObject.FindGameObjectsWithTag("MSListIcon");
		foreach (GameObject srcObj in array)
		{
			SetBlockToIcon(srcObj);
		}
	}

	public void OnPressedMSButton(GameObject obj)
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
		string value = obj.GetComponent<DockUnitIcon>().userUnitId;
		// The id goes into PlayerPrefs under "dock_user_unit_id", where the sell popup reads it
		// back.
		PlayerPrefs.SetString("dock_user_unit_id", value);
		UnityEngine.Object.Instantiate(msPilotDetailedPrefab);
	}

	public void PartyCostSetting()
	{
		if (party_flag == 0)
		{
			GameObject.Find("SettingPower/Label").GetComponent<UILabel>().text = party_cost_attack.ToString();
		}
		else if (party_flag == 1)
		{
			GameObject.Find("SettingPower/Label").GetComponent<UILabel>().text = party_cost_defense.ToString();
		}
	}

	private void PartyCostSetting_Once()
	{
		// Each party entry sets the limit for its own type from the user's energy maximum; the
		// label is rewritten on every pass with the current flag's value.
		foreach (IDictionary item in DockResponseManager.party)
		{
			// Energy limits come from the cached user index response, not from this screen's
			// request.
			Evmelio.Api.Common.GameUser user = Evmelio.Manager.ApiManager.GetResponse<Evmelio.Api.User.Index>().user;
			int attack_energy_max = user.attack_energy_max;
			int defense_energy_max = user.defense_energy_max;
			if (item["party_type"].ToString() == "attack")
			{
				party_cost_attack = attack_energy_max;
				party_cost_attack_origin = attack_energy_max;
			}
			else if (item["party_type"].ToString() == "defense")
			{
				party_cost_defense = defense_energy_max;
				party_cost_defense_origin = defense_energy_max;
			}
			if (party_flag == 0)
			{
				GameObject.Find("SettingPower/Label").GetComponent<UILabel>().text = party_cost_attack.ToString();
			}
			else if (party_flag == 1)
			{
				GameObject.Find("SettingPower/Label").GetComponent<UILabel>().text = party_cost_defense.ToString();
			}
		}
	}

	public void OnPressedSettingPower()
	{
		UnityEngine.Object.Instantiate(settingPowerPrefab);
	}

	public void OnPressedBackButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
		Evmelio.Common.SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
	}

	public void SetBlockToIcon(GameObject msListIcon)
	{
		DockUnitIcon component = msListIcon.GetComponent<DockUnitIcon>();
		// Only the current party's forward and back lists are applied; entries of the other type
		// are ignored.
		if (party_flag == 0)
		{
			{
				foreach (IDictionary item in DockResponseManager.party_attack)
				{
					IDictionary dictionary = item["units"] as IDictionary;
					if (item["party_type"].ToString() == "attack")
					{
						component.SetPartyBlockInfo(dictionary["forward"] as IList, dictionary["back"] as IList);
					}
				}
				return;
			}
		}
		if (party_flag != 1)
		{
			return;
		}
		foreach (IDictionary item2 in DockResponseManager.party_defense)
		{
			IDictionary dictionary2 = item2["units"] as IDictionary;
			if (item2["party_type"].ToString() == "defense")
			{
				component.SetPartyBlockInfo(dictionary2["forward"] as IList, dictionary2["back"] as IList);
			}
		}
	}

	private void CreateIcon(GameObject grid, long user_unit_id, string leader_unit)
	{
		foreach (IDictionary unit in DockResponseManager.units)
		{
			// The negated inequality is a plain match of ids compared as strings.
			if (!(unit["user_unit_id"].ToString() != user_unit_id.ToString()))
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(upIconPrefab);
				// Setting transform.parent keeps the world scale, which changes the local scale,
				// so the prefab's local scale is saved and restored.
				Vector3 localScale = gameObject.transform.localScale;
				gameObject.transform.parent = grid.transform;
				gameObject.transform.localScale = localScale;
				DockUnitIcon component = gameObject.GetComponent<DockUnitIcon>();
				component.CreateMSIcon(unit, OnPressedMSButton);
				if (leader_unit == unit["user_unit_id"].ToString())
				{
					component.frameSprite.spriteName = "frm_unitleader_sht_v2";
				}
				else
				{
					component.frameSprite.spriteName = "frm_unit_sht_v2";
				}
				// Stops at the first match, so each id yields at most one icon.
				break;
			}
		}
	}

	/// <summary>
	/// Alternates the icon's Type sprite every second between "ico_type_sly" and the sprite for
	/// ms_type, looping until stopped.
	/// </summary>
	private IEnumerator ShowSpecialEffets(GameObject msIcon, int ms_type)
	{
		while (true)
		{
			if (msIcon.transform.Find("Type").GetComponent<UISprite>().spriteName == "ico_type_sly")
			{
				msIcon.transform.Find("Type").GetComponent<UISprite>().spriteName = ImageUtil.GetSpriteNameByRangeType(ms_type);
			}
			else
			{
				msIcon.transform.Find("Type").GetComponent<UISprite>().spriteName = "ico_type_sly";
			}
			yield return new WaitForSeconds(1f);
		}
	}
}
