/*
 * Shows skill detail for the dock's selected unit rather than its pilot. Start opens the popup.
 * SetSkillDetail then finds the entry in DockResponseManager.units whose user_unit_id equals the
 * "dock_user_unit_id" PlayerPrefs value and fills a row with the name, level, explanation and a
 * growth value label. Closing follows the other skill popups: move off screen, re-show
 * DetailPopPanel's Popup, destroy MessagePopPanel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Util;
using Evmelio.Manager;
using FenvaTo.ServerRequest;

public class SkillDetailPopupScript_PR : MonoBehaviour {
	public string user_unit_id;

	bool isShowing;
	public Animator animator;
	public GameObject skillDetailPrefab;

	// Use this for initialization
	void Start () {
		Toggle();
		SetSkillDetail();

	}

	void SetSkillDetail () {

		user_unit_id = PlayerPrefs.GetString("dock_user_unit_id","0");
		IList units = DockResponseManager.units;

		GameObject skillGrid = this.gameObject.transform.Find("Container/Body/Scroll View/Grid").transform.gameObject;

		foreach (IDictionary unit in units){
			if(unit["user_unit_id"].ToString() == user_unit_id){
				IList skills = unit["skills"] as IList;
				// A unit with no skills ends the search and leaves the grid empty.
				if((skills).Count == 0){
					break;
				}
				
				foreach(IDictionary skill in skills){
					GameObject skillDetail = Instantiate (skillDetailPrefab) as GameObject;
					// Local scale is restored after reparenting, because assigning
					// transform.parent keeps world scale.
					Vector3 scale = skillDetail.transform.localScale;
					//親側の設定
					skillDetail.transform.parent = skillGrid.transform;
					//必ず行う
					skillDetail.transform.localScale = scale;
					//スキル名
					skillDetail.transform.Find("SkillName").GetComponent<UILabel>().text = skill["name"].ToString();
					//スキルレベル
					skillDetail.transform.Find("SkillLevel").GetComponent<UILabel>().text = "Lv."+skill["level"].ToString();
					//スキル説明
					skillDetail.transform.Find("SkillExplain").GetComponent<UILabel>().text = skill["explain"].ToString();
					//スキルEXP
					skillDetail.transform.Find("SkillExp").GetComponent<UILabel>().text = "スキル成長値："+skill["exp"].ToString();
					// Leaves the inner loop after one row, so only the unit's first skill is
					// instantiated.
					break;
				}
				// Layout and scroll reset run after the row is added, then the outer search stops
				// at this unit.
				this.gameObject.transform.Find("Container/Body/Scroll View/Grid").GetComponent<UIGrid>().Reposition();
				this.gameObject.transform.Find("Container/Body/Scroll View").GetComponent<UIScrollView>().ResetPosition();
				break;
			}
		}
	}
	
	// Update is called once per frame
	void  Update () {
	}

	public void Toggle(){
		if(!isShowing){
			this.gameObject.transform.localPosition = new Vector3(0f,0f,0f);
			animator.SetTrigger("start");
			isShowing = true;
		}else{
			animator.SetTrigger("close");
			isShowing = false;
		}
	}
	public void removeMenu(){
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(),AudioClipLoader.Instance);

		this.gameObject.transform.localPosition = new Vector3(1000f,0f,0f);

		GameObject.FindWithTag("DetailPopPanel").transform.Find ("Popup").gameObject.SetActive (true);
		Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));
	}
}
