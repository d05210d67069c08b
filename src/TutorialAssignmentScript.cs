/*
 * Tutorial variant of AssignmentScript with a fixed point split of 3, 0 and 0. CreateMain disables
 * the leave-it, return and point buttons; AddLeaveIt disables everything, writes the fixed points
 * and re-enables it. Finish passes the split to the upper bar once, destroys the object after half
 * a second and raises OnFinishedEvent.
 */
using UnityEngine;
using FenvaTo;

public class TutorialAssignmentScript : AssignmentScript
{
	private int[] add_point = new int[]{3,0,0};
	private bool isTutorialLvUpOnetime = true;

	private void SetParam(string name, int point)
	{
		// A point is shown only if it lies between 0 and param_point; with param_point 2, the 3
		// for PointEnegy would leave its label unchanged.
		if(0<=point && point<=m_response.param_point)
		{
			m_main.transform.FindChild(name).FindChild("LabelPoints").GetComponent<UILabel>().text = point.ToString();
		}
	}

	protected override void PostLeaveIt() {
		SetParam("PointEnegy",add_point[0]);
		SetParam("PointAttack",add_point[1]);
		SetParam("PointDeffense",add_point[2]);
		EnableAll(m_main.transform, true);
	}


	protected override void CreateMain() {
		base.CreateMain();

		m_main.transform.FindChild("ButtonLeaveIt").GetComponentInChildren<UIButton>().enabled = false;
		m_main.transform.FindChild("ButtonReturn").GetComponentInChildren<UIButton>().enabled = false;

		UIButton[] Buttons;
		Buttons = m_main.transform.FindChild("PointEnegy").GetComponentsInChildren<UIButton>();
		foreach(UIButton button in Buttons) {
			button.enabled = false;
		}

		Buttons = m_main.transform.FindChild("PointAttack").GetComponentsInChildren<UIButton>();
		foreach(UIButton button in Buttons) {
			button.enabled = false;
		}

		Buttons = m_main.transform.FindChild("PointDeffense").GetComponentsInChildren<UIButton>();
		foreach(UIButton button in Buttons) {
			button.enabled = false;
		}
	}

	protected override void AddLeaveIt() {
		// Everything under m_main is disabled first; PostLeaveIt writes the labels and then calls
		// EnableAll with true.
		EnableAll(m_main.transform, false);
		PostLeaveIt();
	}

	public delegate void OnFinishedEventHandler();
	protected event OnFinishedEventHandler m_eventOnFinished;
	public event OnFinishedEventHandler OnFinishedEvent {
		add { m_eventOnFinished += value; }
		remove { m_eventOnFinished -= value; }
	}

	public override void Finish() {
		if(isTutorialLvUpOnetime)
		{
			// The level-up values are handed over only on the first Finish, and only if the
			// UpbarRoot(Clone) object exists.
			GameObject goUpBar = GameObject.Find("UpbarRoot(Clone)");
			if(goUpBar) goUpBar.GetComponent<TutorialTeltaRelJSON>().SetLevelup =  add_point;
			isTutorialLvUpOnetime = false;
		}
		// Listeners are notified immediately, while the object itself is destroyed 0.5 seconds
		// later.
		Destroy(gameObject,0.5f);
		if(m_eventOnFinished != null) { m_eventOnFinished(); }
	}
}
