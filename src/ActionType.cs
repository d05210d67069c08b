/// <summary>
/// Index into a unit's model animation list (ModelAnimationList in its meta data).
/// </summary>
public enum ActionType
{
	Attack_Weapon = 0,
}
