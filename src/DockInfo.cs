/// <summary>
/// The dock data carried by DockDataArgs.
/// </summary>
public class DockInfo
{
}
