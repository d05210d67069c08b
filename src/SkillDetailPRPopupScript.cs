/*
 * Lists every skill of the dock's selected pilot as rows in a scrolling grid. Start opens the
 * popup, then SetSkillDetail finds the pilot in DockResponseManager.pilots whose user_unit_id
 * matches the "dock_user_unit_id" PlayerPrefs value. It instantiates one skillDetailPrefab per
 * skill and repositions the grid once all rows exist. removeMenu moves the popup off screen,
 * re-shows the detail panel's Popup and destroys the MessagePopPanel object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Util;
using Evmelio.Manager;
using FenvaTo.ServerRequest;

public class SkillDetailPRPopupScript : MonoBehaviour {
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
		IList pilots = DockResponseManager.pilots;

		GameObject skillGrid = this.gameObject.transform.Find("Container/Body/Scroll View/Grid").transform.gameObject;

		foreach (IDictionary pilot in pilots){
			if(pilot["user_unit_id"].ToString() == user_unit_id){
				IList skills = pilot["skills"] as IList;
				// A pilot with no skills stops the search and leaves the grid empty.
				if((skills).Count == 0){
					break;
				}
				
				foreach(IDictionary skill in skills){
					GameObject skillDetail = Instantiate (skillDetailPrefab) as GameObject;
					// Assigning transform.parent keeps world scale, which changes localScale, so
					// the prefab's own local scale is saved here and restored after reparenting.
					Vector3 scale = skillDetail.transform.localScale;
					//親側の設定
					skillDetail.transform.parent = skillGrid.transform;
					//必ず行う
					skillDetail.transform.localScale = scale;
					//スキル名
					skillDetail.transform.Find("SkillName").GetComponent<UILabel>().text = skill["name"].ToString()+"Lv."+skill["level"].ToString();
					//スキル説明
					skillDetail.transform.Find("SkillExplain").GetComponent<UILabel>().text = skill["explain"].ToString();

					// Experience is shown only when exp is non-null. The next-level threshold is
					// level squared times 10 plus 1, so level 3 needs 91, and exp 40 shows 51
					// remaining with a bar near 0.44.
					if (skill["exp"]!=null){

						double skillExp = Math.Pow(int.Parse(skill["level"].ToString()), 2) * 10 + 1;
						double toLvUp = skillExp - int.Parse(skill["exp"].ToString());
						int isExp = int.Parse(skill["exp"].ToString());
						skillDetail.transform.Find("SkillNextLevelBar").GetComponent<UISlider>().value = (float)(isExp/skillExp);
						skillDetail.transform.Find("NextSkill").GetComponent<UILabel>().text = toLvUp.ToString();
					}
				}
				// Layout runs once, after all rows are children of the grid, and the scroll view
				// is then reset to its starting position.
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
