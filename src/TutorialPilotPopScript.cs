/*
 * Replaces the base Start to take the base unit ID from the tutorial pilot select scene manager.
 * Press and release handling is inherited unchanged.
 */
using UnityEngine;
using Evmelio.Common;

public class TutorialPilotPopScript : PilotPopScript
{
	override protected void Start()
	{
		var MSPilotSelect = GameObject.Find("TutorialDockPilotSelectSceneScript");
		var ms_pilot_select_mng = MSPilotSelect.GetComponent<TutorialDockPilotSelectSceneManager> ();
		this.unitIDLabel = this.gameObject.transform.FindChild("user_unit_id").GetComponent<UILabel>();
		base_pilot_id = ms_pilot_select_mng.user_unit_id;
	}
}
