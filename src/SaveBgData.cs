/*
 * Stores background-field state in PlayerPrefs. It keeps the last field as a plain string under
 * LastFieldName, and two string lists, UsedFieldList and AvailableFieldList, as JSON arrays
 * through LitJson. Each read deserializes the whole list. Each add reads, appends and writes back
 * the full JSON. SetAvailableField replaces the available list with ModelBackgroundList's current
 * loading paths.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public static class SaveBgData {

	public static bool HasLastField() {
		return PlayerPrefs.HasKey("LastFieldName");
	}

	public static void SetLastField(string name) {
		PlayerPrefs.SetString("LastFieldName",name);
	}
	

	public static string GetLastField() {
		return PlayerPrefs.GetString("LastFieldName");
	}
	

	public static void ClearLastField() {
		// Writes an empty string rather than deleting the key, so HasLastField stays true
		// afterwards.
		PlayerPrefs.SetString("LastFieldName",string.Empty);
	}


	public static bool HasUsedFieldList() {
		return PlayerPrefs.HasKey("UsedFieldList");
	}
	
	
	public static List<string> GetUsedFieldList() {
		
		return GetPlayerPrefsList("UsedFieldList");
	}
	
	
	public static bool AddUsedField(string addData) {
		return AddIfExist("UsedFieldList", addData);
	}
	
	
	public static void ClearUsedFieldList() {
		// Stores "[]" rather than deleting the key, so HasUsedFieldList stays true.
		ClearPlayerPrefsList("UsedFieldList");
		
	}


	public static bool HasAvailableFieldList() {
		return PlayerPrefs.HasKey("AvailableFieldList");
	}
	
	public static List<string> GetAvailableFieldList() {
		return GetPlayerPrefsList("AvailableFieldList");
	}
	
	/// <summary>
	/// Same key and behavior as AddAvailableField.
	/// </summary>
	public static bool AddField(string addData) {
		return AddIfExist("AvailableFieldList", addData);
	}
	
	public static bool AddAvailableField(string addData) {
		return AddIfExist("AvailableFieldList", addData);
	}
	
	public static void ClearAvailableField() {
		ClearPlayerPrefsList("AvailableFieldList");
	}
	
	public static void SetAvailableField() {

		// Overwrites the whole stored list. Paths that are no longer on the server are dropped.
		string convertJson = ConvertListToJSON(ModelBackgroundList.GetBackgroundLoadingPassList());
		
		PlayerPrefs.SetString("AvailableFieldList", convertJson);
	}

	//----private担当----
	private static bool AddIfExist(string keyName, string addData) {
		
		//----渡された文字列がすでに中にあるか？確かめる----
		bool isNewData = true;
		foreach (string name in GetPlayerPrefsList(keyName)) {
			if (name == addData) {
				isNewData = false;
			}
		}
		
		//----新しければリストを取って追加する----
		if (isNewData) {
			//----ただ追加すればいいよね！NEW!----
			AddPlayerPrefsList(keyName, addData);
		}
		
		return isNewData;
	}
	
	
	
	//--普遍的にPlayerPrefsを扱うもの、他Scriptから変えることはあんまりない----
	public static void AddPlayerPrefsList(string keyName, string addData) {
		// Appends without a duplicate check. AddIfExist is the path that avoids duplicates.
		List<string> currentList = GetPlayerPrefsList(keyName);
		currentList.Add(addData);
		string convertJson = ConvertListToJSON(currentList);
		SetPlayerPrefsList(keyName,convertJson);
	}
	
	private static void SetPlayerPrefsList(string keyName, string jsonData) {
		PlayerPrefs.SetString(keyName,jsonData);
	}

	private static void SetPlayerPrefsList(string keyName, List<string> ListData)  {
		string convertJson = ConvertListToJSON(ListData);
		PlayerPrefs.SetString(keyName,convertJson);
	}

	private static void ClearPlayerPrefsList(string keyName) {
		List<string> ListData = new List<string>();
		SetPlayerPrefsList(keyName,ListData);
	}
	
	private static List<string> GetPlayerPrefsList(string keyName)  {
		string jsonData = PlayerPrefs.GetString(keyName);
		
		// A missing key reads as an empty string and yields a new empty list, so callers never get
		// null from this path.
		if (jsonData != string.Empty) {
			return ConvertJSONToList(jsonData);
		}
		//----初期化----
		return new List<string>();
	}
	

	//----string(JSON)をList化----
	private static List<string> ConvertJSONToList(string jsonData) {

		return JsonMapper.ToObject<List<string>>(jsonData);
		
	}
	
	//----List化をstring(JSON)化----
	private static string ConvertListToJSON(List<string> ListData) {

		return JsonMapper.ToJson(ListData);
		

	}
}
