// Part of the Unity engine stand-in: the data assets shipped in the Resources folder; other assets are blank placeholders named after their path.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		public static T Load<T> (string path) where T : Object { return (T)Load (path, typeof (T)); }

		/// <summary>Stand-in only: assets that the host supplies by path, as Unity's asset files are not here.</summary>
		public static readonly System.Collections.Generic.Dictionary<string, Object> Supplied = new System.Collections.Generic.Dictionary<string, Object> ();

		public static Object Load (string path) { return Load (path, typeof (Object)); }

		public static Object Load (string path, Type systemTypeInstance)
		{
			if (Supplied.TryGetValue (path, out Object asset)) return asset is GameObject go && typeof (Component).IsAssignableFrom (systemTypeInstance) ? go.GetComponent (systemTypeInstance) : asset;
			return Shipped (path, systemTypeInstance) ?? Placeholder (path.Substring (path.LastIndexOf ('/') + 1), systemTypeInstance);
		}

		// The asset in the Resources folder beside the program (any extension), if it is of the type: a ".asset" file
		// is a ScriptableObject, JSON of its serialized fields with "class" naming its class; any other file a TextAsset.
		static Object Shipped (string path, Type type)
		{
			string dir = Path.Combine (AppContext.BaseDirectory, "Resources", Path.GetDirectoryName (path));
			string file = Directory.Exists (dir) ? Directory.GetFiles (dir, Path.GetFileName (path) + ".*").FirstOrDefault () : null;
			if (file == null) return null;
			Object asset;
			if (file.EndsWith (".asset")) {
				using (var doc = System.Text.Json.JsonDocument.Parse (File.ReadAllText (file))) {
					string name = doc.RootElement.GetProperty ("class").GetString ();
					asset = (Object)JsonUtility.Read (doc.RootElement, AppDomain.CurrentDomain.GetAssemblies ().Select (a => a.GetType (name)).First (t => t != null));
				}
			} else {
				asset = new TextAsset { bytes = File.ReadAllBytes (file) };
			}
			if (!type.IsInstanceOfType (asset)) return null;
			asset.name = Path.GetFileName (path);
			return asset;
		}

		// A blank asset of the type, not in the scene.
		internal static Object Placeholder (string assetName, Type type)
		{
			if (type == typeof (GameObject) || type == typeof (Object)) return new GameObject (assetName, true);
			if (typeof (Component).IsAssignableFrom (type)) return new GameObject (assetName, true).AddComponent (type);
			var asset = (Object)Activator.CreateInstance (type, true);
			asset.name = assetName;
			return asset;
		}

		public static void UnloadAsset (Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets ()
		{
			var operation = new AsyncOperation ();
			operation.Finish ();
			return operation;
		}
	}
}
