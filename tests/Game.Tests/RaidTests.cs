using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RaidTests
	{
		// A raid stage shows its BP cost, the time left and a gauge and image per boss (a fallen one greyed); tapping
		// it opens the briefing with the BP header and hands on the raid, its BP cost and its bosses.
		[Fact]
		public void RaidStageShowsItsBossesAndTappingItHandsTheRaidToTheBriefing ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				string raid = ",\"use_bp\":30,\"raid_name\":\"R\",\"rest_sec\":3600,\"user_mission_raid_id\":12,\"raids\":["
					+ "{\"raid_boss_id\":81,\"raid_level\":20,\"hp\":50,\"hp_max\":100},{\"raid_boss_id\":82,\"raid_level\":0,\"hp\":0,\"hp_max\":100}]";
				server.On (".unity3d", "");
				foreach (int boss in new [] { 81, 82 }) Resources.Supplied ["mypage_" + boss + ".unity3d"] = new Texture2D (2, 2);
				TitleTests.TitleSelect (server, TitleTests.Title (7, TitleTests.Stage (1, raid), 1));

				var button = GameObject.Find ("Grid/MissionRaidButtonScript(Clone)").GetComponent<MissionRaidButtonScript> ();
				Assert.Equal ("-30", button.lbBp.text);
				Assert.Equal ("00:59:59", button.lbRestSec.text);
				var bosses = button.goRaidIconGroup.GetComponentsInChildren<Evmelio.View.RaidIconView> ();
				Assert.Equal (new [] { 0.5f, 0f }, bosses.Select (b => b.spHpFg.fillAmount));
				Assert.Equal (new Color32 (80, 80, 80, 255), (Color32)bosses [1].uiTexture.color);
				Frames.Until (() => bosses.All (b => b.uiTexture.mainTexture != null));
				Assert.All (bosses, b => Assert.NotNull (b.uiTexture.mainTexture));

				// The same button shown again with a third boss, then with the two again.
				var info = Wire.Get<Evmelio.ApiData.StageRaidInfo> (button, "_stageInfo");
				Evmelio.ApiData.RaidBoss[] two = info.raids;
				Resources.Supplied ["mypage_83.unity3d"] = new Texture2D (2, 2);
				info.raids = two.Concat (new [] { new Evmelio.ApiData.RaidBoss { raid_boss_id = 83, hp = 25, hp_max = 100 } }).ToArray ();
				button.UpdateView (info);
				Assert.Equal (new [] { 0.5f, 0f, 0.25f }, button.goRaidIconGroup.GetComponentsInChildren<Evmelio.View.RaidIconView> ().Select (b => b.spHpFg.fillAmount));
				info.raids = two;
				button.UpdateView (info);
				Assert.Equal (new [] { 0.5f, 0f }, button.goRaidIconGroup.GetComponentsInChildren<Evmelio.View.RaidIconView> ().Select (b => b.spHpFg.fillAmount));

				button.ToNext ();
				Host.RunFrame ();
				Assert.NotNull (GameObject.Find ("Briefing(Clone)"));
				Assert.True (UpperBarJSON.GetInstance ().goBpGroup.activeSelf);
				Assert.Equal (new object[] { "t7", 1, 12, 30, false }, new object[] { TitleSceneScript.select_title, TitleSceneScript.select_stage, TitleSceneScript.mUserMissionRaidId, TitleSceneScript.mRequiredBp, TitleSceneScript.mIsFirstRaid });
				Assert.Equal (new [] { 0, 1 }, TitleSceneScript.mRaidBossInfoData.Select (b => b.is_destroyed));
			}
		}
	}
}
