/*
 * Shows one skill in a popup from four strings instead of looking up dock data. SetSkillData
 * stores the strings in serialized fields. It has to run before Start, which opens the popup and
 * builds a single row from whatever the fields hold at that point. Closing moves the popup off
 * screen, re-shows DetailPopPanel's Popup and destroys MessagePopPanel.
 */
using UnityEngine;
using System;
using Evmelio.Util;
using Evmelio.Manager;

public class SkillDetailPopupScript : MonoBehaviour {
	public string user_unit_id;

	bool isShowing;
	public Animator animator;
	public GameObject skillDetailPrefab;

	[SerializeField]
	string skillName;
	[SerializeField]
	string skillLevel;
	[SerializeField]
	string skillExp;
	[SerializeField]
	string skillExplain;


	// Use this for initialization
	void Start () {
		Toggle();
		SetSkillDetail();
	}

	void SetSkillDetail () {
		GameObject skillGrid = transform.Find("Container/Body/Scroll View/Grid").transform.gameObject;

		// A null name builds no row and leaves the grid untouched.
		if(skillName != null) {
				GameObject skillDetail = Instantiate (skillDetailPrefab) as GameObject;
				// Local scale is restored after reparenting, because assigning transform.parent
				// keeps world scale.
				Vector3 scale = skillDetail.transform.localScale;
				//親側の設定
				skillDetail.transform.parent = skillGrid.transform;
				//必ず行う
				skillDetail.transform.localScale = scale;
				//スキル名
				skillDetail.transform.Find("SkillName").GetComponent<UILabel>().text = skillName + "Lv." + skillLevel;
				skillDetail.transform.Find("SkillExplain").GetComponent<UILabel>().text = skillExplain;
				
				// With level "3" and exp "40", the threshold is 3 squared times 10 plus 1 = 91,
				// leaving 51 and a bar of about 0.44. skillLevel and skillExp must parse as
				// integers.
				if (!string.IsNullOrEmpty(skillExp)){
					double skillExpCalc = Math.Pow(int.Parse(skillLevel), 2) * 10 + 1;
					double toLvUp = skillExpCalc - int.Parse(skillExp);
					int isExp = int.Parse(skillExp);
					skillDetail.transform.Find("SkillNextLevelBar").GetComponent<UISlider>().value = (float)(isExp/skillExpCalc);
					skillDetail.transform.Find("NextSkill").GetComponent<UILabel>().text = toLvUp.ToString();
				}
			transform.Find("Container/Body/Scroll View/Grid").GetComponent<UIGrid>().Reposition();
			transform.Find("Container/Body/Scroll View").GetComponent<UIScrollView>().ResetPosition();
		}
	}
	
	// Update is called once per frame
	void  Update () {
	}

	/// <summary>
	/// Overwrites the fields that Start reads; calling it after Start changes nothing on screen.
	/// </summary>
	public void SetSkillData(string skillName, string skillLevel, string skillExp, string skillExplain) {
		this.skillName = skillName;
		this.skillLevel = skillLevel;
		this.skillExp = skillExp;
		this.skillExplain = skillExplain;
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
