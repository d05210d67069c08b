/*
 * Checks that the PVP home button lights one of its five marks per league point. After drawing
 * with 4 and then 2, only the first two marks stay on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PvpTests
	{
		[Fact]
		public void HomeButtonLightsOneMarkPerLeaguePointAndClearsTheRest ()
		{
			Host.Reset ();
			var marks = Enumerable.Range (0, 5).Select (i => Wire.Make<UISprite> ()).ToArray ();
			var view = Wire.Make<PvpView> ("_sprites", marks);
			// Drawing 4 before 2 shows that a redraw turns off marks lit earlier, not only turns
			// more on.
			foreach (int points in new [] { 4, 2 })
				view.UpdateView (new Evmelio.Api.User.Index { pvp_info = new Evmelio.Api.Common.PvpInfo { league_point = points, link = "webview:/pvp/top" } });

			Assert.Equal (new [] { true, true, false, false, false }, marks.Select (m => m.gameObject.activeSelf));
		}
	}
}
