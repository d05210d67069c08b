namespace Gaw.PreBattle
{
	/// <summary>
	/// Role of a force on the mission map (Force.role).
	/// </summary>
	public enum UnitCategoryARR
	{
		ARR_BOSS = 1,
	}
}
