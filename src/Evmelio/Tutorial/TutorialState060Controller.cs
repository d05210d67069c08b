/*
 * Shows the dock for the limit-break mix step. Its callback hides the dock, shows a loading
 * overlay and moves to LIMITBREAK_LOSEUP, whose controller dismisses that overlay once the mix
 * animation scene is ready.
 */
using UnityEngine;
using Evmelio.Api.Tutorial;
using Evmelio.Api.Common;
using Evmelio.Common;
using Evmelio.Manager;

namespace Evmelio.Tutorial {
public class TutorialState060Controller : BaseStateViewController
	{
		protected override void OnEnable ()
		{
			_state = (int)TutorialNewManager.STATE.LIMITBREAK_MIXED;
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
			// NextState is passed as the dock's completion callback.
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
			TutorialNewManager.Instance.ChangeState ((int)TutorialNewManager.STATE.LIMITBREAK_LOSEUP);
		}

}
}
