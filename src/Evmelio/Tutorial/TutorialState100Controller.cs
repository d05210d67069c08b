/*
 * Runs tutorial state 100, the limit-break step. On entry it requests LimitBreak for the user's
 * unit, and on success requests GetMaterials; with both responses it asks TutorialNewManager to
 * load the mix animation scene. A nonzero error code at either step sends the player to the login
 * scene. The loaded scene is activated by DelayedShowMix 0.15 seconds after loading. A chain of
 * timed dialogues ends by setting isNext, which WaitNextState needs before it closes the shutter
 * and moves to state 110.
 */
using System.Collections.Generic;
using Evmelio.Manager;
using Evmelio.Api.Tutorial;
using Evmelio.Api.Common;
using Evmelio.Common;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


namespace Evmelio.Tutorial
{
    public class TutorialState100Controller : BaseStateViewController
    {
        private const long UPGRADE_MATERIAL_ID = 5503;

        /// <summary>
        /// Stored by OnLoadedMixAnimation so that DelayedShowMix can activate the scene after the
        /// delay.
        /// </summary>
        private AsyncOperation LoadedMixAnimationScene;

        /// <summary>
        /// Set only after the second dialogue closes, and cleared by WaitNextState, so a state
        /// change is scheduled at most once per set.
        /// </summary>
        private bool isNext;

        [SerializeField]
        private GameObject arrowObject;

        protected override void OnEnable()
        {
            _state = 100;
            _stateManager = TutorialNewManager.Instance;
            base.OnEnable();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnStateEnter(int state_)
        {
            base.OnStateEnter(state_);

            long id = TutorialNewManager.GetUserUnitData();
            Dictionary<string, object> dic = new Dictionary<string, object>
            {
                { "user_unit_id", id }
            };
            // The listener is registered before the request starts so the response is not missed.
            // OnResponse removes it.
            ApiManager.AddResponseListener<LimitBreak>(OnResponse);
            ApiManager.StartRequest<LimitBreak>(dic);
        }

        public void OnResponseGetMaterial(ResponseBase _response)
        {
            GetMaterials result = _response as GetMaterials;
            if (result.error.error_code == 0)
            {
                Unit unit1 = TutorialNewManager.GetUnitData();
                long unitId = unit1.unit_id;
                LimitBreak response = ApiManager.GetResponse<LimitBreak>();
                // WaitNextState is passed along as a callback. It does nothing until isNext has
                // been set by the dialogue chain.
                TutorialNewManager.LoadMixAnimationManager(OnLoadedMixAnimation, WaitNextState, response, result.limit_break_materials.image_pass, unit1, unitId);
            }
            else
            {
                LoadTargetControl.LoadTarget("unity:Login", false, true, true);
            }
            // Here the listener is removed after either outcome, whereas OnResponse removes its
            // listener before checking the result.
            ApiManager.RemoveResponseListener<GetMaterials>(OnResponseGetMaterial);
        }

        public void OnResponse(ResponseBase _response)
        {
            ApiManager.RemoveResponseListener<LimitBreak>(OnResponse);
            LimitBreak result = _response as LimitBreak;
            if (result.error.error_code == 0)
            {
                ApiManager.AddResponseListener<GetMaterials>(OnResponseGetMaterial);
                ApiManager.StartRequest<GetMaterials>();
            }
            else
            {
                LoadTargetControl.LoadTarget("unity:Login", false, true, true);
            }
        }

        protected override void OnStateExit(int state_)
        {
            base.OnStateExit(state_);
        }

        public void OnLoadedMixAnimation(AsyncOperation op)
        {
            LoadedMixAnimationScene = op;
            // Invoke finds the method by its name, so the string must match DelayedShowMix
            // exactly.
            Invoke("DelayedShowMix", .15f);
        }

        public void DelayedShowMix()
        {
            SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
            // In Unity, an async scene load with allowSceneActivation false holds just before
            // activation; setting it true lets the scene activate.
            LoadedMixAnimationScene.allowSceneActivation = true;
            TutorialNewManager.EnableNGUIInput(enable: false, interruption: true);
        }

        public void PopupDialog()
        {
            // NGUI input is disabled at 0.25 seconds, and the first dialogue opens at 0.5 seconds.
            Invoke("HackDisableNGUI", .25f);
            Invoke("PopupDialogInvoke", .5f);
        }

        public void HackDisableNGUI()
        {
            TutorialNewManager.EnableNGUIInput(enable: false, interruption: true);
        }

        public void PopupDialogInvoke()
        {

            // The text is looked up by key {100, 0}. Closing the dialogue shows the arrow and
            // calls NextTalk one second later.
            TutorialNewManager.OpenDialogue("アストナージ・メドッソ", TutorialNewManager.GetTutorialStateString(new int[2]{100,0}), delegate
            {
                arrowObject.SetActive(true);
                TutorialNewManager.HideAllDialogue();
                Invoke("NextTalk", 1);
            });
        }

        public void NextTalk()
        {
            arrowObject.SetActive(false);
            TutorialNewManager.EnableNGUIInput(enable: false, interruption: true);
            TutorialNewManager.OpenDialogue("アストナージ・メドッソ", TutorialNewManager.GetTutorialStateString(new int[2] { 100, 1 }), delegate
            {
                TutorialNewManager.HideAllDialogue();
                // Input is re-enabled here, and isNext is set 0.1 seconds later through WaitFlg.
                TutorialNewManager.EnableNGUIInput();
                Invoke("WaitFlg", .1f);
            });
        }

        private void WaitFlg()
        {
            isNext = true;
        }

        public void WaitNextState()
        {
            if (isNext)
            {
                SoundManager.Instance.LoadAndPlayUISE(
                    SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_COMMON_MENU_BUTTON),
                    SingletonMonoBehaviour<AudioClipLoader>.Instance
                );
                TutorialNewManager.EnableNGUIInput(enable: false, interruption: true);
                TutorialNewManager.ShutterClose(null, 0, true,true);
                Invoke("NextState", 1.5f);
                // Clearing the flag makes repeat calls during the 1.5-second shutter delay do
                // nothing.
                isNext = false;
            }
        }

        private void NextState()
        {
            TutorialNewManager.Instance.ChangeState(110);
        }
    }
}
