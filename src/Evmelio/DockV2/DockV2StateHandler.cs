/*
 * Switches dock states by replacing the prefab under _stackT and driving the Animator. ChangeState
 * destroys the current children, resets ViewControllers and loads the prefab for the new state. It
 * records that prefab's view controller at the state's slot in TargetStates, then sets the speed,
 * state and trigger parameters. OnStateExit fires the exit event of the state being left.
 */
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Common;

namespace Evmelio.DockV2
{
    public class DockV2StateHandler : StateHandler {
        /// <summary>
        /// ChangeState appends the state number as three digits, so state 7 loads
        /// "Prefabs/States/state_007".
        /// </summary>
        public const string PATH_STATE_PREFAB	= "Prefabs/States/state_";

        //================================================
        // パス
        //================================================
        [SerializeField]
        protected Transform		_stackT;

        /// <summary>
        /// The event for _lastState fires before _lastState moves to _currentState, so the next
        /// exit reports the state being left then.
        /// </summary>
        public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            if (_StateExitEvent.ContainsKey (_lastState)) {
                _StateExitEvent [_lastState].Invoke (_lastState);
            }
            _lastState = _currentState;
        }

        public override void ChangeState (int newState_, bool isReverse_ = false, Dictionary<string, object> stateData_ = null)
        {
            GameObject stateGo = null;
            GameObject lastGo = _goActive;
            _newState = newState_;
            _currentState = _newState;

            BaseStateViewController vc = null;
            // Destroy takes effect at the end of the frame, so the old children still exist while
            // the new prefab is added.
            foreach (Transform childT in _stackT)
            {
                Destroy(childT.gameObject);
            }
            // A fresh array of the same length, with every slot null except the one filled below.
            ViewControllers = new BaseStateViewController[ViewControllers.Length];

            // The new state must already be in TargetStates; otherwise the index is -1 and the
            // array write below throws.
            int index = System.Array.IndexOf(TargetStates, _newState);

            stateGo = Resources.Load (PATH_STATE_PREFAB + string.Format("{0}", newState_.ToString ("D3").ToLower())) as GameObject;

			_goActive	= NGUITools.AddChild(_stackT.gameObject, stateGo);
			vc		= _goActive.GetComponent<BaseStateViewController> ();
			ViewControllers [index] = vc;
			TargetStates [index] = _newState;
			vc.gameObject.SetActive (true);
            // A speed of -1 plays the transition backwards, which is how the reverse flag takes
            // effect.
            _animator.SetFloat("speed", isReverse_ ? -1f : 1f);
            _animator.SetInteger(_stateKey, _newState);
            _animator.SetTrigger("trigger");
        }
    }
}
