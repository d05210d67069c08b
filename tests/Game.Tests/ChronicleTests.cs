/*
 * Drives the Chronicle scene's ChronicleManager through its server calls. Start resets the host,
 * empties the captured exception list and the ApiManager URL cache, clears the scene-load
 * arguments, points GameConfig.ServerDomain at a fresh FakeServer and loads the scene. Each test
 * registers canned JSON answers, builds the state controllers, cameras and prefabs the manager
 * reads by field name, and pumps frames. The animator's state-machine callbacks are called by
 * hand. The asserts then check the logged exceptions, the requests the server recorded and which
 * state objects are active.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using Evmelio.Chronicle;
using Evmelio.Manager;
using Evmelio.Mission;
using FenvaTo;
using UnityEngine;
using Xunit;
using STATE = Evmelio.Chronicle.ChronicleManager.STATE;

namespace Game.Tests
{
	/// <summary>
	/// Implements IDisposable because xunit disposes each test's class instance after the test,
	/// which clears the URL cache once more after the test's server is gone.
	/// </summary>
	public class ChronicleTests : System.IDisposable
	{
		// ApiManager keeps each API's URL from its first call; a test's server goes with the test.
		public static void ForgetApiUrls ()
		{
			((IDictionary)typeof (Evmelio.Manager.ApiManager).GetField ("_ApiUrlDic", BindingFlags.Static | BindingFlags.NonPublic).GetValue (null)).Clear ();
		}

		public void Dispose () { ForgetApiUrls (); }

		/// <summary>
		/// Static, so the one log hook below feeds it for every test; Start empties it and each
		/// test asserts it is still empty.
		/// </summary>
		static readonly System.Collections.Generic.List<string> Errors = new System.Collections.Generic.List<string> ();

		static ChronicleTests ()
		{
			// Kept in the static constructor so the handler is added once rather than once per
			// test instance; only LogType.Exception is recorded, so errors and warnings the game
			// logs do not fail these tests.
			Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) Errors.Add (text + stack); };
		}

		/// <summary>
		/// The resets come before the server is made and the scene loaded, so cached URLs, load
		/// arguments and exceptions from an earlier test cannot leak in; the caller disposes the
		/// returned server through using.
		/// </summary>
		static FakeServer Start ()
		{
			Host.Reset ();
			Errors.Clear ();
			ForgetApiUrls ();
			// The scene is opened without arguments (LoadTargetControl keeps those of the last load).
			typeof (LoadTargetControl).GetField ("_Args", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
			var server = new FakeServer ();
			GameConfig.ServerDomain = server.Url;
			TitleTests.LoadingPopup ();
			// The footer that the top scenes slide in.
			Evmelio.Manager.ApiManager.SetResponse<Evmelio.Api.User.Index> (null);
			UnityEngine.SceneManagement.SceneManager.LoadScene ("Chronicle");
			Wire.Make<CommonMenuManagerForAll> ();
			return server;
		}

		[Fact]
		public void StartGoesToTheSceneTheServerNamesAndHidesTheFirst ()
		{
			using (FakeServer server = Start ()) {
				server.On ("/api/event/chronicle/index", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"next_action\":4}");
				// camTargetStates and camTargetTransforms are parallel arrays: index 0 pairs
				// STATE_001 with cam1 and index 1 pairs STATE_006 with cam6. The first state is
				// made directly under cam1, so its statePrefabs slot is null.
				Transform cam1 = new GameObject ("Cam001").transform, cam6 = new GameObject ("Cam006").transform;
				var first = Wire.Make<ChronicleState001Controller> ("_state", STATE.STATE_001);
				first.transform.SetParent (cam1);
				GameObject prefab6 = Resources.Load<GameObject> ("Prefabs/Chronicle/state_006");
				// The controller is added to the loaded prefab asset itself, so the copy made from
				// it under cam6 carries a ChronicleState006Controller, which the asserts look for.
				Wire.Set (prefab6.AddComponent<ChronicleState006Controller> (), "_state", STATE.STATE_006);
				var manager = Wire.Make<ChronicleManager> ("camTargetStates", new [] { STATE.STATE_001, STATE.STATE_006 },
					"camTargetTransforms", new [] { cam1, cam6 }, "statePrefabs", new GameObject[] { null, prefab6 });
				var animator = Wire.Get<Animator> (manager, "_animator");
				// The animator controller's behaviour, which the manager's Start wires to itself.
				var machine = new StateMachine { manager = manager };
				Host.RunUntilIdle (200);
				machine.OnStateEnter (animator, default (AnimatorStateInfo), 0);
				Host.RunUntilIdle (200);

				first.OnStartClick ();
				Assert.Equal (6, animator.GetInteger ("state"));
				// The enter and exit pair stands in for the animator passing into the state that
				// OnStartClick set to 6; only after it is the state_006 copy expected to be active
				// and the first state hidden.
				machine.OnStateEnter (animator, default (AnimatorStateInfo), 0);
				machine.OnStateExit (animator, default (AnimatorStateInfo), 0);
				Host.RunUntilIdle (200);

				Assert.True (Errors.Count == 0, string.Join ("\n", Errors));
				// Single requires exactly one index request; its body is percent-decoded before
				// the with_units search.
				Assert.Contains ("with_units", Uri (server.Requests.Single (r => r.Key.EndsWith ("/api/event/chronicle/index")).Value));
				Assert.NotNull (cam6.GetChild (0).GetComponent<ChronicleState006Controller> ());
				Assert.True (cam6.GetChild (0).gameObject.activeSelf);
				Assert.False (first.gameObject.activeSelf);
			}
		}

		// The mission the server creates for the chosen stage: its forces go on the board and Next comes on.
		[Fact]
		public void MissionTheServerCreatesHasItsForcesOnTheBoardAndNextOn ()
		{
			using (FakeServer server = Start ()) {
				// The {0} marker is filled with string.Replace because string.Format would reject
				// the JSON's own braces; the two copies become forces 1 and 2.
				string force = "{\"force_id\":{0},\"group_id\":{0},\"leader_unit\":1,\"units\":[{\"life\":9}],\"force_skill\":{\"id\":0}}";
				server.On ("/api/event/chronicle/create/0/0/", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"forces\":[" + force.Replace ("{0}", "1") + "," + force.Replace ("{0}", "2") + "]}");
				new GameObject ("Main Camera") { tag = "MainCamera" }.AddComponent<Camera> ();
				Wire.Set (GridsManager.Instance, "_cellPrefab", Wire.Make<HexCell> ());
				// The leader's figure is on file already, so it is not rendered again.
				Wire.Make<MSIsometricManager> ("TEST_MSID", new int[0]);
				string figures = Application.dataPath + "/../IsometricTextures";
				System.IO.Directory.CreateDirectory (figures);
				System.IO.File.WriteAllBytes (figures + "/1.png", new byte[0]);
				var sf = Wire.Make<SpriteForce> ("_model", null, "_m_direction", null);
				sf.gameObject.AddComponent<Animator> ();
				Wire.Make<EventMissionManager> ("m_directionPrefab", null, "SpriteForcePrefab", sf);
				Transform cam1 = new GameObject ("Cam001").transform, cam100 = new GameObject ("Cam100").transform;
				GameObject prefab100 = Resources.Load<GameObject> ("Prefabs/Chronicle/state_100");
				var state100 = prefab100.AddComponent<ChronicleState100Controller> ();
				Wire.Set (state100, "_state", STATE.STATE_100);
				Wire.Set (state100, "NextButton", TitleTests.Child (prefab100, "Next", typeof (UIButton)).GetComponent<UIButton> ());
				var manager = Wire.Make<ChronicleManager> ("camTargetStates", new [] { STATE.STATE_001, STATE.STATE_100 },
					"camTargetTransforms", new [] { cam1, cam100 }, "statePrefabs", new GameObject[] { null, prefab100 });
				var machine = new StateMachine { manager = manager };
				Host.RunUntilIdle (200);

				// An Area and Stage with default ids make the request path create/0/0/, the one
				// answered above.
				Wire.Make<Evmelio.Chronicle.State005.MissionStartButton> ("_areaData", new Evmelio.Api.Events.Chronicle.Area (), "_stageData", new Evmelio.Api.Events.Chronicle.Stage ()).OnClick ();
				Frames.Until (() => cam100.childCount > 0);
				machine.OnStateEnter (null, default (AnimatorStateInfo), 0);
				machine.OnStateExit (null, default (AnimatorStateInfo), 0);
				Host.RunUntilIdle (300);

				System.IO.Directory.Delete (figures, true);
				Assert.True (Errors.Count == 0, string.Join ("\n", Errors));
				Assert.True (cam100.GetChild (0).Find ("Next").GetComponent<UIButton> ().enabled);
				var grids = GridsManager.Instance;
				// Sorting the occupied cells fixes their order, so the forces must fill exactly
				// one ALLY and one ENEMY cell, with ALLY sorting first.
				Assert.Equal (new [] { OCC_TYPE.ALLY, OCC_TYPE.ENEMY }, grids.FlatHexGrid.Select (p => grids.FlatHexPointToHexCell (p).Occupant).Where (o => o != OCC_TYPE.NOBODY).OrderBy (o => o));
			}
		}

		// The mission start asks the server for the area and stage of the stage that was chosen.
		[Fact]
		public void MissionStartAsksForTheChosenAreaAndStage ()
		{
			using (FakeServer server = Start ()) {
				var stage = Wire.Make<Evmelio.Chronicle.State005.StageButton> ("_areaData", new Evmelio.Api.Events.Chronicle.Area { area_id = 3 }, "_stageData", new Evmelio.Api.Events.Chronicle.Stage { stage_id = 5 });
				var controller = Wire.Make<ChronicleState005Controller> ("_topStageButton", stage);

				controller.OnStartMission ();
				Frames.Until (() => server.Requests.Count > 0);

				// The request goes unanswered, so the screen's listener is taken off here.
				((IDictionary)typeof (ApiManager).GetField ("_ResponseEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue (null)).Remove (typeof (Evmelio.Api.Events.Chronicle.Create));
				Assert.Equal ("/api/event/chronicle/create/3/5/", server.Requests.Single ().Key);
			}
		}

		// A second click before the answer leaves one listener, so the answer changes the state once.
		[Fact]
		public void MissionStartClickedTwiceChangesTheStateOnce ()
		{
			using (FakeServer server = Start ()) {
				server.On ("/api/event/chronicle/create/0/0/", "{\"error\":{\"error_code\":0,\"error_message\":\"\"}}");
				Transform cam1 = new GameObject ("Cam001").transform, cam100 = new GameObject ("Cam100").transform;
				Wire.Make<ChronicleManager> ("camTargetStates", new [] { STATE.STATE_001, STATE.STATE_100 },
					"camTargetTransforms", new [] { cam1, cam100 }, "statePrefabs", new [] { null, new GameObject ("state_100") });
				Host.RunUntilIdle (200);
				int changes = 0;
				Application.LogCallback count = (text, stack, type) => { if (text.StartsWith ("ChangeState: ")) changes++; };
				Application.logMessageReceived += count;

				var button = Wire.Make<Evmelio.Chronicle.State005.MissionStartButton> ("_areaData", new Evmelio.Api.Events.Chronicle.Area (), "_stageData", new Evmelio.Api.Events.Chronicle.Stage ());
				button.OnClick ();
				button.OnClick ();
				// Frames keep running after the first change so a second listener, if one were
				// left, would have time to log a second change.
				Frames.Until (() => changes > 0);
				Host.RunUntilIdle (200);
				// logMessageReceived is static, so a counter left attached would keep counting in
				// later tests.
				Application.logMessageReceived -= count;

				Assert.Equal (1, changes);
			}
		}

		/// <summary>
		/// Uri.UnescapeDataString decodes percent escapes only; a '+' in the body stays a plus.
		/// </summary>
		static string Uri (string body) { return System.Uri.UnescapeDataString (body); }
	}
}
