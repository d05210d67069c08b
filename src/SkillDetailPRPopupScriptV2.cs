/*
 * Popup listing every skill of the dock's selected pilot in a scrollable grid. Each skill gets one
 * SkillDetailIconV2 with its name, level and explanation, plus progress toward the next level
 * where experience is given. PopInit stores the calling popup, Start shows this one and builds the
 * list from DockResponseManager.pilots, and removeMenu reactivates the caller and destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Common;
using Evmelio.Manager;
using FenvaTo;

public class SkillDetailPRPopupScriptV2 : MonoBehaviour
{
    public string user_unit_id;
    private bool isShowing;
    public Animator animator;
    [SerializeField]
    private SkillDetailIconV2 skillDetailPrefab;
    [SerializeField]
    private GameObject popupObject;
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private UIScrollView scrollView;

    /// <summary>
    /// 呼び出し元のポップアップ
    /// </summary>
    private GameObject detailPopup;

    public void PopInit(GameObject _detailPopup)
    {
        this.detailPopup = _detailPopup;
    }
    
    private void Start()
    {
        this.Toggle();
        this.SetSkillDetail();
    }
    
    private void SetSkillDetail()
    {
		user_unit_id = PlayerPrefs.GetString("dock_user_unit_id","0");
        IList pilots = DockResponseManager.pilots;
        foreach (System.Collections.IDictionary pilot in pilots) {
			if (pilot["user_unit_id"].ToString() == user_unit_id) {
				System.Collections.IList skills = pilot["skills"] as System.Collections.IList;
		        // A pilot with an empty skill list returns before the grid is repositioned,
		        // leaving it empty.
		        if (skills.Count == 0) {
		            return;
		        }

		        foreach (System.Collections.IDictionary skill in skills) {
					SkillDetailIconV2 skillDetail = Instantiate(skillDetailPrefab) as SkillDetailIconV2;
		            // Reparenting keeps world scale, so the prefab's local scale is restored after
		            // the parent is set.
		            Vector3 scale = skillDetail.transform.localScale;
		            skillDetail.transform.parent = grid.transform;
		            skillDetail.transform.localScale = scale;

		            skillDetail.skillNameLabel.text = skill["name"].ToString() + "Lv." + skill["level"].ToString();
		            skillDetail.skillExplainLabel.text = skill["explain"].ToString();
					// Progress is filled in only when the skill has a non-null exp value;
					// otherwise the bar and label keep the prefab's values.
					if(skill["exp"] != null) {
						// The threshold is level squared times 10 plus 1, as a double: level 2
						// gives 41, so exp 20 fills the bar to about 0.49 and shows 21 remaining.
						var nextLevel = Math.Pow(int.Parse(skill["level"].ToString()),2) * 10 + 1;
						var nextLevelBarValue = nextLevel - int.Parse(skill["exp"].ToString());
						var next = int.Parse(skill["exp"].ToString());

			            skillDetail.skillNextLevelBar.value = (float)(next / nextLevel);
			            skillDetail.nextSkillLabel.text = nextLevelBarValue.ToString();
					}
					
		        }

                grid.Reposition();
				scrollView.ResetPosition();
                break;
            }
        }
    }
    
    public void Toggle()
    {
        if (!this.isShowing) {

            this.popupObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            this.animator.SetTrigger("start");
            this.isShowing = true;
        } else {
			this.animator.SetTrigger("close");
            this.isShowing = false;
        }
    }
    
    public void removeMenu()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        this.popupObject.transform.localPosition = new Vector3(1000.0f, 0.0f, 0.0f);
        this.detailPopup.SetActive(true);
        
        GameObject.Destroy(gameObject);
    }
}
