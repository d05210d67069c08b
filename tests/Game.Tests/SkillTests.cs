/*
 * Deletes a pilot skill through the dock popup against a fake server. Pilot 5 and a stock of three
 * delete items are set up in DockResponseManager. The popup shows the stock going from 3 to 2 and
 * posts the skill's slot. The reply's deleted skill and remaining count fill the result popup.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SkillTests
	{
		[Fact]
		public void DeletingAPilotSkillSendsItsSlotAndShowsWhatWasDeleted ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				server.On ("/api/unit/skill_delete_pilot", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"skill_delete_items\":{\"pilot\":{\"count\":2,\"name\":\"Eraser\"}},"
					+ "\"pilot\":{\"user_unit_id\":\"5\"},\"delete_skill\":{\"name\":\"Fire\",\"level\":2}}");
				PlayerPrefs.SetString ("dock_user_unit_id", "5");
				var skills = new List<IDictionary> {
					new Dictionary<string, object> { { "name", "Own" }, { "level", 1L }, { "explain", "o" }, { "slot", 1L }, { "org_skill", 1L } },
					new Dictionary<string, object> { { "name", "Fire" }, { "level", 2L }, { "explain", "f" }, { "slot", 2L }, { "org_skill", 0L } } };
				// Skill "Own" is in slot 1 with org_skill 1, and "Fire" is in slot 2 with
				// org_skill 0; the request carries slot 2.
				DockResponseManager.pilots = new List<IDictionary> { new Dictionary<string, object> { { "user_unit_id", "5" }, { "unit_id", 300L }, { "pilot_name", "A" }, { "rarity", 3L },
					{ "level", 10L }, { "max_level", 50L }, { "exp", 40L }, { "limitover_part", 0L }, { "attack", 10L }, { "defense", 5L }, { "total_cost", 7L }, { "skills", skills } } };
				DockResponseManager.units = new List<IDictionary> ();
				// A stock of 3 delete items before the deletion is shown as 3 with the count after
				// it, 2, in red.
				DockResponseManager.skill_delete_items = new Dictionary<string, object> { { "pilot", new Dictionary<string, object> { { "count", 3L }, { "name", "Eraser" } } } };
				// The popup looks up a DockImage component on an object with this name.
				new GameObject ("DockImageManager", typeof (DockImage));
				var pop = Wire.Make<SkillDelPopScriptV2> ("rusultPopPrefab", Wire.Make<ResultPopupManagerV2> ());
				var window = Wire.Get<DockDetailPopupStatusWindow> (pop, "pilotStatusWindow");
				window.limitSprites = Enumerable.Range (0, 4).Select (i => Wire.Make<UISprite> ()).ToList ();
				window.skillSlot.name = "SkillSlot";	// as the scene names it

				pop.PopInit (new GameObject ("Container").transform, new GameObject ("Panel"), new GameObject ("Popup"));
				// Shows the stock of 3 going to 3 − 1 = 2, with the new count wrapped in the red
				// colour tag.
				Assert.Equal ("Eraser3→[FF0000]2[-]", window.checkText.text);
				pop.OnPressedDesitionBtn ();
				// The answer opens the result popup.
				Frames.Until (() => Object.FindObjectsOfType<ResultPopupManagerV2> ().Any (p => p.name.EndsWith ("(Clone)")));
				Host.RunUntilIdle (100);

				Assert.Contains (System.Uri.EscapeDataString ("\"slot\":2"), server.Requests.Single (r => r.Key == "/api/unit/skill_delete_pilot").Value);
				var shown = Object.FindObjectsOfType<ResultPopupManagerV2> ().Single (p => p.name.EndsWith ("(Clone)"));
				// The skill name and level come from the reply's delete_skill, and the count 2
				// from its skill_delete_items.
				Assert.Equal ("FireLv.2を削除しました。\nスキル削除 [ff0000]2", shown.checkTextLabel.text);
			}
		}
	}
}
