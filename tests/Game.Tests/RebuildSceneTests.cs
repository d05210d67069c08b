/*
 * Loads the rebuild scene against a fake server and drives it through its animator states. One
 * test taps a dock slot and checks which state its status opens. The other sends a rebuild start
 * that fails once and is retried, then checks the posted units and the return to state 100.
 * Exceptions logged by Unity are gathered in a shared list that each test requires to be empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evmelio.Rebuild;
using FenvaTo;
using UnityEngine;
using Xunit;
using STATE = Evmelio.Rebuild.RebuildSceneManager.STATE;

namespace Game.Tests
{
	public class RebuildSceneTests : System.IDisposable
	{
		/// <summary>
		/// xUnit disposes the class after each test, so API URLs cached by one test don't reach the
		/// next.
		/// </summary>
		public void Dispose () { ChronicleTests.ForgetApiUrls (); }

		static readonly List<string> Errors = new List<string> ();

		static RebuildSceneTests ()
		{
			// Subscribed once per process; Scene clears the list so each test sees only its own
			// exceptions.
			Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) Errors.Add (text + stack); };
		}

		const string Ok = "\"error\":{\"error_code\":0,\"error_message\":\"\"}";
		const string User = "\"user\":{\"name\":\"A\",\"level\":3,\"energy\":1,\"energy_max\":2,\"attack_energy\":1,\"attack_energy_max\":2,\"defense_energy\":1,\"defense_energy_max\":2,\"exp\":1,\"next_level_exp\":2,\"friend\":0,\"friend_max\":5,\"yeen\":1,\"param_point\":0}";

		// The rebuild scene as it loads after home: the manager, its animator, the upper bar and the title state's view.
		static RebuildSceneManager Scene (FakeServer server, string rebuild)
		{
			Host.Reset ();
			Errors.Clear ();
			ChronicleTests.ForgetApiUrls ();
			GameConfig.ServerDomain = server.Url;
			TitleTests.LoadingPopup ();
			server.On ("/api/user/index", "{" + Ok + "," + User + "}");
			server.On ("/api/unit/index", "{" + Ok + ",\"units\":[],\"pilots\":[]}");
			// The rebuild index reply always carries five units of rank 1, whatever rebuild list
			// the caller passes; its timestamp is what comp_date is compared against.
			server.On ("/api/rebuild/index", "{" + Ok + ",\"timestamp\":\"20200101000000\",\"max_rebuild_no\":4,\"is_rebuild\":true," +
				"\"rebuild\":" + rebuild + ",\"units\":[" + string.Join (",", Enumerable.Range (1, 5).Select (i => "{\"user_unit_id\":" + i + ",\"rank\":1}")) + "],\"items\":[]}");
			// Seeds the API manager with the user index reply before the scene loads.
			Evmelio.Manager.ApiManager.SetResponse (Evmelio.Api.Utils.DecodeJson<Evmelio.Api.User.Index> ("{" + Ok + "," + User + "}"));
			UnityEngine.SceneManagement.SceneManager.LoadScene ("Rebuild");
			var animator = new GameObject ("Animator").AddComponent<Animator> ();
			animator.runtimeAnimatorController = new RuntimeAnimatorController ();
			var manager = Wire.Make<RebuildSceneManager> ("_animator", animator, "_upperBar", TitleTests.UpperBar ());
			var slot = Resources.Load<GameObject> ("Prefabs/Rebuild/RebuildSlot");
			// The loaded slot prefab gets its RebuildSlot component here, so the state 100
			// controller spawns slots that answer OnClick.
			slot.AddComponent<RebuildSlot> ();
			// The state 100 controller is parented under the manager's _stackT, where the manager
			// finds its state screens.
			Wire.Make<RebuildState100Controller> ("_state", STATE.STATE_100, "_prefab", slot).transform.SetParent (Wire.Get<Transform> (manager, "_stackT"));
			Host.RunUntilIdle (300);
			return manager;
		}

		/// <summary>
		/// Status 0 opens state 210. With status 1, the timestamp 20200101000000 is compared with
		/// comp_date: a comp_date an hour later opens 410, one an hour earlier opens 510.
		/// </summary>
		[Theory]
		[InlineData (0, "", 210)]
		[InlineData (1, "2020-01-01 01:00:00", 410)]
		[InlineData (1, "2019-12-31 23:00:00", 510)]
		public void ASlotOpensTheStateForItsStatusAndKeepsItsDock (int status, string compDate, int state)
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				var manager = Scene (server, "[{\"rebuild_no\":1,\"status\":0},{\"rebuild_no\":2,\"status\":" + status + ",\"comp_date\":\"" + compDate + "\"}]");
				RebuildSlot[] slots = manager.GetComponentsInChildren<RebuildSlot> ();
				Assert.Equal (2, slots.Length);

				slots [1].OnClick ();

				Assert.True (Errors.Count == 0, string.Join ("\n", Errors));
				Assert.Equal (state, Wire.Get<Animator> (manager, "_animator").GetInteger ("state"));
				// The tapped slot is the second, rebuild_no 2, and the manager keeps it as the
				// selected dock.
				Assert.Equal (2, RebuildSceneManager.GetSelectedBuildNo ());
			}
		}

		[Fact]
		public void ARetriedStartSendsTheFiveChosenUnitsOnceAndReturnsToTheTitle ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				var manager = Scene (server, "[{\"rebuild_no\":1,\"status\":0,\"rebuild_time\":\"60\"}]");
				var assets = new GameObject ("assets");
				// The inactive holder keeps the state 230 prefab dormant until the manager
				// instantiates it.
				assets.SetActive (false);
				var prefab = Wire.Make<RebuildState230Controller> ("_unitIconViews", Enumerable.Range (0, 5).Select (i => Wire.Make<Evmelio.View.UnitIconDetailView> ()).ToArray ());
				prefab.transform.SetParent (assets.transform);
				Wire.Set (prefab, "_state", STATE.STATE_230);
				Resources.Supplied ["Prefabs/Rebuild/state_230"] = prefab.gameObject;
				RebuildSceneManager.SetRebuildNo (1);
				// The five chosen units are stored as state data keyed by "selectedUnits", in the
				// form the state 230 screen reads.
				RebuildSceneManager.SetStateData (STATE.STATE_230, "selectedUnits", new ArrayList { 1L, 2L, 3L, 4L, 5L });
				manager.ChangeState (STATE.STATE_230);
				// The animator's empty controller plays no states, so the state machine's enter
				// and exit are called by hand.
				var machine = new StateMachine { manager = manager };
				machine.OnStateEnter (null, default (AnimatorStateInfo), 0);
				machine.OnStateExit (null, default (AnimatorStateInfo), 0);
				// The fade-in clip's event at its end.
				manager.gameObject.SendMessage ("OnAnimationFinished");
				var screen = manager.GetComponentInChildren<RebuildState230Controller> ();

				screen.RebuildStart ();
				// The server has no answer for it yet: the start fails and the loading popup goes.
				Frames.Until (() => !LoadingManager.Instance.IsLoading);
				Host.RunUntilIdle (100);
				server.On ("/api/rebuild/start", "{" + Ok + "}");
				screen.RebuildStart ();
				Frames.Until (() => Wire.Get<Animator> (manager, "_animator").GetInteger ("state") == 100);
				Host.RunUntilIdle (100);

				// Removed so the supplied prefab doesn't stay in place for later tests.
				Resources.Supplied.Remove ("Prefabs/Rebuild/state_230");
				Assert.True (Errors.Count == 0, string.Join ("\n", Errors));
				string body = System.Uri.UnescapeDataString (server.Requests.Last (r => r.Key.EndsWith ("/api/rebuild/start")).Value);
				// Splitting on "unit_id" gives one more piece than there are matches, so six
				// pieces mean five units in the last start request.
				Assert.Equal (5, body.Split (new [] { "unit_id" }, System.StringSplitOptions.None).Length - 1);
				Assert.Contains ("\"rebuild_no\":1", body);
				Assert.Equal (100, Wire.Get<Animator> (manager, "_animator").GetInteger ("state"));
			}
		}
	}
}
