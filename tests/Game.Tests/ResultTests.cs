/*
 * Tests the leader change popup. The decision button posts the dock unit's id to the change_leader
 * endpoint. The reply opens a clone of the result popup prefab with the set-as-leader message. The
 * unit's attack_priority in the shared dock list changes as well.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ResultTests
	{
		[Fact]
		public void LeaderChangeSendsTheUnitAndShowsTheResultFromTheResponse ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				server.On ("/api/unit/change_leader", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"leader_info\":{\"user_unit_id\":12}}");
				// This key picks unit 12, whose id is posted.
				PlayerPrefs.SetString ("dock_user_unit_id", "12");
				var unit = new Dictionary<string, object> { { "user_unit_id", "12" }, { "attack_priority", 0L }, { "defense_priority", 0L } };
				DockResponseManager.units = new List<IDictionary> { unit };
				var prefab = Wire.Make<ResultPopupManagerV2> ();
				// The result prefab is wired in under the popup's field name "rusultPopPrefab", as
				// it stands.
				var popup = Wire.Make<ReaderChgManagerV2> ("rusultPopPrefab", prefab);
				popup.PopInit (new GameObject ("DetailPanel"), new GameObject ("Detail"));

				popup.OnPressedDesitionBtn ();
				// The answer opens the result popup.
				Frames.Until (() => Object.FindObjectsOfType<ResultPopupManagerV2> ().Any (p => p != prefab));
				Host.RunUntilIdle (100);

				Assert.Contains (System.Uri.EscapeDataString ("{\"user_unit_id\":12}"), server.Requests.Single (r => r.Key == "/api/unit/change_leader").Value);
				var shown = Object.FindObjectsOfType<ResultPopupManagerV2> ().Single (p => p != prefab);
				Assert.Equal ("隊長機に設定しました。", shown.checkTextLabel.text);
				// The unit dictionary's attack_priority goes from 0 to 10 after the change.
				Assert.Equal (10L, unit ["attack_priority"]);
			}
		}
	}
}
