// Stands in for NGUI: the localisation table; no language files come with the game, so each key stands for itself, as NGUI gives back a key it does not know.
public static class Localization
{
	public static string Get (string key)
	{
		return key;
	}
}
