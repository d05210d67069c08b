/*
 * Drives the awakening flow through the host. The first test builds the awakening scene by hand,
 * sets each private reference with Wire.Set, and serves images from a FakeServer. It then follows
 * the scene from loading, to showing items and the unit, to the request for AwakeResult. The
 * second test checks the order of scene requests when an awakening starts from MSAwakeList and
 * comes back through MixResultManager. Both tests rely on the host's static state, which
 * Host.Reset clears first.
 */
using System.Linq;
using FenvaTo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AwakeTests
	{
		/// <summary>
		/// Makes a child object named after T that holds a UITexture next to the view; the unit
		/// image is read back from that UITexture's mainTexture.
		/// </summary>
		static T Image<T> (Transform parent) where T : AwakeAnimationAbstructImageView
		{
			var go = new GameObject (typeof (T).Name);
			go.transform.SetParent (parent);
			go.AddComponent<UITexture> ();
			return go.AddComponent<T> ();
		}

		[Fact]
		public void LoadsUnitAndItemImagesThenShowsItemsUnitAndLeaves ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				GameConfig.ServerDomain = server.Url;
				GameConfig.AssetBundleDomain = server.Url;
				// The routes are given by file extension, so any .png and any .unity3d request
				// gets an answer.
				server.On (".png", "png");
				server.On (".unity3d", "bundle");
				var unitTexture = new Texture2D (8, 8);
				// With baseUnitId "7", the unit image is expected at
				// ".../Image/card/home/home_7.png.unity3d", so the texture is supplied under that
				// file name.
				Resources.Supplied ["home_7.png.unity3d"] = unitTexture;
				Wire.LoadingPopup ();
				AwakeAnimationManager.baseUnitId = "7";
				// Two item ids, so exactly two requests under /card/item/000 are expected.
				AwakeAnimationManager.items = new [] { 1, 2 };

				var item = new GameObject ("Item").AddComponent<AwakeAnimationItemImageView> ();
				Wire.Set (item, "itemTexure", Image<AwakeAnimationAbstructImageView> (item.transform));
				var root = new GameObject ("AwakeAnimation");
				// Kept inactive until every reference below is set, so nothing starts with an
				// unset field.
				root.SetActive (false);
				var view = root.AddComponent<AwakeAnimationSceneView> ();
				root.AddComponent<Animator> ();
				var manager = root.AddComponent<AwakeAnimationManager> ();
				Wire.Set (view, "MSView", Image<AwakeAnimationMSImageView> (root.transform));
				Wire.Set (view, "ItemView", item);
				Wire.Set (view, "ItemContainer", new GameObject ("Items"));
				Wire.Set (view, "AnimationManager", manager);
				Wire.Set (manager, "SceneView", view);
				root.SetActive (true);
				// The images come from the server in real time: a generous bound.
				for (int i = 0; i < 180 && !manager.IsReady; i++) Host.RunUntilIdle (5);

				Assert.Contains (server.Requests, r => r.Key.EndsWith ("/Image/card/home/home_7.png.unity3d"));
				// One request per entry of items.
				Assert.Equal (2, server.Requests.Count (r => r.Key.Contains ("/card/item/000")));
				Assert.True (manager.IsReady);
				Assert.Same (unitTexture, Wire.Get<AwakeAnimationMSImageView> (view, "MSView").GetComponent<UITexture> ().mainTexture);
				// Runs plain frames so that the timed display of items and unit can finish before
				// the next checks.
				for (int i = 0; i < 60; i++) Host.RunFrame ();
				Transform items = Wire.Get<GameObject> (view, "ItemContainer").transform;
				Assert.True (items.GetChild (0).gameObject.activeSelf && items.GetChild (1).gameObject.activeSelf);
				// The animator's IS_MS_APPEAR integer is 1 once the unit has come on.
				Assert.Equal (1, root.GetComponent<Animator> ().GetInteger (AwakeAnimationConstants.IS_MS_APPEAR));
				// The clip's end event, as the animator would send it.
				view.MotionEnd ();
				Host.RunUntilIdle (100);
				Assert.Equal ("AwakeResult", Host.ScenesRequested.Last ());
			}
		}

		// The scene switches on the next frame, so the awakening keeps the list it began from and returns to it.
		[Fact]
		public void AwakeningReturnsToTheListItBeganFrom ()
		{
			Host.Reset ();
			Wire.LoadingPopup ();
			// The same empty list serves as both units and pilots.
			DockResponseManager.units = DockResponseManager.pilots = new System.Collections.Generic.List<object> ();
			UnityEngine.SceneManagement.SceneManager.LoadScene ("MSAwakeList");
			// The scene load requested above only takes effect on a frame.
			Host.RunFrame ();
			var popup = Wire.Make<DockDetailPopupScriptV2> ();
			// Prefab references are assets, not live objects.
			foreach (var f in popup.GetType ().GetFields ()) if (f.Name.EndsWith ("Prefab") && f.GetValue (popup) is Component c) c.gameObject.SetActive (false);
			Host.RunUntilIdle (100);
			popup.OnPressedAwakeButton ();
			Host.RunUntilIdle (100);
			var root = new GameObject ("Root");
			// Gives the root the "BackBtnPrefab/Sprite" child holding a UIButton for
			// MixResultManager; upperbarJson and commonMenuManager are passed as null.
			TitleTests.Child (root, "BackBtnPrefab/Sprite", typeof (UIButton));
			Wire.Make<MixResultManager> ("root", root, "upperbarJson", null, "commonMenuManager", null).OnAwakReturn ();
			Host.RunUntilIdle (100);

			// The list, then the awakening scene, then the same list again.
			Assert.Equal (new [] { "MSAwakeList", "DockMSAwake", "MSAwakeList" }, Host.ScenesRequested);
		}
	}
}
