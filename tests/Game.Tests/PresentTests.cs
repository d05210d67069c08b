/*
 * Runs the present box against a fake server. The list page is served first, and its gift is shown
 * as a row along with the pager text. Tapping the row's receive button posts the gift's id and the
 * list nonce. The list is then fetched again, and a popup reports the received counts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PresentTests
	{
		/// <summary>
		/// Event and campaign sections with empty arrays, appended to the list reply so it carries
		/// both sections.
		/// </summary>
		const string Empty = "\"event_info\":{\"events\":[]},\"campaign_info\":{\"events\":[]}";

		[Fact]
		public void ListShowsGiftsAndReceiveSendsIdWithNonceThenReportsCounts ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				server.On ("/api/present/index/1", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"nonce\":\"n1\",\"page\":1,\"max_page\":2,\"messages\":[{\"type\":8,\"present_id\":1500,\"present_name\":\"資金\",\"present_count\":1,\"user_message_id\":55,\"receivable\":true,\"send_name\":\"運営\"}]," + Empty + "}");
				server.On ("/api/present/receive", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"nonce\":\"n2\",\"recieve_counts\":{\"yeen\":1500,\"unit\":0,\"item\":0,\"friend\":0}}");
				Wire.LoadingPopup ();
				var popup = Wire.Make<PresentPopup> ();
				var screen = Wire.Make<PresentSceneManager> ("_popupPrefab", popup.gameObject, "upperbarJson", null);
				Host.RunUntilIdle (300);

				var items = Object.FindObjectsOfType<PresentItem> ().Where (i => i.data != null).ToList ();
				Assert.Single (items);
				Assert.Equal ("[faa500]資金[-]", Wire.Get<UILabel> (items [0], "_presentName").text);
				// Page 1 and max_page 2 from the list reply are shown as "[1/2]".
				Assert.Equal ("[1/2]", Wire.Get<UILabel> (Wire.Get<PresentPager> (screen, "_pager1"), "_pagerInfo").text);

				items [0].OnClickGetItem ();
				Host.RunUntilIdle (300);

				var receive = server.Requests.Single (r => r.Key == "/api/present/receive").Value;
				// The nonce from the list reply (n1) goes back with the receive post; the receive
				// reply brings a new one (n2).
				Assert.Contains ("post_nonce=n1", receive);
				Assert.Contains (System.Uri.EscapeDataString ("{\"ids\":[55]}"), receive);
				// Two list requests: one when the screen loads and one after the receive succeeds.
				Assert.Equal (2, server.Requests.Count (r => r.Key == "/api/present/index/1"));
				var shown = Object.FindObjectsOfType<PresentPopup> ().Last ();
				// The reply's yeen count 1500 is shown with a thousands separator.
				Assert.Equal ("・1,500資金", Wire.Get<UILabel> (shown, "_info").text);
			}
		}
	}
}
