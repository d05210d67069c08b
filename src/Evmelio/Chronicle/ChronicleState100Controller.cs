/*
 * Hosts an EventMissionManager singleton inside this chronicle view and drives it through the
 * view's lifecycle. OnEnable creates the singleton and hands it this view's Next button, switched
 * off. When the animation finishes, the stored Create response is read, the manager is parented
 * under this view and Create is run. Once the exit animation ends, the manager is cleaned up and
 * destroyed.
 */
using UnityEngine;
using Evmelio.Common;
using Evmelio.Manager;

namespace Evmelio.Chronicle
{
    public class ChronicleState100Controller : BaseAnimatedStateViewController {

        #region Parameters

        [SerializeField]
        protected UIButton NextButton;
        #endregion

        #region MonoBehaviour functions
        // Use this for initialization
        private void OnEnable() {
            // The instance must exist before its NextButton can be assigned on the next lines.
            SingletonMonoBehaviour<EventMissionManager>.InitWithPrefab();

            SingletonMonoBehaviour<EventMissionManager>.Instance.NextButton = NextButton;
            // The button is handed over disabled, and nothing in this controller enables it again.
            SingletonMonoBehaviour<EventMissionManager>.Instance.NextButton.enabled = false;
        }
        #endregion

        protected void OnReponse(Api.Common.ResponseBase response_)
        {
            
        }

        protected override void OnAnimationFinished() {
            base.OnAnimationFinished();

            Api.Events.Chronicle.Create createMissionResult = ApiManager.GetResponse<Api.Events.Chronicle.Create>();

            ChronicleManager.RemoveAllStates(new ChronicleManager.STATE[] { ChronicleManager.STATE.STATE_100 });
            EventMissionManager.BattleInitialized = false;
            SingletonMonoBehaviour<EventMissionManager>.InitWithPrefab();
            // The manager is placed under this view at unit scale, 200 units below this view's
            // origin (Vector3.down * 200).
            SingletonMonoBehaviour<EventMissionManager>.Instance.transform.SetParent(this.transform);
            SingletonMonoBehaviour<EventMissionManager>.Instance.transform.localScale = Vector3.one;
            SingletonMonoBehaviour<EventMissionManager>.Instance.transform.localPosition = Vector3.down * 200.0f;
            // Create runs only after the instance is placed, using the response read at the top of
            // this method.
            EventMissionManager.Create(createMissionResult);
        }

        protected override void OnStateExitAnimationFinished()
        {
            base.OnStateExitAnimationFinished();

            // CleanUp runs before DestroyInstance, while the manager instance still exists.
            EventMissionManager.CleanUp();

            SingletonMonoBehaviour<EventMissionManager>.DestroyInstance();
        }

        protected override void OnStateEnter(ChronicleManager.STATE state_)
        {
            base.OnStateEnter(state_);

            // Entering hides both the chronicle background and the common menu, but OnStateExit
            // restores only the background.
            ChronicleManager.SetBackgroundVidsible(false);
            CommonMenuManagerForAll.SetVisible(false);
        }

        protected override void OnStateExit(ChronicleManager.STATE state_)
        {
            base.OnStateExit(state_);

            ChronicleManager.SetBackgroundVidsible(true);
        }

        #region Input functions
        /// <summary>
        /// Load next stage.
        /// </summary>
        public void Next() {
            // Forwards the press to the manager instance that OnEnable set up.
            SingletonMonoBehaviour<EventMissionManager>.Instance.Next();
        }

        #endregion
    }
}
