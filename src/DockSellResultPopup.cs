/*
 * Result popup that DockSellDecidePopup shows after its okay button. Its close button plays a
 * close sound and closes it, each finished open or close animation plays a button sound, and a
 * finished close animation destroys its GameObject.
 */
using UnityEngine;

public class DockSellResultPopup : AbstractPopup
{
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

        GameObject.Destroy(this.gameObject);
    }
}
