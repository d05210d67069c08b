/*
 * Registers OnStateEnter and OnStateExit with _stateManager for the single state _state while the
 * component is enabled, and removes both on disable. Unity calls OnEnable right after Awake, so
 * _stateManager and _state must be set by then, for example in an overriding Awake. The default
 * handlers only log the state number.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Evmelio.Common
{
	public class BaseStateViewController : MonoBehaviour
	{
		protected StateHandler _stateManager;
		protected int _state;

		protected virtual void Awake ()
		{
		}

		protected virtual void OnEnable ()
		{
			EnableStateListener ();
		}

		protected virtual void OnDisable ()
		{
			DisableStateListener ();
		}

		protected void EnableStateListener ()
		{
			// The same state value is passed for both the enter and the exit registration, so this
			// view reacts only to _state.
			_stateManager.AddStateEnterListener (this, _state, new UnityAction<int> (OnStateEnter));
			_stateManager.AddStateExitListener (this, _state, new UnityAction<int> (OnStateExit));
		}

		protected void DisableStateListener ()
		{
			_stateManager.RemoveStateEnterListener (this, _state, new UnityAction<int> (OnStateEnter));
			_stateManager.RemoveStateExitListener (this, _state, new UnityAction<int> (OnStateExit));
		}

		protected virtual void Start ()
		{
		}

		protected virtual void OnDestroy ()
		{
		}

		protected virtual void OnStateEnter (int state_)
		{
			Debug.Log ("OnStateEnter: " + state_);
		}

		protected virtual void OnStateExit (int state_)
		{
			Debug.Log ("OnStateExit: " + state_);
		}
	}
}
