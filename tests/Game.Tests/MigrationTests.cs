/*
 * Drives the Login scene's account transfer screen against a FakeServer. Screen points the game at
 * the server and builds an InheritanceManager with its ten step components. Each test then calls
 * step methods, runs frames until the manager's state moves, and checks the active step, its
 * labels, the request bodies and the scene asked for. A static log handler collects exceptions
 * into Errors so every test can assert that none were thrown while frames ran.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evmelio.Migration;
using FenvaTo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MigrationTests : System.IDisposable
	{
		/// <summary>
		/// xUnit disposes the class instance after each test, so the next test does not start with
		/// API URLs kept from this test's server.
		/// </summary>
		public void Dispose () { ChronicleTests.ForgetApiUrls (); }

		/// <summary>
		/// Exception text with its stack trace; static because the handler that fills it is
		/// attached once, and Screen clears it at the start of each test.
		/// </summary>
		static readonly List<string> Errors = new List<string> ();

		static MigrationTests ()
		{
			// Attached in the static constructor so it is registered once; only LogType.Exception
			// entries are kept, so ordinary log lines do not fail a test.
			Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) Errors.Add (text + stack); };
		}

		/// <summary>
		/// The success error block (error_code 0), spliced into each canned JSON answer.
		/// </summary>
		const string Ok = "\"error\":{\"error_code\":0,\"error_message\":\"\"}";

		// The transfer screen of the Login scene: the manager and its ten steps in order.
		static InheritanceManager Screen (FakeServer server)
		{
			Host.Reset ();
			Errors.Clear ();
			ChronicleTests.ForgetApiUrls ();
			GameConfig.ServerDomain = server.Url;
			TitleTests.LoadingPopup ();
			// Loading Login and running one frame lets the scene's objects wake before the
			// transfer manager is added.
			UnityEngine.SceneManagement.SceneManager.LoadScene ("Login");
			Host.RunFrame ();
			var root = new GameObject ("Inheritance");
			root.SetActive (false);
			var manager = root.AddComponent<InheritanceManager> ();
			// The steps wake with the scene, while the manager is already there.
			typeof (InheritanceManager).GetField ("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, manager);
			// Builds InheritanceState010 through InheritanceState100 by reflection: n*10 formatted
			// as D3 gives 010, 020 … 100, each made through Wire.Make with no arguments, so list
			// index k holds step k+1.
			manager.inheritanceStates = Enumerable.Range (1, 10).Select (n => (InheritanceStateBase)typeof (Wire).GetMethod ("Make")
				.MakeGenericMethod (typeof (InheritanceManager).Assembly.GetType ("Evmelio.Migration.InheritanceState" + (n * 10).ToString ("D3")))
				.Invoke (null, new object[] { new object[0] })).ToList ();
			root.SetActive (true);
			return manager;
		}

		/// <summary>
		/// The publish answer's migration_status picks the step. For example, status 2 leaves
		/// nowState at State020, only inheritanceStates[1] active, and its userIdInput showing
		/// AB12.
		/// </summary>
		[Theory]
		[InlineData (1, InheritanceManager.STATE.State040)]
		[InlineData (2, InheritanceManager.STATE.State020)]
		[InlineData (3, InheritanceManager.STATE.State030)]
		public void IssuingACodeShowsTheStepForTheTransferStatus (int status, InheritanceManager.STATE step)
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				server.On ("/api/user_data_migration_api/publish", "{" + Ok + ",\"code_user_id\":\"AB12\",\"serial_flag\":true,\"migration_status\":" + status + ",\"limit_time\":\"2020/01/04\"}");
				InheritanceManager manager = Screen (server);
				// The code's answer moves the screen on from its first step.
				Frames.Until (() => manager.nowState != InheritanceManager.STATE.State010);
				// Lets the new step finish switching after the state has moved.
				Host.RunUntilIdle (100);

				Assert.True (Errors.Count == 0, string.Join ("\n", Errors));
				Assert.Equal (step, manager.nowState);
				// Exactly one step object is active, and its stateNumber equals the int value of
				// the expected state.
				Assert.Equal (new [] { (int)step }, manager.inheritanceStates.Where (s => s.gameObject.activeSelf).Select (s => s.stateNumber));
				Assert.Equal ("AB12", Wire.Get<UIInput> (manager.inheritanceStates [(int)step - 1], "userIdInput").value);
			}
		}

		[Fact]
		public void TransferInSendsTheTypedCodeTwiceAndRestartsOnTheLogin ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				server.On ("/api/user_data_migration_api/migration_confirm", "{" + Ok + ",\"user_name\":\"Char\",\"user_level\":\"30\"}");
				server.On ("/api/user_data_migration_api/migration", "{" + Ok + "}");
				InheritanceManager manager = Screen (server);
				Host.RunUntilIdle (100);
				// Jumps straight to the code entry step, which is list index 6.
				manager.ChangeState070 ();
				var enter = (InheritanceState070)manager.inheritanceStates [6];
				// Each input calls its step's handler on change, as the scene wires them.
				foreach (var typed in new [] { new [] { "userIdInput", "UserId", "AB12" }, new [] { "passwordInput", "Password", "password1" }, new [] { "captchaInput", "Confirmation", "x7k" } }) {
					UIInput input = Wire.Get<UIInput> (enter, typed [0]);
					// Builds the handler name from the second entry, for example
					// OnChangeActionUserId.
					input.onChange.Add (new EventDelegate (enter, "OnChangeAction" + typed [1]));
					input.value = typed [2];
				}
				// Sends migration_confirm; its answer moves the screen to State080.
				enter.MigrationInputDataCheck ();
				Frames.Until (() => manager.nowState != InheritanceManager.STATE.State070);
				Host.RunUntilIdle (100);
				Assert.Equal (InheritanceManager.STATE.State080, manager.nowState);
				var confirm = (InheritanceState080)manager.inheritanceStates [7];
				Assert.Equal ("【名前】Char", Wire.Get<UILabel> (confirm, "userName").text);

				// Posts /migration; its answer moves the screen to State090 at index 8, whose
				// MigrationAllEnd leads back to Login.
				confirm.SendMigration ();
				Frames.Until (() => manager.nowState != InheritanceManager.STATE.State080);
				Host.RunUntilIdle (100);
				manager.inheritanceStates [8].GetComponent<InheritanceState090> ().MigrationAllEnd ();
				Host.RunUntilIdle (100);

				Assert.True (Errors.Count == 0, string.Join ("\n", Errors));
				// The body is URL-escaped, so it is unescaped before the JSON fragments are
				// matched; EndsWith("/migration") skips the migration_confirm requests.
				string sent = Uri.UnescapeDataString (server.Requests.Last (r => r.Key.EndsWith ("/migration")).Value);
				Assert.Contains ("\"code_user_id\":\"AB12\"", sent);
				Assert.Contains ("\"password\":\"password1\"", sent);
				Assert.Contains ("\"captcha\":\"x7k\"", sent);
				Assert.Equal ("Login", Host.ScenesRequested.Last ());
			}
		}

		// The password step shows the expiry as year/month/day whatever the device culture.
		[Fact]
		public void PasswordStepShowsTheExpiryDateInAnyCulture ()
		{
			Host.Reset ();
			var culture = System.Globalization.CultureInfo.CurrentCulture;
			try {
				// ja-JP is forced so that the assertions hold under a non-invariant culture.
				System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo ("ja-JP");
				using (var server = new FakeServer ()) {
					InheritanceManager manager = Screen (server);
					Host.RunUntilIdle (100);
					manager.ChangeState050 ();
					var step = (InheritanceState050)manager.inheritanceStates [4];
					foreach (var input in new [] { "passwordInput", "confirmationInput" }) {
						UIInput field = Wire.Get<UIInput> (step, input);
						field.onChange.Add (new EventDelegate (step, input == "passwordInput" ? "OnChangeActionPassword" : "OnChangeActionConfirmation"));
						field.value = "password1";
					}
					step.OpenPassCheckDialog ();

					// Literal slashes in the format keep culture date separators out of the
					// expected text.
					string day = System.DateTime.Now.AddDays (3).ToString ("yyyy'/'MM'/'dd");
					// The time limit label ends in /--:-- while viewPeriod carries hours and
					// minutes.
					Assert.Equal (day + "/--:--", Wire.Get<UILabel> (step, "timelimitLabel").text);
					Assert.Matches ("^" + day + "/\\d\\d:\\d\\d$", Wire.Get<UILabel> (step, "viewPeriod").text);
				}
			} finally {
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
		}

		// A refused transfer leaves the user on the confirm step with the session kept for the next try.
		[Fact]
		public void RefusedTransferKeepsTheSessionForTheNextTry ()
		{
			Host.Reset ();
			// Starts with no cookie kept from an earlier test.
			FenvaTo.ServerRequest.ServerRequest.ClearCookie ();
			using (var server = new FakeServer ()) {
				// Every answer sets a sid cookie, which the game must send back on its next
				// request.
				server.Headers ["Set-Cookie"] = "sid=abc; path=/";
				// Error code 1 makes the game show an error popup instead of moving on.
				server.On ("/api/user_data_migration_api/migration", "{\"error\":{\"error_code\":1,\"error_message\":\"wrong\"}}");
				InheritanceManager manager = Screen (server);
				ErrorTests.ErrorPopupPrefab ();
				Host.RunUntilIdle (100);
				// Goes directly to the confirm step, list index 7.
				manager.ChangeState (8, true);
				var confirm = (InheritanceState080)manager.inheritanceStates [7];
				confirm.SendMigration ();
				Frames.Until (() => UnityEngine.Object.FindObjectsOfType<ErrorPopup> ().Any (p => p.IsShowing));
				UnityEngine.Object.FindObjectsOfType<ErrorPopup> ().Single (p => p.IsShowing).OnPressedCloseButton ();
				Host.RunUntilIdle (100);
				confirm.SendMigration ();
				// Waits for the second /migration request to reach the server.
				Frames.Until (() => server.Requests.Count (r => r.Key.EndsWith ("/migration")) == 2);

				Assert.Equal (InheritanceManager.STATE.State080, manager.nowState);
				// Cookies runs parallel to Requests, so the index of the last /migration request
				// picks its Cookie header.
				Assert.Equal ("sid=abc", server.Cookies [server.Requests.FindLastIndex (r => r.Key.EndsWith ("/migration"))]);
				// Clears the stored cookie so later tests do not send it.
				FenvaTo.ServerRequest.ServerRequest.ClearCookie ();
			}
		}
	}
}
