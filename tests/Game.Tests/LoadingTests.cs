using System.Linq;
using FenvaTo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LoadingTests
	{
		// Shows nest: the popup stays until every Show is dismissed, and only then the first caller hears of it.
		[Fact]
		public void LoadingStaysUpUntilEveryShowIsDismissed ()
		{
			Host.Reset ();
			TitleTests.LoadingPopup ();
			bool dismissed = false;
			LoadingManager.Instance.Show (() => dismissed = true);
			LoadingManager.Instance.Show ();
			LoadingManager.Instance.Dismiss ();
			Assert.True (LoadingManager.Instance.IsLoading);

			LoadingManager.Instance.Dismiss ();
			Assert.False (LoadingManager.Instance.IsLoading);
			Assert.True (dismissed);
		}

		// The download bar fetches each bundle that is not cached and shows the pool's progress.
		[Fact]
		public void DownloadBarFetchesTheBundlesAndShowsCompletion ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				GameConfig.AssetBundleDomain = server.Url;
				server.On ("a.unity3d", "bundle");
				server.On ("b.unity3d", "bundle");
				var bar = Wire.Make<LoadingProgresBar> ();
				bar.StartCoroutine (bar.Download (new [] { new BundleFileInfo (BundleFileInfo.BundleType.Meta, "a", 1), new BundleFileInfo (BundleFileInfo.BundleType.Meta, "b", 1) }));
				Host.RunUntilIdle (300);

				Assert.Equal (2, server.Requests.Count);
				Assert.Equal ("Complete", Wire.Get<UILabel> (bar, "stateLabel").text);
				Assert.Equal ("100.00 / 100%", Wire.Get<UILabel> (bar, "progressLabel").text);
			}
		}

		// A bundle that failed is fetched again when the player presses retry, and only then does the next scene load.
		[Fact]
		public void RetryFetchesTheFailedBundleAgainBeforeTheNextScene ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				GameConfig.AssetBundleDomain = server.Url;
				// The bundle is missing and its status line (the STATUS header) reads as a server error.
				server.Headers ["Status"] = "HTTP/1.1 503 Service Unavailable";
				TitleTests.LoadingPopup ();
				TopInitializer.IsLoaded = true;
				TopInitializer.metaVersionDictionary = new System.Collections.Hashtable { { "a", "1" } };
				TopInitializingChecker.NextScene = "unity:HomeScene";
				Wire.Make<LoadingProgresBar> ();
				var checker = Wire.Make<TopInitializingChecker> ();
				Host.RunUntilIdle (300);
				Assert.True (checker.wwwErrorObject.activeSelf);

				server.Headers.Clear ();
				server.On ("a.unity3d", "bundle");
				EventDelegate.Execute (checker.wwwErrorObjectButton.onClick);
				Host.RunUntilIdle (300);

				TopInitializer.IsLoaded = false;
				TopInitializer.metaVersionDictionary = null;
				Assert.Equal (2, server.Requests.Count (r => r.Key.EndsWith ("/a.unity3d")));
				Assert.Equal ("HomeScene", Host.ScenesRequested.Single ());
			}
		}
	}
}
