/*
 * Opens a result popup on Start. When dismissed, it saves the current scene's selected unit id and
 * loads the last visited dock scene. Toggle alternates between the "start" and "close" animator
 * triggers.
 */
using UnityEngine;
using Evmelio.Common;

public class ResultPopupManager : MonoBehaviour
{
    private bool isShowing;
    public Animator animator;
	
	// Use this for initialization
	void Start ()
	{
		Toggle();
	}

	public void removeMenu()
	{
        SoundManager.Instance.LoadAndPlayUISE(SoundDivExtentions.GetSoundName(SoundDiv.SE_CLOSE_POPUP), AudioClipLoader.Instance);
		this.gameObject.transform.localPosition = new Vector3(1000f, 0f, 0f);
		Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));

        // Only DockMSSelect and DockMSMix write dock_user_unit_id, reading it from their scene
        // manager objects; other scenes leave the stored id unchanged.
        if (Application.loadedLevelName == "DockMSSelect")
        {
            PlayerPrefs.SetString("dock_user_unit_id", GameObject.Find("DockPilotSelectSceneScript").GetComponent<DockMSSelectSceneManager>().user_unit_id);
        }
        else if (Application.loadedLevelName == "DockMSMix")
        {
            PlayerPrefs.SetString("dock_user_unit_id", GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().user_unit_id);
        }

        string val = PlayerPrefs.GetString("dock_scene_last_visited", string.Empty);
        // val が空だった場合は遷移先のわからない状態なのでMSリストに戻す
        if (val == string.Empty)
        {
            LoadTargetControl.LoadTarget("unity:MSList", false, true, true);
        }
        else
        {
            // Prefixes the stored scene name with "unity:" to form the load target.
            LoadTargetControl.LoadTarget("unity:"+ val, false, true, true);
        }
	}

	public void Toggle()
	{
        if (!isShowing)
        {
            // 表示前の処理
			this.gameObject.transform.localPosition = new Vector3(0,0,0);
            animator.SetTrigger("start");
            isShowing = true;
        }
        else
        {
            // 表示中の処理
            animator.SetTrigger("close");

            isShowing = false;
        }
	}
}
