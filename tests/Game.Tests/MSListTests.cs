/*
 * Checks how the list scene starts, using a fake server that answers the unit index request. The
 * test writes the saved tab and sort filter to PlayerPrefs and builds the objects the manager
 * looks up by name, tag or component. It then wires the manager, runs frames until idle and reads
 * the page title and count labels.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MSListTests
	{
		/// <summary>
		/// Adds a child of the given name with a UILabel under the parent through TitleTests.Child,
		/// and returns that label component.
		/// </summary>
		static UILabel Label (GameObject parent, string name)
		{
			return TitleTests.Child (parent, name, typeof (UILabel)).GetComponent<UILabel> ();
		}

		// The tab saved for the list scene picks what the list shows: 0 the mobile suits held, 1 the pilots; the
		// count is of all held, whatever the saved filter (here type 5, which none is) leaves in the list.
		[Theory]
		[InlineData (0, "MS一覧", "3")]
		[InlineData (1, "パイロット一覧　　", "1")]
		public void ListAsksForTheUnitsAndShowsTheSavedTabsTitleAndCount (int tab, string title, string count)
		{
			Host.Reset ();
			TitleTests.LoadingPopup ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				const string unit = "{\"user_unit_id\":1,\"unit_id\":1,\"ms_type\":2,\"attack\":5,\"pilot_type\":1}";
				// All four entries reuse the same unit JSON, so a units array of three and a
				// pilots array of one give the expected counts "3" and "1".
				server.On ("/api/unit/index", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"units\":[" + unit + "," + unit + "," + unit + "],\"pilots\":[" + unit + "]}");
				UnityEngine.SceneManagement.SceneManager.LoadScene ("MSList");
				PlayerPrefs.SetInt ("MSListms_tab", tab);
				// Only the sort key of the chosen tab gets the filter: the MS key for tab 0, the
				// pilot key for tab 1.
				PlayerPrefs.SetString (tab == 0 ? "MSListMsSortinfo1" : "MSListPilotSortinfo1", "5");
				var page = new GameObject ("PageTitle");
				UILabel shown = Label (page, "Title"), held = Label (page, "GetMS_data");
				Label (page, "GetMS");
				foreach (string tag in new [] { "LabelSort", "LabelInfo" }) new GameObject (tag, typeof (UILabel)).tag = tag;
				foreach (string name in new [] { "TabMS", "TabPR" }) new GameObject (name, typeof (UIToggle));
				new GameObject ("ListManager", typeof (IconManager), typeof (SortManager));
				new GameObject ("UnitScrollView", typeof (UIDraggablePanel2));
				var main = new GameObject ("AppMain").AddComponent<StubFlgScript> ();
				main.isStandAlone = false;
				// Wire.Make sets the named fields as pairs: the upper bar and menu manager are
				// null, and appMain is the stub whose isStandAlone was just set to false.
				var list = Wire.Make<MSListSceneManager> ("upperbarJson", null, "commonMenuManager", null, "appMain", main);
				// Up to 300 frames run so the request, its reply and the label updates can finish
				// before IsEnd and the labels are checked.
				Host.RunUntilIdle (300);

				Assert.True (list.IsEnd ());
				Assert.Equal (title, shown.text);
				Assert.Equal (count, held.text);
			}
		}
	}
}
