/*
 * Title-select variant: starting a mission removes the briefing root after 0.3 seconds and loads
 * the start-bonus tutorial stage.
 */
using UnityEngine;
using Evmelio.Api;
using Evmelio.Api.Common;
using Evmelio.Api.StartBonus;
using Evmelio.Common;
using Evmelio.Manager;

public class StartBonusTutorialTitleSelectManager : TitleSelectManager {
	public override void ToMissionMain ()
	{
		Destroy(m_TitleBriefingRoot.gameObject, 0.3f);
		UpperBarJSON.LoadNextScene ("StartBonus_Tutorial_Mission_Stage");
	}
}
