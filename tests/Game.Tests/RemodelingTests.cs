/*
 * Covers two dock remodeling popups built from unit dictionaries in DockResponseManager. The first
 * lists the unit's parts, one row per part, and opens a part's explanation when its detail button
 * is pressed. The second is the part removal popup: with no removal item data, it shows the unit's
 * name and keeps its confirm button disabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RemodelingTests
	{
		[Fact]
		public void PopupListsTheUnitsPartsAndShowsTheChosenPartsExplanation ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				// This key picks unit 9 as the one whose remodeling_parts the popup reads.
				PlayerPrefs.SetString ("detail_dock_user_unit_id", "9");
				var parts = new List<IDictionary> {
					new Dictionary<string, object> { { "type", 1L }, { "name", "Armor" }, { "explain", "hard" }, { "up_base_attack", 0L }, { "up_base_defense", 30L }, { "up_cost", 2L }, { "item_id", 41L } },
					new Dictionary<string, object> { { "type", 2L }, { "name", "Booster" }, { "explain", "fast" }, { "up_base_attack", 10L }, { "up_base_defense", 0L }, { "up_cost", 1L }, { "item_id", 42L } } };
				DockResponseManager.units = new List<IDictionary> { new Dictionary<string, object> { { "user_unit_id", "9" }, { "remodeling_parts", parts } } };
				var popup = Wire.Make<RemodelingPopManager> ();
				Host.RunFrame ();

				// Only "(Clone)" rows are counted, which leaves out any row template, and they are
				// ordered by num to match the parts list.
				var rows = Object.FindObjectsOfType<RemodelingParts> ().Where (p => p.name.EndsWith ("(Clone)")).OrderBy (p => p.num).ToList ();
				// Each part's type chooses its label text. The third field is the defense text:
				// Armor's up_base_defense 30 and Booster's 0.
				Assert.Equal (new [] { "基本パーツ:Armor:30", "特殊キット:Booster:0" }, rows.Select (r => r.partsLabel.text + ":" + r.partsText.text + ":" + r.defenseText.text));
				// Asking for the second row's detail opens a popup with that part's explain,
				// "fast".
				popup.partsDetailBtn (rows [1]);
				var detail = Object.FindObjectsOfType<PartsDetailPopUpScript> ().Single (p => p.name.EndsWith ("(Clone)"));
				Assert.Equal ("fast", Wire.Get<UILabel> (detail, "_explainLabel").text);
			}
		}

		[Fact]
		public void PartRemovalPopupWithoutRemovalItemDataOpensWithTheConfirmButtonDisabled ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				PlayerPrefs.SetString ("dock_user_unit_id", "9");
				// A null RemodelingParts stands for no removal item data.
				DockResponseManager.RemodelingParts = null;
				var part = new Dictionary<string, object> { { "type", 1L }, { "name", "Armor" }, { "item_id", 41L } };
				DockResponseManager.units = new List<IDictionary> { new Dictionary<string, object> { { "user_unit_id", "9" }, { "unit_id", 109L }, { "ms_name", "Zaku" }, { "attack_priority", 1L },
					{ "rarity", 3L }, { "ms_type", 1L }, { "level", 5L }, { "max_level", 40L }, { "exp", 30L }, { "limitover_part", 0L }, { "remodeling_parts", new List<IDictionary> { part } },
					{ "speed", 3L }, { "movement", 2L }, { "field_type", "1" } } };
				var popup = Wire.Make<MSRemodelingDelPopScript> ();
				Host.RunFrame ();

				Assert.Equal ("Zaku", Wire.Get<UILabel> (popup, "msName").text);
				// With no item data to confirm against, the button stays disabled.
				Assert.False (Wire.Get<UIButton> (popup, "confirmButton").isEnabled);
			}
		}
	}
}
