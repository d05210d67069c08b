/// <summary>
/// Gives a shine effect the aura level of the unit it sits on.
/// </summary>
public interface IShineUIDataHolder
{
	int Aura { get; }
}
