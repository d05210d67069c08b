/*
 * Opens the terms of service menu page against a fake server. The page spawns the terms viewer
 * from a dormant prefab and fills an item from the term reply. The back button hides the viewer
 * and asks for the scene the page was opened from.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evmelio.TermsOfService;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TermsOfServiceTests : System.IDisposable
	{
		/// <summary>
		/// Clears cached API URLs after each test, as the test also does at its start.
		/// </summary>
		public void Dispose () { ChronicleTests.ForgetApiUrls (); }

		[Theory]
		[InlineData (false, "HomeScene")]
		[InlineData (true, "Help")]
		public void TheMenuPageShowsTheTermsAndBackGoesToWhereItWasOpenedFrom (bool fromHelp, string scene)
		{
			Host.Reset ();
			ChronicleTests.ForgetApiUrls ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				TitleTests.LoadingPopup ();
				server.On ("/api/user/term", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"term\":[{\"id\":1,\"text_id\":1,\"type\":1,\"text\":\"Rules<br>of play\"}]}");
				// The viewer prefab that the page spawns; its pages scroll.
				var pages = Enumerable.Range (0, 2).Select (i => Wire.Make<UIScrollView> ().gameObject).ToList ();
				var viewer = Wire.Make<TermsOfServiceManager> ("pages", pages);
				pages.ForEach (p => p.transform.SetParent (viewer.transform));
				var assets = new GameObject ("assets");
				// The inactive holder keeps the viewer prefab dormant, so only the spawned copy
				// counts as shown.
				assets.SetActive (false);
				viewer.transform.SetParent (assets.transform);
				Host.RunUntilIdle (100);
				// This static flag chooses the back scene: false leads to HomeScene and true to
				// Help.
				TermsOfServiceMenuObject.isBackSceneHelp = fromHelp;
				var page = Wire.Make<TermsOfServiceMenuObject> ("tearmsOfServiceManager", viewer);
				Host.RunUntilIdle (100);

				var shown = Object.FindObjectsOfType<TermsOfServiceManager> ().Single ();
				// The term text's "<br>" is shown as a line break.
				Assert.Equal ("Rules\nof play", Wire.Get<UILabel> (Wire.Get<List<TermsOfServiceItem>> (shown, "tearmsOfServiceItems") [0], "itemTitle").text);
				page.OnBackButtonClick (null);
				Host.RunUntilIdle (100);

				Assert.False (shown.gameObject.activeSelf);
				Assert.Equal (scene, Host.ScenesRequested.Last ());
			}
		}
	}
}
