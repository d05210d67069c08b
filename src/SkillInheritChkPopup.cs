/*
 * Confirms skill inheritance before a mix. The decision button asks parentScript to run
 * ExecuteMixing(true), then the popup closes and re-enables the DesitionBtn under DetailPopPanel's
 * Popup. Without a parentScript, the press only logs and closes.
 */
using UnityEngine;
using Evmelio.Util;
using Evmelio.Manager;
public class SkillInheritChkPopup : MonoBehaviour
{
	bool isShowing;
	public Animator animator;
	public MixCheckPopScript parentScript;
	public UILabel skillName;
	public UILabel skillExplain;
	public UILabel skillInheritText;
	public UILabel skillInheritDelText;
	// Use this for initialization
	void Start () {
		Toggle();
	}
	public void Toggle ()
	{
		if(!isShowing) 
		{
			this.gameObject.transform.localPosition = new Vector3 (0f, 0f, 0f);
			animator.SetTrigger ("start");
			isShowing = true;
		} 
		else 
		{
			animator.SetTrigger ("close");
			isShowing = false;
		}
		
	}		
	public void removeMenu () 
	{
		this.gameObject.transform.localPosition = new Vector3 (1000f, 0f, 0f);
		Destroy (GameObject.FindGameObjectWithTag ("MessagePopPanel"));
		// This runs on both the close path and the confirm path, so the detail panel's decision
		// button is re-enabled either way.
		GameObject.FindGameObjectWithTag ("DetailPopPanel").transform.Find ("Popup/DesitionBtn").GetComponent<UIButton>().isEnabled = true;
	}

	/// <summary>
	/// Mixing is started before removeMenu destroys the MessagePopPanel object.
	/// </summary>
	public void OnPressedDecisionBtn() {
		if(parentScript != null) {
			parentScript.ExecuteMixing(true);
		}else {
			Debug.Log("Decision button was pressed too quickly!");
		}
		removeMenu();
	}
}
