/*
 * A process-wide static cache of dock data: SetData copies into static fields only those keys that
 * appear in a JSON response, so values from earlier responses survive when a key is absent. Units
 * and pilots are dictionaries matched by the string form of user_unit_id, and the lookup, remove,
 * update and priority helpers all search those lists in place. _BindDic maps MS unit ids to pilot
 * unit ids; it is rebuilt by BuildActivePilotList and cleared entry by entry when a pilot is
 * removed. Callers must run SetData, or assign the lists, before any lookup, because the helpers
 * iterate units and pilots without null checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenvaTo;
using FenvaTo.ServerRequest;

public class DockResponseManager : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Read by scenes to check the error of the last dock response.
	/// </summary>
	public static DockResponse m_response;
	
	//配列
	public static IList units;
	public static IList rebuild_units;
	public static IList rental_units;
	public static IDictionary limit_break_items;
	public static IList pilots;
	public static IList party_attack;
	public static IList party_defense;
	public static IDictionary user;
	
	//部隊関連
	public static IList party = new List<object>();
	public static IList mission_parties;
	public static IList league_parties;
	public static IList chronicle_parties;
	public static IList tournament_parties;
	
	//Bind指令
	protected static Dictionary<long, long> _BindDic = new Dictionary<long, long>();

	// スキルリマスター素材
	public static IDictionary skill_delete_items;

	// ユニットマージ
	public static IDictionary mixResultResponse;

	public static IList achievements;

	// スタート地点ユニットランクマッチ
	public static string SegmentName = null;
	public static IDictionary LimitedConditions = null;

	// 編成条件
	public static IDictionary RemodelingParts = null;

	//-----------------------
	//データの更新が要らないときはfalse
	//-----------------------
	public static bool needToGetUnitsData = true;

	//-----------------------
	//ユニットセットボーナス
	//-----------------------
	public static float mixed_discount_rate = 0;


	/// <summary>
	/// Only keys that are present are overwritten; mixed_discount_rate is the exception, because it
	/// resets to 0 whenever its key is absent.
	/// </summary>
	public static void SetData(IDictionary jsonResponse)
	{
		if (jsonResponse.Contains("units")) 
			units = jsonResponse["units"] as IList;

		if (jsonResponse.Contains("pilots")) 
			pilots = jsonResponse["pilots"] as IList;

		if (jsonResponse.Contains("party"))
			party = jsonResponse["party"] as IList;
	

		if (jsonResponse.Contains("user")) {
			user = jsonResponse["user"] as IDictionary;
		}


		//編成ユニットセットボーナス
		if (jsonResponse.Contains("mixed_discount_rate")) {
			float rateResult;
			// The rate arrives as a percentage, so 15 becomes 0.15; an unparseable value leaves
			// rateResult at 0.
			float.TryParse( jsonResponse["mixed_discount_rate"].ToString(), out rateResult );
			mixed_discount_rate = rateResult / 100; 
		} else {
			mixed_discount_rate = 0;
		}

		if (jsonResponse.Contains("mission_parties")) {
			mission_parties = jsonResponse["mission_parties"] as IList;
		}
		
		if (jsonResponse.Contains("league_parties")) {
			league_parties = jsonResponse["league_parties"] as IList;
		}
		
		if (jsonResponse.Contains("chronicle_parties")) {
			chronicle_parties = jsonResponse["chronicle_parties"] as IList;
		}

		if (jsonResponse.Contains("tournament_parties")) {
			tournament_parties = jsonResponse["tournament_parties"] as IList;
		}
		
		
		//素材リマスター
		if(jsonResponse.Contains("skill_delete_items")){
			skill_delete_items = jsonResponse["skill_delete_items"] as IDictionary;
		}
		
		// レンタル機体一覧(出撃待機報告専用)
		if(jsonResponse.Contains("rental_units")){
			rental_units = jsonResponse["rental_units"] as IList;
		}
		//限界突破素材(出撃待機報告専用)
		if(jsonResponse.Contains("limit_break_items")){
			limit_break_items = jsonResponse["limit_break_items"] as IDictionary;
		}

		//スタート地点ユニットランクマッチ
		if (jsonResponse.Contains("segment_name")) {
			// A key that is present but null clears SegmentName, while a missing key leaves the
			// previous value in place.
			if(jsonResponse["segment_name"] != null){
				SegmentName = jsonResponse["segment_name"].ToString();
			} else {
				SegmentName = null;
			}
		}

		//期間限定ユニット所持状態
		if(jsonResponse.Contains("limited")){
			LimitedConditions = jsonResponse["limited"] as IDictionary;
		}

		//編成条件
		if(jsonResponse.Contains("remodeling_parts_items")){
			RemodelingParts = jsonResponse["remodeling_parts_items"] as IDictionary;
		}
	}
	
	/// <summary>
	/// Returns the first unit whose user_unit_id string equals the argument, or null if none does.
	/// </summary>
	public static IDictionary GetUnitByUnitUserId(string user_unit_id)
	{
		foreach(IDictionary unit in units)
		{
			if(unit["user_unit_id"].ToString() == user_unit_id)
			{
				return unit;
			}
		}
		
		return null;
	}

	public static IDictionary    GetRentalUnitByUnitUserId(string user_unit_id)
	{
		foreach(IDictionary unit in rental_units)
		{
			if(unit["user_unit_id"].ToString() == user_unit_id)
			{
				return unit;
			}
		}
		
		return null;
	}

	public static void RemoveUnit(long userUnitId)
	{
		RemoveUnit(userUnitId.ToString());
	}
	
	public static void RemoveUnit(string userUnitId)
	{
		IDictionary deletingUnit = GetUnitByUnitUserId(userUnitId);

		if(deletingUnit != null){
			units.Remove(deletingUnit);
		}
	}
	
	/// <summary>
	/// Replaces the cached entry with the same user_unit_id; an unknown unit is not appended.
	/// </summary>
	public static void UpdateUnitData(IDictionary unit)
	{
		int index = -1;
		
		for(int i = 0; i < units.Count; i++)
		{
			IDictionary _unit = units[i] as IDictionary;

			if(_unit["user_unit_id"].ToString() == unit["user_unit_id"].ToString())
			{
				index = i;
				break;
			}
		}
		
		if(index != -1)
		{
			units[index] = unit;
		}		
	}

	/// <summary>
	/// A priority of 10 marks the leader: the first unit found with 10 is reset to 0, then the
	/// selected unit gets 10 for both attack and defense priority. Values are stored as long to
	/// match the other numbers in the dictionaries.
	/// </summary>
	public static void ChangeLeaderUnit(string userUnitId)
	{
		foreach(IDictionary unit in units)
		{
			if(unit["attack_priority"] != null && unit["attack_priority"].ToString() == "10")
			{
				unit["attack_priority"] = 0L;
				unit["defense_priority"] = 0L;
				break;
			}
		}

		IDictionary selectedUnit = GetUnitByUnitUserId(userUnitId);

		if(selectedUnit != null)
		{
			selectedUnit["attack_priority"] = 10L;
			selectedUnit["defense_priority"] = 10L;
		}
	}

	public static void ChangeUnitPriority(string userUnitId, int attackPriority, int defensePriority)
	{
		// This lookup has no null check, so userUnitId must already be in units.
		IDictionary selectedUnit = GetUnitByUnitUserId(userUnitId);

		selectedUnit["attack_priority"] = (long)attackPriority;
		selectedUnit["defense_priority"] = (long)defensePriority;
	}
	
	//==============================
	//パイロット
	//==============================
	public static IDictionary GetPilotByUnitUserId(string userUnitId)
	{
		foreach(IDictionary pilot in pilots)
		{
			if(pilot["user_unit_id"].ToString() == userUnitId)
			{
				return pilot;
			}
		}
		
		return null;
	}
	
	public static void RemovePilot(long userUnitId)
	{
		RemovePilot(userUnitId.ToString());
	}
	
	public static void RemovePilot(string userUnitId)
	{
		IDictionary unit = GetPilotByUnitUserId(userUnitId);
		
		if(unit != null)
			pilots.Remove(unit);
	}
	
	public static void UpdatePilotData(IDictionary pilot)
	{
		int index = -1;
		
		for(int i = 0; i < pilots.Count; i++)
		{
			IDictionary _pilot = pilots[i] as IDictionary;
			
			if(_pilot["user_unit_id"].ToString() == pilot["user_unit_id"].ToString())
			{
				index = i;
				break;
			}
		}
		
		if(index != -1)
		{
			pilots[index] = pilot;
		}
	}

	/// <summary>
	/// Detaches the pilot from both sides: the pilot's ms_id is cleared when one is set, then the
	/// MS is reset to its own stats.
	/// </summary>
	public static void GetOffPilot(string userUnitId)
	{
		IDictionary ms = GetUnitByUnitUserId(userUnitId);

		string pilot_unit_id = ms["pilot_id"].ToString();

		if(pilot_unit_id != "0")
		{
			IDictionary pil = GetPilotByUnitUserId(pilot_unit_id);
			
			pil["ms_id"] = 0L;
		}
		
		ResetMsPilotData(ms);
	}

	public static long GetPilotIdByUnit(IDictionary unit_) {
		long ms_unit_id = long.Parse(unit_ ["user_unit_id"].ToString());
		// Returns 0 when the MS has no binding.
		if (_BindDic.ContainsKey (ms_unit_id)) {
			return _BindDic[ms_unit_id];
		} else {
			return 0;
		}
	}
	
	public static void BuildActivePilotList(IList activePilotList_) {
		List<long> pilotIds = new List<long>();
		List<long> msIds = new List<long>();
		
		// The map is replaced, not merged, so bindings that are absent from the new list
		// disappear; Dictionary.Add throws if one MS id appears twice across the parties.
		_BindDic = new Dictionary<long, long>();
		
		foreach(IDictionary party in activePilotList_) {
			IList units = party["units"] as IList;
			foreach(IDictionary unit in units) {
				_BindDic.Add(long.Parse(unit["ms_unit_id"].ToString()), long.Parse(unit["pilot_unit_id"].ToString()));
			}
		}
	}
	
	public static void GetOffMS(string pilotUserUnitId)
	{
		IDictionary pil = GetPilotByUnitUserId(pilotUserUnitId);

		string ms_unit_id = pil["ms_id"].ToString();

		if(ms_unit_id != "0")
		{
			IDictionary ms = GetUnitByUnitUserId(ms_unit_id);
			
			ResetMsPilotData(ms);
		}

		pil["ms_id"] = 0L;
	}

	/// <summary>
	/// Restores the MS-only stats, zeroes every pilot contribution, and sets any existing binding
	/// to 0 so that GetPilotIdByUnit then returns 0.
	/// </summary>
	private static void ResetMsPilotData(IDictionary unit)
	{
		unit["pilot_id"] = 0L;
		unit["speed"] = unit["ms_speed"];
		unit["total_cost"] = unit["ms_cost"];
		unit["attack"] = unit["ms_attack"];
		unit["defense"] = unit["ms_defense"];
		unit["pilot_attack"] = 0L;
		unit["pilot_defense"] = 0L;
		unit["pilot_speed"] = 0L;
		unit["pilot_cost"] = 0L;
		
		long n = 0;
		long.TryParse( unit["user_unit_id"].ToString() , out n );
		if( n != 0 &&  _BindDic.ContainsKey(n) )
			_BindDic [n] = 0;
	}

}

/// <summary>
/// ドックレスポンスの基点クラス
/// </summary>
[Serializable]
public class DockResponse
{
	public Error error;
	public string nonce;
}
