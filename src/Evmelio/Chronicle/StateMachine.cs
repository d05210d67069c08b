/*
 * Forwards the animator's state enter and exit callbacks to a ChronicleManager. Because the
 * behaviour is shared between animators, every animator using it reports to the same manager
 * field.
 */
using UnityEngine;

namespace Evmelio.Chronicle {
	[SharedBetweenAnimators]
	public class StateMachine : StateMachineBehaviour
	{
		public ChronicleManager manager;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			manager.OnStateEnter(animator, stateInfo, layerIndex);
		}
		
		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			manager.OnStateExit(animator, stateInfo, layerIndex);
		}
	}
}
