/*
 * Checks the news list and the preview against a fake server. The list test answers page 1 and
 * runs until idle, reads each row's labels and the pager, then asks for the next page. The preview
 * test passes HTML with an image path and checks that the image is requested and the finish
 * callback runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class NewsTests
	{
		[Fact]
		public void ListShowsEachEntryWithItsStateAndNextPageAsksForPageTwo ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				// Page 1 of 3; the first entry is unread with type 4 and the second is read with
				// type 1.
				server.On ("/api/news/index/1", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"page\":1,\"max_page\":3,\"news_list\":[{\"id\":7,\"title\":\"Maintenance\",\"type\":4,\"is_read\":false},{\"id\":8,\"title\":\"Event\",\"type\":1,\"is_read\":true}]}");
				Wire.LoadingPopup ();
				var screen = Wire.Make<NewsSceneManager> ("upperbarJson", null);
				Host.RunUntilIdle (300);

				// Items parented directly to the screen are left out, so only the listed rows
				// remain.
				var rows = Object.FindObjectsOfType<NewsListItem> ().Where (i => i.transform.parent != screen.transform).ToList ();
				Assert.Equal (new [] { "Maintenance", "Event" }, rows.Select (r => Wire.Get<UILabel> (r, "_titleLabel").text));
				Assert.Equal (new [] { "未読", "既読" }, rows.Select (r => Wire.Get<UILabel> (r, "_statusLabel").text));
				Assert.Equal ("キャンペーン", Wire.Get<UILabel> (rows [0], "_typeLabel").text);
				// Page 1 with max_page 3 gives "[1/3]".
				Assert.Equal ("[1/3]", Wire.Get<UILabel> (Wire.Get<PresentPager> (screen, "_pager"), "_pagerInfo").text);

				// NextPgae is the screen's own method name; the test expects it to request page 2.
				screen.NextPgae ();
				Host.RunUntilIdle (300);
				Assert.Contains (server.Requests, r => r.Key == "/api/news/index/2");
			}
		}

		// A preview whose image fails to download is still finished: its callback runs.
		[Fact]
		public void APreviewWhoseImageFailsToDownloadStillFinishes ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				var preview = Wire.Make<NewsPreviewView> ();
				var html = "<div>Sale</div><img src=\"/news/sale.png\">";
				bool finished = false;
				// The preview is the base64 of the UTF-8 HTML, and its img src is a path on the
				// server domain.
				preview.Setup (new Evmelio.Api.News.NewsData { preview = System.Convert.ToBase64String (System.Text.Encoding.UTF8.GetBytes (html)) }, () => finished = true);
				Host.RunUntilIdle (300);

				// The image path is still requested, and the callback must run afterwards.
				Assert.Contains (server.Requests, r => r.Key == "/news/sale.png");
				Assert.True (finished);
			}
		}
	}
}
