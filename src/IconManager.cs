/*
 * Builds filtered, sorted lists of unit or pilot dictionaries for icon lists, and hands icon
 * creation and image-request cancelling to other components. GetUnitSortData reads the tab, the
 * tag string, the sort key and the sort direction from PlayerPrefs, each keyed by the loaded scene
 * name. It then takes units or pilots from DockResponseManager, filters them by tag and scene,
 * removes excluded IDs and other field types, and sorts the rest. CreateMSIcon passes the onSelect
 * and onLongSelect callbacks into each DockUnitIcon, and OnDestroy clears them.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class IconManager : MonoBehaviour {
	public UnityEvent onListUpdate = new UnityEvent();

	/// <summary>
	/// Both callbacks are read when CreateMSIcon runs, so assign them before icons are built.
	/// </summary>
	public Action<GameObject> onSelect; // press icon callback
    public Action<GameObject> onLongSelect; // long press icon callback

	/// <summary>
	/// Returns a deferred LINQ query, so the sort runs only when the result is enumerated. The
	/// excludeIDs entries are matched against "unit_id". A fieldType_ of 0 turns the field filter
	/// off.
	/// </summary>
	public IEnumerable<IDictionary> GetUnitSortData(List<String> excludeIDs = null, int fieldType_ = 0) {		//ユニット表示データの生成
		var list = new List<IDictionary>();
		// With these defaults, a tab value other than 0 or 1 shows every pilot, sorted descending
		// by rarity.
		string str = string.Empty;
		int sortId = 0;
		int chgId = 1;
		string prefixString = "";
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 0){
			prefixString = "Ms";
		}else if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 1){
			prefixString = "Pilot";
		}
		if(prefixString != ""){
			str = PlayerPrefs.GetString(Application.loadedLevelName + prefixString + "Sortinfo1");
			sortId = PlayerPrefs.GetInt(Application.loadedLevelName + prefixString + "SortInt");
			// When the key is missing, 1 is used, which means descending order.
			chgId = PlayerPrefs.GetInt(Application.loadedLevelName + prefixString + "SortChgInt", 1);
		}

		int checkTab = PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab");
		var strArray = str.Split('-');//検索タグで複数指定可能な対応
		// Only the first tag is replaced. In Rebuild without rebuild_units, "1-100" becomes
		// ["all","100"], so every unit is listed.
		if(str == string.Empty || (Application.loadedLevelName == "Rebuild" && DockResponseManager.rebuild_units == null)){
			strArray [0] = "all";
		}

		// Tab 0 lists units; any other tab value lists pilots.
		if(checkTab == 0){
			// Rebuild時は素材ユニット一覧をソース元として絞り込みを行う
			var sourceList = Application.loadedLevelName == "Rebuild" && DockResponseManager.rebuild_units != null ? DockResponseManager.rebuild_units : DockResponseManager.units;
			foreach(IDictionary unit in sourceList){
				// Leaves out the unit stored as dock_user_unit_id. The default "0" matches no real
				// id.
				if(Application.loadedLevelName == "DockMSMix" && PlayerPrefs.GetString ("dock_user_unit_id", "0") == unit["user_unit_id"].ToString ()){
					continue;
				}

				// In these scenes, units with ms_type 6 or a nonzero skill_ms are never listed,
				// whatever the tag.
				if(Application.loadedLevelName == "DockMSSelect" || Application.loadedLevelName == "DockMSMixList" || Application.loadedLevelName=="DockPartySetting" || Application.loadedLevelName=="DockMissionPartySetting" || Application.loadedLevelName=="DockDominatePartySetting" || Application.loadedLevelName == "DockPvpPartySetting" || Application.loadedLevelName == "Chronicle" || Application.loadedLevelName == "HomeScene" || Application.loadedLevelName=="DockTournamentPartySetting"){
					int msType = GAWUtils.GetInt(unit,"ms_type");
					int ms_skill = unit.Contains("skill_ms") ? GAWUtils.GetInt(unit, "skill_ms"): 0;
					//特殊で載せた時
					if(msType == 6 || ms_skill!=0){
						continue;
					}
				}

				// A unit can match several tags, so the "all", type and "100" to "103" branches
				// break after adding it.
				foreach(string _s in strArray){
					if(_s == "all"){
						list.Add(unit);
						break;
					}else if(_s=="99"&&Application.loadedLevelName == "DockMSSelect"){
						foreach(IDictionary pilot in DockResponseManager.pilots){
							if(pilot["user_unit_id"].ToString() == GameObject.Find("DockPilotSelectSceneScript").GetComponent<DockMSSelectSceneManager>().user_unit_id){
								foreach(IDictionary pilotMatch in pilot["pilot_matches"] as IList){
									if(pilotMatch["ms_id"].ToString()==unit["unit_id"].ToString()){
										if(int.Parse(pilotMatch["match"].ToString())>=2){
											list.Add(unit);
											break;
										}
									}
								}
								// This leaves the pilot search only; the tag loop goes on to the
								// next tag.
								break;
							}
						}
					}else if(_s=="98" && Application.loadedLevelName == "DockMSMix"){
						// Lists the unit if it shares any skill_id with the scene's skill list. An
						// empty list adds nothing.
						IList otherSkills = GameObject.Find ("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager> ().skills;
						if(otherSkills.Count > 0){
							foreach(IDictionary skill in otherSkills){
								foreach(IDictionary _skill in unit["skills"] as IList){
									if(skill["skill_id"].ToString()==_skill["skill_id"].ToString() && !list.Contains(unit)){
										list.Add(unit);
										// This break leaves only the inner loop; the Contains
										// check keeps a unit that shares several skills with the
										// scene's skill list in the list once.
										break;
									}
								}
							}
						}
					} else if (_s == "100") {								// 特殊武器
						// Only the presence of the key is checked, not its value.
						if (unit.Contains("special_effects")) {
							list.Add(unit);
							break;
						}
					} else if(_s == "101") {								// 覚醒条件を満たすユニット
						if (GAWUtils.CanUnitAwake(unit)) {
							list.Add(unit);
							break;
						}
					} else if (_s == "103"){								// 覚醒済みユニット
						// A missing awake_count counts as 0, so the unit is not listed.
						int awake_count = unit.Contains("awake_count") ? GAWUtils.GetInt(unit, "awake_count") : 0;
						if (awake_count > 0) {
							list.Add(unit);
							break;
						}
					} else if (_s == "102"){								// 特殊覚醒(超デルタ、デッドフラッグ)
						int ms_skill = unit.Contains("skill_ms") ? GAWUtils.GetInt(unit, "skill_ms"): 0;
						if (ms_skill != 0) {
							list.Add(unit);
							break;
						}
					} else if(unit["ms_type"].ToString()==_s){
						list.Add(unit);
						break;
					}
				}
			}
		}else{
			foreach(IDictionary unit in DockResponseManager.pilots){
				if(Application.loadedLevelName == "DockPRMix" && PlayerPrefs.GetString ("dock_user_unit_id", "0") == unit["user_unit_id"].ToString ()){
					continue;
				}

				foreach(string _s in strArray){
					if(_s == "all"){
						// In these scenes, "all" leaves out pilot_type "11" and pilots with a
						// nonzero skill_ms. Such a pilot is still checked against the later tags.
						if(Application.loadedLevelName == "DockPilotSelect"  || Application.loadedLevelName == "DockTournamentPilotSelect" || Application.loadedLevelName == "DockMSMixList"){
							int ms_skill = unit.Contains("skill_ms") ? GAWUtils.GetInt(unit, "skill_ms"): 0;
							if(unit["pilot_type"].ToString()!="11" && ms_skill == 0){
								list.Add(unit);
								break;
							}
						}else{
							list.Add(unit);
							break;
						}
					}else if(_s=="99"&&Application.loadedLevelName == "DockPilotSelect"){
						foreach(IDictionary pilotMatch in unit["pilot_matches"] as IList){
							// The same match test as the unit tab, compared against the scene's
							// ms_unit_id.
							if(pilotMatch["ms_id"].ToString()==GameObject.Find("DockPilotSelectSceneScript").GetComponent<DockPilotSelectSceneManager>().ms_unit_id){
								if(int.Parse(pilotMatch["match"].ToString())>=2){
									list.Add(unit);
									break;
								}
							}
						}
					}else if(_s=="99"&&Application.loadedLevelName == "DockTournamentPilotSelect"){
						foreach(IDictionary pilotMatch in unit["pilot_matches"] as IList){
							// Looks up the same object name as the branch above, but reads a
							// different component type from it.
							if(pilotMatch["ms_id"].ToString()==GameObject.Find("DockPilotSelectSceneScript").GetComponent<DockTournamentPilotSelectSceneManager>().ms_unit_id){
								if(int.Parse(pilotMatch["match"].ToString())>=2){
									list.Add(unit);
									break;
								}
							}
						}
					}else if(_s=="98" && Application.loadedLevelName == "DockPRMix"){
						// This branch looks the scene manager up by type, not by object name.
						var sceneManager = UnityEngine.Object.FindObjectOfType<DockPRMixSceneManager>();
						IList otherSkills = sceneManager.skills;
						string id = sceneManager.up_unit ["user_unit_id"].ToString ();
						if(otherSkills.Count > 0){
							foreach(IDictionary skill in otherSkills){
								foreach(IDictionary _skill in unit["skills"] as IList){
									// As in the unit branch, this check keeps each pilot in the
									// list once; it also leaves out the pilot currently held
									// as up_unit.
									if(skill["skill_id"].ToString()==_skill["skill_id"].ToString() && !list.Contains(unit) && unit["user_unit_id"].ToString() != id){
										list.Add(unit);
										break;
									}
								}
							}
						}
					}else if(unit["pilot_type"].ToString()==_s){
						list.Add(unit);
						break;
					}
				}
			}
		}

		// When an entry is removed, the index is stepped back so the entry that moves into its
		// place is checked. For [A,B,C] with A excluded, index goes 0 to -1 to 0, and B is tested
		// next.
		if(excludeIDs != null){
			for (int index = 0; index < list.Count; index++)
			{
				var unit = list[index];
				string unit_id = unit["unit_id"].ToString();
				if(excludeIDs.Contains(unit_id)){
					list.RemoveAt(index);
					index--;
				}
			}
		}

		if(fieldType_ != 0){
			for (int index = 0; index < list.Count; index++)
			{
				var unit = list[index];
				// Field type 0 is always kept. With fieldType_ 2, units of type 0 and 2 stay and
				// type 1 is removed.
				var fieldType = int.Parse (unit["field_type"].ToString ());

				//フィールドタイプなしは対象としない
				if(fieldType != 0 && fieldType != fieldType_){
					list.RemoveAt(index);
					index--;
				}
			}
		}

		// This identity query is what is returned when sortId is outside its switch range, so the
		// list keeps its filtered order.
		var query = list.Select (unit => unit);
		if (checkTab == 0) {
			//ORDERBYの拡張で昇順降順を指定
			if (chgId == 0) {
				switch (sortId) {
					case 0: query = list.OrderBy (unit => unit["attack"]); break;
				case 1: query = list.OrderBy (unit => unit["defense"]); break;
				case 2: query = list.OrderBy (unit => unit["total_cost"]); break;
				case 3: query = list.OrderBy (unit => unit["rarity"]); break;
				case 4: query = list.OrderBy (unit => unit["rank"]); break;
				case 5: query = list.OrderBy (unit => unit["created"]); break;
				case 6: query = list.OrderBy (unit => unit["level"]); break;
				case 7: query = list.OrderBy (unit => unit["movement"]); break;
				case 8: query = list.OrderBy (unit => unit["attack_priority"]); break;
				case 9: query = list.OrderBy (unit => unit["defense_priority"]); break;
				case 10: query = list.OrderBy (unit => unit["speed"]); break;
				}
			} else {
				switch (sortId) {
					case 0: query = list.OrderByDescending (unit => unit["attack"]); break;
				case 1: query = list.OrderByDescending (unit => unit["defense"]); break;
				case 2: query = list.OrderByDescending (unit => unit["total_cost"]); break;
				case 3: query = list.OrderByDescending (unit => unit["rarity"]); break;
				case 4: query = list.OrderByDescending (unit => unit["rank"]); break;
				case 5: query = list.OrderByDescending (unit => unit["created"]); break;
				case 6: query = list.OrderByDescending (unit => unit["level"]); break;
				case 7: query = list.OrderByDescending (unit => unit["movement"]); break;
				case 8: query = list.OrderByDescending (unit => unit["attack_priority"]); break;
				case 9: query = list.OrderByDescending (unit => unit["defense_priority"]); break;
				case 10: query = list.OrderByDescending (unit => unit["speed"]); break;
				}
			}
		}else{
			if (chgId == 0) {
				switch (sortId) {
				// The pilot tab has its own sortId table. For example, 0 sorts by attack on the
				// unit tab but by rarity here.
				case 0: query = list.OrderBy (unit => unit["rarity"]); break;
				case 1: query = list.OrderBy (unit => unit["level"]); break;
				case 2: query = list.OrderBy (unit => unit["rank"]); break;
				case 3: query = list.OrderBy (unit => unit["total_cost"]); break;
				case 4: query = list.OrderBy (unit => unit["attack"]); break;
				case 5: query = list.OrderBy (unit => unit["defense"]); break;
				case 6: query = list.OrderBy (unit => unit["created"]); break;
				}
			} else {
				switch (sortId) {
				case 0: query = list.OrderByDescending (unit => unit["rarity"]); break;
				case 1: query = list.OrderByDescending (unit => unit["level"]); break;
				case 2: query = list.OrderByDescending (unit => unit["rank"]); break;
				case 3: query = list.OrderByDescending (unit => unit["total_cost"]); break;
				case 4: query = list.OrderByDescending (unit => unit["attack"]); break;
				case 5: query = list.OrderByDescending (unit => unit["defense"]); break;
				case 6: query = list.OrderByDescending (unit => unit["created"]); break;
				}
			}
		}
		return query;
	}

	/// <summary>
	/// Sends DockImage the unit_id and pilot_id pair that the icon at index requested, so that
	/// request can be stopped.
	/// </summary>
	public void CancelMSIconRequest(List<IDictionary> units_sorting_data, int index)
	{
		IDictionary data = units_sorting_data[index];
		string unit_id = null;
		string pilot_id = null;

		// A null value leaves the id null, and null is then sent.
		if(data["unit_id"]!=null){
			unit_id = data["unit_id"].ToString();
		}
		if(data["pilot_id"]!=null){
			pilot_id = data["pilot_id"].ToString();
		}

		IDictionary arg = new Dictionary<string, object>();
		arg.Add("unit_id", unit_id);

		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab") == 0)
		{
			if(Application.loadedLevelName == "DockMSSelect")
			{
				//ms_select
				arg.Add("pilot_id", null);
			}
			else
			{
				//pilot_id
				if(pilot_id != "0")
				{
					foreach(IDictionary pilot in DockResponseManager.pilots)
					{
						if(pilot["user_unit_id"].ToString()==pilot_id)
						{
							arg.Add("pilot_id", pilot["unit_id"]);
							break;
						}
					}
				}
				else
				{
					arg.Add("pilot_id", null);
				}
			}
		}
		else
		{
			//pilot_list
			arg.Add("pilot_id", unit_id);
		}
		GameObject.Find("DockImageManager").GetComponent<DockImage>().StopRequest(arg);
	}

	void OnDestroy()
	{
		// Drops this component's references to the handlers when it is destroyed.
		onSelect = null;
		onLongSelect = null;
	}

	/// <summary>
	/// Passes the entry at index to the DockUnitIcon on msIcon, together with the current callbacks
	/// and activePilotIds_.
	/// </summary>
	public void CreateMSIcon(List<IDictionary> units_sorting_data, GameObject msIcon, int index, long activePilotIds_ = 0) {

		DockUnitIcon dockUnitIcon = msIcon.GetComponent<DockUnitIcon>();
		dockUnitIcon.CreateMSIcon(units_sorting_data[index], onSelect, onLongSelect, activePilotIds_);

	}
}
