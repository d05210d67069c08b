/*
 * Shows the dock for the limit-break completion step. Its callback hides the dock, shows the
 * loading overlay with the same arguments as the mix step and moves to LIMITBREAK_FINISHED.
 */
using UnityEngine;
using Evmelio.Api.Tutorial;
using Evmelio.Api.Common;
using Evmelio.Manager;
using Evmelio.Common;
using Unit = Evmelio.Api.Common.Unit;

namespace Evmelio.Tutorial {
	public class TutorialState090Controller : BaseStateViewController
	{

		protected override void OnEnable ()
		{
			_state = (int)TutorialNewManager.STATE.LIMITBREAK_COMPLETE;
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

			// NextState is the dock's completion callback, as in the LIMITBREAK_MIXED state.
			TutorialNewManager.ShowDock (NextState);
		}
		
		protected override void OnStateExit (int state_)
		{
			base.OnStateExit (state_);
		}

		public void NextState () {
			TutorialNewManager.HideDock ();
			// ローディング開始
			LoadingManager.Instance.Show (null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
			TutorialNewManager.Instance.ChangeState ((int)TutorialNewManager.STATE.LIMITBREAK_FINISHED);
		}
	}
}
