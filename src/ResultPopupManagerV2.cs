/*
 * Result popup that shows a message in checkTextLabel, set by whoever instantiates it, and opens
 * itself through Toggle on start. Closing it writes the current scene's selected unit id back to
 * the dock_user_unit_id preference and loads the last visited dock scene.
 */
using UnityEngine;
using Evmelio.Common;
using Evmelio.Manager;
using FenvaTo;
using FenvaTo.ServerRequest;
using MiniJSON;

public class ResultPopupManagerV2 : MonoBehaviour
{
    private bool isShowing;
    public Animator animator;
    public UILabel checkTextLabel;    
    
    private void Start()
    {
        this.Toggle();
    }
    
    //-----------------------------------------------
    #region Window Events
    /// <summary>
    /// ポップアップの削除
    /// </summary>
    public void removeMenu()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        gameObject.transform.localPosition = new Vector3(1000.0f, 0.0f, 0.0f);
        
        // Only the DockMSSelect and DockMSMix scenes sync the id back; in any other scene the
        // preference keeps its value. Each lookup expects the named scene object to exist.
        if (Application.loadedLevelName == "DockMSSelect") {
            PlayerPrefs.SetString("dock_user_unit_id",GameObject.Find("DockPilotSelectSceneScript").GetComponent<DockMSSelectSceneManager>().user_unit_id);
        } else if(Application.loadedLevelName == "DockMSMix") {
            PlayerPrefs.SetString("dock_user_unit_id",GameObject.Find("DockMSMixSceneScript").GetComponent<DockMSMixSceneManager>().user_unit_id);
        }

        string scene_name = PlayerPrefs.GetString("dock_scene_last_visited",string.Empty);

        // With no recorded scene the fallback is MSList, so the target is always "unity:" plus a
        // scene name.
        if (scene_name == string.Empty) {
			LoadTargetControl.LoadTarget("unity:MSList");
        } else {
            LoadTargetControl.LoadTarget("unity:"+scene_name);
        }
        
        GameObject.Destroy(gameObject);
    }


    /// <summary>
    /// 表示と非表示の切り替え
    /// </summary>
    public void Toggle()
    {
        if (!this.isShowing) {
            gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            this.animator.SetTrigger("start");
            this.isShowing = true;
        } else {
            this.animator.SetTrigger("close");
            this.isShowing = false;
        }
    }
    #endregion
}
