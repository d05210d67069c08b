using System.Reflection;
using Evmelio.Api.Common;
using FenvaTo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class UnitTests
	{
		static GameUnitData Member (int id, string name, int life, int strength)
		{
			return new GameUnitData { m_unit_id = id, m_name = name, m_life = life, m_max_life = 100, m_strength = strength, m_pilot = new PilotBase { name = "P" + id } };
		}

		[Fact]
		public void SquadInfoPutsTheLeaderFirstMarksTheFallenAndShowsTheFirstLivingUnit ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				GameConfig.AssetBundleDomain = server.Url;
				// The mission screen that the panel reads the forces from.
				var mission = new GameObject ("Mission");
				mission.SetActive (false);
				typeof (SceneMissionScript).GetField ("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, mission.AddComponent<SceneMissionScript> ());

				var root = new GameObject ("UnitInfo");
				root.SetActive (false);
				var info = root.AddComponent<UnitInfoScript> ();
				info.m_singlePanel_new = TitleTests.Child (root, "new");
				info.m_singlePanel_old = TitleTests.Child (root, "old");
				info.m_singleLabel_old = TitleTests.Child (root, "old/title", typeof (UILabel)).GetComponent<UILabel> ();
				GameObject panel = info.m_singlePanel_old;
				for (int i = 1; i <= 5; i++) TitleTests.Child (TitleTests.Child (panel, "SceneSettingButton/button/Tab " + i, typeof (UIButton), typeof (UIToggle)), "dead");
				foreach (string bar in new [] { "info_title/hp_bar_base/hp_bar", "unit_info_title/hp_bar_base/hp_bar" }) TitleTests.Child (panel, bar, typeof (UISprite));
				foreach (string label in new [] { "info_title/atk_now", "Label_info" }) TitleTests.Child (panel, label, typeof (UILabel));
				foreach (string tex in new [] { "unit_tex", "pilot_tex" }) TitleTests.Child (panel, tex, typeof (UITexture));
				root.SetActive (true);

				var squad = new GameObject ("Squad").AddComponent<GameUnit> ();
				squad.m_leaderID = 20;
				squad.m_forceUnits = new [] { Member (10, "A", 0, 5), Member (20, "Lead", 60, 7), Member (30, "C", 40, 3) };
				bool ok = false;
				info.OpenUnitInfo (squad, () => ok = true);
				Host.RunUntilIdle (300);

				Transform tabs = panel.transform.Find ("SceneSettingButton/button");
				Assert.False (tabs.Find ("Tab 1/dead").gameObject.activeSelf);
				Assert.True (tabs.Find ("Tab 2/dead").gameObject.activeSelf);
				Assert.False (tabs.Find ("Tab 4").GetComponent<UIButton> ().isEnabled);
				Assert.Equal ("Lead\n\nP20\n\n60 / 100", panel.transform.Find ("Label_info").GetComponent<UILabel> ().text);
				Assert.Equal ("10", panel.transform.Find ("info_title/atk_now").GetComponent<UILabel> ().text);
				Assert.Equal (64, panel.transform.Find ("info_title/hp_bar_base/hp_bar").GetComponent<UISprite> ().width);

				info.SetTextureOnClick2 ();
				Assert.Equal ("C\n\nP30\n\n40 / 100", panel.transform.Find ("Label_info").GetComponent<UILabel> ().text);
				info.OKButtonCB ();
				Assert.True (ok);
				Assert.False (panel.activeSelf);
			}
		}

		// A second load of the unit models with new unit data loads the new units instead of indexing past them.
		[Fact]
		public void ASecondUnitModelLoadLoadsTheNewUnits ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				GameConfig.AssetBundleDomain = server.Url;
				var suits = new GameObject ("MobileSuit").AddComponent<MobileSuit> ();
				suits.frontMobileSuit = new GameObject ("Front");
				suits.backwardMobileSuit = new GameObject ("Back");
				suits.LoadMobileSuit ((System.Collections.IDictionary)MiniJSON.Json.Deserialize ("{\"leader_user_unit_id\":1,\"units\":[{\"user_unit_id\":1,\"unit_id\":11,\"pilot_id\":1}]}"));
				suits.LoadMobileSuit ((System.Collections.IDictionary)MiniJSON.Json.Deserialize ("{\"leader_user_unit_id\":2,\"units\":[{\"user_unit_id\":2,\"unit_id\":12,\"pilot_id\":2}]}"));
				Host.RunUntilIdle (300);

				Assert.Contains (server.Requests, r => r.Key.EndsWith ("/meta_12.unity3d"));
			}
		}
	}
}
