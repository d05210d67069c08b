/*
 * Confirmation popup for selling at the dock. Pressing okay plays a button sound, closes this
 * popup, then creates and shows a DockSellResultPopup from resultPopupPrefab; pressing close only
 * closes. A sound plays when each open or close animation ends, and the end of the close animation
 * removes this popup's GameObject.
 */
using UnityEngine;

public class DockSellDecidePopup : AbstractPopup
{
    public GameObject resultPopupPrefab;

    public void OnPressedOkayButton()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        base.Close();

        GameObject obj = GameObject.Instantiate(resultPopupPrefab) as GameObject;

        // resultPopupPrefab must carry a DockSellResultPopup component, or resultPopup is null
        // when Show is called.
        DockSellResultPopup resultPopup = obj.GetComponent<DockSellResultPopup>();

        resultPopup.Show();
    }
    public override void OnPressedCloseButton()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_CLOSE_POPUP.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        base.Close();
    }

    public override void OnOpenAnimationFinished()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        base.OnOpenAnimationFinished();
    }

    public override void OnCloseAnimationFinished()
    {
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), Evmelio.Common.SingletonMonoBehaviour<AudioClipLoader>.Instance);
        base.OnCloseAnimationFinished();

        // Destroy runs after the base handler, so the base logic still sees a live object.
        GameObject.Destroy(this.gameObject);
    }
}
