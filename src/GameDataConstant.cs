/// <summary>
/// 一覧画面の定数 (list screen constants). The numbers are stored in PlayerPrefs and must stay
/// as SortPop reads them.
/// </summary>
public static class GameDataConstant
{
	/// <summary>
	/// "ms_tab": which list is shown.
	/// </summary>
	public enum ListTab
	{
		MsList = 0,
		PilotList = 1,
	}

	/// <summary>
	/// "MsSortInt": the unit sort that is stored, as IconManager's sort keys number them
	/// (0 attack, 1 defense, 2 total_cost, 3 rarity, 5 created, 6 level); the sorts it has no key
	/// for leave the list in its filtered order.
	/// </summary>
	public enum SortBy
	{
		Lv = 6,
		Rarity = 3,
		Cost = 2,
		LastGetDateTime = 5,
		Id = 11,
		MsUpgradeCostAndExpHvAtkPnt = 0,
		MsUpgradeCostAndExpHvDfsPnt = 1,
		MsUpgradeCostAndExpHvRcvPnt = 12,
		Land = 13,
		Space = 14,
		Water = 15,
	}

	/// <summary>
	/// Position of each unit sort toggle (SortInt1 to SortInt11) in the popup's list.
	/// </summary>
	public enum MsSort
	{
		Lv = 0,
		Cost = 1,
		ID = 2,
		Rarity = 3,
		Acquisition = 4,
		AttackTotalPower = 5,
		DireTotalPower = 6,
		HealTotalPower = 7,
		Ground = 8,
		Space = 9,
		Water = 10,
	}

	/// <summary>
	/// "MsSortChgInt" / "PilotSortChgInt": the order of the list; descending when none is stored.
	/// </summary>
	public enum DspListCondition
	{
		Asc = 0,
		Desc = 1,
	}

	/// <summary>
	/// "fieldType": 0 shows every field.
	/// </summary>
	public enum FieldType
	{
		All = 0,
	}
}
