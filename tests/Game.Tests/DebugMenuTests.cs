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

		// A development build keeps the menu up; pressing a server entry sets the domain the requests go to.
		[Fact]
		public void ServerMenuInADevelopmentBuildSetsThePressedServerDomain ()
		{
			Host.Reset ();
			Host.DevelopmentBuild = true;
			new GameObject ("DebugScene").AddComponent<DebugSceneScript> ();
			Host.RunFrame ();
			Host.GUIPress = string.Format ("  {0} {1}", "ステージング".PadRight (15, '　'), "http://i-test.game.example");
			Host.RunFrame ();

			Assert.Equal ("http://i-test.game.example", FenvaTo.GameConfig.ServerDomain);
			Assert.Empty (Host.ScenesRequested);
		}
	}
}
