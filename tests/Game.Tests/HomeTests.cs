/*
 * Exercises the home page's HomeSceneManager against a FakeServer that answers the user index and
 * the unit index. MyPage sets the server and asset bundle domains to the server, registers the two
 * routes with the given user index reply and makes the manager with an upper bar. The tests assert
 * on the labels and footer marks filled from the reply, on a 303 reply that leads to the server's
 * next scene, and, with no server, on how EventBadgeCounter counts unread banners.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class HomeTests
	{
		/// <summary>
		/// The user fields shared by the replies; only the name is asserted.
		/// </summary>
		const string User = "\"user\":{\"name\":\"Amuro\",\"level\":3,\"energy\":10,\"energy_max\":20,\"attack_energy\":1,\"attack_energy_max\":2,\"defense_energy\":1,\"defense_energy_max\":2,\"exp\":5,\"next_level_exp\":9,\"friend\":0,\"friend_max\":5,\"yeen\":100,\"param_point\":0}";

		static HomeSceneManager MyPage (FakeServer server, string index)
		{
			FenvaTo.GameConfig.ServerDomain = FenvaTo.GameConfig.AssetBundleDomain = server.Url;
			server.On ("/api/user/index", index);
			server.On ("/api/unit/index", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"units\":[]}");
			TitleTests.LoadingPopup ();
			return Wire.Make<HomeSceneManager> ("upperbarJson", TitleTests.UpperBar ());
		}

		[Fact]
		public void MyPageRequestsUserIndexAndShowsUserLeaderAndBadges ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				// Two events and a footer with gacha 1 and dock 0: the event badge should read 2,
				// the gacha mark show and the dock mark stay hidden.
				HomeSceneManager home = MyPage (server, "{\"error\":{\"error_code\":0,\"error_message\":\"\"}," + User
					+ ",\"leader_info\":{\"unit_id\":12,\"pilot_id\":0},\"event_info\":{\"events\":[{\"id\":5},{\"id\":6}]},\"campaigns\":[],\"footer_status\":{\"gacha\":1,\"dock\":0}}");
				Host.RunUntilIdle (300);

				// IsEnd is true here, where the page is filled, and false in the 303 test, where
				// it is not.
				Assert.True (home.IsEnd ());
				Assert.Equal ("Amuro", home.upperbarJson.name.text);
				Assert.Equal ("2", home.eventManager.badgeCnt.text);
				Assert.True (home.commonMenuManager.gashaEventGameobject.activeSelf);
				Assert.False (home.commonMenuManager.dockEventGameobject.activeSelf);
			}
		}

		// A banner opened in the event list no longer counts as unread, whether the home page reads the reply as a
		// dictionary or as the typed index.
		[Fact]
		public void OpenedBannersLeaveTheUnreadCountOfEitherFormOfTheReply ()
		{
			Host.Reset ();
			string reply = "{\"event_info\":{\"events\":[{\"id\":5},{\"id\":6}]},\"campaigns\":[{\"id\":7}]}";
			// Event 5 and campaign 7 are marked read before counting, which leaves one unread
			// event (6) and no unread campaign.
			EventBadgeCounter.setRead (EventBadgeCounter.BannerType.EventObject, "5");
			EventBadgeCounter.setRead (EventBadgeCounter.BannerType.CampaignObject, "7");

			// The same reply is read once as a MiniJSON dictionary and once decoded into the typed
			// index, and both counters must give 1 event and 0 campaigns.
			foreach (EventBadgeCounter counter in new [] { new EventBadgeCounter ((System.Collections.IDictionary)MiniJSON.Json.Deserialize (reply)),
					new EventBadgeCounter (Evmelio.Api.Utils.DecodeJson<Evmelio.Api.User.Index> (reply)) })
				Assert.Equal (new [] { 1, 0 }, new [] { counter.countEvent, counter.countCampaign });
		}

		// 303 sends a user whose tutorial is not done to the scene that the server names, before the page is filled.
		[Fact]
		public void MyPageSeeOtherGoesToTheServersNextScene ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				// Error code 303 with next_scene unity:Tutorial_ugui; the scene asked for is the
				// name after the unity: prefix.
				HomeSceneManager home = MyPage (server, "{\"error\":{\"error_code\":303,\"error_message\":\"\"},\"next_scene\":\"unity:Tutorial_ugui\"}");
				Host.RunUntilIdle (300);

				// Comparing the whole list checks that the tutorial is the only scene asked for.
				Assert.Equal (new [] { "Tutorial_ugui" }, Host.ScenesRequested);
				Assert.False (home.IsEnd ());
			}
		}
	}
}
