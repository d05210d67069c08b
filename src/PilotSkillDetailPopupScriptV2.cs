/*
 * Popup that shows the pilot skill of the dock's selected pilot as a single entry in a scrollable
 * grid. The caller passes itself through PopInit. Start then shows the popup via Toggle and builds
 * the entry from the cached pilot list in DockResponseManager, picking the pilot whose
 * user_unit_id matches the dock_user_unit_id preference. removeMenu moves the popup off screen,
 * reactivates the caller and destroys this object, so PopInit must run before removeMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Common;
using Evmelio.Manager;
using FenvaTo;
using FenvaTo.ServerRequest;
using MiniJSON;

public class PilotSkillDetailPopupScriptV2 : MonoBehaviour
{
    public string user_unit_id;
    private bool isShowing;
    public Animator animator;
    public SkillDetailIconV2 skillDetailPrefab;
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
// Defaults to "0" when the preference is missing; if no pilot matches, no entry is built.
user_unit_id = PlayerPrefs.GetString("dock_user_unit_id","0");
        IList pilots = DockResponseManager.pilots;
        foreach (System.Collections.IDictionary pilot in pilots) {
            if (pilot["user_unit_id"].ToString() == user_unit_id) {
                    System.Collections.IDictionary pilotSkill = (pilot["pilot_skill"] as System.Collections.IDictionary);

					SkillDetailIconV2 skillDetail = Instantiate(skillDetailPrefab) as SkillDetailIconV2;
                    // Assigning transform.parent keeps the world scale, so the prefab's local
                    // scale is saved first and put back afterwards.
                    Vector3 scale = skillDetail.transform.localScale;
                    skillDetail.transform.parent = grid.transform;
                    skillDetail.transform.localScale = scale;

                    // The next-level text and bar are hidden; only the name and explanation are
                    // shown for the pilot skill.
                    skillDetail.nextleveltext.gameObject.SetActive(false);
                    skillDetail.skillNextLevelBar.gameObject.SetActive(false);
                    skillDetail.skillNameLabel.text = pilotSkill["name"].ToString();
                    skillDetail.skillExplainLabel.text = pilotSkill["explain"].ToString();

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
