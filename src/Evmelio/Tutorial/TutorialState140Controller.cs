/*
 * Tutorial step 140 registers itself with the tutorial manager. Its NextState jumps straight to
 * step 150 with no guard and no sound, unlike the neighbouring steps.
 */
using Evmelio.Common;

using Evmelio.Manager;

namespace Evmelio.Tutorial
{
	public class TutorialState140Controller : BaseStateViewController
	{
		protected override void OnEnable()
		{
			_state = (int)TutorialNewManager.STATE.STATE_140;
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
		}
		
		protected override void OnStateExit(int state_)
		{
			base.OnStateExit(state_);
		}

		public void NextState()
		{
			TutorialNewManager.Instance.ChangeState((int)TutorialNewManager.STATE.STATE_150, false);
		}
	}
}
