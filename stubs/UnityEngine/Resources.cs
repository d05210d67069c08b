// Part of the Unity engine stand-in: assets are blank placeholders named after their path.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		public static T Load<T> (string path) where T : Object { return (T)Load (path, typeof (T)); }

		/// <summary>Stand-in only: assets that the host supplies by path, as Unity's asset files are not here.</summary>
		public static readonly System.Collections.Generic.Dictionary<string, Object> Supplied = new System.Collections.Generic.Dictionary<string, Object> ();

		public static Object Load (string path) { return Supplied.TryGetValue (path, out Object asset) ? asset : Load (path, typeof (GameObject)); }

		public static Object Load (string path, Type systemTypeInstance)
		{
			if (Supplied.TryGetValue (path, out Object asset)) return asset is GameObject go && typeof (Component).IsAssignableFrom (systemTypeInstance) ? go.GetComponent (systemTypeInstance) : asset;
			return Placeholder (path.Substring (path.LastIndexOf ('/') + 1), systemTypeInstance);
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
