/// <summary>
/// One choice of the message box dialog: its text and the sprite shown with it.
/// </summary>
public class DialogItemObject
{
	public string m_message;
	public string m_spriteName;

	public DialogItemObject(string message, string spriteName)
	{
		m_message = message;
		m_spriteName = spriteName;
	}
}
