namespace FenvaTo.Common
{
	/// <summary>
	/// ドロップの種類 (drop.type): 1 is a unit or pilot card.
	/// </summary>
	public enum enum_DropType
	{
		gasha = 1,
	}
}
