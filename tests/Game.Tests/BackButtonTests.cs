using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BackButtonTests
	{
		[Fact]
		public void BackLoadsThePreviousSceneWithoutItsArguments ()
		{
			Host.Reset ();
			Wire.LoadingPopup ();
			UnityEngine.SceneManagement.SceneManager.LoadScene ("MSList");
			BackButtonController back = BackButtonController.Instance;
			back.Clear ();
			foreach (string scheme in new [] { "unity:HomeScene", "unity:present:5", "unity:MSList" }) back.Push (scheme);
			back.Pop ();
			Host.RunUntilIdle (100);

			Assert.Equal ("present", Host.ScenesRequested.Last ());
		}
	}
}
