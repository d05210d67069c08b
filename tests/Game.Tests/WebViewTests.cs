using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WebViewTests
	{
		[Fact]
		public void OverlaySchemeOpensThePopupTitledAndLoadsThePageUnderTheHost ()
		{
			Host.Reset ();
			// The popup prefab is looked up under the current scene's name.
			Application.LoadLevel ("MyPage");
			WebViewController.Host = "http://pages.example";
			GameObject prefab = TitleTests.Prefab ("WebViewPopupPrefab", typeof (WebViewPopup));
			TitleTests.Child (prefab, "Body/Container/PopupTitle", typeof (UILabel));
			Resources.Supplied ["Prefabs/MyPage/WebViewPopupPrefab"] = prefab;
			// The web view that the page's script makes in the scene.
			var webView = new GameObject ("WebViewObject").AddComponent<WebViewObject> ();
			string loaded = null;
			webView.onPageFinished = url => loaded = url;

			// The middle part names the popup title, and the path is loaded under
			// WebViewController.Host.
			LoadTargetControl.LoadTarget ("overlaywebview:Contact:/contact/");
			Host.RunUntilIdle (20);

			GameObject popup = GameObject.Find ("WebViewPopupPrefab(Clone)");
			Assert.Equal ("Contact", popup.transform.Find ("Body/Container/PopupTitle").GetComponent<UILabel> ().text);
			Assert.Equal ("http://pages.example/contact/", loaded);
			// The web view is moved under the popup, so closing the popup removes both.
			Assert.Same (popup.transform, webView.transform.parent);

			popup.GetComponent<WebViewPopup> ().OnPressedCloseButton ();
			Host.RunFrame ();
			Assert.Null (GameObject.Find ("WebViewObject"));
			Assert.Null (GameObject.Find ("WebViewPopupPrefab(Clone)"));
		}

		// An empty scheme is refused, and a later link still loads its scene.
		[Fact]
		public void EmptySchemeDoesNotBlockTheNextLink ()
		{
			Host.Reset ();
			LoadTargetControl.LoadTarget (null);
			LoadTargetControl.LoadTarget ("MyPage", false, false, false);
			Host.RunUntilIdle (20);

			Assert.Equal (new [] { "MyPage" }, Host.ScenesRequested);
		}

		[Fact]
		public void WebViewSceneLoadsTheLinkWithTheSessionAndThePagesPresentMessageOpensPresents ()
		{
			Host.Reset ();
			Wire.LoadingPopup ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = WebViewController.Host = server.Url;
				// Only the name=value part of the cookie is passed on as the session id.
				FenvaTo.ServerRequest.ServerRequest.SetCookie ("SESS:login=S1; domain=127.0.0.1; path=/");

				LoadTargetControl.LoadTarget ("webview:/event/42");
				Host.RunUntilIdle (20);
				Wire.Make<AndroidWebView> ();
				Host.RunUntilIdle (20);

				var webView = Object.FindObjectOfType<WebViewObject> ();
				// A dummy query is added to the link.
				Assert.StartsWith (server.Url + "/event/42?dummy=", Wire.Get<string> (webView, "url"));
				Assert.Equal ("SESS:login=S1", Wire.Get<string> (webView, "sessionId"));
				webView.shouldOverrideUrlLoading ("unity:present");
				Host.RunUntilIdle (20);
				Assert.Equal (new [] { "WebView", "Present" }, Host.ScenesRequested);
				// The cookie is static state and is cleared so later tests start without a
				// session.
				FenvaTo.ServerRequest.ServerRequest.ClearCookie ();
			}
		}
	}
}
