/*
 * A confirmation popup for automatic party assignment. Start plays a sound and opens the popup
 * through Toggle. removeMenu moves it off-screen and destroys the MessagePopPanel-tagged object.
 * The decision button asks MissionPartyManager to send the auto-order request, then closes.
 */
using UnityEngine;
using Evmelio.Common;

public class DockMissionAutoSetCheckPopup : MonoBehaviour {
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
        // Moved to x 1000 so it leaves view before the panel is destroyed.
        this.gameObject.transform.localPosition = new Vector3(1000.0f, 0, 0);
        Object.Destroy(GameObject.FindGameObjectWithTag("MessagePopPanel"));
    }

    //自動編成を要求してメッセージ破棄
    public void OnPressedDesitionBtn()
    {
        string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        // In the PvP setting scene, parties are reset through PvpPartyManager on the same object
        // before the auto-order request.
        if (sceneName == "DockPvpPartySetting")
        {
            GameObject.Find("MissionPartyManager").GetComponent<PvpPartyManager>().ResetParties();

        }
        GameObject.Find("MissionPartyManager").GetComponent<MissionPartyManager>().SendAutoOrderRequest();
        removeMenu();
    }
}
