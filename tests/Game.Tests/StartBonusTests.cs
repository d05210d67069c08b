/*
 * Checks that the start bonus tutorial title goes on to the StartBonus_Tutorial_Mission_Stage
 * scene when asked for the mission.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartBonusTests
	{
		[Fact]
		public void TutorialTitleGoesOnToTheStartBonusMissionStage ()
		{
			Host.Reset ();
			Wire.LoadingPopup ();
			TitleTests.UpperBar ();
			var holder = new GameObject ("TitleSelectManager");
			// Inactive, so the manager gets no Awake before its briefing root is set.
			holder.SetActive (false);
			var title = holder.AddComponent<StartBonusTutorialTitleSelectManager> ();
			title.m_TitleBriefingRoot = new GameObject ("TitleBriefingRoot").transform;

			title.ToMissionMain ();
			Host.RunUntilIdle (30);

			Assert.Equal (new [] { "StartBonus_Tutorial_Mission_Stage" }, Host.ScenesRequested);
		}
	}
}
