using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AssetDownload
{
	/// <summary>
	/// Downloaded asset bundles, kept by URL and version until they are unloaded.
	/// </summary>
	public static class AssetsBundleManager
	{
		private static readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();

		/// <summary>
		/// null while the bundle has not been downloaded.
		/// </summary>
		public static AssetBundle getAssetBundle(string url, int version)
		{
			AssetBundle bundle;
			_bundles.TryGetValue(Key(url, version), out bundle);
			return bundle;
		}

		/// <summary>
		/// Downloads the bundle, or takes it from the cache; a failed download keeps nothing.
		/// </summary>
		public static IEnumerator DownloadAssetBundle(string url, int version)
		{
			using (WWW www = WWW.LoadFromCacheOrDownload(url, version))
			{
				yield return www;
				if (string.IsNullOrEmpty(www.error) && www.assetBundle != null)
				{
					_bundles[Key(url, version)] = www.assetBundle;
				}
			}
		}

		public static void Unload(string url, int version, bool allObjects)
		{
			string key = Key(url, version);
			AssetBundle bundle;
			if (_bundles.TryGetValue(key, out bundle))
			{
				bundle.Unload(allObjects);
				_bundles.Remove(key);
			}
		}

		private static string Key(string url, int version)
		{
			return url + "@" + version;
		}
	}
}
