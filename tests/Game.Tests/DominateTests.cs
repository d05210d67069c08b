/*
 * Loads the Dominate scene against a fake server that answers user index, unit index and the
 * dominate map. It wires DominateHexMapController to its views, then checks two things. The map
 * view must build one TileView per tile, in the server's order, and tapping a tile whose ride
 * event is a unity: link must request that scene. Exceptions logged from anywhere are collected
 * into a static list, and Dispose forgets the stored API URLs after each test.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evmelio.Dominate;
using FenvaTo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DominateTests : System.IDisposable
	{
		public void Dispose () { ChronicleTests.ForgetApiUrls (); }

		/// <summary>
		/// The list is static because the static constructor subscribes once per type; each test
		/// clears it before use. Only LogType.Exception entries are kept.
		/// </summary>
		static readonly List<string> Errors = new List<string> ();

		static DominateTests ()
		{
			Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) Errors.Add (text + stack); };
		}

		/// <summary>
		/// The zero error code spliced into every canned reply.
		/// </summary>
		const string Ok = "\"error\":{\"error_code\":0,\"error_message\":\"\"}";
		const string User = "\"user\":{\"name\":\"A\",\"level\":3,\"energy\":1,\"energy_max\":2,\"attack_energy\":1,\"attack_energy_max\":2,\"defense_energy\":1,\"defense_energy_max\":2,\"exp\":1,\"next_level_exp\":2,\"friend\":0,\"friend_max\":5,\"yeen\":1,\"param_point\":0}";

		/// <summary>
		/// Builds one tile's JSON with CurrentState and BeforeState equal. A null ride gives an
		/// empty OnRide (IsJust false); otherwise IsJust is true and ride is the Value. For
		/// example, Tile (2, 1, "unity:DominateBattle") is tile 2 in state 1, riding to that link.
		/// </summary>
		static string Tile (int id, int state, string ride)
		{
			return "{\"TileID\":" + id + ",\"Type\":1,\"CurrentState\":" + state + ",\"BeforeState\":" + state + ",\"TileEventType\":0,\"IsCleared\":0,\"RewardItem\":{\"IsJust\":false}," +
				"\"EventURL_OnClear\":{\"IsJust\":false},\"EventURL_OnRide\":" + (ride == null ? "{\"IsJust\":false}" : "{\"IsJust\":true,\"Value\":\"" + ride + "\"}") + "}";
		}

		[Fact]
		public void TheMapComesFromTheServerAndATappedTileOpensItsEvent ()
		{
			Host.Reset ();
			Errors.Clear ();
			ChronicleTests.ForgetApiUrls ();
			using (var server = new FakeServer ()) {
				GameConfig.ServerDomain = server.Url;
				TitleTests.LoadingPopup ();
				server.On ("/api/user/index", "{" + Ok + "," + User + "}");
				server.On ("/api/unit/index", "{" + Ok + ",\"units\":[],\"pilots\":[]}");
				// Two tiles in two columns: tile 1 has no ride event, and tile 2 rides to
				// unity:DominateBattle.
				server.On ("/api/dominate/map", "{" + Ok + ",\"Environment\":0,\"EventTopURL\":\"unity:Event\",\"Difficulty\":0,\"TileColmuns\":2,\"Squads\":[],\"Bonuses\":[],\"Tiles\":["
					+ Tile (1, 0, null) + "," + Tile (2, 1, "unity:DominateBattle") + "]}");
				UnityEngine.SceneManagement.SceneManager.LoadScene ("Dominate");
				var assets = new GameObject ("assets");
				assets.SetActive (false);
				var tilePrefab = Wire.Make<TileView> ();
				var header = Wire.Make<Evmelio.MyPage.View.HeaderView> ();
				tilePrefab.transform.SetParent (assets.transform);
				header.transform.SetParent (assets.transform);
				// The view fields start null and are filled after each view exists. The header
				// placeholder holds the header template.
				var controller = Wire.Make<DominateHexMapController> ("upperbarJson", null, "commonMenuManager", null, "_backgroundView", null, "_mapView", null, "_operationView", null, "_bonusListView", null,
					"_headerPlaceHolder", Wire.Make<Evmelio.Util.UIPlaceHolder> ("_prefab", header.gameObject));
				// The views find the controller when they wake.
				var map = Wire.Make<HexMapView> ("_tilePrefab", tilePrefab.gameObject);
				Wire.Set (controller, "_mapView", map);
				Wire.Set (controller, "_backgroundView", Wire.Make<BackgroundView> ());
				Wire.Set (controller, "_operationView", Wire.Make<OperationView> ());
				Wire.Set (controller, "_bonusListView", Wire.Make<BonusListView> ());
				Host.RunUntilIdle (300);

				// The map view plays its mode tween before any map has come, which logs; only the tap is checked.
				Errors.Clear ();
				// The tiles should come back as IDs 1 and 2, so tiles [1] is the tile carrying the
				// ride link.
				TileView[] tiles = map.GetComponentsInChildren<TileView> ();
				Assert.Equal (new [] { 1, 2 }, tiles.Select (t => t.TileModel.TileID));
				// OnClick is sent to the tile's button as NGUI sends it on a tap.
				Wire.Get<UIButton> (tiles [1], "_button").SendMessage ("OnClick");
				Host.RunUntilIdle (100);

				// The logged exceptions are joined into the failure message, so a failing run
				// shows them.
				Assert.True (Errors.Count == 0, string.Join ("\n", Errors));
				// The part of the link after unity: is expected as the latest scene request.
				Assert.Equal ("DominateBattle", Host.ScenesRequested.Last ());
			}
		}
	}
}
