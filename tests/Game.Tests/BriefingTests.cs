using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BriefingTests
	{
		// A message dialog as its prefab holds it.
		internal static UIDialogScript Dialog ()
		{
			var dialog = Wire.Make<UIDialogScript> ();
			dialog.m_itemScrollPanel.AddComponent<UIScrollView> ();
			dialog.transform.SetParent (TitleTests.Prefab ("assets").transform);
			return dialog;
		}

		// The briefing as its prefab holds it: a base per enemy and per own squad, the labels and buttons, the rewards window.
		static GameObject BriefingScreen (System.Type script = null)
		{
			GameObject screen = TitleTests.Prefab ("Briefing");
			foreach (string side in new [] { "Briefing_enemy", "Briefing_player" }) {
				for (int i = 1; i <= 3; i++) {
					string path = side + "/base_" + i + "/";
					foreach (string part in new [] { "ms", "pilot" }) TitleTests.Child (screen, path + part, typeof (UITexture));
					foreach (string part in new [] { "shutter", "ms_silhouette", "pilot_silhouette" }) TitleTests.Child (screen, path + part);
					TitleTests.Child (screen, path + "error/error_message", typeof (UILabel));
				}
			}
			var briefing = TitleTests.Wire (TitleTests.Child (screen, "Script", script ?? typeof (UIBriefingScript)).GetComponent<UIBriefingScript> ());
			briefing.m_rewardsWindow = Wire.Make<UIRewardDetailsWindow> ();
			briefing.m_rewardsWindow.transform.SetParent (screen.transform);
			briefing.m_dialogPrefab = briefing.prefab_error_dialog = Dialog ();
			return screen;
		}

		// Stage 2 of title 4 opens its briefing: one own unit of the given sortie state, the units left out for the cost,
		// and the answer that start's create gets.
		static void OpenBriefing (FakeServer server, int sortieState, string excludeUnits, string createReply)
		{
			server.On (".unity3d", "");
			// The title music plays on, and the start fades it out before the mission.
			Resources.Supplied ["aw2_bgm01.unity3d"] = new AudioClip { name = "AW2_BGM01" };
			server.On ("/api/mission/briefing/index/t4/2/", "{\"nonce\":\"b\",\"error\":{\"error_code\":0,\"error_message\":\"\"},\"user\":{\"name\":\"A\",\"level\":3,\"energy\":9,\"energy_max\":20,\"attack_energy\":1,"
				+ "\"attack_energy_max\":40,\"defense_energy\":1,\"defense_energy_max\":2,\"exp\":5,\"next_level_exp\":9,\"friend\":0,\"friend_max\":5,\"yeen\":100},\"mission_name\":\"M\","
				+ "\"conditions\":{\"win\":\"Beat all\",\"lose\":\"All down\",\"mission_level\":7,\"sortie_int\":2,\"wave\":1,\"stage_bg\":1,\"field\":0},\"enemies\":[{\"ms\":5,\"pilot\":0}],"
				+ "\"sorties\":[{\"ms\":3,\"pilot\":0,\"state\":" + sortieState + "}],\"exclude_units\":[" + excludeUnits + "]}");
			server.On ("/api/mission/main/create/t4/2/", createReply);
			TitleSelectManager manager = TitleTests.TitleSelect (server, TitleTests.Title (4, TitleTests.Stage (1) + "," + TitleTests.Stage (2)));
			manager.BriefingPrefab = BriefingScreen ();
			GameObject.Find ("Scroll View/Grid").GetComponentsInChildren<MissionButtonScript> ().Single (b => b.StageInfo.stage_id == 2).ToNext ();
			Host.RunUntilIdle (300);
		}

		// The stage's briefing is asked for and shown, the units left out for the cost are told; once that is closed,
		// start creates the mission and the mission stage is loaded.
		[Fact]
		public void BriefingShowsTheStageAndTheLeftOutUnitsAndStartCreatesTheMission ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				OpenBriefing (server, 2, "\"Zaku II\"", "{\"nonce\":\"c\",\"error\":{\"error_code\":0,\"error_message\":\"\"}}");

				var briefing = Object.FindObjectOfType<UIBriefingScript> ();
				Assert.Equal (new [] { "Beat all", "All down", "7" }, new [] { briefing.m_winLabel.text, briefing.m_loseLabel.text, briefing.m_missionLevelLabel.text });
				Assert.Equal (new [] { false, false, true }, Enumerable.Range (1, 3).Select (i => GameObject.Find ("Briefing_player/base_" + i + "/shutter") != null));
				var warning = Object.FindObjectsOfType<UIDialogScript> ().Single (d => d.m_singlePanel.activeSelf);
				Assert.EndsWith ("部隊から以下のMSを除外しました。\n\nZaku II\n", warning.m_singleLabel.text);
				Assert.False (briefing.m_startButton.isEnabled);
				warning.OKButtonCB ();
				Host.RunFrame ();
				Assert.True (briefing.m_startButton.isEnabled);

				briefing.ToNext ();
				Host.RunUntilIdle (300);
				Assert.Contains (server.Requests, r => r.Key == "/api/mission/main/create/t4/2/");
				Assert.Equal ("c", TitleSceneScript.my_nonce);
				Assert.Equal (new [] { "Mission_Stage" }, Host.ScenesRequested);
			}
		}

		// A unit that cannot take part is told; sortieing anyway sends the create, and a reply without a nonce
		// (an error) shows the error dialog instead of leaving the screen with every button off.
		[Fact]
		public void ForcedCreateReplyWithoutANonceShowsTheErrorDialog ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				OpenBriefing (server, 1, "", "{\"error\":{\"error_code\":500,\"error_message\":\"\"}}");
				foreach (var shown in Object.FindObjectsOfType<UIDialogScript> ().Where (d => d.m_singlePanel.activeSelf)) shown.OKButtonCB ();
				Host.RunFrame ();

				var briefing = Object.FindObjectOfType<UIBriefingScript> ();
				briefing.ToNext ();
				Object.FindObjectsOfType<UIDialogScript> ().Single (d => d.m_confirmPanel.activeSelf).OKButtonCB ();
				Host.RunUntilIdle (300);
				Assert.Contains (server.Requests, r => r.Key == "/api/mission/main/create/t4/2/");
				Assert.StartsWith ("通信エラー", Object.FindObjectsOfType<UIDialogScript> ().Single (d => d.m_singlePanel.activeSelf).m_singleLabel.text);
			}
		}

		// The tutorial's briefing turns Start on once each unit image has been asked for, also when none of them is there.
		[Fact]
		public void TutorialBriefingTurnsStartOnWhenItsImagesAreMissing ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				new GameObject ("_AppMain").AddComponent<StubFlgScript> ().isStub = false;
				TitleTests.UpperBar ();
				var briefing = Object.Instantiate (BriefingScreen (typeof (TutorialUIBriefingScript))).GetComponentInChildren<TutorialUIBriefingScript> ();
				Host.RunUntilIdle (300);

				Assert.True (briefing.m_startButton.isEnabled);
				Assert.Equal (4, server.Requests.Count (r => r.Key.Contains (".png")));
			}
		}

		// The tutorial's briefing shows its shipped lines: the name and first image at once, the first line typed out
		// once the animator's event hands the text label on.
		[Fact]
		public void TutorialBriefingShowsItsShippedLines ()
		{
			Host.Reset ();
			GameObject holder = new GameObject ("Briefing", typeof (Animator));
			holder.SetActive (false);
			var briefing = TitleTests.Wire (holder.AddComponent<BriefingScene> ());
			holder.SetActive (true);
			Assert.Equal ("ハロ", briefing.label_name.text);
			Assert.Equal ("briefingImg_mission", briefing.img_master.spriteName);
			briefing.serifStart ();
			for (int i = 0; i < 90; i++) Host.RunFrame ();
			Assert.Equal ("ミッションでは部隊を動かして敵を倒すよ。", briefing.label_text.text);
			briefing.openingEnd ();
		}

		// A finalize that the server refuses after the last line is sent again on the next click.
		[Fact]
		public void ARefusedFinalizeAfterTheLastLineIsSentAgainOnTheNextClick ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				server.On ("/api/tutorial/start/next/Briefing", "{\"error\":{\"error_code\":1,\"error_message\":\"busy\"},\"next_scene\":\"\"}");
				GameObject holder = new GameObject ("Briefing", typeof (Animator));
				holder.SetActive (false);
				var briefing = TitleTests.Wire (holder.AddComponent<BriefingScene> ());
				holder.SetActive (true);
				// The last line of the last image, shown in full, with clicks on as the animator's event leaves them.
				Wire.Set (briefing, "index", Wire.Get<int> (briefing, "dataCount") - 1);
				Wire.Set (briefing, "serifIndex", Wire.Get<int> (briefing, "serifLength") - 1);
				AutoTextInput.is_start_speech = false;
				briefing.openingEnd ();
				holder.SendMessage ("OnClick");
				Host.RunUntilIdle (300);
				holder.SendMessage ("OnClick");
				Host.RunUntilIdle (300);

				Assert.Equal (2, server.Requests.Count (r => r.Key == "/api/tutorial/start/next/Briefing"));
			}
		}
	}
}
