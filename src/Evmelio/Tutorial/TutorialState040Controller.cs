/*
 * Placeholder DUMMY state: it opens the shutter and shows a fixed two-line dialogue written inline
 * rather than taken from the tutorial text table. When the dialogue ends it goes to
 * LIMITBREAK_ENTRANCE.
 */
using UnityEngine;
using Evmelio.Common;

namespace Evmelio.Tutorial { public class TutorialState040Controller : BaseStateViewController
	{
		protected override void OnEnable ()
		{
			_state = (int)TutorialNewManager.STATE.DUMMY;
			_stateManager = TutorialNewManager.Instance;
			base.OnEnable ();
		}
		
		protected override void OnDestroy ()
		{
			base.OnDestroy ();
		}

		
		protected override void OnStateEnter (int state_)
		{
			base.OnStateEnter (state_);
			
			TutorialNewManager.ShutterOpen (null, 0.0f, true);
			
			// チュートリアルダイアログ
			TutorialNewManager.OpenDialogue("アストナージ・メドッソ", new string[]{"State 040", "チェーン！やめろー！"}, () =>{ // Action
				OnNextState ();			
			});
		}

		protected override void OnStateExit (int state_)
		{
			base.OnStateExit (state_);
		}
		
		public void OnNextState () {
			TutorialNewManager.HideAllDialogue ();
			// Fixed transition; unlike the post-battle state, this one does not consult the
			// server's next_scene.
			TutorialNewManager.Instance.ChangeState ((int)TutorialNewManager.STATE.LIMITBREAK_ENTRANCE);
		}
		

	} }
