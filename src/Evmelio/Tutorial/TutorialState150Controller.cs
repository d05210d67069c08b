/*
 * Tutorial step 150 opens the shutter and a dialogue, then points an arrow at the test gacha
 * button. Pressing the button sends the PilotGacha request with the user's unit. A zero error code
 * closes the shutter and moves to step 160; any other code loads the login target.
 */
using System.Collections.Generic;

using Evmelio.Common;

using Evmelio.Manager;

using Evmelio.Api.Tutorial;
using Evmelio.Api.Common;

using UnityEngine.UI;

namespace Evmelio.Tutorial
{
	public class TutorialState150Controller : BaseStateViewController
	{
		[UnityEngine.SerializeField]
		private Button TestGashaButton;

		protected override void OnEnable()
		{
			_state = (int)TutorialNewManager.STATE.STATE_150;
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

			TutorialNewManager.OpenDialogue("アストナージ・メドッソ", TutorialNewManager.GetTutorialStateString(150), delegate () { 
                isNextTap = true;
				TutorialNewManager.HideAllDialogue();
                TutorialNewManager.ArrowPop(TestGashaButton.gameObject, new UnityEngine.Vector3(100,0,0));
            });
            
		}
		
		protected override void OnStateExit(int state_)
		{
			base.OnStateExit(state_);
			
		}
        
        bool isNextTap;
		public void TestPressedNext()
		{
            // isNextTap is set only after the dialogue closes and is cleared here, so one press
            // sends one request.
            if(isNextTap)
            {
                isNextTap = false;
            
			    TutorialNewManager.PlaySFX();

                ApiManager.AddResponseListener<PilotGacha>(OnResponse);

                Dictionary<string, object> parameters = new Dictionary<string, object>(); 
                parameters.Add("user_unit_id",TutorialNewManager.GetUserUnitData());
                // This loading overlay stays up until step 160 has loaded its pilot icons and
                // dismisses it.
                LoadingManager.Instance.Show( null, null, "Prefabs/Common/HaroNowLoadingPrefab");
                ApiManager.StartRequest<PilotGacha>(parameters);
            }
		}
        
        public void OnResponse(ResponseBase _response)
        {
            PilotGacha pilotGacha = _response as PilotGacha;
			if (pilotGacha.error.error_code == 0)
			{
				TutorialNewManager.ShutterClose(NextState);
			}
			else
			{
				LoadTargetControl.LoadTarget("unity:Login");
			}
        }

		public void NextState()
		{
			TutorialNewManager.Instance.ChangeState((int)TutorialNewManager.STATE.STATE_160, false);
		}

	}
}
