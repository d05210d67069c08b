// Part of the Unity engine stand-in: assets are blank placeholders named after their path.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		public static T Load<T> (string path) where T : Object { return (T)Load (path, typeof (T)); }

		public static Object Load (string path) { return Load (path, typeof (GameObject)); }

		public static Object Load (string path, Type systemTypeInstance)
		{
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
