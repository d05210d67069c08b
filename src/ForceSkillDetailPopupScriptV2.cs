/*
 * Lists the force skill of the unit saved under "dock_user_unit_id" as an icon in a scrollable
 * grid. Start opens the popup via Toggle and then builds the icons from DockResponseManager.units.
 * removeMenu re-shows the popup given to PopInit and destroys this one.
 */
using UnityEngine;
using System.Collections;
using Evmelio.Common;
using System.Collections.Generic;

public class ForceSkillDetailPopupScriptV2 : MonoBehaviour
{
	public string user_unit_id;
	private bool isShowing = false;
	public Animator animator;

	[SerializeField]
	GameObject popupObject;

	[SerializeField]
	UIGrid grid;

	[SerializeField]
	UIScrollView scrollView;
	
	public SkillDetailIconV2 skillDetailPrefab;

	GameObject detailPopup;
	
	public void PopInit(GameObject _detailPopup)
	{
		detailPopup = _detailPopup;
	}
	
	void Start()
	{
		Toggle();
		SetSkillDetail();
	}

	void SetSkillDetail()
	{
		user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
		
		IList units = DockResponseManager.units;
		// The loop has no break, so every unit with a matching id adds its own icon.
		foreach (IDictionary dict in units) {
			if(dict["user_unit_id"].ToString() == user_unit_id) {
				IDictionary force_skill = dict["force_skill"] as IDictionary;

				SkillDetailIconV2 detail = Instantiate(skillDetailPrefab) as SkillDetailIconV2;
				Vector3 originalScale = detail.transform.localScale;
				// Reparenting changes the local scale, so the prefab's own scale is restored
				// afterwards.
				detail.transform.parent = grid.transform;
				detail.transform.localScale = originalScale;

				// The next-level text and bar are hidden, so this icon shows only the skill's name
				// and explanation.
				detail.nextleveltext.gameObject.SetActive(false);
				detail.skillNextLevelBar.gameObject.SetActive(false);

				detail.skillNameLabel.text = force_skill["name"].ToString();

				detail.skillExplainLabel.text = force_skill["explain"].ToString();

				// Re-laid out after each icon is added so the grid and scroll position match the
				// current contents.
				grid.GetComponent<UIGrid>().Reposition();
				scrollView.GetComponent<UIScrollView>().ResetPosition();	
			}
		}
	}
	
	public void Toggle()
	{
		if(!isShowing)
		{
			popupObject.transform.localPosition = new Vector3(0, 0, 0);
			animator.SetTrigger("start");
			isShowing = true;
		}
		else
		{
			animator.SetTrigger("close");
			isShowing = false;
		}
	}
	
	public void removeMenu()
	{
		SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance );

		popupObject.transform.localPosition = new Vector3(1000, 0, 0);

		// Needs PopInit to have set detailPopup first, or this throws before the popup is
		// destroyed.
		detailPopup.SetActive(true);

		Destroy(gameObject);
	}
}
