// Stands in for MiniJSON: JSON text to and from plain objects, handing on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	/// <summary>
	/// Objects come back as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, whole numbers
	/// as long, other numbers as double, and text, true/false and null as string, bool and null.
	/// Text that is not JSON gives null.
	/// </summary>
	public static class Json
	{
		public static object Deserialize (string json)
		{
			if (json == null) return null;
			try {
				using (JsonDocument document = JsonDocument.Parse (json)) {
					return ToObject (document.RootElement);
				}
			} catch (JsonException) {
				return null;
			}
		}

		static object ToObject (JsonElement element)
		{
			switch (element.ValueKind) {
			case JsonValueKind.Object:
				var dict = new Dictionary<string, object> ();
				foreach (JsonProperty property in element.EnumerateObject ()) dict [property.Name] = ToObject (property.Value);
				return dict;
			case JsonValueKind.Array:
				var list = new List<object> ();
				foreach (JsonElement item in element.EnumerateArray ()) list.Add (ToObject (item));
				return list;
			case JsonValueKind.String:
				return element.GetString ();
			case JsonValueKind.Number:
				string raw = element.GetRawText ();
				long whole;
				if (raw.IndexOfAny (new [] { '.', 'e', 'E' }) < 0 && element.TryGetInt64 (out whole)) return whole;
				return element.GetDouble ();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		/// <summary>
		/// Dictionaries become objects, lists arrays, numbers numbers, and anything else its
		/// ToString () as text.
		/// </summary>
		public static string Serialize (object obj)
		{
			using (var stream = new MemoryStream ()) {
				using (var writer = new Utf8JsonWriter (stream)) Write (writer, obj);
				return Encoding.UTF8.GetString (stream.ToArray ());
			}
		}

		static void Write (Utf8JsonWriter writer, object value)
		{
			if (value == null) {
				writer.WriteNullValue ();
			} else if (value is string) {
				writer.WriteStringValue ((string)value);
			} else if (value is bool) {
				writer.WriteBooleanValue ((bool)value);
			} else if (value is IDictionary) {
				writer.WriteStartObject ();
				foreach (DictionaryEntry entry in (IDictionary)value) {
					writer.WritePropertyName (entry.Key.ToString ());
					Write (writer, entry.Value);
				}
				writer.WriteEndObject ();
			} else if (value is IList) {
				writer.WriteStartArray ();
				foreach (object item in (IList)value) Write (writer, item);
				writer.WriteEndArray ();
			} else if (value is char) {
				writer.WriteStringValue (value.ToString ());
			} else if (value is float) {
				writer.WriteNumberValue ((float)value);
			} else if (value is int || value is uint || value is long || value is sbyte || value is byte || value is short || value is ushort) {
				writer.WriteNumberValue (Convert.ToInt64 (value, CultureInfo.InvariantCulture));
			} else if (value is ulong) {
				writer.WriteNumberValue ((ulong)value);
			} else if (value is double || value is decimal) {
				writer.WriteNumberValue (Convert.ToDouble (value, CultureInfo.InvariantCulture));
			} else {
				writer.WriteStringValue (value.ToString ());
			}
		}
	}
}
