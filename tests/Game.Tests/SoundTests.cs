using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SoundTests
	{
		// The music a screen asks for is fetched and loops as BGM; asked again it goes on, and the next one (asked
		// the old way, with the BGM switch on) fades in over it while the last fades out and stops.
		[Fact]
		public void TheAskedMusicLoopsAsBgmAndTheNextFadesOverIt ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				server.On (".unity3d", "");
				foreach (string clip in new [] { "aw2_bgm01", "AW2_JGL03" }) Resources.Supplied [clip + ".unity3d"] = new AudioClip { name = clip };
				UpperBarJSON bar = TitleTests.UpperBar ();
				bar.PlayTitleBGM ();
				Host.RunUntilIdle (300);
				bar.PlayTitleBGM ();
				Host.RunUntilIdle (300);

				SoundController title = SoundManager.Instance.SoundControllerList.Single (c => c != null);
				var source = title.GetComponent<AudioSource> ();
				Assert.Equal (new object[] { "aw2_bgm01", true, true, 1f, SoundType.BGM }, new object[] { title.SoundName, source.isPlaying, source.loop, title.AudioVolume, title.SoundType });
				Assert.Single (server.Requests, r => r.Key.EndsWith ("/Sound/aw2_bgm01.unity3d"));

				SoundManager.setBGMtoPlay ("AW2_JGL03", 1, true);
				Host.RunUntilIdle (300);
				SoundController battle = SoundManager.Instance.SoundControllerList.Single (c => c != null);
				Assert.Equal (new object[] { "AW2_JGL03", 1f }, new object[] { battle.SoundName, battle.AudioVolume });
				Assert.True (SoundManagerScript.Instance.IsBGMPlayeing);
				Assert.False (source.isPlaying);
				Assert.True (title == null);
			}
		}

		// The tutorial mission music loops as BGM in place of the music that played before.
		[Fact]
		public void TheTutorialMissionMusicLoopsAsBgmInPlaceOfTheLast ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				server.On (".unity3d", "");
				Resources.Supplied ["AW2_BGM08.unity3d"] = new AudioClip { name = "AW2_BGM08" };
				var last = SoundManager.Instance.PlayBGM (new AudioClip { name = "bgm" });
				SoundManagerScript.Instance.PlayBGMonTutorialMission ();
				Host.RunUntilIdle (300);

				SoundController mission = SoundManager.Instance.SoundControllerList.Single (c => c != null);
				Assert.Equal (new object[] { "AW2_BGM08", true, SoundType.BGM }, new object[] { mission.SoundName, mission.GetComponent<AudioSource> ().loop, mission.SoundType });
				Assert.True (last == null);
			}
		}

		// Music stopped and asked for again at once plays again.
		[Fact]
		public void StoppedMusicAskedAgainPlaysAgain ()
		{
			Host.Reset ();
			var clip = new AudioClip { name = "bgm" };
			var first = SoundManager.Instance.PlayBGM (clip);
			SoundManager.Instance.StopBGM ();
			var second = SoundManager.Instance.PlayBGM (clip);
			Host.RunUntilIdle (10);

			Assert.False (ReferenceEquals (first, second));
			Assert.True (second.GetComponent<AudioSource> ().isPlaying);
		}

		// Stopping the sound effects stops every one that plays, and the BGM goes on.
		[Fact]
		public void StoppingTheSoundEffectsStopsEachOneThatPlays ()
		{
			Host.Reset ();
			var bgm = SoundManager.Instance.PlayBGM (new AudioClip { name = "bgm" });
			var effects = new [] { "se1", "se2" }.Select (n => SoundManager.Instance.PlayUISE (new AudioClip { name = n })).ToList ();
			SoundManagerScript.Instance.StopSE ();
			Host.RunUntilIdle (10);

			Assert.All (effects, e => Assert.True (e == null));
			Assert.All (effects, e => Assert.DoesNotContain (SoundManager.Instance.SoundControllerList, c => ReferenceEquals (c, e)));
			Assert.Contains (bgm, SoundManager.Instance.SoundControllerList);
			Assert.True (bgm.GetComponent<AudioSource> ().isPlaying);
		}
	}
}
