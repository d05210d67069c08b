using System.Collections.Generic;
using System.Linq;
using Evmelio.Api.Common;
using Evmelio.Manager;
using Evmelio.Mission;
using Gamelogic.Grids;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ApiTests
	{
		// A field of the form that the request to the path posted.
		static string Form (FakeServer server, string path, string field)
		{
			// Single throws unless exactly one recorded request ends with the path, so a repeated
			// or missing post fails the test here.
			string body = server.Requests.Single (r => r.Key.EndsWith (path)).Value;
			// Takes the one "field=" pair and URL-decodes what follows. For example, a body of
			// "input=%7B%22k%22%3A1%7D" with field "input" skips 6 characters and yields {"k":1}.
			return System.Net.WebUtility.UrlDecode (body.Split ('&').Single (f => f.StartsWith (field + "=")).Substring (field.Length + 1));
		}

		static System.Text.Json.JsonElement Json (string text)
		{
			return System.Text.Json.JsonDocument.Parse (text).RootElement;
		}

		[Fact]
		public void StartRequestPostsInputAndHandsParsedResponseToListener ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				server.On ("/api/news/index/2", "{\"error\":{\"error_code\":0},\"nonce\":\"n1\",\"page\":2,\"max_page\":5,\"news_list\":[{\"id\":7,\"title\":\"Hi\"}]}");
				Evmelio.Api.News.Index got = null;
				ApiManager.AddResponseListener<Evmelio.Api.News.Index> (r => got = (Evmelio.Api.News.Index)r);
				// The argument array is added to the path, which is why the reply is registered
				// under /api/news/index/2.
				ApiManager.StartRequest<Evmelio.Api.News.Index> (new Dictionary<string, object> { { "k", 1 } }, new object[] { 2 }, false);
				Host.RunUntilIdle (300);

				Assert.Equal (1, Json (Form (server, "news/index/2", "input")).GetProperty ("k").GetInt32 ());
				Assert.Equal (2, got.page);
				Assert.Equal ("Hi", got.news_list [0].title);
				// The parsed response is kept, and GetResponse returns that same instance that was
				// handed to the listener.
				Assert.Same (got, ApiManager.GetResponse<Evmelio.Api.News.Index> ());
				Assert.Equal ("n1", ApiManager.Nonce);
			}
		}

		[Theory]
		[InlineData (205, null, false)]
		[InlineData (205, 205, true)]
		public void ErrorResponseGoesToErrorPopupUnlessSuppressed (int code, int? suppressed, bool handedOn)
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				server.On ("/api/rebuild/index", "{\"error\":{\"error_code\":" + code + ",\"error_message\":\"m\"}}");
				ResponseBase got = null;
				ApiManager.AddResponseListener<Evmelio.Api.Rebuild.Index> (r => got = r);
				// The last argument lists error codes that go to the listeners instead of the
				// popup; null suppresses none, so code 205 then shows the popup.
				ApiManager.StartRequest<Evmelio.Api.Rebuild.Index> (null, null, false, true, false, true, suppressed.HasValue ? new [] { suppressed.Value } : null);
				Host.RunUntilIdle (300);

				Assert.Equal (handedOn, got != null);
				// The popup is found by its instance name, as a cloned prefab.
				Assert.Equal (!handedOn, GameObject.Find ("ErrorPopupPrefab(Clone)") != null);
			}
		}

		[Fact]
		public void GridsManagerPlacesEveryCellAndPathsAroundOccupiedCells ()
		{
			Host.Reset ();
			var grids = new GameObject ("GridsManager").AddComponent<GridsManager> ();
			// The grid clones this cell for every point, so it is wired in before Create.
			Wire.Set (grids, "_cellPrefab", Wire.Make<HexCell> ());
			grids.transform.position = new Vector3 (40f, 0f, 25f);
			bool created = false;
			GridsManager.Create (10, 10, () => created = true);
			Host.RunUntilIdle (300);

			Assert.True (created);
			Assert.Equal (105, grids.FlatHexGrid.Count ());
			foreach (FlatHexPoint point in grids.FlatHexGrid) {
				HexCell cell = grids.FlatHexPointToHexCell (point);
				Assert.Equal (point, cell.coordinates);
				// Each cell's world position maps back to its own point, even with the manager
				// moved off the origin.
				Assert.Equal (point, grids.Vector3ToFlatHexPoint (cell.transform.position));
			}
			// A path leads to the nearest free neighbour of the target, start cell included.
			var path = GridsManager.GetBestApproach (new FlatHexPoint (0, 0), new FlatHexPoint (0, 4), false).ToList ();
			// The path ends at (0,3), the free neighbour of (0,4) nearest the start.
			Assert.Equal (new [] { new FlatHexPoint (0, 0), new FlatHexPoint (0, 1), new FlatHexPoint (0, 2), new FlatHexPoint (0, 3) }, path);
			GridsManager.SetOccupant (new FlatHexPoint (0, 2), OCC_TYPE.ENEMY);
			path = GridsManager.GetBestApproach (new FlatHexPoint (0, 0), new FlatHexPoint (0, 4), false).ToList ();
			Assert.DoesNotContain (new FlatHexPoint (0, 2), path);
			// With (0,2) taken, the detour adds one step to the path.
			Assert.Equal (5, path.Count);
			// Planned (calculated) occupancy is a separate layer.
			Assert.Equal (4, GridsManager.GetBestApproach (new FlatHexPoint (0, 0), new FlatHexPoint (0, 4), true).Count ());
			// Enemies spawn at the first free fixed point.
			GridsManager.SetOccupant (GridsManager.FHPOINT_LOWERLEFT, OCC_TYPE.ALLY);
			// Lower-left is taken, so the next fixed point, upper-left, is chosen.
			Assert.Equal (GridsManager.FHPOINT_UPPERLEFT, GridsManager.GetRandomEnemyCell ().coordinates);
		}

		// With every player spawn cell taken there is no cell to give, and the search ends.
		[Fact]
		public void GridsManagerGivesNoPlayerCellWhenAllSpawnCellsAreTaken ()
		{
			Host.Reset ();
			var grids = new GameObject ("GridsManager").AddComponent<GridsManager> ();
			Wire.Set (grids, "_cellPrefab", Wire.Make<HexCell> ());
			GridsManager.Create (10, 10);
			Host.RunUntilIdle (300);
			foreach (FlatHexPoint point in grids.FlatHexGrid)
				GridsManager.SetOccupant (point, OCC_TYPE.ALLY);

			// The search runs on another thread with a 5 s limit, so a search that never ends
			// fails the test instead of hanging the run.
			var search = System.Threading.Tasks.Task.Run (() => GridsManager.GetRandomPlayerCell ());
			Assert.True (search.Wait (5000));
			Assert.Null (search.Result);
		}

		/// <summary>
		/// Puts a force in the manager's unit list, with its team taken from the group id, and
		/// launches it at the cell's local position, as the manager's own turns expect.
		/// </summary>
		static void LaunchForce (EventMissionManager manager, int id, int group, int speed, FlatHexPoint at)
		{
			var force = new Force { force_id = id, group_id = group, action_speed = speed, move = 2, units = new Unit[0] };
			// Wire.Make sets the named private fields in pairs of name and value.
			var sf = Wire.Make<SpriteForce> ("_force", force, "_life", 100, "_m_direction", null);
			sf.team = (OCC_TYPE)group;
			sf.transform.SetParent (manager.transform);
			manager.Units.Add (sf);
			sf.Launch (GridsManager.Instance.FlatHexPointToHexCell (at).transform.localPosition);
		}

		[Fact]
		public void EventMissionPostsBattleOfAdjacentForcesAndKeepsItsResultForTheTurn ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				server.On ("/api/event/chronicle/battle_log", "{\"error\":{\"error_code\":0},\"verify\":1}");
				Wire.Set (GridsManager.Instance, "_cellPrefab", Wire.Make<HexCell> ());
				var direction = Wire.Make<MoveDirection> ("m_gameBoard", null);
				direction.gameObject.AddComponent<UISprite> ();
				var manager = Wire.Make<EventMissionManager> ("m_directionPrefab", direction, "_units", new List<SpriteForce> (), "SpriteForcePrefab", null);
				Wire.LoadingPopup ();
				EventMissionManager.Create (Evmelio.Api.Utils.DecodeJson<Evmelio.Api.Events.Chronicle.Create> ("{\"forces\":[]}"));
				Host.RunUntilIdle (300);
				// The forces at (3,3) and (3,4) are neighbours, and the test expects the speed-20
				// force 101 to be the attacker.
				LaunchForce (manager, 101, 1, 20, new FlatHexPoint (3, 3));
				LaunchForce (manager, 202, 2, 10, new FlatHexPoint (3, 4));

				manager.Next ();
				Host.RunUntilIdle (300);

				var input = Json (Form (server, "battle_log", "input"));
				Assert.Equal (101, input.GetProperty ("attacker_force_id").GetInt32 ());
				Assert.Equal (202, input.GetProperty ("defender_force_ids") [0].GetInt32 ());
				// The manager keeps the reply for the rest of the turn in a private field.
				var kept = Wire.Get<Evmelio.Api.Events.Chronicle.Battle> (manager, "_lastBattleResponse");
				Assert.Equal (1, kept.verify);
				Assert.Same (ApiManager.GetResponse<Evmelio.Api.Events.Chronicle.Battle> (), kept);
			}
		}

		[Fact]
		public void SnsPhotoPostRecordsTextAndPhotoOnTheServer ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				server.On ("/api/viewer_contest/interim_record_twitter", "{\"error\":{\"error_code\":0}}");
				// An account signed in on an earlier run.
				foreach (string key in new [] { "TwitterUserID", "TwitterUserScreenName", "TwitterUserToken", "TwitterUserTokenSecret" })
					PlayerPrefs.SetString (key, "x");
				// The screenshot file holds the bytes 1, 2, 3; their base64 form, "AQID", is what
				// the test expects as photo_data.
				System.IO.File.WriteAllBytes (Wire.Make<SNSController> ().GetScreenShotPath (), new byte[] { 1, 2, 3 });
				var twitter = Wire.Make<SNSTwitterController> ("postMode", SNSTwitterController.PostMode.onlySNS);
				Host.RunUntilIdle (300);
				var popup = Wire.Make<PhotoTweetPopup> ();
				popup.TweetText.text = "hello";
				Wire.Set (twitter, "photoTweetPopup", popup);
				Wire.LoadingPopup ();

				twitter.PostTweet ();
				Host.RunUntilIdle (300);

				// The record is a JSON string inside the input JSON, so it is parsed twice.
				var record = Json (Json (Form (server, "interim_record_twitter", "input")).GetProperty ("interim_record_data").GetString ());
				Assert.Equal ("hello", record.GetProperty ("user_tweet_text").GetString ());
				Assert.Equal ("AQID", record.GetProperty ("photo_data").GetString ());
			}
		}
	}
}
