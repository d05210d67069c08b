/*
 * Animated detail popup for a part. Start opens it, SetData fills its title and explanation
 * labels, and Toggle alternates between the animator's "start" and "close" triggers. removeMenu
 * plays the close sound and destroys the object referenced by partsDetailPopUpPrefab.
 */
using UnityEngine;

public class PartsDetailPopUpScript : MonoBehaviour {
	
    public string user_unit_id;
    
    private string history_text;
    
    /// <summary>
    /// Records which trigger Toggle fires next; it starts false, so the first Toggle call, made
    /// from Start, opens the popup.
    /// </summary>
    private bool isShowing = false;
    
    public Animator animator;
	
    public GameObject partsDetailPopUpPrefab;
	
    [SerializeField]
    private UILabel _title;
	
    [SerializeField]
    private UILabel _explainLabel;
	
	private void Start()
    {
        Toggle();
    }

    public void SetData(string title, string explain)
    {
        _title.text = title;
        _explainLabel.text = explain;
    }

    public void Toggle()
    {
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
        
        // Destroys the referenced object, not necessarily this component's own gameObject.
        Object.Destroy(partsDetailPopUpPrefab);
    }

}
