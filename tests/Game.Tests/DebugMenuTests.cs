using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DebugMenuTests
	{
		[Fact]
		public void ServerMenuOutsideADebugBuildGoesOnToTheFirstSceneAndLeaves ()
		{
			Host.Reset ();
			var menu = new GameObject ("DebugScene").AddComponent<DebugSceneScript> ();
			Host.RunUntilIdle (10);

			Assert.Equal (new [] { "LoadObjects" }, Host.ScenesRequested);
			Assert.True (menu == null);
		}
	}
}
