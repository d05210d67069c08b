/*
 * Checks the my page header and pilot group views against a decoded user index reply. The pilot
 * view template sits under an inactive assets object, and PilotGroupView builds its views from it
 * after UpdateView. ChangeIndex moves between units, and a second UpdateView replaces the earlier
 * views.
 */
using System.Linq;
using Evmelio.MyPage.View;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MyPageTests
	{
		[Fact]
		public void TheHeaderShowsTheUserAndOnlyThePilotOfTheSwipedUnitShows ()
		{
			Host.Reset ();
			// Energy 30 of 120 gives a slider value of 0.25; units 1 and 3 have pilots, while unit
			// 2 has pilot_id 0.
			var index = Evmelio.Api.Utils.DecodeJson<Evmelio.Api.User.Index> ("{\"error\":{\"error_code\":0,\"error_message\":\"\"},"
				+ "\"user\":{\"name\":\"Bright\",\"level\":12,\"energy\":30,\"energy_max\":120,\"exp\":5,\"next_level_exp\":20},"
				+ "\"force_info\":{\"units\":[{\"unit_id\":1,\"pilot_id\":5},{\"unit_id\":2,\"pilot_id\":0},{\"unit_id\":3,\"pilot_id\":7}]}}");
			var header = Wire.Make<HeaderView> ();
			var pilot = Wire.Make<PilotView> ();
			var assets = new GameObject ("assets");
			// With the parent inactive, the template pilot view is inactive in the hierarchy.
			assets.SetActive (false);
			pilot.transform.SetParent (assets.transform);
			var pilots = Wire.Make<PilotGroupView> ("_pfPilotView", pilot.gameObject);

			header.UpdateView (index);
			pilots.UpdateView (index);
			Host.RunUntilIdle (60);
			// The flicker view reports a swipe from the first unit to the third.
			pilots.ChangeIndex (0, 2);
			Host.RunUntilIdle (60);

			Assert.Equal ("Bright", Wire.Get<UILabel> (header, "name").text);
			Assert.Equal (0.25f, Wire.Get<UISlider> (header, "_energyBarSlider").value);
			PilotView[] shown = Wire.Get<PilotView[]> (pilots, "_pilotViews");
			// After the swipe to index 2, only the third view has alpha 1; the second, which has
			// no pilot, is also inactive.
			Assert.Equal (new [] { 0f, 0f, 1f }, shown.Select (v => Wire.Get<UIWidget> (v, "_uiWidget").alpha));
			Assert.False (shown [1].gameObject.activeSelf);
		}

		[Fact]
		public void ARefreshedPilotGroupDropsTheEarlierPortraits ()
		{
			Host.Reset ();
			var index = Evmelio.Api.Utils.DecodeJson<Evmelio.Api.User.Index> ("{\"error\":{\"error_code\":0,\"error_message\":\"\"},"
				+ "\"force_info\":{\"units\":[{\"unit_id\":1,\"pilot_id\":5},{\"unit_id\":3,\"pilot_id\":7}]}}");
			var pilot = Wire.Make<PilotView> ();
			var assets = new GameObject ("assets");
			assets.SetActive (false);
			pilot.transform.SetParent (assets.transform);
			var pilots = Wire.Make<PilotGroupView> ("_pfPilotView", pilot.gameObject);

			pilots.UpdateView (index);
			Host.RunUntilIdle (60);
			PilotView[] first = Wire.Get<PilotView[]> (pilots, "_pilotViews");
			// The second UpdateView replaces the views; the first array's entries then equal null,
			// as Unity reports destroyed objects.
			pilots.UpdateView (index);
			Host.RunUntilIdle (60);

			Assert.True (first.All (v => v == null));
		}
	}
}
