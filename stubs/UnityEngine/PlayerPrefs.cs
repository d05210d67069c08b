// Part of the Unity engine stand-in: preferences kept in memory for the run.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object> ();

		static T Get<T> (string key, T defaultValue) { return values.TryGetValue (key, out object v) && v is T t ? t : defaultValue; }

		public static int GetInt (string key) { return Get (key, 0); }

		public static int GetInt (string key, int defaultValue) { return Get (key, defaultValue); }

		public static void SetInt (string key, int value) { values [key] = value; }

		public static string GetString (string key) { return Get (key, ""); }

		public static string GetString (string key, string defaultValue) { return Get (key, defaultValue); }

		public static void SetString (string key, string value) { values [key] = value; }

		public static bool HasKey (string key) { return values.ContainsKey (key); }

		public static void DeleteKey (string key) { values.Remove (key); }

		public static void DeleteAll () { values.Clear (); }

		/// <summary>
		/// Writes nothing: the values live only in the static dictionary and are lost when the run
		/// ends, whereas Unity stores them on disk.
		/// </summary>
		public static void Save () { }
	}
}
