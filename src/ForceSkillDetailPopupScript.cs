/*
 * Shows a popup with the force skill of the dock unit chosen by the "dock_user_unit_id" pref.
 * Start opens it with Toggle, then SetSkillDetail adds one skill row per matching entry in
 * DockResponseManager.units under the scroll view's grid. Each row shows the skill name and
 * explanation with its level-progress elements hidden. removeMenu moves the popup off-screen,
 * re-enables the DetailPopPanel popup and destroys MessagePopPanel.
 */
using UnityEngine;
using System.Collections;
using FenvaTo;

public class ForceSkillDetailPopupScript : MonoBehaviour {
	public string user_unit_id;				//選ばれたユニットID

	bool isShowing = false;
	public Animator animator;

	public GameObject skillDetailPrefab;

	void Start() {
		Toggle();
		SetSkillDetail();
	}

	void SetSkillDetail() {
		user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");

		IList units;	//ドックレスポンスから値を取ってくるぞよ
		units = DockResponseManager.units;

		GameObject skillList = gameObject.transform.Find("Container/Body/Scroll View/Grid").transform.gameObject;

		// There is no break, so each units entry with a matching id adds its own row.
		foreach(IDictionary Msresponse in units) {
			if(Msresponse["user_unit_id"].ToString() == user_unit_id) {
				IDictionary skill = Msresponse["force_skill"] as IDictionary;

				GameObject skillPrefab = Instantiate(skillDetailPrefab) as GameObject;

				// Setting transform.parent keeps the world scale, which would change the local
				// scale under a scaled grid. The prefab's own local scale is therefore saved and
				// restored.
				Vector3 scale = skillPrefab.transform.localScale;

				skillPrefab.transform.parent = skillList.transform;
				skillPrefab.transform.localScale = scale;
				skillPrefab.transform.Find("nextleveltext").gameObject.SetActive(false);
				skillPrefab.transform.Find("SkillNextLevelBar").gameObject.SetActive(false);
				skillPrefab.transform.Find("SkillName").GetComponent<UILabel>().text = skill["name"].ToString();
				skillPrefab.transform.Find("SkillExplain").GetComponent<UILabel>().text = skill["explain"].ToString();

				// Repositioning the grid and then resetting the scroll view puts the new row in
				// place and scrolls back to the start.
				gameObject.transform.Find("Container/Body/Scroll View/Grid").GetComponent<UIGrid>().Reposition();
				gameObject.transform.Find("Container/Body/Scroll View").GetComponent<UIScrollView>().ResetPosition();
			}
		}
	}

	void Update() {
	}

	public void Toggle() {
		if(!isShowing) {
			gameObject.transform.localPosition = new Vector3(0, 0, 0);
			animator.SetTrigger("start");
			isShowing = true;
		}else{
			animator.SetTrigger("close");
			isShowing = false;
		}
	}

	public void removeMenu() {
		SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_CLOSE_POPUP), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
		gameObject.transform.localPosition = new Vector3(1000, 0, 0);
		GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(true);
		Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));
	}
}
