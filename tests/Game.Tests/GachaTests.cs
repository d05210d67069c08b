/*
 * Checks the gacha list reached from the home screen: a user index reply is fetched from the
 * FakeServer and fed to a GashaManager, whose button opens a GashaPopup built from prefabs made in
 * the test. The test asserts on the badge counts, on the medal and period labels of the first
 * cell, and that pressing the second cell asks for the WebView scene with that draw's link.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GachaTests
	{
		[Fact]
		public void GachaButtonListsTheDrawsAndACellOpensItsDrawPage ()
		{
			Host.Reset ();
			TitleTests.LoadingPopup ();
			ErrorTests.ErrorPopupPrefab ();
			UnityEngine.SceneManagement.SceneManager.LoadScene ("HomeScene");
			using (var server = new FakeServer ()) {
				// Both the API domain and the web view host are set to the fake server's URL.
				FenvaTo.GameConfig.ServerDomain = WebViewController.Host = server.Url;
				// Two draws: the first has three gold medals and a period, the second an empty
				// datas object; playable_ms_count 2 is what the Ms badge should show.
				server.On ("/api/user/index", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"gacha_info\":{\"playable_ms_count\":2,\"playable_pilot_count\":0,\"gachas\":["
					+ "{\"id\":1,\"link\":\"webview:/shop/gacha/play/1\",\"banner\":\"/b1.png\",\"datas\":{\"medals\":[{\"type\":\"gold\",\"count\":3}],\"period\":{\"from\":\"2024-01-02 10:00:00\",\"to\":\"2024-02-03 09:30:00\"}}},"
					+ "{\"id\":2,\"link\":\"webview:/shop/gacha/play/2\",\"banner\":\"/b2.png\",\"datas\":{}}]}}");
				// The index is fetched through ApiManager and the frames run until idle first,
				// because GetResponse below reads the stored reply for UpdateView.
				Evmelio.Manager.ApiManager.StartRequest<Evmelio.Api.User.Index> ();
				Host.RunUntilIdle (300);

				var cell = TitleTests.Wire (TitleTests.Prefab ("GashaCell", typeof (GashaPopupCell)).GetComponent<GashaPopupCell> ());
				var popup = TitleTests.Wire (TitleTests.Prefab ("GashaPopup", typeof (GashaPopup)).GetComponent<GashaPopup> ());
				// The popup's parts are set by hand: the cell prefab, the grid under Scroll/Grid
				// and the two menu buttons.
				popup.cellPrefab = cell.gameObject;
				popup.uiGrid = TitleTests.Child (popup.gameObject, "Scroll/Grid", typeof (UIGrid)).GetComponent<UIGrid> ();
				popup.msButton = TitleTests.Wire (TitleTests.Child (popup.gameObject, "Ms", typeof (MenuButton)).GetComponent<MenuButton> ());
				popup.pilotButton = TitleTests.Wire (TitleTests.Child (popup.gameObject, "Pilot", typeof (MenuButton)).GetComponent<MenuButton> ());
				var gasha = Wire.Make<GashaManager> ("gashaPopupPrefab", popup.gameObject);
				gasha.UpdateView (Evmelio.Manager.ApiManager.GetResponse<Evmelio.Api.User.Index> ());
				gasha.OnBtnGashaClick ();
				Host.RunUntilIdle (300);

				// Single picks the one GashaPopup active in the hierarchy and fails if there is
				// none or more than one.
				var shown = Object.FindObjectsOfType<GashaPopup> ().Single (p => p.gameObject.activeInHierarchy);
				Assert.True (gasha.badgeObj.activeSelf);
				Assert.Equal ("2", shown.msBadgeCount.text);
				var cells = shown.uiGrid.GetComponentsInChildren<GashaPopupCell> ();
				Assert.Equal (2, cells.Length);
				Assert.Equal ("x3", cells [0].goldMedalLabel.text);
				// The period's from and to times come out as month/day hour:minute, with the year
				// and seconds dropped.
				Assert.Equal ("01/02 10:00～02/03 09:30", cells [0].periodLabel.text);
				cells [1].OnPressedCell ();
				Host.RunUntilIdle (300);
				Assert.Equal ("WebView", Host.ScenesRequested.Last ());
				// The loaded URL holds the second draw's path followed by a dummy query parameter.
				Assert.Contains ("/shop/gacha/play/2?dummy=", WebViewController.LoadingURL);
			}
		}
	}
}
