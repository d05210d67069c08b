/*
 * Runs the title login against a FakeServer: registering returns a nonce, logging in sends it
 * back, and a later tap on the title leads to the asset check, the config check and the load of
 * the server's next scene. MainLoginScript is added to an inactive object so its buttons, collider
 * and logo can be set before it is switched on. The theory checks that a check_config error brings
 * a second login before CreateName is asked for.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LoginTests
	{
		const string Ok = "\"error\":{\"error_code\":0,\"error_message\":\"\"}";

		// check_config answering an error logs in once more before the scene is loaded.
		[Theory]
		[InlineData (0, 1)]
		[InlineData (1, 2)]
		public void RegistersLogsInAndTopTapLoadsTheServersNextScene (int configError, int logins)
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				// A release build sets no pages' host: the version check goes to the server domain.
				FenvaTo.GameConfig.ServerDomain = FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				WebViewController.Host = null;
				server.On ("/platform/android/register", "{" + Ok + ",\"login_nonce\":\"N1\"}");
				server.On ("/api/login/android", "{" + Ok + ",\"next_scene\":\"unity:CreateName\"}");
				server.On ("/checkAsset/android", "{" + Ok + "}");
				server.On ("/check_config", "{\"error\":{\"error_code\":" + configError + ",\"error_message\":\"\"},\"error_control\":0}");
				TitleTests.LoadingPopup ();
				new GameObject ("GAWDebugGUI").AddComponent<GAWDebugGUI> ();
				var go = new GameObject ("LoginObject");
				go.SetActive (false);
				var login = go.AddComponent<MainLoginScript> ();
				login.boxcolider = go.AddComponent<BoxCollider> ();
				login.termButton = Wire.Make<UIButton> ();
				login.accountTransButton = Wire.Make<UIButton> ();
				Wire.Set (login, "_goLogo30th", new GameObject ("Logo"));
				go.SetActive (true);
				Host.RunUntilIdle (600);

				// The login request's body carries the nonce from the register reply, and no scene
				// is asked for until the title is tapped.
				Assert.Contains (server.Requests, r => r.Key == "/api/login/android" && r.Value.Contains ("login_nonce=N1"));
				Assert.Empty (Host.ScenesRequested);
				login.StartScene ();
				Host.RunUntilIdle (600);
				Assert.Contains (server.Requests, r => r.Key == "/checkAsset/android");
				// One login when check_config answers error code 0, two when it answers 1.
				Assert.Equal (logins, server.Requests.Count (r => r.Key == "/api/login/android"));
				Assert.Equal ("CreateName", Host.ScenesRequested.Last ());
			}
		}
	}
}
