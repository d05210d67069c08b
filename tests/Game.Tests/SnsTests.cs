/*
 * Posts to the SNS from a web view without signing in, which opens the sign-in popup. Its PIN
 * button fails against a fake server with no route, and a dialog shows the failure. Closing the
 * popup reports "loginPopup" to the end callback.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SnsTests
	{
		[Fact]
		public void PostingWithoutSignInAsksForSignInWhoseRequestFails ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				var twitter = Wire.Make<SNSTwitterController> ();
				var sns = Wire.Make<SNSController> ("_snsTwitterController", twitter);
				string ended = null;

				sns.PostToTwitterInWebView (Wire.Make<WebViewObject> (), name => ended = name);
				var login = Object.FindObjectsOfType<LoginTwitterAccountPopup> ().Single (p => p.name.EndsWith ("(Clone)"));
				// Runs the PIN button's onClick delegates directly; two frames let the failing
				// request finish and open the dialog.
				EventDelegate.Execute (login.PingGetButton.onClick);
				Host.RunFrame ();
				Host.RunFrame ();
				var dialog = Object.FindObjectsOfType<TwitterControllerDialog> ().Single (p => p.name.EndsWith ("(Clone)"));
				Assert.Equal ("PINコードが取得できません.", dialog.DialogText.text);

				EventDelegate.Execute (login.CloseButton.onClick);
				// The close button ends the flow and reports the popup's name to the callback.
				Assert.Equal ("loginPopup", ended);
			}
		}
	}
}
