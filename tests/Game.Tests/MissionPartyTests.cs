/*
 * Exercises the mission, league and tournament party screens against a fake server. Helpers build
 * the scene objects each screen looks up: unit icons, six-slot parties, the console, the unit
 * scroll view, labels and the save button. PartyScreen then makes the manager of the requested
 * type, with the common fields set and the test's extra fields appended. Each test registers
 * canned replies for the dock API paths and runs frames until idle. It then drives the screen
 * through its public methods and checks labels, slots and the request bodies the fake server
 * recorded.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MissionPartyTests
	{
		/// <summary>
		/// unit_id is 100 plus the user unit id, so user unit 7 becomes unit 107. total_cost is
		/// what the party total adds up: units 7 and 8 at 15 and 20 give 35.
		/// </summary>
		static string Unit (int id, int cost, int rarity = 3, int series = 1)
		{
			return "{\"user_unit_id\":" + id + ",\"unit_id\":" + (100 + id) + ",\"rarity\":" + rarity + ",\"series\":[{\"series_id\":" + series + "}],\"level\":5,\"max_level\":40,\"ms_type\":1,\"field_type\":1,\"total_cost\":" + cost
				+ ",\"movement\":2.5,\"power\":100,\"attack\":60,\"defense\":40,\"speed\":10,\"pilot_id\":0,\"force_skill\":{\"name\":\"Mega\"},\"sale_price\":10}";
		}

		// A unit icon as its prefab holds it.
		static GameObject Icon (string tag, params System.Type[] scripts)
		{
			// The id label is made first and passed to Wire.Make, which sets DockUnitIcon's
			// _userUnitIdLabel to it; it is then parented under the icon.
			var id = new GameObject ("user_unit_id").AddComponent<UILabel> ();
			var icon = Wire.Make<DockUnitIcon> ("_userUnitIdLabel", id);
			id.transform.SetParent (icon.transform);
			icon.gameObject.AddComponent<DragAndDropDockIconManager> ();
			icon.gameObject.AddComponent<UISprite> ();
			icon.tag = tag;
			icon.transform.SetParent (TitleTests.Prefab ("assets").transform);
			// Each extra script goes both on a Block child and on the icon itself; with no scripts
			// given, Block is created bare.
			TitleTests.Child (icon.gameObject, "Block", scripts);
			foreach (System.Type script in scripts) icon.gameObject.AddComponent (script);
			return icon.gameObject;
		}

		// A party of six slots as the scene (or the league's party prefab) holds it.
		static GameObject Party (GameObject party)
		{
			// Each of the six slots gets a Grid, which holds its unit icons, and an Impossible
			// child. The tests use the A row as front slots and the B row as back slots.
			foreach (string slot in new [] { "A1", "A2", "A3", "B1", "B2", "B3" }) {
				TitleTests.Child (party, "Slot_" + slot + "/Grid", typeof (UIGrid));
				TitleTests.Child (party, "Slot_" + slot + "/Impossible");
			}
			// The cost label sits at CommandRate/total_cost, the path the Total property reads for
			// Party1.
			TitleTests.Child (party, "CommandRate/total_cost", typeof (UILabel));
			TitleTests.Wire (party.AddComponent<PartyUnitCounterScript> ());
			return party;
		}

		// A party screen as its scene holds it: the parties (three, or none for the league's), the console, the unit list.
		static T PartyScreen<T> (int parties, params object[] fields) where T : MissionPartyManager
		{
			// The upper scroll view's Grid holds the parties, and its UICenterOnChild is what the
			// console receives as PartyContainer.
			GameObject grid = TitleTests.Child (new GameObject ("UpperScrollView", typeof (UIPanel), typeof (UIScrollView)), "Grid", typeof (UIGrid), typeof (UICenterOnChild));
			for (int p = 1; p <= parties; p++) Party (TitleTests.Child (grid, "Party" + p));
			// With zero parties, as for the league, nothing is centred on; otherwise the view
			// centres on Party1.
			if (parties > 0) grid.GetComponent<UICenterOnChild> ().CenterOn (grid.transform.Find ("Party1"));
			var console = Wire.Make<DockMissionPartyConsole> ("PartyContainer", grid.GetComponent<UICenterOnChild> ());
			console.name = "Console";
			console.transform.SetParent (new GameObject ("MissionPartySettingRoot").transform);
			TitleTests.Child (console.gameObject, "Label", typeof (UILabel));
			// An existing active UnitPanel is found and reused; one is created only when
			// GameObject.Find returns null.
			foreach (string arrow in new [] { "ArrowSpriteL", "ArrowSpriteR" }) TitleTests.Child (GameObject.Find ("UnitPanel") ?? new GameObject ("UnitPanel"), arrow);
			foreach (string label in new [] { "MapWeapon", "LeaderSkill", "Cost", "MovementRate" }) TitleTests.Child (new GameObject (label), "Label", typeof (UILabel));
			// The unit list's template is a plain icon tagged MSListIcon, while the slot icons
			// (upIconPrefab) are tagged AtkIcon and carry MissionDownIconScript.
			new GameObject ("UnitScrollView", typeof (UIPanel), typeof (UIDraggablePanel2)).GetComponent<UIDraggablePanel2> ().TemplatePrefab = Icon ("MSListIcon");
			TitleTests.Child (new GameObject ("PageTitle"), "Title", typeof (UILabel));
			new GameObject ("ListManager", typeof (IconManager), typeof (SortManager));
			foreach (string tag in new [] { "LabelSort", "LabelInfo" }) new GameObject (tag, typeof (UILabel)).tag = tag;
			new GameObject ("DockImageManager", typeof (DockImage));
			// Child returns the Label child, so the Save object is taken back through the label's
			// parent.
			GameObject save = TitleTests.Child (new GameObject ("Save", typeof (UIButton)), "Label", typeof (UILabel)).transform.parent.gameObject;
			GameObject list = TitleTests.Child (new GameObject ("Bottom"), "List", typeof (UIScrollView));
			// Fields are name and value pairs; the caller's fields, such as pvpPage or
			// apiPathIndex, are appended after the common ones.
			var screen = Wire.Make<T> (new object[] { "upIconPrefab", Icon ("AtkIcon", typeof (MissionDownIconScript)), "saveButton", save.GetComponent<UIButton> (), "bottomScrollView", list.GetComponent<UIScrollView> (),
				"upperbarJson", null, "commonMenuManager", null }.Concat (fields).ToArray ());
			screen.name = "MissionPartyManager";
			return screen;
		}

		/// <summary>
		/// Reads the first party's cost label, which shows total over limit: 15 plus 20 over
		/// attack_energy_max 50 gives "35/50".
		/// </summary>
		static UILabel Total { get { return GameObject.Find ("Party1/CommandRate/total_cost").GetComponent<UILabel> (); } }

		// A party over the command limit is shown red and can't be saved; once within it, the changed party is saved
		// with each unit at its slot's position and the screen is loaded again.
		[Fact]
		public void APartyOverTheCostIsRefusedAndOneWithinItIsSentWithItsSlots ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				TitleTests.LoadingPopup ();
				// The flag is set before the screen loads; the test later relies on the reply's
				// units being stored, because GetUnitByUnitUserId("9") must find unit 9.
				DockResponseManager.needToGetUnitsData = true;
				const string empty = ",\"leader_unit\":0,\"units\":{\"forward\":[],\"back\":[]}}";
				// Party 1 has unit 7 at the front and unit 8 at the back, for 15 plus 20 equals
				// 35, within the limit of 50; parties 2 and 3 are empty.
				server.On ("/api/dock/mission", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"user\":{\"attack_energy_max\":50},\"units\":[" + Unit (7, 15) + "," + Unit (8, 20) + "," + Unit (9, 30) + "],\"pilots\":[],"
					+ "\"party\":[{\"party_no\":1,\"leader_unit\":7,\"units\":{\"forward\":[7],\"back\":[8]}},{\"party_no\":2" + empty + ",{\"party_no\":3" + empty + "],\"mission_parties\":[{\"units\":[]},{\"units\":[]},{\"units\":[]}]}");
				server.On ("/api/dock/mission_unit", "{\"error\":{\"error_code\":0,\"error_message\":\"\"}}");
				MissionPartyManager party = PartyScreen<MissionPartyManager> (3);
				Host.RunUntilIdle (300);
				Assert.Equal ("35/50", Total.text);
				// Save stays disabled right after loading, even though the party is within the
				// limit.
				Assert.False (party.saveButton.isEnabled);

				// A unit dropped in the second front slot, then one taken out of the back, as the icons' drag does.
				NGUITools.AddChild (GameObject.Find ("Party1/Slot_A2/Grid"), party.upIconPrefab).GetComponent<DockUnitIcon> ().CreateMSIcon (DockResponseManager.GetUnitByUnitUserId ("9"));
				// SetParty reads the slots again and recomputes the total and the save state; the
				// test calls it after each change.
				party.SetParty ();
				// An over-limit total is wrapped in red colour markup and save stays off.
				Assert.Equal ("[ff0000]65[-]/50", Total.text);
				Assert.False (party.saveButton.isEnabled);
				GameObject back = GameObject.Find ("Party1/Slot_B1/Grid").transform.GetChild (0).gameObject;
				back.tag = "Untagged";
				NGUITools.Destroy (back);
				party.SetParty ();
				// With unit 8 (cost 20) gone, 15 plus 30 gives 45, within 50, so save is enabled.
				Assert.Equal ("45/50", Total.text);
				Assert.True (party.saveButton.isEnabled);

				party.SendConfirmRequest ();
				Host.RunUntilIdle (300);
				string body = server.Requests.Single (r => r.Key == "/api/dock/mission_unit").Value;
				// The body is form-encoded: the input field is picked out, its six-character
				// "input=" prefix is dropped, plus signs become spaces and the rest is
				// percent-decoded.
				string input = System.Uri.UnescapeDataString (body.Split ('&').Single (f => f.StartsWith ("input=")).Substring (6).Replace ('+', ' '));
				// Slot order sets positions: A1 is 1 and A2 is 2, so units 7 and 9 get 1 and 2.
				// The emptied B1 adds no entry, and the empty parties send an empty formation with
				// leader 0.
				Assert.Equal ("[{\"party_no\":1,\"leader_unit\":7,\"formation\":[{\"position\":1,\"ms\":7},{\"position\":2,\"ms\":9}]},{\"party_no\":2,\"leader_unit\":0,\"formation\":[]},{\"party_no\":3,\"leader_unit\":0,\"formation\":[]}]", input);
				// After the save reply, the only scene requested is DockMissionPartySetting.
				Assert.Equal (new [] { "DockMissionPartySetting" }, Host.ScenesRequested);
			}
		}

		// A limited league battle: a party per league party, only the units of its series and rarities to pick from,
		// and the battle's title and rule shown.
		[Fact]
		public void LeaguePartiesListOnlyTheUnitsTheLimitedBattleAllows ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				TitleTests.LoadingPopup ();
				DockResponseManager.needToGetUnitsData = true;
				const string party = ",\"leader_unit\":0,\"units\":{\"forward\":[],\"back\":[]}}";
				// The limit is series 2 and rarity 4 or 5. Unit 7 (rarity 4, series 2) passes,
				// unit 8 fails on series 1 and unit 9 fails on rarity 3, so only 7 is listed.
				server.On ("/api/dock/league", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"user\":{\"attack_energy_max\":50},\"segment_name\":\"Gold\",\"limited\":{\"series_id\":2,\"rarity\":[4,5],\"description\":\"UC only\"},"
					+ "\"units\":[" + Unit (7, 15, 4, 2) + "," + Unit (8, 20, 4, 1) + "," + Unit (9, 30, 3, 2) + "],\"pilots\":[],\"party\":[{\"party_no\":1" + party + ",{\"party_no\":2" + party + "],"
					+ "\"league_parties\":[{\"party_no\":1,\"units\":[]},{\"party_no\":2,\"units\":[]}]}");
				// For the league, the parties come from this prefab, so PartyScreen is asked for
				// zero parties in the upper grid.
				GameObject prefab = Party (TitleTests.Prefab ("LeagueParty"));
				var league = PartyScreen<PvpPartyManager> (0, "pvpPage", true, "apiPathIndex", "/league", "_pfParty", prefab);
				Host.RunUntilIdle (300);

				Assert.Equal (new [] { "7" }, GameObject.Find ("UnitScrollView").GetComponentsInChildren<DockUnitIcon> ().Select (i => i.userUnitId));
				// Party2 with its Slot_B3 exists under the grid, so the prefab was instanced for
				// the second league party too.
				Assert.NotNull (GameObject.Find ("UpperScrollView/Grid/Party2/Slot_B3/Grid"));
				Assert.Equal (new [] { "限定戦部隊編成", "UC only", "Gold" }, new [] { "_leagueTitle", "_seriesTitle", "_segmentName" }.Select (f => Wire.Get<UILabel> (league, f).text));
				// These statics are cleared by hand after the checks so the limit and segment from
				// this reply are not left set.
				DockResponseManager.LimitedConditions = null;
				DockResponseManager.SegmentName = null;
			}
		}

		// The tournament party opens on the saved formation at its positions, and the confirmed one is sent with the
		// scene's time type; the page the server names is opened.
		[Fact]
		public void TournamentPartyShowsTheSavedPositionsAndSendsTheFormationWithTheTimeType ()
		{
			Host.Reset ();
			ChronicleTests.ForgetApiUrls ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				TitleTests.LoadingPopup ();
				// The private static _Args of LoadTargetControl is set to "2" by reflection, and
				// the sent formation carries it as time_type 2.
				typeof (LoadTargetControl).GetField ("_Args", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue (null, "2");
				server.On ("/api/dock/tournament", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"user\":{\"attack_energy_max\":50},\"units\":[" + Unit (7, 15) + "," + Unit (8, 20) + "],\"pilots\":[],"
					+ "\"party\":[],\"mission_parties\":[],\"tournament_parties\":[{\"power\":300,\"units\":[{\"position\":1,\"ms_unit_id\":7,\"pilot_unit_id\":0},{\"position\":5,\"ms_unit_id\":8,\"pilot_unit_id\":0}]}]}");
				server.On ("/api/dock/tournament_unit", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"url\":\"/tournament/entry\"}");
				var tournament = PartyScreen<TournamentPartyManagerV2> (1, "apiPathIndex", "/tournament");
				Host.RunUntilIdle (300);

				Assert.Equal (new [] { "7", "8" }, new [] { "Slot_A1", "Slot_B2" }.Select (s => GameObject.Find ("Party1/" + s + "/Grid").GetComponentInChildren<DockUnitIcon> ().userUnitId));
				// Units 7 and 8 cost 15 and 20, giving 35 against the limit of 50.
				Assert.Equal ("35/50", Wire.Get<UILabel> (tournament, "totalCostLabel").text);
				Assert.Equal (300, Object.FindObjectOfType<DockMissionPartyConsole> ().power);

				tournament.SendConfirmRequest ();
				Host.RunUntilIdle (300);
				// The whole body is decoded without picking out a field, so the formation is
				// checked with Contains.
				string body = System.Uri.UnescapeDataString (server.Requests.Single (r => r.Key == "/api/dock/tournament_unit").Value);
				Assert.Contains ("[{\"formation\":[{\"position\":1,\"ms\":7,\"pilot\":0},{\"position\":5,\"ms\":8,\"pilot\":0}],\"time_type\":2}]", body);
				// The reply's url leads to WebView, which must be the last scene requested.
				Assert.Equal ("WebView", Host.ScenesRequested.Last ());
			}
		}
	}
}
