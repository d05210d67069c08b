/*
 * Describes one present or message entry: its kind, ids, text, count, name, date, sender details,
 * unit data, and whether it can be received. PresentType is nested inside the class, so outside
 * code writes PresentItemData.PresentType.
 */
using Evmelio.Api.Present;

[System.Serializable]
public class PresentItemData
{
    public PresentItemData()
    {
    }
    #region Json Parameter

    public PresentType type { get; set; }


    public long present_id { get; set; }


    public string present_message { get; set; }


    public int present_count { get; set; }


    public string present_name { get; set; }

    public string date { get; set; }

    public string send_name { get; set; }

    public string send_user_name { get; set; }

    public string send_user_id { get; set; }

    public int unit_id { get; set; }


    public UnitMinimum unit { get; set; }

    public long user_message_id { get; set; }

    public string no_present { get; set; }

    public bool receivable { get; set; }

    #endregion

	#region enum
	/// <summary>
	/// Each member has an explicit number, so declaration order does not matter and 12 sitting
	/// before 10 has no effect. A number with no matching member still fits in the enum and prints
	/// as the raw value.
	/// </summary>
	public enum PresentType
	{
		TYPE_MESSAGE = 1,
		TYPE_FRIEND_COMP = 2,
		TYPE_BEST_FRIEND = 3,
		TYPE_MARRIAGE_COMP = 4,
		TYPE_PRESENT_UNIT = 5,
		TYPE_PRESNET_ITEM = 6,
		TYPE_PRESENT_TREASURE = 7,
		TYPE_PRESENT_YEEN = 8,
		TYPE_PRESENT_FR_PNT = 9,
		TYPE_PRESENT_GACHA = 12,
		TYPE_CALL_ASSIST = 10,
		TYPE_ASSIST_RESULT = 11,
		TYPE_TRADE_UNIT = 13,
		TYPE_TRADE_ITEM = 14,
		TYPE_TRADE_TREASURE = 15,
		TYPE_TRADE_YEEN = 16,
		TYPE_BAZAAR_UNIT = 17,
		TYPE_BAZAAR_ITEM = 18,
		TYPE_BAZAAR_UNIT_CANCEL = 19,
		TYPE_BAZAAR_ITEM_CANCEL = 20
	}
	#endregion
}
