/*
 * Drives the GP purchase screen against a FakeServer that answers the GP list and, in the second
 * test, the payment check. PaymentScene points the game's server domain at the fake server,
 * registers the list route, builds a cell prefab with a Buy child and makes a GPManager wired to
 * it. Each test then runs frames until idle and asserts on the grid, the alerts logged, the
 * requests the server recorded and what PlayerPrefs holds. Host.Reset starts each test, and the
 * FakeServer is disposed at the end of its using block.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GPTests
	{
		static GPManager PaymentScene (FakeServer server)
		{
			// The domain is set before any request is made, so the list request goes to this
			// server's URL.
			FenvaTo.GameConfig.ServerDomain = server.Url;
			// Two entries priced 120 and 600 and a GPTotal of 30; the first test reads these back
			// through the cells and the GPTotal label.
			server.On ("/api/gp/android/getgplist", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"UserBirthday\":\"2000-01-01\",\"CoinLimit\":-1,\"TotalCoin\":0,\"GPTotal\":30,\"IsGPBonus\":0,"
				+ "\"GPList\":[{\"GP\":100,\"Price\":120,\"GPBundleID\":\"gp100\"},{\"GP\":500,\"Price\":600,\"GPBundleID\":\"gp500\"}]}");
			TitleTests.LoadingPopup ();
			var cell = TitleTests.Wire (TitleTests.Prefab ("GPCell", typeof (GPCell)).GetComponent<GPCell> ());
			TitleTests.Child (cell.gameObject, "Buy", typeof (UIButton));
			return Wire.Make<GPManager> ("CellNormal", cell, "upperbarJson", null);
		}

		[Fact]
		public void ListShowsTheGPAndAnUnpaidBuyEndsInThePurchaseFailedAlert ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				GPManager payment = PaymentScene (server);
				Host.RunUntilIdle (300);

				// Cells are sorted by Price so the assertion does not depend on the order the grid
				// holds them in; cells[1] is then the 600 entry with bundle gp500.
				var cells = Wire.Get<UIGrid> (payment, "GPGrid").GetComponentsInChildren<GPCell> ().OrderBy (c => c.Price).ToList ();
				Assert.Equal (new [] { "gp100", "gp500" }, cells.Select (c => c.GPBundleID));
				Assert.Equal ("[45D8FFFF]所持GP:[-]30", Wire.Get<UILabel> (payment, "GPTotal").text);
				var alerts = new System.Collections.Generic.List<string> ();
				// Only log lines starting with AlertDialog: are kept, so the alert can be compared
				// as text; the handler is removed right after the frames run so later logging adds
				// nothing to this list.
				Application.LogCallback log = (text, stack, type) => { if (text.StartsWith ("AlertDialog:")) alerts.Add (text); };
				Application.logMessageReceived += log;
				// The touch is set to the Buy child of the gp500 cell before the press is sent.
				UICamera.currentTouch = new UICamera.MouseOrTouch { current = cells [1].transform.Find ("Buy").gameObject };
				payment.OnPressedBuyButton ();
				Host.RunUntilIdle (300);
				Application.logMessageReceived -= log;

				// The buy reached the store, which answers that the payment was not made.
				Assert.Equal (new [] { "AlertDialog: GP購入 / The payment was not made." }, alerts);
				// After the failed payment the processing dialog is hidden, no checkPayment
				// request was sent and no purchase JSON was stored.
				Assert.False (Wire.Get<GameObject> (payment, "ProcessingDlg").activeSelf);
				Assert.DoesNotContain (server.Requests, r => r.Key.EndsWith ("checkPayment"));
				Assert.False (PlayerPrefs.HasKey ("android-purchase-json"));
			}
		}

		// A purchase the store reports is kept on the device and sent to the server; only an accepted
		// receipt (status 0 or 1) is dropped, a rejected one stays for the next visit.
		[Theory]
		[InlineData (1, false)]
		[InlineData (2, true)]
		public void ReportedPurchaseIsCheckedByTheServerAndItsReceiptKeptUntilAccepted (int status, bool kept)
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				// checkStatus is the status under test: 1 for a receipt the server accepts, 2 for
				// one it rejects.
				server.On ("/api/gp/android/checkPayment", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"checkStatus\":" + status + "}");
				PaymentScene (server);
				Host.RunUntilIdle (300);
				// The store's purchase report is raised directly, with order id o1 in its JSON and
				// a signature.
				Prime31.GoogleIABManager.ReportPurchase (new Prime31.GooglePurchase { originalJson = "{\"orderId\":\"o1\"}", signature = "sig" });
				Host.RunUntilIdle (300);

				// The request body is URL-encoded, so it is unescaped before looking for the order
				// id; Single also fails unless exactly one checkPayment request was sent.
				Assert.Contains ("o1", System.Uri.UnescapeDataString (server.Requests.Single (r => r.Key.EndsWith ("checkPayment")).Value));
				Assert.Equal (kept, PlayerPrefs.HasKey ("android-purchase-json"));
				// In both cases the game then asks for the Payment scene.
				Assert.Equal ("Payment", Host.ScenesRequested.Last ());
			}
		}
	}
}
