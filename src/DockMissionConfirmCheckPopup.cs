/*
 * A confirmation popup for finalizing the mission party. It opens with a sound through Toggle. Its
 * decision button calls SendConfirmRequest on MissionPartyManager, then closes through removeMenu.
 */
using UnityEngine;
using Evmelio.Common;

public class DockMissionConfirmCheckPopup : MonoBehaviour
{
    //アニメーションの切り替え用
    private bool isShowing = false;
    public Animator animator;

    void Start()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);

        Toggle();
    }

    //アニメーションの切り替え
    public void Toggle()
    {
        // The first call moves the popup to the origin and plays "start"; the next plays "close"
        // in place.
        if (!isShowing)
        {
            this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            this.animator.SetTrigger("start");
            this.isShowing = true;
        }
        else
        {
            this.animator.SetTrigger("close");
            this.isShowing = false;
        }
    }

    //表示は素通りなのでメッセージ破棄のみ
    public void removeMenu()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
        // Moved off-screen to x 1000 before the MessagePopPanel-tagged object is destroyed.
        this.gameObject.transform.localPosition = new Vector3(1000.0f, 0, 0);
        Object.Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));
    }

    //確定を要求してメッセージ破棄
    public void OnPressedDesitionBtn()
    {
        // The request is sent before the popup is removed.
        GameObject.Find("MissionPartyManager").GetComponent<MissionPartyManager>().SendConfirmRequest();
        removeMenu();
    }
}
