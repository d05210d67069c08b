/*
 * Presses the sort popup's decision button with one key toggle and one order button active. The
 * chosen key and order are saved and shown on the sort label. The icon list then returns units
 * sorted that way.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SortTests
	{
		/// <summary>
		/// A unit dictionary whose ids are both the given string, with ms_type 2 and the given
		/// attack and defense.
		/// </summary>
		static IDictionary Unit (string id, long attack, long defense)
		{
			return new Dictionary<string, object> { { "user_unit_id", id }, { "unit_id", id }, { "ms_type", 2L }, { "attack", attack }, { "defense", defense } };
		}

		[Theory]
		[InlineData ("SortInt4", "AscBtn", "耐久力↑", "b,c,a")]
		[InlineData ("SortInt1", "DescBtn", "攻撃力↓", "a,c,b")]
		public void ChosenKeyAndOrderAreSavedShownAndAppliedToTheList (string key, string order, string label, string ids)
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				// The sort code finds these labels, panels and lists in the scene by name and tag.
				new GameObject ("Title", typeof (UILabel)).transform.parent = new GameObject ("PageTitle").transform;
				new GameObject ("SortLabel", typeof (UILabel)).tag = "LabelSort";
				new GameObject ("InfoLabel", typeof (UILabel)).tag = "LabelInfo";
				new GameObject ("UnitScrollView", typeof (UIDraggablePanel2));
				var list = new GameObject ("ListManager", typeof (SortManager), typeof (IconManager));
				var sortBase = new GameObject ("SortBase");
				// Only the button named by the test's order stays active, which tells the popup
				// which order was chosen.
				foreach (string button in new [] { "AscBtn", "DescBtn" }) {
					var go = new GameObject (button);
					go.transform.parent = sortBase.transform;
					go.SetActive (button == order);
				}
				var toggle = new GameObject (key, typeof (UIToggle));
				toggle.tag = "MSSortInfo2";
				toggle.GetComponent<UIToggle> ().value = true;
				DockResponseManager.units = new List<IDictionary> ();

				// Units are empty when the decision is made and filled afterwards, so the saved
				// key is applied when GetUnitSortData reads them.
				new GameObject ("SortPop").AddComponent<SortPop> ().OnPressedDecisionButton ();
				DockResponseManager.units = new List<IDictionary> { Unit ("a", 90, 30), Unit ("b", 10, 10), Unit ("c", 50, 20) };

				Assert.Equal (label, GameObject.FindGameObjectWithTag ("LabelSort").GetComponent<UILabel> ().text);
				// SortInt4 ascending orders by defense, b 10, c 20, a 30, giving b,c,a. SortInt1
				// descending orders by attack, a 90, c 50, b 10, giving a,c,b.
				Assert.Equal (ids, string.Join (",", list.GetComponent<IconManager> ().GetUnitSortData ().Select (u => u ["user_unit_id"])));
			}
		}
	}
}
