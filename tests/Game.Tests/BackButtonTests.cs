using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BackButtonTests
	{
		[Fact]
		public void BackLoadsThePreviousSceneWithoutItsArguments ()
		{
			Host.Reset ();
			Wire.LoadingPopup ();
			UnityEngine.SceneManagement.SceneManager.LoadScene ("MSList");
			BackButtonController back = BackButtonController.Instance;
			back.Clear ();
			foreach (string scheme in new [] { "unity:HomeScene", "unity:present:5", "unity:MSList" }) back.Push (scheme);
			back.Pop ();
			Host.RunUntilIdle (100);

			Assert.Equal ("present", Host.ScenesRequested.Last ());
		}

		// In the web view, going back loads the earlier page's whole URL, an outside one too, into the open view.
		[Fact]
		public void BackInTheWebViewLoadsTheWholeUrlOfTheEarlierPage ()
		{
			Host.Reset ();
			Wire.LoadingPopup ();
			UnityEngine.SceneManagement.SceneManager.LoadScene ("WebView");
			string loaded = null;
			new GameObject ("WebView").AddComponent<WebViewObject> ().onPageFinished = url => loaded = url;
			BackButtonController back = BackButtonController.Instance;
			back.Clear ();
			foreach (string scheme in new [] { "unity:HomeScene", "webview:https://other.example/a:b", "webview:/event/t" }) back.Push (scheme);
			back.Pop ();
			Host.RunUntilIdle (100);

			Assert.Equal ("https://other.example/a:b", loaded);
			Assert.Equal ("WebView", Host.ScenesRequested.Single ());
		}

		// From another scene, going back to a page with a whole URL opens the web view on that URL.
		[Fact]
		public void BackFromAnotherSceneOpensTheWebViewOnTheWholeUrlOfTheEarlierPage ()
		{
			Host.Reset ();
			Wire.LoadingPopup ();
			UnityEngine.SceneManagement.SceneManager.LoadScene ("MSList");
			WebViewController.LoadingURL = "http://stale.example/old";
			BackButtonController back = BackButtonController.Instance;
			back.Clear ();
			foreach (string scheme in new [] { "unity:HomeScene", "webview:https://other.example/a", "unity:MSList" }) back.Push (scheme);
			back.Pop ();
			Host.RunUntilIdle (100);

			Assert.Equal ("https://other.example/a", WebViewController.LoadingURL);
		}
	}
}
