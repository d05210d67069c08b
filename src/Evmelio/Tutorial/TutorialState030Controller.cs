/*
 * Shows the dialogue after the first battle, then moves to the state the server chose. The next
 * state comes from the cached tutorial battle log response fetched in the previous state. When
 * that state is LIMITBREAK_ENTRANCE, a second block of text is added to the dialogue.
 */
using UnityEngine;
using System.Collections.Generic;
using Evmelio.Api.Tutorial;
using Evmelio.Api.Common;
using Evmelio.Api.Mission.Main;
using Evmelio.Manager;
using Evmelio.Common;


namespace Evmelio.Tutorial {
	public class TutorialState030Controller : BaseStateViewController
	{
		private int NextState;
	
		
		protected override void OnEnable ()
		{
			_state = (int)TutorialNewManager.STATE.FIRST_BATTLE;
			_stateManager = TutorialNewManager.Instance;
			base.OnEnable ();
		}
		
		protected override void OnDestroy ()
		{
			base.OnDestroy ();
		}

		
		protected override void OnStateEnter (int state_)
		{
			// Playing BGM
			SoundManager.Instance.LoadAndPlayBGM (SoundDiv.BGM_NEW_TUTORIAL.GetSoundName (), AudioClipLoader.Instance, 1.0f);
			
			List<string> messageData = new List<string>();

			// Reads the response ApiManager kept from the battle log request instead of issuing a
			// new one, so that request must have completed earlier.
			global::Evmelio.Api.Tutorial.BattleLog response = ApiManager.GetResponse<global::Evmelio.Api.Tutorial.BattleLog> ();
			NextState = (int)TutorialNewManager.ParseNextState(response.next_scene);

			// Going on to LIMITBREAK_ENTRANCE shows sub-keys 0 and 1 in one dialogue; any other
			// next state shows sub-key 0 alone.
			if (NextState == (int)TutorialNewManager.STATE.LIMITBREAK_ENTRANCE) {
				messageData.AddRange(TutorialNewManager.GetTutorialStateString(new int[] { (int)TutorialNewManager.STATE.FIRST_BATTLE, 0 }));
				messageData.AddRange(TutorialNewManager.GetTutorialStateString(new int[] { (int)TutorialNewManager.STATE.FIRST_BATTLE, 1 }));
			} else {
				messageData.AddRange(TutorialNewManager.GetTutorialStateString(new int[] { (int)TutorialNewManager.STATE.FIRST_BATTLE, 0 }));
			}


			TutorialNewManager.ShutterOpen (null, 0.0f, true);

			TutorialNewManager.OpenDialogue("アストナージ・メドッソ", messageData.ToArray(), () =>{ // Action
				OnNextState ();
			});
			
			base.OnStateEnter (state_);
		}

		protected override void OnStateExit (int state_)
		{
			base.OnStateExit (state_);
		}
		
		public void OnNextState () {
			TutorialNewManager.HideAllDialogue ();
			TutorialNewManager.Instance.ChangeState (NextState);
		}
	}
}
