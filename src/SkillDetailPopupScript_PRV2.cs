/*
 * Popup showing a skill of the dock's selected unit, searching DockResponseManager.units rather
 * than pilots. PopInit stores the calling popup, Start shows this one with Toggle and fills the
 * grid, and removeMenu moves it away, reactivates the caller and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Common;
using Evmelio.Manager;
using FenvaTo;

public class SkillDetailPopupScript_PRV2 : MonoBehaviour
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
		// A missing preference gives "0"; if no unit matches, the grid stays empty.
		user_unit_id = PlayerPrefs.GetString("dock_user_unit_id","0");

        IList units = DockResponseManager.units;
        foreach (System.Collections.IDictionary _unit in units) {
            if (_unit["user_unit_id"].ToString() == user_unit_id) {
                System.Collections.IList skills = _unit["skills"] as System.Collections.IList;
                // An empty skill list returns early without repositioning the grid.
                if (skills.Count == 0) {
                    return;
                }
                
                // The break at the end of the loop body means only the first skill in the list
                // gets an entry.
                foreach (System.Collections.IDictionary skill in skills) {
					SkillDetailIconV2 skillDetail = Instantiate(skillDetailPrefab) as SkillDetailIconV2;
                    // Setting transform.parent keeps world scale, so the prefab's local scale is
                    // saved and restored.
                    Vector3 scale = skillDetail.transform.localScale;
                    skillDetail.transform.parent = grid.transform;
                    skillDetail.transform.localScale = scale;

                    skillDetail.skillNameLabel.text = skill["name"].ToString();
                    // Level and exp get their own labels here, with exp prefixed by a skill growth
                    // caption.
                    skillDetail.skillLevelLabel.text = "Lv." + skill["level"].ToString();
                    skillDetail.skillExplainLabel.text = skill["explain"].ToString();
                    skillDetail.skillExpLabel.text = "スキル成長値：" + skill["exp"].ToString();                    
                    break;
                }

                // Repositioning lays out the grid, and resetting the scroll view shows the new
                // entry from the start.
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
