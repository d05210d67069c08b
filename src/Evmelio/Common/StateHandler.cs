/*
 * Drives numbered states through an Animator and shows the view belonging to each state.
 * ChangeState activates the target view, records last and current state and sets the Animator's
 * integer and trigger parameters. StateMachine behaviours on the Animator then call OnStateEnter
 * and OnStateExit, which fire per-state listeners and hide the previous view. Listener events live
 * in static dictionaries keyed by state number, so they outlive any one handler. Each state also
 * owns a key/value data dictionary that Start creates and the static data methods reach through
 * the singleton.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using Evmelio.Common;

namespace Evmelio.Common
{
	public class StateHandler : SingletonMonoBehaviour<StateHandler>
	{
		public const string ANIM_STATE_KEY = "state";

		[SerializeField]
		protected Animator _animator;
		/// <summary>
		/// Must be enumerable as int values; Start makes one data dictionary per entry, and
		/// unlisted states get none.
		/// </summary>
		public Array EnumStates;
		/// <summary>
		/// Parallel to ViewControllers: the view at index i belongs to the state at
		/// TargetStates[i]. A state missing here gives index -1 and the array lookup throws.
		/// </summary>
		public int[] TargetStates = new int[]{};
		public BaseStateViewController[] ViewControllers = new BaseStateViewController[]{};
		protected IDictionary _jsonData;
		protected int _lastState;
		protected int _newState;
		protected int _currentState;
		protected StateMachine[] _stateMachines;
		protected string _nonce = string.Empty;
		protected int _stateKey;
		protected GameObject _goActive;
		protected Dictionary<int, Dictionary<string, object>> _stateDataDic = new Dictionary<int,Dictionary<string,object>> ();

		protected static Dictionary<int, StateChangeEvent> _StateEnterEvent = new Dictionary<int, StateChangeEvent>();
		protected static Dictionary<int, StateChangeEvent> _StateExitEvent = new Dictionary<int, StateChangeEvent>();
		protected static Dictionary<int, AnimationEvent> _AnimationBeginEvent = new Dictionary<int, AnimationEvent>();
		protected static Dictionary<int, AnimationEvent> _AnimationFinishEvent = new Dictionary<int,AnimationEvent>();

		protected class StateChangeEvent : UnityEvent<int>{}
		protected class AnimationEvent : UnityEvent {}

		public void AddStateEnterListener(BaseStateViewController view_, int state_, UnityAction<int> action_)
		{
			if(!_StateEnterEvent.ContainsKey(state_))
			{
				_StateEnterEvent.Add(state_, new StateChangeEvent());
			}
			
			// Removing before adding keeps one registration per action, so repeated calls never
			// make a listener fire twice.
			_StateEnterEvent[state_].RemoveListener(action_);
			_StateEnterEvent[state_].AddListener(action_);
		}

		public void RemoveStateEnterListener(BaseStateViewController view_, int state_, UnityAction<int> action_)
		{
			if(_StateEnterEvent.ContainsKey(state_))
			{
				_StateEnterEvent[state_].RemoveListener(action_);
			}
		}

		public void AddStateExitListener(BaseStateViewController view_, int state_, UnityAction<int> action_)
		{
			if(!_StateExitEvent.ContainsKey(state_))
			{
				_StateExitEvent.Add(state_, new StateChangeEvent());
			}
			
			_StateExitEvent[state_].RemoveListener(action_);
			_StateExitEvent[state_].AddListener(action_);
		}

		public void RemoveStateExitListener(BaseStateViewController view_, int state_, UnityAction<int> action_)
		{
			if(_StateExitEvent.ContainsKey(state_))
			{
				_StateExitEvent[state_].RemoveListener(action_);
			}
		}

		public void AddAnimationBeginListener(int state_, UnityAction action_)
		{
			if(!_AnimationBeginEvent.ContainsKey(state_))
			{
				_AnimationBeginEvent.Add(state_, new AnimationEvent());
			}
			
			_AnimationBeginEvent[state_].RemoveListener(action_);
			_AnimationBeginEvent[state_].AddListener(action_);
		}

		public void RemoveAnimationBeginListener(int state_, UnityAction action_)
		{
			if(_AnimationBeginEvent.ContainsKey(state_))
			{
				_AnimationBeginEvent[state_].RemoveListener(action_);
			}
		}

		public void AddAnimationFinishListener(int state_, UnityAction action_)
		{
			if(!_AnimationFinishEvent.ContainsKey(state_))
			{
				_AnimationFinishEvent.Add(state_, new AnimationEvent());
			}
			
			_AnimationFinishEvent[state_].RemoveListener(action_);
			_AnimationFinishEvent[state_].AddListener(action_);
		}

		public void RemoveAnimationFinishListener(int state_, UnityAction action_)
		{
			if(_AnimationFinishEvent.ContainsKey(state_))
			{
				_AnimationFinishEvent[state_].RemoveListener(action_);
			}
		}

		/// <summary>
		/// state_ must already have a dictionary, seeded in Start or set by the overload below, or
		/// the indexer throws KeyNotFoundException.
		/// </summary>
		public static void SetStateData(int state_, string key_, object data_)
		{
			if(instance._stateDataDic[state_].ContainsKey(key_))
			{
				instance._stateDataDic[state_][key_] = data_;
			}
			else
			{
				instance._stateDataDic[state_].Add(key_, data_);
			}
		}

		/// <summary>
		/// Replaces the whole dictionary, so a reference obtained earlier from GetStateData no
		/// longer reflects this state's data.
		/// </summary>
		public static void SetStateData(int state_, Dictionary<string, object> stateData_)
		{
			instance._stateDataDic[state_] = stateData_;
		}

		public static Dictionary<string, object> GetStateData(int state_)
		{
			return instance._stateDataDic[state_];
		}

		/// <summary>
		/// Returns null both for a missing key and for a key stored with a null value.
		/// </summary>
		public static object GetStateData(int state_, string key_)
		{
			if(instance._stateDataDic[state_].ContainsKey(key_))
			{
				return instance._stateDataDic[state_][key_];
			}

			return null;
		}

		public static void RemoveStateData(int state_, string key_)
		{
			if(instance._stateDataDic[state_].ContainsKey(key_))
			{
				instance._stateDataDic[state_].Remove(key_);
			}
		}

		public static void ClearStateData(int state_)
		{
			instance._stateDataDic[state_].Clear();
		}

		#region Implicit Methods

		protected override void Awake ()
		{
			base.Awake();
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
		}

		protected override void Start()
		{
			foreach(int i in EnumStates)
			{
				_stateDataDic[i] = new Dictionary<string, object>();
			}

			// Hands this handler to every StateMachine behaviour so their callbacks reach
			// OnStateEnter and OnStateExit here.
			_stateMachines = _animator.GetBehaviours<StateMachine>();

			foreach(StateMachine behaviour in _stateMachines)
			{
				behaviour.manager = this;
			}

			_stateKey = Animator.StringToHash(ANIM_STATE_KEY);
			// _newState is 0 unless set before Start, so TargetStates must list that starting
			// state.
			ChangeState(_newState);
		}
		#endregion

		#region IStateMachine Callback
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
		{
			// Uses the most recently requested state, not the Animator's state info, to choose
			// which listeners fire.
			if(_StateEnterEvent.ContainsKey(_newState))
			{
				_StateEnterEvent[_newState].Invoke(_newState);
			}
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
		{
			if(_StateExitEvent.ContainsKey(_lastState))
			{
				_StateExitEvent[_lastState].Invoke(_lastState);
			}
			// Hides the view of the state being left, then moves _lastState to the current state.
			// Example: in state 1, ChangeState(2) sets _lastState to 1; on exit, state 1 listeners
			// fire, view 1 hides and _lastState becomes 2.
			int i = Array.IndexOf(SingletonMonoBehaviour<StateHandler>.instance.TargetStates, _lastState);
			BaseStateViewController viewController = SingletonMonoBehaviour<StateHandler>.instance.ViewControllers[i];
			viewController.gameObject.SetActive(false);
			_lastState = _currentState;
		}
		
		protected virtual void OnAnimationFinished()
		{
			if(_AnimationFinishEvent.ContainsKey(_currentState))
			{
				_AnimationFinishEvent[_currentState].Invoke();
			}

			// A _lastState of 0 is taken as no earlier view to hide.
			if(_lastState != 0)
			{
				int i = Array.IndexOf(SingletonMonoBehaviour<StateHandler>.instance.TargetStates, _lastState);
				BaseStateViewController viewController = SingletonMonoBehaviour<StateHandler>.instance.ViewControllers[i];
				viewController.gameObject.SetActive(false);
			}
		}
		#endregion

		#region Public Method
		/// <summary>
		/// The view is shown and the state fields updated before the Animator parameters are set,
		/// so the enter and exit callbacks those parameters cause read the new values. stateData_,
		/// when given, replaces the new state's data.
		/// </summary>
		public virtual void ChangeState(int newState_, bool isReverse_ = false, Dictionary<string, object> stateData_ = null)
		{
			Debug.Log("ChangeState: " + _currentState + " -> " + newState_);
			if(stateData_ != null)
			{
				_stateDataDic[newState_] = stateData_;
			}
			_newState = newState_;
			int i = Array.IndexOf(TargetStates, _newState);
			BaseStateViewController viewController = ViewControllers[i];
			viewController.gameObject.SetActive(true);
			_lastState = _currentState;
			_currentState = _newState;
			_animator.SetInteger(_stateKey, _newState);
			_animator.SetTrigger("trigger");
		}
		#endregion
	}

}
