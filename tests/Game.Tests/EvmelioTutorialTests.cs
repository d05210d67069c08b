/*
 * Tutorial flows are driven by calling StateMachine's enter and exit hooks by hand, with a fake
 * server answering API calls and logged exceptions collected in a static list. The tests cover
 * several flows. One reloads the tutorial after the first battle from the unit saved in
 * PlayerPrefs. Another opens a talk flow from another flow's end. A third has asset managers drop
 * pending loads when destroyed, and the last claims the start bonus. Dispose forgets the stored
 * API URLs after each test.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evmelio.Common;
using Evmelio.Tutorial;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EvmelioTutorialTests : System.IDisposable
	{
		public void Dispose () { ChronicleTests.ForgetApiUrls (); }

		/// <summary>
		/// The list is static because the static constructor subscribes once per type; each test
		/// clears it first.
		/// </summary>
		static readonly List<string> Errors = new List<string> ();

		static EvmelioTutorialTests ()
		{
			Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) Errors.Add (text + stack); };
		}

		const string Ok = "\"error\":{\"error_code\":0,\"error_message\":\"\"}";

		[Fact]
		public void BackFromTheFirstBattleTheSavedUnitIsReloadedAndTheServersNextStateFollows ()
		{
			Host.Reset ();
			Errors.Clear ();
			ChronicleTests.ForgetApiUrls ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				TitleTests.LoadingPopup ();
				server.On ("/api/adventure/get_tutorial_adventure", "{" + Ok + ",\"tutorial_adventure_data\":[]}");
				// The server's unit carries user_unit_id 77, the same ID saved on the device
				// below.
				server.On ("/api/tutorial/user_unit", "{" + Ok + ",\"unit\":[{\"user_unit_id\":77,\"unit_id\":3180}]}");
				// The device kept the unit chosen before the battle; the battle left its log, and the scene is loaded back at state 030.
				PlayerPrefs.SetString (TutorialNewManager.PREFS_UNIT_ID, "77");
				// A canned battle log whose next_scene ends in 050; the test expects the flow to
				// finish in state 50.
				Evmelio.Manager.ApiManager.SetResponse (Evmelio.Api.Utils.DecodeJson<Evmelio.Api.Tutorial.BattleLog> ("{" + Ok + ",\"next_scene\":\"unity:Tutorial_ugui:050\"}"));
				// Sets LoadTargetControl's private static _Args to 030, as if the scene had been
				// loaded with that target. The animator is expected to reach state 30 after the
				// shutter.
				typeof (LoadTargetControl).GetField ("_Args", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, "030");
				var animator = new GameObject ("Animator").AddComponent<Animator> ();
				// The talk window's prefab holds the animator that its Awake finds.
				var talk = Wire.Make<TalkController> ();
				Wire.Set (talk, "animator", talk.gameObject.AddComponent<Animator> ());
				// TargetStates 10, 30 and 50 line up with the three view controllers assigned
				// below. The controllers this flow never uses are left null.
				var manager = Wire.Make<TutorialNewManager> ("_animator", animator, "TalkController", talk, "TargetStates", new [] { 10, 30, 50 }, "FakeDockController", null, "limitBreakController", null, "reinforcementController", null);
				var views = new BaseStateViewController[] { Wire.Make<TutorialState010Controller> ("thisViewer", null), Wire.Make<TutorialState030Controller> (), Wire.Make<TutorialState050Controller> () };
				// The views start inactive, so the final check shows that entering state 50 turned
				// its view on.
				foreach (var view in views) view.gameObject.SetActive (false);
				manager.ViewControllers = views;
				var machine = new StateMachine { manager = manager };
				// The shutter is read from the manager before frames run, so its callback can be
				// watched.
				var shutter = Wire.Get<TutorialShutterTrigger> (manager, "Shutter");
				Host.RunUntilIdle (10);
				machine.OnStateEnter (animator, default (AnimatorStateInfo), 0);
				// The story's answer closes the shutter.
				Frames.Until (() => Wire.Get<UnityEngine.Events.UnityAction> (shutter, "shutterCallback") != null);
				Host.RunUntilIdle (100);
				// The shutter's close animation calls back at its end.
				shutter.ShutterOpenCloseback ();
				Frames.Until (() => animator.GetInteger ("state") == 30);
				Host.RunUntilIdle (100);
				Assert.Equal (30, animator.GetInteger ("state"));
				// Entering and leaving state 30 runs the step that posts the saved unit and moves
				// on to 50.
				machine.OnStateEnter (animator, default (AnimatorStateInfo), 0);
				machine.OnStateExit (animator, default (AnimatorStateInfo), 0);
				Host.RunUntilIdle (100);

				Assert.True (Errors.Count == 0, string.Join ("\n", Errors));
				// The request body is URL-encoded. Once unescaped, it must carry the unit ID 77
				// read from PlayerPrefs.
				Assert.Contains ("\"user_unit_id\":77", System.Uri.UnescapeDataString (server.Requests.Single (r => r.Key.EndsWith ("/api/tutorial/user_unit")).Value));
				Assert.Equal (77, TutorialNewManager.GetUnitData ().user_unit_id);
				Assert.Equal (50, animator.GetInteger ("state"));
				Assert.True (views [2].gameObject.activeSelf);
			}
		}

		// A talk flow whose end opens the next flow on the same window: the next flow keeps its image and reports its own end.
		[Fact]
		public void AFlowOpenedAtTheEndOfAnotherShowsItsImageAndReportsItsEnd ()
		{
			Host.Reset ();
			var talk = Wire.Make<TalkController> ();
			Wire.Set (talk, "animator", talk.gameObject.AddComponent<Animator> ());
			var flow = new GameObject ("TalkFlow").AddComponent<TalkFlowController> ();
			GameObject first = new GameObject ("First"), second = new GameObject ("Second");
			bool ended = false;
			// The first flow's end callback opens the second flow on the same talk controller, so
			// the second starts while the first is finishing. The ended flag is set only by the
			// second flow's end.
			flow.OpenTalkFlow ("A", new [] { first }, new [] { "one" }, () => flow.OpenTalkFlow ("A", new [] { second }, new [] { "two" }, () => ended = true, talk), talk);
			for (int line = 0; line < 2; line++) {
				talk.StartDialogue ();
				for (int i = 0; i < 30; i++) Host.RunFrame ();
				talk.SetNextLine ();
				if (line == 0) Assert.True (second.activeSelf);
			}
			Assert.True (ended);
		}

		// The texture holders go with their scene while a texture is still loading: the steps that wait for the loads go on.
		[Fact]
		public void LoadsPendingWhenTheTextureHolderGoesNoLongerCount ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				// The null casts pick each manager's SetTexture overload; no target is needed
				// because only the pending flag is checked. Both isLoad flags must be true right
				// after.
				TutorialAssetsManager.Instance.SetTexture ("card/gasha/gasha_pending.png", (UnityEngine.UI.Image)null);
				Evmelio.DockV2.DockV2AssetsManager.Instance.SetTexture ("card/gasha/gasha_pending_v2.png", (UITexture)null);
				Assert.True (TutorialAssetsManager.isLoad && Evmelio.DockV2.DockV2AssetsManager.isLoad);
				// Destroying each manager at once, as a scene change would, must clear its isLoad
				// flag.
				Object.DestroyImmediate (TutorialAssetsManager.Instance.gameObject);
				Object.DestroyImmediate (Evmelio.DockV2.DockV2AssetsManager.Instance.gameObject);
				Assert.False (TutorialAssetsManager.isLoad);
				Assert.False (Evmelio.DockV2.DockV2AssetsManager.isLoad);
			}
		}

		[Fact]
		public void StartBonusClaimsTheClearedMissionsAndTheAllClearRewardThenShowsThem ()
		{
			Host.Reset ();
			Errors.Clear ();
			ChronicleTests.ForgetApiUrls ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				TitleTests.LoadingPopup ();
				// Bonus 1 is cleared and unsent, bonus 2 is not cleared, and all-clear entry 99 is
				// complete and unsent. So send_present should claim 1 and 99 but not 2.
				server.On ("/api/start_bonus/index", "{" + Ok + ",\"notices\":[],\"top_image\":\"1\",\"start_bonus\":["
					+ "{\"start_bonus_id\":1,\"img\":\"1\",\"is_cleard\":1,\"is_send_present\":0,\"bonus\":[]},{\"start_bonus_id\":2,\"img\":\"2\",\"is_cleard\":0,\"is_send_present\":0,\"bonus\":[]}],"
					+ "\"complete\":[{\"start_bonus_id\":99,\"is_complete\":1,\"is_send_present\":0,\"bonus\":[]}]}");
				server.On ("/api/adventure/get_startbonus_adventure", "{" + Ok + ",\"startbonus_adventure_data\":[]}");
				server.On ("/api/start_bonus/send_present", "{" + Ok + "}");
				var animator = new GameObject ("Animator").AddComponent<Animator> ();
				var talk = Wire.Make<TalkController> ();
				Wire.Set (talk, "animator", talk.gameObject.AddComponent<Animator> ());
				// TargetStates 10 and 20 match the two view controllers assigned below.
				var manager = Wire.Make<Evmelio.Tutorial.StartBonus.StartBonusManager> ("_animator", animator, "TalkController", talk, "TargetStates", new [] { 10, 20 });
				var views = new BaseStateViewController[] { Wire.Make<Evmelio.Tutorial.StartBonus.StartBonusState010Controller> (), Wire.Make<Evmelio.Tutorial.StartBonus.StartBonusState020Controller> () };
				foreach (var view in views) view.gameObject.SetActive (false);
				manager.ViewControllers = views;
				Host.RunUntilIdle (10);
				new StateMachine { manager = manager }.OnStateEnter (animator, default (AnimatorStateInfo), 0);
				// Three answers in turn, then the claimed rewards' state.
				Frames.Until (() => animator.GetInteger ("state") == 20);
				Host.RunUntilIdle (300);

				Assert.True (Errors.Count == 0, string.Join ("\n", Errors));
				// The body is URL-encoded; once unescaped, it must list IDs 1 and 99 together.
				Assert.Contains ("\"start_bonus_id\":[1,99]", System.Uri.UnescapeDataString (server.Requests.Single (r => r.Key.EndsWith ("/api/start_bonus/send_present")).Value));
				Assert.Equal (20, animator.GetInteger ("state"));
				// The state data stored for state 20 under RewardListKey lists the claimed cleared
				// missions. It holds only 1, not the all-clear entry 99.
				var claimed = (List<Evmelio.Api.StartBonus.StartBonus>)StateHandler.GetStateData (20, "RewardListKey");
				Assert.Equal (new [] { 1 }, claimed.Select (b => b.start_bonus_id));
			}
		}
	}
}
