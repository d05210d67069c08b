/*
 * Pilot skill popup. Start plays the open animation and then fills the scroll view with the skill
 * of the pilot whose id is stored under the "dock_user_unit_id" preference. Pilot data comes from
 * DockResponseManager.pilots, and one entry is built from skillDetailPrefab for the first matching
 * pilot. removeMenu plays a close sound, moves this popup off screen, re-enables the Popup child
 * of the DetailPopPanel-tagged object, and destroys the MessagePopPanel-tagged object.
 */
using UnityEngine;
using System.Collections;

public class PilotSkillDetailPopupScript : MonoBehaviour {
    
    public string user_unit_id;
    
    private bool isShowing = false;
    
    public Animator animator;
	
	public GameObject skillDetailPrefab;

    private void Start()
    {   
        Toggle();
        SetSkillDetail();
    }
    
    private void SetSkillDetail()
    {
        // Falls back to "0" when no id has been stored.
        user_unit_id = PlayerPrefs.GetString("dock_user_unit_id", "0");
    
        var content_pilot = DockResponseManager.pilots;
        GameObject scrollViewTarget = gameObject.transform.Find("Container/Body/Scroll View/Grid").transform.gameObject;
        
        foreach(IDictionary unit in content_pilot)
        {
            if(unit["user_unit_id"].ToString() == user_unit_id) {
                var pilot_skill = unit["pilot_skill"] as IDictionary;
                
                GameObject skillScrollView = (GameObject)Object.Instantiate(skillDetailPrefab);
				
                // Assigning transform.parent keeps the world transform, which would change the
                // entry's scale under the grid; saving and restoring localScale keeps the prefab's
                // own scale.
                Vector3 scale = skillScrollView.transform.localScale;
                skillScrollView.transform.parent = scrollViewTarget.transform; 
                skillScrollView.transform.localScale = scale;

                // The entry prefab carries next-level widgets; they are hidden because this view
                // shows only the skill name and explanation.
                skillScrollView.transform.Find("nextleveltext").gameObject.SetActive(false);
                skillScrollView.transform.Find("SkillNextLevelBar").gameObject.SetActive(false);
				
                skillScrollView.transform.Find("SkillName").GetComponent<UILabel>().text
                    = pilot_skill["name"].ToString();
                skillScrollView.transform.Find("SkillExplain").GetComponent<UILabel>().text
                    = pilot_skill["explain"].ToString();
                
                // Reposition lays out the new child and ResetPosition scrolls back to the start,
                // so both must run after the entry is added.
                gameObject.transform.Find("Container/Body/Scroll View/Grid").GetComponent<UIGrid>().Reposition();
                gameObject.transform.Find("Container/Body/Scroll View").GetComponent<UIScrollView>().ResetPosition();
                
                // Stops at the first pilot with a matching id, so at most one entry is added.
                break;   
            }
        }
    }
    
    void Update()
    {
    }
    
    public void    Toggle() {
        if (isShowing == false)
        {
            //アニメーションパラメータ設定
            this.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            animator.SetTrigger("start");
            isShowing = true;
        }
        else
        {
            //アニメーションパラメータ設定
            animator.SetTrigger("close");
            isShowing = false;
        }
    }
	
    public void removeMenu() {

        SoundManager.Instance.LoadAndPlayUISE(
            SoundDiv.SE_CLOSE_POPUP.GetSoundName(), 
            AudioClipLoader.Instance);

        // Moves the popup to x 1000 instead of destroying this object.
        this.gameObject.transform.localPosition = new Vector3(1000f, 0f, 0f);
        GameObject.FindWithTag("DetailPopPanel").transform.Find("Popup").gameObject.SetActive(true);
        Object.Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));
    }
}
