/// <summary>
/// Subclasses HorizontalAccordionTab without adding any members or behavior of its own.
/// </summary>
public class DockAccordionTab : HorizontalAccordionTab
{
    #region MONO

    #endregion MONO
}
