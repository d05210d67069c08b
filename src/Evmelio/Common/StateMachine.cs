/*
 * Animator behaviour that forwards state enter and exit callbacks to the StateHandler in manager,
 * which StateHandler.Start assigns.
 */
using UnityEngine;
using Evmelio.Common;

namespace Evmelio.Common
{
	[SharedBetweenAnimators]
	public class StateMachine : StateMachineBehaviour
	{
		[HideInInspector]
		public StateHandler manager;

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
