// Part of the Unity engine stand-in: helper classes (JSON, colour strings, rect transforms).
using System;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static class JsonUtility
	{
		// Fills the public fields and the [SerializeField] private fields of a new T from the JSON.
		public static T FromJson<T> (string json)
		{
			// Unity's FromJson needs the JSON to be an object; this stub also reads a top-level
			// array into an array or List T.
			using (var doc = System.Text.Json.JsonDocument.Parse (json)) return (T)Read (doc.RootElement, typeof (T));
		}

		internal static object Read (System.Text.Json.JsonElement e, Type type)
		{
			if (e.ValueKind == System.Text.Json.JsonValueKind.Null) return null;
			if (type == typeof (string)) return e.ValueKind == System.Text.Json.JsonValueKind.String ? e.GetString () : e.GetRawText ();
			if (type.IsEnum) return Enum.ToObject (type, e.GetInt64 ());
			if (type == typeof (bool)) return e.GetBoolean ();
			if (type.IsPrimitive || type == typeof (decimal)) return Convert.ChangeType (e.GetDouble (), type, CultureInfo.InvariantCulture);
			if (type.IsArray) {
				Type et = type.GetElementType ();
				var a = Array.CreateInstance (et, e.GetArrayLength ());
				int i = 0;
				foreach (var item in e.EnumerateArray ()) a.SetValue (Read (item, et), i++);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition () == typeof (System.Collections.Generic.List<>)) {
				var list = (System.Collections.IList)Activator.CreateInstance (type);
				foreach (var item in e.EnumerateArray ()) list.Add (Read (item, type.GetGenericArguments () [0]));
				return list;
			}
			// Nested objects are filled whether or not their class is marked [Serializable],
			// unlike Unity's serializer, which skips fields of such classes.
			object o = Activator.CreateInstance (type, true);
			for (Type t = type; t != null && t != typeof (object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField> () == null) continue;
					if (e.TryGetProperty (f.Name, out System.Text.Json.JsonElement v)) f.SetValue (o, Read (v, f.FieldType));
				}
			}
			return o;
		}
	}

	public static class ColorUtility
	{
		static readonly string[] names = { "red", "cyan", "blue", "darkblue", "lightblue", "purple", "yellow", "lime", "fuchsia", "white", "silver", "grey", "black", "orange", "brown", "maroon", "green", "olive", "navy", "teal", "aqua", "magenta" };
		static readonly uint[] values = { 0xff0000ff, 0x00ffffff, 0x0000ffff, 0x0000a0ff, 0xadd8e6ff, 0x800080ff, 0xffff00ff, 0x00ff00ff, 0xff00ffff, 0xffffffff, 0xc0c0c0ff, 0x808080ff, 0x000000ff, 0xffa500ff, 0xa52a2aff, 0x800000ff, 0x008000ff, 0x808000ff, 0x000080ff, 0x008080ff, 0x00ffffff, 0xff00ffff };

		// #RGB, #RGBA, #RRGGBB, #RRGGBBAA or a colour name.
		public static bool TryParseHtmlString (string htmlString, out Color color)
		{
			color = new Color (0f, 0f, 0f, 1f);
			if (string.IsNullOrEmpty (htmlString)) return false;
			uint rgba;
			if (htmlString [0] != '#') {
				int i = Array.IndexOf (names, htmlString.ToLowerInvariant ());
				if (i < 0) return false;
				rgba = values [i];
			} else {
				string hex = htmlString.Substring (1);
				if (hex.Length == 3 || hex.Length == 4) {
					var sb = new System.Text.StringBuilder ();
					foreach (char c in hex) sb.Append (c).Append (c);
					hex = sb.ToString ();
				}
				if (hex.Length == 6) hex += "ff";
				if (hex.Length != 8 || !uint.TryParse (hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgba)) return false;
			}
			color = new Color32 ((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
			return true;
		}
	}

	public static class RectTransformUtility
	{
		// Nothing is drawn, so no pixel snapping applies: the rect as it is.
		public static Rect PixelAdjustRect (RectTransform rectTransform, Canvas canvas) { return rectTransform.rect; }
	}
}
