/*
 * Binds a view to one ChronicleManager state: enter and exit callbacks are registered in Awake and
 * removed in OnDestroy, entry marks this view as the active controller, and exit only logs.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Evmelio.Chronicle
{
	public abstract class BaseStateViewController : MonoBehaviour
	{
		[SerializeField] protected ChronicleManager.STATE _state;

		protected virtual void Awake()
		{
			ChronicleManager.AddStateEnterListener(this,_state, OnStateEnter);
			ChronicleManager.AddStateExitListener(this,_state, OnStateExit);
		}

		protected virtual void OnDestroy()
		{
			ChronicleManager.RemoveStateEnterListener(this,_state, OnStateEnter);
			ChronicleManager.RemoveStateExitListener(this,_state, OnStateExit);
		}

		protected virtual void OnStateEnter(ChronicleManager.STATE state_)
		{
			Debug.Log("OnStateEnter: " + state_);
			ChronicleManager.SetActiveController(this);
		}

		protected virtual void OnStateExit(ChronicleManager.STATE state_)
		{
			Debug.Log("OnStateExit: " + state_);
		}
	}
}
