using System.Linq;
using Evmelio.Tutorial;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TutorialTests
	{
		// The talk window prefab: its camera, name and text labels, portrait and window tweens.
		static TutorialTalkScript TalkPrefab ()
		{
			GameObject prefab = TitleTests.Prefab ("UITutorialCVPrefab", typeof (TutorialTalkScript));
			TitleTests.Child (prefab, "Camera/talk_window/Label_talk_1", typeof (UILabel));
			TitleTests.Child (prefab, "Camera/talk_window/talk_window/name_window/Label_chara_name_1", typeof (UILabel));
			TitleTests.Child (prefab, "Camera/talk_window/talk_window", typeof (TweenScale));
			TitleTests.Child (prefab, "Camera/talk_window/skip_button", typeof (TweenScale));
			TitleTests.Child (prefab, "Camera/chara/pilot_a", typeof (UITexture), typeof (TweenAlpha), typeof (TweenPosition));
			// All tweens start off, so none plays until the talk script starts it.
			foreach (UITweener tween in prefab.GetComponentsInChildren<UITweener> ()) tween.enabled = false;
			var talk = prefab.GetComponent<TutorialTalkScript> ();
			talk.talk_window = prefab.transform.Find ("Camera/talk_window").gameObject;
			return talk;
		}

		[Fact]
		public void TutorialTalkPlaysItsLinesInOrderAndReportsTheEndAtTheCompleteStep ()
		{
			Host.Reset ();
			new GameObject ("en_ber");
			using (var server = new FakeServer ()) {
				// The talk data is fetched from the asset server, here the fake one.
				FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				var manager = new GameObject ("TutorialManager(Clone)").AddComponent<TutorialManagerScript> ();
				manager.m_tutorialTalkPrefab = TalkPrefab ();
				bool finished = false;
				manager.onCompletedAllTutorial = () => finished = true;
				manager.LoadTutorialTalk ();
				Host.RunUntilIdle (100);

				TutorialTalkScript talk = manager.m_tutorialTalk;
				Assert.Equal ("ハロ", talk.transform.Find ("Camera/talk_window/talk_window/name_window/Label_chara_name_1").GetComponent<UILabel> ().text);
				UILabel text = talk.transform.Find ("Camera/talk_window/Label_talk_1").GetComponent<UILabel> ();
				talk.SpeechStart ();
				// Ninety frames are enough for the first line to be shown in full.
				for (int i = 0; i < 90; i++) Host.RunFrame ();
				Assert.Equal ("ようこそ！ここでは遊び方を説明するよ。", text.text);

				talk.PressSkipButton ();
				Host.RunFrame ();
				Assert.Equal (1, talk.TalkIndex);
				Assert.Equal (TUTORIAL_TYPE.NORMAL, talk.currentTutorialType);
				// Past the mission, the result screen shows the next line and does its action: the last line ends the lesson.
				talk.TalkIndex = 7;
				talk.ShowNextTalk ();
				talk.DoActionOfTutorialTalk ();
				Assert.Equal (TUTORIAL_TYPE.COMPLETE_TUTORIAL, talk.currentTutorialType);
				// Sixty frames let the end of the lesson fire the callback and remove the talk
				// window.
				for (int i = 0; i < 60; i++) Host.RunFrame ();
				Assert.True (finished);
				Assert.Null (GameObject.Find ("UITutorialCVPrefab(Clone)"));
			}
		}

		// The dock lesson's list shows the shipped unit with its stats; the lesson speaks the lines shipped for it; the
		// second tap hides the window and shows the step that asks for a mobile suit.
		[Fact]
		public void DockTutorialSpeaksItsLinesAndTheSecondTapAsksForAMobileSuit ()
		{
			Host.Reset ();
			// The unit list fills this scroll view from the icon template.
			new GameObject ("UnitScrollView", typeof (UIPanel), typeof (UIDraggablePanel2)).GetComponent<UIDraggablePanel2> ().TemplatePrefab =
				Wire.Make<DockUnitIcon> ().gameObject;
			TitleTests.Child (new GameObject ("PageTitle"), "Title", typeof (UILabel));
			new GameObject ("ListManager", typeof (IconManager), typeof (SortManager));
			new GameObject ("DockImageManager", typeof (DockImage));
			// These labels are found by tag, so each carries its own name as its tag.
			foreach (string tag in new [] { "LabelSort", "LabelInfo" }) new GameObject (tag, typeof (UILabel)).tag = tag;
			Wire.Make<TutorialMSListSceneManager> ("upperbarJson", null, "commonMenuManager", null);
			// Exactly one unit is listed.
			DockIconUnitData unit = Object.FindObjectsOfType<DockIconUnitData> ().Single ();
			Assert.Equal (new [] { 100, 100, 10 }, new [] { unit.Atk, unit.Def, unit.Cmd });
			var tutorial = Wire.Make<MSPilotTutorial> ("barrierCollider", new GameObject ("Barrier", typeof (BoxCollider)).GetComponent<BoxCollider> ());
			tutorial.gameObject.AddComponent<BoxCollider> ();
			GameObject panel = TitleTests.Child (tutorial.gameObject, "SecondStepPanel");
			// Starts hidden so the last assertion shows the second tap opening it.
			panel.SetActive (false);
			for (int i = 0; i < 90; i++) Host.RunFrame ();
			Assert.Equal ("ここはドックだよ。MSとパイロットを管理できるんだ。", tutorial.label_text.text);

			tutorial.OnClickTextWindow ();
			for (int i = 0; i < 90; i++) Host.RunFrame ();
			Assert.Equal ("MSにパイロットを乗せてみよう。", tutorial.label_text.text);
			tutorial.OnClickTextWindow ();
			Host.RunFrame ();
			Assert.False (tutorial.textWindow.activeSelf);
			Assert.True (panel.activeSelf);
		}

		/// <summary>
		/// An empty next scene gives state 0.
		/// </summary>
		[Theory]
		[InlineData ("unity:Tutorial_ugui:HARO_ENTRANCE", 10)]
		[InlineData ("", 0)]
		public void NextSceneNamesTheTutorialStateToGoTo (string nextScene, int state)
		{
			Assert.Equal (state, (int)TutorialNewManager.ParseNextState (nextScene));
		}
	}
}
