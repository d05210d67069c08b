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
			string assetName = path.Substring (path.LastIndexOf ('/') + 1);
			if (systemTypeInstance == typeof (GameObject) || systemTypeInstance == typeof (Object)) return new GameObject (assetName, true);
			var asset = (Object)Activator.CreateInstance (systemTypeInstance, true);
			asset.name = assetName;
			return asset;
		}
	}
}
