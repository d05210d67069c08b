/// <summary>
/// メッセージとスプライト名を保持するデータ.
/// </summary>
public class UnitInfoObject
{
    public string m_message;
    public string m_spriteName;

    /// <summary>
    /// Stores both strings exactly as given; a null value is kept without any check.
    /// </summary>
    public UnitInfoObject(string message, string spriteName)
    {
        m_message = message;
        m_spriteName = spriteName;
    }
}
