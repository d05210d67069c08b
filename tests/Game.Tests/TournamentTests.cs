using System.Collections.Generic;
using Evmelio.Api.Tournament;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TournamentTests
	{
		// A bracket row as the scene holds it: two user items, each with its shadow and lines.
		static TournamentBattleItem BattleItem (GameObject parent, string name)
		{
			var item = TitleTests.Child (parent, name, typeof (TournamentBattleItem)).GetComponent<TournamentBattleItem> ();
			foreach (string user in new [] { "_user", "_vsUser" })
				Wire.Set (item, user, TitleTests.Wire (TitleTests.Child (item.gameObject, user, typeof (TournamentUserItem)).GetComponent<TournamentUserItem> ()));
			return item;
		}

		/// <summary>
		/// Builds one battle's JSON. log serves as both its id and its log_battle_id, and names
		/// come out as "R" + round and "U" + user id.
		/// </summary>
		static string Battle (int round, int position, int user, int vs, int win, int open, int log)
		{
			return "{\"id\":" + log + ",\"round_num\":" + round + ",\"round_name\":\"R" + round + "\",\"position\":" + position + ",\"is_win\":" + win + ",\"can_open\":" + open + ",\"log_battle_id\":" + log
				+ ",\"user\":{\"user_id\":" + user + ",\"name\":\"U" + user + "\",\"level\":5,\"leader_unit_id\":3001},\"vs_user\":{\"user_id\":" + vs + ",\"name\":\"U" + vs + "\",\"level\":4,\"leader_unit_id\":3002}}";
		}

		[Fact]
		public void BracketShowsTheOpenBattlesOpensTheEventPageAndReplaysTheChosenBattle ()
		{
			Host.Reset ();
			TitleTests.LoadingPopup ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				// The scene's sounds come from the asset server, which is not this one.
				FenvaTo.GameConfig.AssetBundleDomain = "http://assets.game-server.example";
				// Two round-one battles: the first is won and open with log 41, the second is
				// closed with log 42. Only the first one's log is served.
				server.On ("/api/tournament/info", "{\"error\":{\"error_code\":0},\"url\":\"/event/t\",\"tournament_battles\":[" + Battle (1, 1, 1, 2, 1, 1, 41) + "," + Battle (1, 2, 3, 4, 0, 0, 42) + "]}");
				server.On ("/api/tournament/battle_log/41", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"battle\":{}}");

				var root = new GameObject ("Tournament");
				// Kept inactive while wiring, so the manager's Awake and OnEnable don't run before
				// its fields are set.
				root.SetActive (false);
				var scene = root.AddComponent<TournamentSceneManager> ();
				scene.commonMenuManager = TitleTests.Wire (TitleTests.Child (root, "CommonMenu", typeof (CommonMenuManager)).GetComponent<CommonMenuManager> ());
				scene.textureProvider = TitleTests.Child (root, "Textures", typeof (ItemTextureProvider)).GetComponent<ItemTextureProvider> ();
				var items = new List<TournamentBattleItem> ();
				for (int i = 0; i < 7; i++) items.Add (BattleItem (root, "Battle" + i));
				Wire.Set (scene, "_battleItems", items);
				foreach (string button in new [] { "_best32Button", "_best8Button", "_best2Button" })
					Wire.Set (scene, button, TitleTests.Wire (TitleTests.Child (root, button, typeof (TournamentButton)).GetComponent<TournamentButton> ()));
				TitleTests.Wire (scene);
				scene.popupPrefab = TitleTests.Prefab ("TournamentPopup", typeof (TournamentPopup), typeof (Animator)).GetComponent<TournamentPopup> ();
				scene.popupPrefab.animator = scene.popupPrefab.GetComponent<Animator> ();
				root.SetActive (true);
				Host.RunUntilIdle (300);

				Assert.Equal ("/api/tournament/info", server.Requests [0].Key);
				// Row 0 holds the open battle; row 1, the battle with can_open 0, stays hidden.
				Assert.True (items [0].gameObject.activeSelf);
				Assert.False (items [1].gameObject.activeSelf);
				Assert.Equal ("R1", Wire.Get<UILabel> (scene, "_roundOneLabel").text);
				Assert.Equal ("U1", Wire.Get<UILabel> (Wire.Get<TournamentUserItem> (items [0], "_user"), "_name").text);

				scene.OnPressedEventTop ();
				Host.RunUntilIdle (300);
				// The event page is the info's url under the web view host, with a query after it.
				Assert.StartsWith (WebViewController.Host + "/event/t?", WebViewController.LoadingURL);

				items [0].OnClickPlayBattle ();
				// One frame lets the confirm popup appear before it is looked up.
				Host.RunFrame ();
				Object.FindObjectOfType<TournamentPopup> ().OnPressedDesitionBtn ();
				Host.RunUntilIdle (300);
				Assert.Contains (server.Requests, r => r.Key == "/api/tournament/battle_log/41");
				// The event page asked for the WebView scene; the replay then asks for Battle.
				Assert.Equal (new [] { "WebView", "Battle" }, Host.ScenesRequested);
			}
		}

		/// <summary>
		/// Round 1: 1 beats 2 and 3 beats 4. Round 2: 1 beats 3. Round 3 is not open, so round 2 is
		/// the latest open round. Only user 1 won it; 2 fell in round 1 and 3 in round 2.
		/// </summary>
		[Theory]
		[InlineData (1, true)]
		[InlineData (2, false)]
		[InlineData (3, false)]
		public void OnlyTheWinnersOfTheLatestOpenRoundStayAlive (int userId, bool alive)
		{
			Host.Reset ();
			var item = BattleItem (new GameObject ("Bracket"), "Battle");
			var battles = new List<TournamentBattle> ();
			foreach (int[] b in new [] { new [] { 1, 1, 2, 1, 1 }, new [] { 1, 3, 4, 1, 1 }, new [] { 2, 1, 3, 1, 1 }, new [] { 3, 1, 3, 0, 0 } })
				battles.Add (new TournamentBattle { round_num = b [0], user = new UserMinimum { user_id = b [1] }, vs_user = new UserMinimum { user_id = b [2] }, is_win = b [3], can_open = b [4] });
			var shown = new TournamentBattle { user = new UserMinimum { user_id = userId }, vs_user = new UserMinimum { user_id = 99 } };
			GameObject shadow = Wire.Get<GameObject> (Wire.Get<TournamentUserItem> (item, "_user"), "_shadow");
			// Starts hidden so the assertion sees only what SetUserAliveInfo sets. A shown shadow
			// marks a fallen user.
			shadow.SetActive (false);
			item.SetUserAliveInfo (shown, battles);
			Assert.Equal (!alive, shadow.activeSelf);
		}
	}
}
