/*
 * Runs tutorial state 110: it opens the shutter, unloads the mix scenes from state 100 and shows a
 * dialogue. When the dialogue closes, ArrowPop points at the gacha button and sets isNext.
 * GachaButtonAction acts only while isNext is set. It plays a sound and closes the shutter, with
 * NextState as the callback that hides dialogues and moves to state 120.
 */
using Evmelio.Manager;
using Evmelio.Api.Tutorial;
using Evmelio.Api.Common;
using Evmelio.Common;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


namespace Evmelio.Tutorial
{
	public class TutorialState110Controller : BaseStateViewController
    {
        [SerializeField]
        private GameObject button;

        private bool isNext;

        protected override void OnEnable()
        {
            _state = 110;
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

            TutorialNewManager.ShutterOpen();
            TutorialNewManager.UnloadMixScenes();
            TutorialNewManager.OpenDialogue("アストナージ・メドッソ", TutorialNewManager.GetTutorialStateString(110), delegate
			{
                ArrowPop();
            });
		}

		protected override void OnStateExit(int state_)
		{
			base.OnStateExit(state_);
		}

        public void ArrowPop()
        {
            isNext = true;
            TutorialNewManager.ArrowPop(button, new Vector3 (100f, 0f, 0f));
        }

        public void GachaButtonAction()
        {
            if (isNext)
            {
                TutorialNewManager.PlaySFX();
                TutorialNewManager.ShutterClose(NextState,0,true,true);
                // Cleared so that repeated presses during the shutter close do not start a second
                // transition.
                isNext = false;
            }
        }

        private void NextState()
        {
            TutorialNewManager.HideAllDialogue();
            TutorialNewManager.Instance.ChangeState(120);
        }
	}
}
