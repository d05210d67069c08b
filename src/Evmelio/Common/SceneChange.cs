/*
 * Plays the menu push sound effect, then loads the target named by the serialized _link string
 * when the button is clicked.
 */
using UnityEngine;

namespace Evmelio.Common
{
    public class SceneChange : MonoBehaviour
    {
        [SerializeField]
        protected string _link;

        public void OnClick()
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
            LoadTargetControl.LoadTarget(_link, false, true, true);
        }
    }
}
