/*
 * Makes the common menu visible once the entry animation finishes; entering and leaving defer to
 * the base class, and the empty handlers do nothing.
 */
using Evmelio.Api.Events.Chronicle;
using Evmelio.Api.Common;
using Evmelio.Manager;

namespace Evmelio.Chronicle
{
	public class ChronicleState006Controller : BaseAnimatedStateViewController
	{
		void OnEnable()
		{
		}

		protected void OnReponse (ResponseBase response_)
		{
		}
		protected override void OnAnimationFinished() {
			base.OnAnimationFinished();
			CommonMenuManagerForAll.SetVisible(true);
		}

		protected override void OnStateEnter(ChronicleManager.STATE state_)
		{
			base.OnStateEnter(state_);

		}

		protected override void OnStateExit(ChronicleManager.STATE state_)
		{
			base.OnStateExit(state_);
		}
	}
}
