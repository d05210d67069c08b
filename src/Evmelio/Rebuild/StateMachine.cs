using UnityEngine;

namespace Evmelio.Rebuild
{

    /// <summary>
    /// Shared between animators, so one instance forwards state events to the manager set on it.
    /// </summary>
    [SharedBetweenAnimators]
    public class StateMachine : StateMachineBehaviour
    {
        public RebuildSceneManager manager;
        // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {

            manager.OnStateEnter(animator, stateInfo, layerIndex);
        }

        // OnStateExit is called before OnStateExit is called on any state inside this state machine
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            manager.OnStateExit(animator, stateInfo, layerIndex);
        }
    }
}
