/*
 * Plans and sends a mission turn on a hex board built in memory. Board sets the SceneMissionScript
 * static instance by reflection and decodes a mission reply with the given forces and action
 * order. It builds the main UI and the turn-order bar, supplies the unit models through Resources,
 * and activates the board last with its prefabs set. The test then calls NextTurn and reads the
 * actions posted to the execute endpoint.
 */
using System.Linq;
using System.Reflection;
using FenvaTo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MissionTests
	{
		/// <summary>
		/// The id is used as the force id, the leader and the single unit's id; group separates the
		/// two sides, 1 and 2 in the test.
		/// </summary>
		static string Force (int id, int group, int x, int y, int move)
		{
			return "{\"force_id\":" + id + ",\"group_id\":" + group + ",\"leader_unit\":" + id + ",\"position\":{\"x\":" + x + ",\"y\":" + y + "},\"move\":" + move + ",\"action_speed\":5,\"command\":1"
				+ ",\"units\":[{\"force_unit_id\":1,\"position\":1,\"unit_id\":" + id + ",\"life\":100,\"max_life\":100,\"strength\":10}],\"force_skill\":{\"id\":0},\"effect_symbols\":[0,0,0,0]}";
		}

		// The turn order bar of the mission screen's prefab: six slots of forces.
		static void TurnBar (UIMissionMainScript ui)
		{
			UIInfoTurnScript bar = ui.m_uiInfoTurn;
			bar.m_uiMissionMain = ui;
			// The bar gets one force position, two colours and six turn slots.
			bar.forcePosition = new Vector3[1];
			bar.forceColor = new [] { Color.blue, Color.red };
			bar.turnEndObject = TitleTests.Child (bar.gameObject, "End");
			bar.turnMainObject = new GameObject[6];
			for (int i = 0; i < 6; i++) {
				// Each of the six slots gets textures, sprites, labels and a tweened bar at fixed
				// child paths.
				GameObject slot = bar.turnMainObject [i] = TitleTests.Child (bar.gameObject, "T" + i, typeof (UISprite), typeof (UIDragScrollView), typeof (UIButtonMessage), typeof (UITurnOrderItemScript));
				foreach (string path in new [] { "ms_thu", "Pilot" }) TitleTests.Child (slot, path, typeof (UITexture));
				foreach (string path in new [] { "HP/hp_bar", "mini_base/0", "mini_base/1", "mini_base/2", "mini_base/3", "mini_base/4", "mini_base/5", "SkillIcon/Atk", "SkillIcon/Def", "SkillIcon/Rng", "SkillIcon/Spd" }) TitleTests.Child (slot, path, typeof (UISprite));
				foreach (string path in new [] { "Skill_n/Label_05", "Skill_n/Label_10" }) TitleTests.Child (slot, path, typeof (UILabel));
				TitleTests.Child (slot, "Skill/hp_bar", typeof (UISprite), typeof (TweenColor));
			}
		}

		// The mission screen as its scene holds it, with the board that it starts once the mission is loaded.
		static GameBoard Board (string forces, string order)
		{
			var camera = new GameObject ("Main Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera> ();
			var mission = new GameObject ("Mission");
			// The mission object stays inactive, so its scripts do not start while being filled.
			mission.SetActive (false);
			var scene = mission.AddComponent<SceneMissionScript> ();
			// The private static m_instance is set by reflection so that code reaching the scene
			// through it finds this one.
			typeof (SceneMissionScript).GetField ("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, scene);
			// The area is 5 by 6 cells, it is turn 1, and the action order comes from the caller.
			scene.m_missionResponse = Evmelio.Api.Utils.DecodeJson<Evmelio.Api.Mission.Main.Index> ("{\"error\":{\"error_code\":0},\"user\":{\"name\":\"A\",\"energy\":30,\"energy_max\":30,\"next_level_exp\":9},\"mission\":{\"area_x\":5,\"area_y\":6,\"turn\":1,\"status\":0,\"use_energy\":0,"
				+ "\"action_order\":" + order + ",\"moved\":[]},\"forces\":[" + forces + "],\"items\":[]}");
			var ui = scene.m_missionMainUI = TitleTests.Wire (TitleTests.Child (mission, "MainUI", typeof (UIMissionMainScript)).GetComponent<UIMissionMainScript> ());
			ui.m_actionAttackButton = TitleTests.Child (ui.gameObject, "Attack", typeof (UIButton));
			ui.m_actionStandButton = TitleTests.Child (ui.gameObject, "Stand", typeof (UIButton));
			ui.m_uiInfoTurn = TitleTests.Child (ui.gameObject, "Turn", typeof (UIInfoTurnScript)).GetComponent<UIInfoTurnScript> ();
			ui.m_uiInfoTurn.m_scrollView = TitleTests.Child (ui.gameObject, "Turn/Scroll", typeof (UIPanel), typeof (UIScrollView)).GetComponent<UIScrollView> ();
			TurnBar (ui);
			Wire.Set (scene, "m_upBar", TitleTests.UpperBar ());
			scene.UPBar.Create (scene.m_missionResponse.user);
			foreach (string model in new [] { "MSPrefab001", "MSPrefabE001" })
				Resources.Supplied ["Prefabs/Mission/" + model] = TitleTests.Child (TitleTests.Prefab (model), "Tex", typeof (UITexture), typeof (Animator)).transform.parent.gameObject;
			var unit = TitleTests.Prefab ("Unit", typeof (GameUnit)).GetComponent<GameUnit> ();
			unit.m_selectMarkerObject = TitleTests.Child (unit.gameObject, "Select");
			unit.m_lockonMarkerObject = TitleTests.Child (unit.gameObject, "Lockon");
			TitleTests.Child (unit.gameObject, "Tex", typeof (UITexture));
			var holder = new GameObject ("GameBoard");
			holder.SetActive (false);
			var board = holder.AddComponent<GameBoard> ();
			board.cellPrefab = TitleTests.Wire (TitleTests.Prefab ("Cell", typeof (HexCell)).GetComponent<HexCell> ());
			board.unitPrefab = unit;
			board.m_directionPrefab = TitleTests.Prefab ("Direction", typeof (MoveDirection), typeof (UISprite)).GetComponent<MoveDirection> ();
			board.cameraControl = Wire.Make<GameCamera> ("boardData", board);
			board.m_hexAllowPrefab = TitleTests.Prefab ("Arrow");
			// Activating the holder last starts the board once every prefab field is set.
			holder.SetActive (true);
			return board;
		}

		// Each force in action order walks its move range toward the nearest enemy; a force that ends beside its
		// target attacks, and the turn is sent with the planning up to that attack.
		[Theory]
		[InlineData (1, "{\"force_id\":11,\"action_type\":\"move\",\"action_data\":{\"x\":0,\"y\":1}},{\"force_id\":22,\"action_type\":\"move\",\"action_data\":{\"x\":0,\"y\":4}}]")]
		[InlineData (2, "{\"force_id\":11,\"action_type\":\"move\",\"action_data\":{\"x\":0,\"y\":2}},{\"force_id\":22,\"action_type\":\"move\",\"action_data\":{\"x\":0,\"y\":3}},{\"force_id\":22,\"action_type\":\"attack\",\"action_data\":{\"target\":11}}]")]
		public void NextTurnPlansEachForcesMoveAndSendsTheTurnToTheServer (int move, string actions)
		{
			Host.Reset ();
			TitleTests.LoadingPopup ();
			ErrorTests.ErrorPopupPrefab ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				// The execute route answers with an error code, and the test expects exactly one
				// execute request.
				server.On ("/api/mission/main/execute/", "{\"error\":{\"error_code\":1,\"error_message\":\"stop\"}}");
				// The forces start at x 0, y 0 and y 5. With move 1, force 11 goes to y 1 and
				// force 22 to y 4, three cells apart, so there is no attack. With move 2 they
				// reach y 2 and y 3, which are adjacent, so force 22 attacks force 11.
				GameBoard board = Board (Force (11, 1, 0, 0, move) + "," + Force (22, 2, 0, 5, move), "[11,22]");
				// Runs frames until idle so the board is laid out before NextTurn.
				Host.RunUntilIdle (100);
				board.NextTurn ();
				Host.RunUntilIdle (300);

				// The execute path is matched with Contains, and the body is percent-decoded
				// before the actions are searched.
				string sent = System.Uri.UnescapeDataString (server.Requests.Single (r => r.Key.Contains ("execute")).Value);
				Assert.Contains ("\"actions\":[" + actions, sent);
			}
		}
	}
}
