/*
 * Only acts once its entry animation finishes, making the upper bar and the common menu visible;
 * entering and leaving defer to the base class and the empty handlers do nothing.
 */
using Evmelio.Api.Events.Chronicle;
using Evmelio.Api.Common;
using Evmelio.Manager;

namespace Evmelio.Chronicle
{
	public class ChronicleState004Controller : BaseAnimatedStateViewController
	{
		void OnEnable()
		{
		}

		protected void OnReponse (ResponseBase response_)
		{
		}
		
		protected override void OnStateEnter(ChronicleManager.STATE state_)
		{
			base.OnStateEnter(state_);

		}

		protected override void OnStateExit(ChronicleManager.STATE state_)
		{
			base.OnStateExit(state_);
		}
		
		protected override void OnAnimationFinished() {
			base.OnAnimationFinished();
			UpperBarJSON.SetVisible(true);
			CommonMenuManagerForAll.SetVisible(true);
		}
	}
}
