/// <summary>
/// Subclasses UIDragDropItem with no added members, so it acts exactly like its base.
/// </summary>
public class DockIcon : UIDragDropItem
{
    #region MONO

    #endregion MONO
}
