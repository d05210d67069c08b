using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class HistoryTests
	{
		// The unit detail popup stores the chosen unit; its history asks the server for that unit's text by unit id.
		[Fact]
		public void HistoryRequestsTheDetailUnitsTextAndShowsIt ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				server.On ("/api/unit/text/305", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"text\":\"A mobile suit.\"}");
				DockResponseManager.units = new List<IDictionary> {
					new Dictionary<string, object> { { "user_unit_id", 7 }, { "unit_id", 300 } },
					new Dictionary<string, object> { { "user_unit_id", 8 }, { "unit_id", 305 } } };
				PlayerPrefs.SetString ("detail_dock_user_unit_id", "8");
				var history = Wire.Make<HistoryPopManagerV2> ();
				Host.RunUntilIdle (300);

				Assert.Equal ("A mobile suit.", Wire.Get<UILabel> (history, "scrollViewLabel").text);
			}
		}
	}
}
