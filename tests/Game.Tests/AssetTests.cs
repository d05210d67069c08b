/*
 * Checks asset bundle loading against a local FakeServer. Each test resets the host, clears the
 * asset cache and points GameConfig.AssetBundleDomain at the server. It then registers bundle
 * routes and the object Resources.Supplied gives for a bundle file name, runs the host until idle,
 * and inspects the requests and loaded objects.
 */
using System.Linq;
using FenvaTo;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
	public class AssetTests
	{
		[Fact]
		public void LoadTriggerDownloadsEachBundleAndAppliesItsTexture ()
		{
			Host.Reset ();
			// No asset is kept in memory from an earlier load (a scene load clears them).
			AssetManager.ClearCache ();
			using (var server = new FakeServer ()) {
				// Bundle URLs are built on this domain, so every download in the test reaches the
				// fake server.
				GameConfig.AssetBundleDomain = server.Url;
				// Only bg_a gets a route and a supplied texture; bg_b has neither.
				server.On ("/bg_a.unity3d", "bundle");
				var texture = new Texture2D (4, 4);
				Resources.Supplied ["bg_a.unity3d"] = texture;
				Wire.LoadingPopup ();
				var go = new GameObject ("Trigger");
				// The object stays inactive while the trigger is added, so targetURLs,
				// targetMaterials and the callback are in place before activation starts the load.
				go.SetActive (false);
				var trigger = go.AddComponent<AssetBundleLoadTrigger> ();
				trigger.targetURLs = new [] { "bg_a", "bg_b" };
				// Materials pair with targetURLs by index: bg_a goes to material 0 and bg_b to
				// material 1.
				trigger.targetMaterials = new [] { new Material ((Shader)null), new Material ((Shader)null) };
				bool done = false;
				trigger.onAssetBundleLoaded = new UnityEvent ();
				trigger.onAssetBundleLoaded.AddListener (() => done = true);
				go.SetActive (true);
				Host.RunUntilIdle (600);

				Assert.True (done);
				// Keys are cut from their last "//", so a key ending in "x//bg_b.unity3d" compares
				// as "//bg_b.unity3d"; both bundles are requested, bg_a first.
				Assert.Equal (new [] { "//bg_a.unity3d", "//bg_b.unity3d" }, server.Requests.Select (r => r.Key.Substring (r.Key.LastIndexOf ("//"))));
				Assert.Same (texture, trigger.targetMaterials [0].mainTexture);
				// bg_b has no supplied texture, so material 1 stays empty, yet the callback still
				// ran.
				Assert.Null (trigger.targetMaterials [1].mainTexture);
			}
		}

		// A load asked for without a callback still ends, so a later load of the same bundle gets its asset.
		[Fact]
		public void ALoadWithoutCallbackEndsSoALaterLoadOfTheSameBundleGetsItsAsset ()
		{
			Host.Reset ();
			AssetManager.ClearCache ();
			using (var server = new FakeServer ()) {
				GameConfig.AssetBundleDomain = server.Url;
				server.On ("/bg_c.unity3d", "bundle");
				var texture = new Texture2D (4, 4);
				Resources.Supplied ["bg_c.unity3d"] = texture;
				AssetManager.LoadCacheOrDownLoadObject ("bg_c", 1, typeof (Material));
				Host.RunUntilIdle (600);
				object loaded = null;
				// The same bundle and version are asked for a second time, now with a callback.
				AssetManager.LoadCacheOrDownLoadObject ("bg_c", 1, typeof (Material), (obj, info) => loaded = obj);
				Host.RunUntilIdle (600);

				Assert.Same (texture, loaded);
				// Resources.Supplied is static, so the entry is removed to keep it out of later
				// tests.
				Resources.Supplied.Remove ("bg_c.unity3d");
			}
		}
	}
}
