// Stands in for NGUI: the text helpers; with no font here, a glyph is measured as a full or half em of the font size.
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified,
	}

	// Colour and style markup ([ff0000], [-], [b], [/b], [url=...] ...) takes no room.
	static readonly Regex markup = new Regex (@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisuc]|/?sub|/?sup|/?url(?:=[^\]]*)?)\]");

	internal static string StripSymbols (string text)
	{
		return string.IsNullOrEmpty (text) ? "" : markup.Replace (text, "");
	}

	static float GlyphWidth (char c, int fontSize)
	{
		return c >= 0x1100 ? fontSize : fontSize * 0.5f;
	}

	/// <summary>The width and height that the text takes: the longest line, and one line height per line.</summary>
	internal static Vector2 CalculatePrintedSize (string text, int fontSize, int spacingX, int spacingY)
	{
		string[] lines = StripSymbols (text).Split ('\n');
		float width = 0f;
		foreach (string line in lines) {
			float w = 0f;
			foreach (char c in line) w += GlyphWidth (c, fontSize) + spacingX;
			if (w > width) width = w;
		}
		float height = lines.Length * fontSize + (lines.Length - 1) * spacingY;
		return new Vector2 (width, height);
	}

	/// <summary>Breaks the text into lines no wider than the given width.</summary>
	internal static string WrapText (string text, int fontSize, int spacingX, int width)
	{
		var sb = new StringBuilder ();
		float w = 0f;
		foreach (char c in StripSymbols (text)) {
			if (c == '\n') {
				w = 0f;
				sb.Append (c);
				continue;
			}
			float g = GlyphWidth (c, fontSize) + spacingX;
			if (w > 0f && w + g > width) {
				sb.Append ('\n');
				w = 0f;
			}
			sb.Append (c);
			w += g;
		}
		return sb.ToString ();
	}
}
