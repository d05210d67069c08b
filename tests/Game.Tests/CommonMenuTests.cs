/*
 * Checks the shared footer menu bar in two ways. The first test feeds a canned user index response
 * through ApiManager and builds a menu button template and grid. It then checks that the bar fills
 * the grid from the response's menu entries, sets its event markers from footer_status, and has
 * its home and mission buttons each request a scene. The second test sends a link without a query
 * through ConnectBUNDAIID and checks the web view's loading URL and the scene asked for.
 */
using System.Linq;
using Evmelio.Api.Common;
using Evmelio.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CommonMenuTests
	{
		[Fact]
		public void FooterBuildsMenuFromUserIndexAndHomeAndMissionButtonsLeave ()
		{
			Host.Reset ();
			Wire.LoadingPopup ();
			// The scene the footer lives in, as the host opened it.
			UnityEngine.SceneManagement.SceneManager.LoadScene ("WebView");
			// The response is set before the bar exists, so its first frame reads it. The Shop
			// entry is disabled to check that enable reaches MenuButton.Enabled. Gacha 1 and dock
			// 0 should turn one event marker on and leave the other off.
			ApiManager.SetResponse (new Evmelio.Api.User.Index {
				menu = new [] { new Menu { label = "News", link = "unity:News", enable = true }, new Menu { label = "Shop", link = "webview:/shop", enable = false } },
				footer_status = new FooterStatus { gacha = 1, dock = 0 },
				gacha_info = new GachaInfo { gachas = new Gacha[0] }
			});
			// The template the bar copies once per menu entry. It needs a child named Title
			// because the checks below read each copy's Title label.
			MenuButton button = Wire.Make<MenuButton> ("prefab_cach_clear_dialog", null);
			button.label.gameObject.AddComponent<TweenAlpha> ();
			new GameObject ("Title").AddComponent<UILabel> ().transform.SetParent (button.transform);
			var grid = new GameObject ("Grid").AddComponent<UIGrid> ();
			var bar = Wire.Make<CommonMenuManagerForAll> ("pfCommonMenuButton", button.gameObject, "_goMenuGrid", grid.gameObject);
			// One frame lets the bar build its grid from the response.
			Host.RunFrame ();

			Assert.Equal (new [] { "News", "Shop" }, grid.GetComponentsInChildren<MenuButton> ().Select (b => b.transform.Find ("Title").GetComponent<UILabel> ().text));
			Assert.Equal (new [] { "unity:News", "webview:/shop" }, grid.GetComponentsInChildren<MenuButton> ().Select (b => b.target));
			Assert.False (grid.GetComponentsInChildren<MenuButton> () [1].Enabled);
			Assert.True (bar.gashaEventGameobject.activeSelf);
			Assert.False (bar.dockEventGameobject.activeSelf);

			bar.OnHomeBtnClick ();
			Host.RunUntilIdle (100);
			bar.OnMissionBtnClick ();
			Host.RunUntilIdle (100);
			// WebView comes from the test's own LoadScene, so the clicks added exactly HomeScene
			// and then TitleSelect0618, in click order.
			Assert.Equal (new [] { "WebView", "HomeScene", "TitleSelect0618" }, Host.ScenesRequested);
			// Drops the canned response so a later test does not read it.
			ApiManager.SetResponse<Evmelio.Api.User.Index> (null);
		}

		// A link without a query, like the one in ConnectBUNDAIID's comment, opens its page in the web view.
		[Fact]
		public void ALinkWithoutAQueryOpensItsPageInTheWebView ()
		{
			Host.Reset ();
			Wire.LoadingPopup ();
			var holder = new GameObject ("CommonMenu");
			// The holder is inactive, so adding the bar does not wake it; only ConnectBUNDAIID's
			// own work is checked.
			holder.SetActive (false);
			var bar = holder.AddComponent<CommonMenuManagerForAll> ();
			bar.ConnectBUNDAIID ("gundamaw://mshorizon");
			Host.RunUntilIdle (100);

			// The link's path after the scheme is appended to the web view host, and a query
			// follows.
			Assert.StartsWith (WebViewController.Host + "/mshorizon/?", WebViewController.LoadingURL);
			Assert.Equal (new [] { "WebView" }, Host.ScenesRequested);
		}
	}
}
