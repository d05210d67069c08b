/*
 * Keeps one shared, static list of background entries for the viewer and derives string lists from
 * it. GetServerData registers GetBackgroundListResponse and starts the request. The handler
 * removes itself, converts each returned entry, and swaps the new list and the move-action flag in
 * through SetBGListoModelData. On a failed response it appends three fixed entries instead.
 * IsDifference compares the current loading paths with the list SaveBgData keeps in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using Evmelio.Common;
using Evmelio.Api.Viewer;
using Evmelio.Api.Common;
using Evmelio.Manager;
using UnityEngine.Events;

public static class ModelBackgroundList {

	/// <summary>
	/// Read directly by PopUPManager to build thumbnails. The three Get...List methods return
	/// values in this list's order, so index i means the same entry in each.
	/// </summary>
	public static List<ModelBackgroundData> bgList = new List<ModelBackgroundData>();

	/// <summary>
	/// Set only by a successful response. An error response leaves the previous value in place.
	/// </summary>
	public static bool isHaveMoveAction = false;
	public static void GetServerData(int msId) {
		Dictionary<string, object> _params = new Dictionary<string, object>();
		_params.Add ("unit_id", (long)msId);
		ApiManager.AddResponseListener<Evmelio.Api.Viewer.GetBackgroundList>(GetBackgroundListResponse);
		ApiManager.StartRequest<Evmelio.Api.Viewer.GetBackgroundList>(_params, null, true, true, false, true, null, false);

	}	

	private static void GetBackgroundListResponse (ResponseBase response_) {
		// The listener is removed before handling, so each GetServerData call has to register it
		// again.
		ApiManager.RemoveResponseListener<Evmelio.Api.Viewer.GetBackgroundList>(GetBackgroundListResponse);
		ModelBackgroundData modelBackgroundData;
		
		//----GetBackgroundListの変数を代入----

		List<ModelBackgroundData> localList = new List<ModelBackgroundData>();
		Evmelio.Api.Viewer.GetBackgroundList response = response_ as Evmelio.Api.Viewer.GetBackgroundList;
		// Treated as an error only when the code is nonzero and a message is present. A nonzero
		// code with an empty message goes to the success branch and reads background_data.
		if ( response_.error.error_code != 0 && !string.IsNullOrEmpty(response_.error.error_message)) {
				//----通信エラー----
				CreateBGData();
				
		} else {
			foreach (var backgroundData in response.background_data) {
				modelBackgroundData = new ModelBackgroundData();
				modelBackgroundData.name = backgroundData.name;
				modelBackgroundData.thumbnailLoadingPass = backgroundData.thumbnail_loading_path;
				modelBackgroundData.backgroundLoadingPass = backgroundData.object_loading_path;

				localList.Add(modelBackgroundData);

			}

			SetBGListoModelData(localList,response.is_view_3d_motion);
		}
	}

	/// <summary>
	/// Adds to bgList without clearing it, so the three fixed entries are appended to whatever the
	/// list already holds.
	/// </summary>
	private static void  CreateBGData() {
		//----いったんフィールドは宇宙、市街、砂漠で----
		
		ModelBackgroundData modelBackgroundData = new ModelBackgroundData();
		
		modelBackgroundData = new ModelBackgroundData();
		modelBackgroundData.name = "宇宙";
		modelBackgroundData.thumbnailLoadingPass = "3dv_space_00";
		modelBackgroundData.backgroundLoadingPass = "space";
		
		bgList.Add(modelBackgroundData);
		
		modelBackgroundData = new ModelBackgroundData();
		modelBackgroundData.name = "市街地";
		modelBackgroundData.thumbnailLoadingPass = "3dv_city_00";
		modelBackgroundData.backgroundLoadingPass = "city";
		
		bgList.Add(modelBackgroundData);
		
		modelBackgroundData = new ModelBackgroundData();
		modelBackgroundData.name = "砂漠";
		modelBackgroundData.thumbnailLoadingPass = "3dv_desert_00";
		modelBackgroundData.backgroundLoadingPass = "desert";
		
		bgList.Add(modelBackgroundData);
	}

	
	public static List<string> GetBackgroundLoadingPassList()
	{
		
		List<string> list = new List<string>();
		
		
		foreach (var dataList in bgList) {

			list.Add(dataList.backgroundLoadingPass);
		}
		
		return list;
	}
	
	public static List<string> GetThumbnailLoadingPassList()
	{
		
		List<string> list = new List<string>();
		

		foreach (var dataList in bgList) {
			

			list.Add(dataList.thumbnailLoadingPass);
		}
		
		return list;
	}
	
	public static List<string> GetBackgroundNameList()
	{
		
		List<string> list = new List<string>();
		
		foreach (var dataList in bgList) {
	
			
			list.Add(dataList.name);
		}
		
		return list;
	}
	
	
	public static void SetBGListoModelData(List<ModelBackgroundData> backgroundDataList,bool _isHaveMoveAction) {

		// Stores the caller's list object itself rather than copying its items, so later changes
		// to that list show up in bgList.
		bgList = backgroundDataList;

		isHaveMoveAction = _isHaveMoveAction;
	}
	
	public static void SaveFieldListToPlayerPrefs() {
		

		foreach(var data in bgList) {
			SaveBgData.AddAvailableField(data.backgroundLoadingPass);
		}
	}
	
	/// <summary>
	/// Compares the two lists as sets: order and repeated entries don't matter. Example: stored
	/// [space, city] and current [city, space] give false. Current [space] gives true, because city
	/// appears only in the stored list.
	/// </summary>
	public static bool IsDifference() {
		List<string> oldFieldList = SaveBgData.GetAvailableFieldList();
		List<string> newFieldList = GetBackgroundLoadingPassList();
	
		bool isDifference = false;

		foreach (var newData in newFieldList) {
			
			if (!oldFieldList.Contains(newData)) {
				isDifference = true;
			}
		}
		
		foreach (var oldData in oldFieldList) {
			
			if (!newFieldList.Contains(oldData)) {
				isDifference = true;
			}
		}
		return isDifference;
		
	}
}
public class ModelBackgroundData {
	public int id;
	public string name;
	public string thumbnailLoadingPass;
	public string backgroundLoadingPass;
}
