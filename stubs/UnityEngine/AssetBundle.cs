// Part of the Unity engine stand-in: asset bundles hold blank placeholders; the cache remembers the versions downloaded.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	// The bundle's data is not read: each asset asked for is a blank placeholder of the type asked for,
	// and the whole bundle holds the asset that the host supplied under the bundle's file name, if any.
	public class AssetBundle : Object
	{
		internal AssetBundle (string name) { this.name = name; }

		public Object mainAsset { get { return Resources.Supplied.TryGetValue (name, out Object asset) ? asset : Resources.Placeholder (name, typeof (GameObject)); } }

		public static AssetBundleCreateRequest LoadFromMemoryAsync (byte[] binary)
		{
			var request = new AssetBundleCreateRequest { assetBundle = new AssetBundle ("") };
			request.Finish ();
			return request;
		}

		public Object[] LoadAll () { return LoadAllAssets (); }

		public Object[] LoadAllAssets () { return new [] { mainAsset }; }

		public AssetBundleRequest LoadAssetAsync (string name, Type type) { return AssetBundleRequest.Done (new [] { Resources.Placeholder (name, type) }); }

		public AssetBundleRequest LoadAsync (string name, Type type) { return LoadAssetAsync (name, type); }

		public AssetBundleRequest LoadAllAssetsAsync () { return AssetBundleRequest.Done (LoadAllAssets ()); }

		public AssetBundleRequest LoadAllAssetsAsync<T> () where T : Object { return AssetBundleRequest.Done (new [] { Resources.Placeholder (name, typeof (T)) }); }

		public AssetBundleRequest LoadAllAssetsAsync (Type type) { return AssetBundleRequest.Done (new [] { Resources.Placeholder (name, type) }); }

		public void Unload (bool unloadAllLoadedObjects) { destroyed = true; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get { return allAssets.Length > 0 ? allAssets [0] : null; } }

		public Object[] allAssets { get; private set; }

		internal static AssetBundleRequest Done (Object[] assets)
		{
			var request = new AssetBundleRequest { allAssets = assets };
			request.Finish ();
			return request;
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	// A blank manifest: no bundle depends on another, and every hash is the empty one.
	public class AssetBundleManifest : Object
	{
		public string[] GetAllDependencies (string assetBundleName) { return new string[0]; }

		public Hash128 GetAssetBundleHash (string assetBundleName) { return default (Hash128); }
	}

	public struct Hash128
	{
		readonly uint u0, u1, u2, u3;

		Hash128 (uint u32_0, uint u32_1, uint u32_2, uint u32_3)
		{
			u0 = u32_0;
			u1 = u32_1;
			u2 = u32_2;
			u3 = u32_3;
		}

		// 32 hex digits, written as four 32-bit words in little-endian byte order.
		public static Hash128 Parse (string hashString)
		{
			string s = (hashString ?? "").PadRight (32, '0');
			var w = new uint[4];
			for (int i = 0; i < 4; i++) {
				uint v = 0;
				for (int b = 3; b >= 0; b--) v = (v << 8) | byte.Parse (s.Substring (i * 8 + b * 2, 2), NumberStyles.HexNumber);
				w [i] = v;
			}
			return new Hash128 (w [0], w [1], w [2], w [3]);
		}

		public override string ToString ()
		{
			var sb = new System.Text.StringBuilder ();
			foreach (uint v in new [] { u0, u1, u2, u3 }) {
				for (int b = 0; b < 4; b++) sb.Append (((v >> (b * 8)) & 0xFF).ToString ("x2"));
			}
			return sb.ToString ();
		}

		public static bool operator == (Hash128 a, Hash128 b) { return a.u0 == b.u0 && a.u1 == b.u1 && a.u2 == b.u2 && a.u3 == b.u3; }

		public static bool operator != (Hash128 a, Hash128 b) { return !(a == b); }

		public override bool Equals (object other) { return other is Hash128 h && this == h; }

		public override int GetHashCode () { return (int)(u0 ^ u1 ^ u2 ^ u3); }
	}

	// Remembers, for the run, which URL was downloaded at which version.
	public static class Caching
	{
		static readonly HashSet<string> versions = new HashSet<string> ();

		public static bool ready { get { return true; } }

		internal static void Add (string url, string version) { versions.Add (url + "\n" + version); }

		public static bool IsVersionCached (string url, int version) { return versions.Contains (url + "\n" + version); }

		public static bool IsVersionCached (string url, Hash128 hash) { return versions.Contains (url + "\n" + hash); }

		public static bool CleanCache ()
		{
			versions.Clear ();
			return true;
		}
	}
}
