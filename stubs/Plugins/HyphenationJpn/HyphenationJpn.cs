// Stands in for the HyphenationJpn script, which breaks Japanese text into lines that fit a uGUI Text: nothing is measured here, so the text stays as given.
using UnityEngine;
using UnityEngine.UI;

public static class HyphenationJpn
{
	public static string GetFormatedText (RectTransform rect, Text text, string message)
	{
		return message;
	}
}
