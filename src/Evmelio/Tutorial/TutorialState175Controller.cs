/*
 * Tutorial step 175 shows a dialogue and, when it closes, moves to whatever state the PilotGacha
 * response's next_scene names.
 */
using Evmelio.Common;
using Evmelio.Api.Tutorial;
using Evmelio.Manager;

namespace Evmelio.Tutorial
{
	public class TutorialState175Controller : BaseStateViewController
	{
		TutorialNewManager.STATE nextState = TutorialNewManager.STATE.STATE_180;
		
		protected override void OnEnable()
		{
			_state = (int)TutorialNewManager.STATE.STATE_175;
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
    		TutorialNewManager.OpenDialogue("アストナージ・メドッソ", TutorialNewManager.GetTutorialStateString(175), NextState);
		}
		
		protected override void OnStateExit(int state_)
		{
			base.OnStateExit(state_);
		}

		private void NextState()
		{
            TutorialNewManager.HideAllDialogue();
			PilotGacha response = ApiManager.GetResponse<Evmelio.Api.Tutorial.PilotGacha>();
			// With no response or an empty next_scene, no state change happens. The STATE_180
			// default is replaced by the parsed state before it is used.
			if (response != null)
			{
				if(!string.IsNullOrEmpty(response.next_scene))
				{
					nextState = TutorialNewManager.ParseNextState (response.next_scene);
					if(nextState == TutorialNewManager.STATE.STATE_190)
					{
						TutorialNewManager.Instance.ChangeState((int)nextState, false);
					}
					else
						TutorialNewManager.Instance.ChangeState((int)nextState, false);
				}
			}
		}
	}
}
