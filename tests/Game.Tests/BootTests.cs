using Evmelio.Common;
using Evmelio.Util;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace Game.Tests
{
	public class BootTests
	{
		[Fact]
		public void BootstrapAsksForLoginAndAppliesSoundSettings ()
		{
			Host.Reset ();
			new GameObject ("Bootstrap").AddComponent<Bootstrap> ();
			Host.RunUntilIdle (100);

			Assert.Equal (new [] { "Login" }, Host.ScenesRequested);
			Assert.NotNull (GameObject.Find ("_SoundSetting").GetComponent ("SoundSetting"));
			// Nothing is stored on the device, so every sound switch reads on and no group is muted.
			AudioMixer mixer = SoundEffector.Instance.AudioMixer;
			foreach (string group in new [] { "BGM", "UISE", "BattleSE" }) {
				Assert.True (mixer.GetFloat (group, out float volume));
				Assert.Equal (0f, volume);
			}
			Assert.False (SoundEffector.Instance.GetGroupIsMuted (SoundType.BGM));
		}
	}
}
