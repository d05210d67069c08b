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
			var lines = new TutorialTalkList ();
			lines.Message.AddRange (new [] { "Hello", "Bye" });
			lines.name.AddRange (new [] { "Haro", "Haro" });
			lines.imageTitle.AddRange (new [] { "haro", "haro" });
			lines.actionType.AddRange (new [] { (int)TUTORIAL_TYPE.NORMAL, (int)TUTORIAL_TYPE.COMPLETE_TUTORIAL });
			Resources.Supplied ["TutorialTalkList"] = lines;
			Resources.Supplied ["TutorialJSONData"] = new TutorialJSONData ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				var manager = new GameObject ("TutorialManager(Clone)").AddComponent<TutorialManagerScript> ();
				manager.m_tutorialTalkPrefab = TalkPrefab ();
				bool finished = false;
				manager.onCompletedAllTutorial = () => finished = true;
				manager.LoadTutorialTalk ();
				Host.RunUntilIdle (100);

				TutorialTalkScript talk = manager.m_tutorialTalk;
				Assert.Equal ("Haro", talk.transform.Find ("Camera/talk_window/talk_window/name_window/Label_chara_name_1").GetComponent<UILabel> ().text);
				UILabel text = talk.transform.Find ("Camera/talk_window/Label_talk_1").GetComponent<UILabel> ();
				talk.SpeechStart ();
				for (int i = 0; i < 60; i++) Host.RunFrame ();
				Assert.Equal ("Hello", text.text);

				talk.PressSkipButton ();
				Host.RunFrame ();
				Assert.Equal (1, talk.TalkIndex);
				Assert.Equal (TUTORIAL_TYPE.COMPLETE_TUTORIAL, talk.currentTutorialType);
				for (int i = 0; i < 60; i++) Host.RunFrame ();
				Assert.True (finished);
				Assert.Null (GameObject.Find ("UITutorialCVPrefab(Clone)"));
			}
		}

		[Theory]
		[InlineData ("unity:Tutorial_ugui:HARO_ENTRANCE", 10)]
		[InlineData ("", 0)]
		public void NextSceneNamesTheTutorialStateToGoTo (string nextScene, int state)
		{
			Assert.Equal (state, (int)TutorialNewManager.ParseNextState (nextScene));
		}
	}
}
