using UnityEngine;
using Gaw.Tool;
using Evmelio.Api;
using Evmelio.Api.Common;
using Evmelio.Api.StartBonus;
using Gaw.Network;
using Evmelio.Common;
using Evmelio.Manager;
using TeltaRelLibrary.Network;
using TeltaRelLibrary.SMS;
using TeltaRelLibrary.SMS.State;
using TeltaRelLibrary;

/// <summary>
/// Title screen variant whose mission start loads the start-bonus tutorial stage.
/// </summary>
public class StartBonusTutorialTitleSelectManager : TitleSelectManager {
	public override void ToMissionMain ()
	{
		// The briefing root is destroyed after a 0.3 second delay, while the next scene loads.
		Destroy(m_TitleBriefingRoot.gameObject, 0.3f);
		TeltaRelJSON.LoadNextScene ("StartBonus_Tutorial_Mission_Stage");
	}
}
