/*
 * Lets a button switch the rebuild scene to a state set in the inspector, playing the menu click
 * sound first and passing the reverse flag on to ChangeState.
 */
using Evmelio.Common;
using UnityEngine;

namespace Evmelio.Rebuild
{
    public class RebuildStateTrigger : MonoBehaviour
    {
        [SerializeField]
        protected RebuildSceneManager.STATE _changeState;
        [SerializeField]
        protected bool _reverse; 

        public void OnClick()
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
            SingletonMonoBehaviour<RebuildSceneManager>.Instance.ChangeState(_changeState, _reverse);
        }
    }
}
