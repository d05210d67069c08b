/// <summary>
/// Derives from DockSlot and adds no members or behavior of its own.
/// </summary>
public class DockSubSlot : DockSlot
{
    #region MONO
    #endregion MONO
}
