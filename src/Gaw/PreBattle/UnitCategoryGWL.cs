namespace Gaw.PreBattle
{
	/// <summary>
	/// Group of a force on the mission map (Force.group_id); the player is group 1, as
	/// OCC_TYPE.ALLY.
	/// </summary>
	public enum UnitCategoryGWL
	{
		GWL_PLAYER = 1,
	}
}
