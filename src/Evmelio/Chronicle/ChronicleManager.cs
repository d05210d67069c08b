/*
 * Drives a sequence of scenes ("states") through an Animator and moves the camera to an anchor for
 * each state. ChangeState records the requested state, instantiates that state's prefab under its
 * anchor if the anchor is empty, and fires the Animator trigger. StateMachine behaviours found on
 * the Animator then call back into OnStateExit and OnStateEnter. OnStateExit promotes the pending
 * state to current, while OnStateEnter shows the anchor's content and tweens the camera to it. The
 * tween's end calls OnAnimationFinished, which hides the previous state's content; static
 * per-state UnityEvents let view controllers react at each step, and a per-state key/value store
 * carries data between them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Evmelio.Api;
using Evmelio.Manager;
using Evmelio.Common;
using Evmelio.Api.Common;
using Evmelio.Api.Events.Chronicle;
using Evmelio.Chronicle;

namespace Evmelio.Chronicle
{
	public class ChronicleManager : SingletonMonoBehaviour<ChronicleManager>
	{
		protected class StateChangeEvent : UnityEngine.Events.UnityEvent<STATE> {}
		protected class AnimationEvent : UnityEngine.Events.UnityEvent {}

		/// <summary>
		/// Each value is also the integer ChangeState writes to the Animator's "state" parameter;
		/// NONE marks that no state has been left yet.
		/// </summary>
		public enum STATE
		{
			NONE,
			STATE_001,
			STATE_002,
			STATE_003,
			STATE_004,
			STATE_005,
			STATE_006,
			STATE_007,
			STATE_008,
			STATE_009,
			STATE_010,
			STATE_011,
			STATE_012,
			STATE_100 = 100,
			STATE_200 = 200
		}

		public const string ANIM_STATE_KEY = "state";

		/// <summary>
		/// _newState is the state requested by the latest ChangeState; _currentState only catches
		/// up in OnStateExit, so the two differ between a request and that callback.
		/// </summary>
		protected STATE _newState = STATE.STATE_001;
		protected STATE _currentState = STATE.STATE_001;
		protected string _nonce = string.Empty;

		protected int _lastFps = 0;

		[SerializeField] protected Animator _animator = null;
		[SerializeField] protected Camera _cam = null;
		[SerializeField] protected GameObject _background = null;
		[SerializeField] protected GameObject _backgroundSkybox = null;

		/// <summary>
		/// These are parallel arrays: camTargetStates[i] matches camTargetTransforms[i] and
		/// statePrefabs[i] by index. A state missing from camTargetStates gives index -1, and the
		/// array access that follows throws.
		/// </summary>
		[HideInInspector] public STATE[] camTargetStates = new STATE[]{};
		[HideInInspector] public Transform[] camTargetTransforms = new Transform[]{};
		[HideInInspector] public GameObject[] statePrefabs = new GameObject[]{};

		protected System.Collections.IDictionary _jsonData = null;
		/// <summary>
		/// Holds the state left at the most recent exit, and OnAnimationFinished hides that state's
		/// content; it stays NONE until the first exit.
		/// </summary>
		protected STATE _lastState = STATE.NONE;

		protected int _stateKey = 0;
		protected GameObject _goActive = null;
		protected StateMachine[] _stateMachines = null;
		protected BaseStateViewController _activestateViewController;
		
		/// <summary>
		/// Start fills this with an empty dictionary for every STATE value, and the state data
		/// accessors index it directly, so calling them before Start throws KeyNotFoundException.
		/// </summary>
		protected Dictionary<STATE, Dictionary<string, object>> _stateDataDic = new Dictionary<STATE, Dictionary<string, object>>();

		/// <summary>
		/// These are static, so listeners are keyed only by state and persist beyond any one
		/// manager instance.
		/// </summary>
		protected static Dictionary<STATE, StateChangeEvent> _StateEnterEvent = new Dictionary<STATE, StateChangeEvent>();
		protected static Dictionary<STATE, StateChangeEvent> _StateExitEvent = new Dictionary<STATE, StateChangeEvent>();
		protected static Dictionary<STATE, AnimationEvent> _AnimationBeginEvent = new Dictionary<STATE, AnimationEvent>();
		protected static Dictionary<STATE, AnimationEvent> _AnimationFinishEvent = new Dictionary<STATE, AnimationEvent>();
		
		public static void SetActiveController(BaseStateViewController controller_)
		{
			instance._activestateViewController = controller_;
		}
		
		public static T GetActiveStateController<T>() where T : BaseStateViewController
		{
			return instance._activestateViewController as T;
		}
		
		/// <summary>
		/// Removing the action before adding it keeps it registered at most once per state, so
		/// repeated calls do not make it fire twice; the other Add methods follow the same pattern.
		/// </summary>
		public static void AddStateEnterListener(BaseStateViewController view_, STATE state_, UnityEngine.Events.UnityAction<STATE> action_)
		{
			if(!_StateEnterEvent.ContainsKey(state_))
			{
				_StateEnterEvent.Add(state_, new StateChangeEvent());
			}
			
			_StateEnterEvent[state_].RemoveListener(action_);
			_StateEnterEvent[state_].AddListener(action_);
		}
		
		public static void RemoveStateEnterListener(BaseStateViewController view_, STATE state_, UnityEngine.Events.UnityAction<STATE> action_)
		{
			if(_StateEnterEvent.ContainsKey(state_))
			{
				_StateEnterEvent[state_].RemoveListener(action_);
			}
		}
		
		public static void AddStateExitListener(BaseStateViewController view_, STATE state_, UnityEngine.Events.UnityAction<STATE> action_)
		{
			if(!_StateExitEvent.ContainsKey(state_))
			{
				_StateExitEvent.Add(state_, new StateChangeEvent());
			}
			
			_StateExitEvent[state_].RemoveListener(action_);
			_StateExitEvent[state_].AddListener(action_);
		}
		
		public static void RemoveStateExitListener(BaseStateViewController view_, STATE state_, UnityEngine.Events.UnityAction<STATE> action_)
		{
			if(_StateExitEvent.ContainsKey(state_))
			{
				_StateExitEvent[state_].RemoveListener(action_);
			}
		}
		
		public static void AddAnimationBeginListener(STATE state_, UnityEngine.Events.UnityAction action_)
		{
			if(!_AnimationBeginEvent.ContainsKey(state_))
			{
				_AnimationBeginEvent.Add(state_, new AnimationEvent());
			}
			
			_AnimationBeginEvent[state_].RemoveListener(action_);
			_AnimationBeginEvent[state_].AddListener(action_);
		}
		
		public static void RemoveAnimationBeginListener(STATE state_, UnityEngine.Events.UnityAction action_)
		{
			if(_AnimationBeginEvent.ContainsKey(state_))
			{
				_AnimationBeginEvent[state_].RemoveListener(action_);
			}
		}
		
		public static void AddAnimationFinishListener(STATE state_, UnityEngine.Events.UnityAction action_)
		{
			if(!_AnimationFinishEvent.ContainsKey(state_))
			{
				_AnimationFinishEvent.Add(state_, new AnimationEvent());
			}
			
			_AnimationFinishEvent[state_].RemoveListener(action_);
			_AnimationFinishEvent[state_].AddListener(action_);
		}
		
		public static void RemoveAnimationFinishListener(STATE state_, UnityEngine.Events.UnityAction action_)
		{
			if(_AnimationFinishEvent.ContainsKey(state_))
			{
				_AnimationFinishEvent[state_].RemoveListener(action_);
			}
		}
		
		/// <summary>
		/// Overwrites an existing key or adds a new one.
		/// </summary>
		public static void SetStateData(STATE state_, string key_, object data_)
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
		/// Replaces the state's whole dictionary instead of merging, so later key writes go into
		/// the instance passed here.
		/// </summary>
		public static void SetStateData(STATE state_, Dictionary<string, object> stateData_)
		{
			instance._stateDataDic[state_] = stateData_;
		}
		
		public static Dictionary<string, object> GetStateData(STATE state_)
		{
			return instance._stateDataDic[state_];
		}
		
		/// <summary>
		/// Returns null for an absent key, so a stored null and a missing key look the same to
		/// callers.
		/// </summary>
		public static object GetStateData(STATE state_, string key_)
		{
			if(instance._stateDataDic[state_].ContainsKey(key_))
			{
				return instance._stateDataDic[state_][key_];
			}
			
			return null;
		}
		
		public static void RemoveStateData(STATE state_, string key_)
		{
			if(instance._stateDataDic[state_].ContainsKey(key_))
			{
				instance._stateDataDic[state_].Remove(key_);
			}
		}
		
		public static void ClearStateData(STATE state_)
		{
			instance._stateDataDic[state_].Clear();
		}
		
		/// <summary>
		/// For each anchor not in excludeStates_, destroys only its first child. Because Destroy is
		/// deferred to the end of the frame, a ChangeState in the same frame still sees the child
		/// and will not instantiate a new prefab.
		/// </summary>
		public static void RemoveAllStates(STATE[] excludeStates_ = null)
		{
			STATE[] targetStateArray = Instance.camTargetStates;
			Transform[] targetTransformArray = Instance.camTargetTransforms;

			for (int i = 0; i < targetStateArray.Length; i++) {
				if (excludeStates_ != null && Array.IndexOf(excludeStates_, targetStateArray[i]) != -1) {
					continue;
				}
				
				Transform targetTransform = targetTransformArray[i];
				
				if (targetTransform.childCount > 0) {
					Destroy(targetTransform.GetChild(0).gameObject);
				}
			}
		}

		/// <summary>
		/// Saves the previous target frame rate so OnDestroy can restore it; the app runs at a 60
		/// fps target while the manager exists.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			_lastFps = Application.targetFrameRate;
			Application.targetFrameRate = 60;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			Application.targetFrameRate = _lastFps;
		}

		protected override void Start()
		{
			foreach(STATE stateChild in Enum.GetValues(typeof(STATE)))
			{
				_stateDataDic[stateChild] = new Dictionary<string, object>();
			}
			
			// Every StateMachine behaviour on the Animator gets this manager, so its callbacks can
			// reach OnStateEnter and OnStateExit.
			_stateMachines = _animator.GetBehaviours<StateMachine>();
			foreach(StateMachine stateMachine in _stateMachines)
			{
				stateMachine.manager = this;
			}

			_stateKey = Animator.StringToHash(ANIM_STATE_KEY);

			// A non-empty argument string is parsed case-insensitively as a STATE name, so
			// "state_004" gives STATE_004, and the manager jumps there. A string that names no
			// STATE makes Enum.Parse throw.
			string arguments = LoadTargetControl.GetArguments();
			if( !string.IsNullOrEmpty(arguments) )
			{
				STATE state = (STATE)Enum.Parse(typeof(STATE), arguments, true);
				ChangeState(state);
			}
		}

		/// <summary>
		/// Works on _newState. It re-activates every child of that state's anchor, which
		/// OnAnimationFinished may have hidden on an earlier visit, and notifies enter listeners
		/// before the camera moves.
		/// </summary>
		public void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
		{
			int index = Array.IndexOf(camTargetStates, _newState);
			Transform targetTransform = camTargetTransforms[index];

			foreach (Transform targetTransformChild in targetTransform) {
				targetTransformChild.gameObject.SetActive(true);
			}

			if(_StateEnterEvent.ContainsKey(_newState))
			{
				_StateEnterEvent[_newState].Invoke(_newState);
			}

			// The distance is recomputed only when it floors to 0, and it starts at about 1.732,
			// so by default the fixed value is used. The formula fits the combined collider height
			// into the vertical field of view: a 2-unit-tall bound with a 60° view gives 1 /
			// tan(30°) ≈ 1.732.
			if( Mathf.FloorToInt(_camDistance) == 0 )
			{
				Collider[] targetColliders = targetTransform.GetComponentsInChildren<Collider>();
				
				// The bound starts as a zero-size box at the anchor position, so the anchor point
				// is inside it even with no colliders.
				_bound = new Bounds();
				_bound.center = targetTransform.position;
				foreach(Collider collider in targetColliders)
				{
					_bound.Encapsulate(collider.bounds);
				}
				
				_camDistance = _bound.size.y * 0.5f / Mathf.Tan(_cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
				Debug.LogError("_camDistance: " + _camDistance);
			}

			Sequence sequence = DOTween.Sequence();
			
			// rand1 is never larger than rand0, so the rotation ends no later than the move. Both
			// start at 0.2 s, and the appended callback waits for the longer tween; for example,
			// rand0 = 0.45 puts OnAnimationFinished at 0.65 s.
			float rand0 = UnityEngine.Random.Range(0.4f, 0.5f);
			float rand1 = UnityEngine.Random.Range(0.3f, rand0);
			
			// The camera stops _camDistance behind the anchor along its forward axis and takes the
			// anchor's rotation, so it ends facing the anchor.
			sequence.Insert(0.2f, _cam.transform.DOMove(targetTransform.position - targetTransform.forward * _camDistance, rand0).SetEase(Ease.InExpo))
				.Insert(0.2f, _cam.transform.DORotateQuaternion(targetTransform.rotation, rand1).SetEase(Ease.InOutQuad))
				.AppendCallback(OnAnimationFinished)
				;
			sequence.Play();
		}

		protected Bounds _bound = new Bounds();

		/// <summary>
		/// Draws the last bound computed in OnStateEnter in the Scene view, as a wire box plus a
		/// sphere whose radius is the box's half-diagonal.
		/// </summary>
		void OnDrawGizmos()
		{
			Gizmos.color = new Color(0, 1, 0, 0.2f);
			Gizmos.DrawWireCube(_bound.center, _bound.size);
			Gizmos.DrawSphere(_bound.center, _bound.extents.magnitude);
		}

		/// <summary>
		/// Exit listeners receive the state being left. Only after they run does _currentState
		/// become _newState, which OnAnimationFinished then uses for finish listeners.
		/// </summary>
		public void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
		{
			if(_StateExitEvent.ContainsKey(_currentState))
			{
				_StateExitEvent[_currentState].Invoke(_currentState);
			}

			_lastState = _currentState;
			_currentState = _newState;
		}

		protected float _camDistance = 1.732051f;

		/// <summary>
		/// Fires finish listeners for _currentState, then hides the previous state's first anchor
		/// child instead of destroying it, so a later visit reuses that instance.
		/// </summary>
		private void OnAnimationFinished()
		{
			if(_AnimationFinishEvent.ContainsKey(_currentState))
			{
				_AnimationFinishEvent[_currentState].Invoke();
			}

			if(_lastState != STATE.NONE)
			{
				int index = Array.IndexOf(instance.camTargetStates, _lastState);
				Transform targetTransform = instance.camTargetTransforms[index];
				
				if (targetTransform.childCount > 0) {
					targetTransform.GetChild(0).gameObject.SetActive(false);
				}
			}
		}

		// 시퀀스 변경
		public static void ChangeState(STATE newState_, bool isReverse_ = false, Dictionary<string, object> stateData_ = null)
		{
			Debug.Log("ChangeState: " + instance._currentState + " -> " + newState_);

			// Supplied data replaces the target state's dictionary before any enter callback can
			// read it.
			if(stateData_ != null)
			{
				instance._stateDataDic[newState_] = stateData_;
			}

			instance._newState = newState_;

			int index = Array.IndexOf(instance.camTargetStates, newState_);

			Transform targetTransform = instance.camTargetTransforms[index];
			// The prefab is instantiated only into an empty anchor, so a state visited before
			// keeps its instance; _goActive changes only in that case.
			if (targetTransform.childCount == 0)
			{
				GameObject prefab = instance.statePrefabs[index];

				instance._goActive = NGUITools.AddChild(targetTransform.gameObject, prefab);
			}
			
			// A reverse request sets the Animator "speed" float to -1. The state number and the
			// trigger are then set to start the transition that leads to the StateMachine
			// callbacks.
			instance._animator.SetFloat("speed", isReverse_ ? -1f : 1f);
			instance._animator.SetInteger(instance._stateKey, (int)instance._newState);
			instance._animator.SetTrigger("trigger");
		}
		
		/// <summary>
		/// Returns early when _background is missing. Showing activates both objects before a 1 s
		/// scale-up to 10; hiding scales down to 0.1 over 1 s and deactivates both only when that
		/// tween completes.
		/// </summary>
		public static void SetBackgroundVidsible(bool isVisible_)
		{
			if(instance._background == null)
			{
				return;
			}
			
			Sequence sequence = DOTween.Sequence();
			if(isVisible_)
			{
				instance._background.SetActive(true);
				instance._backgroundSkybox.SetActive(true);

				sequence.Insert(0, instance._background.transform.DOScale(10f, 1f).SetEase(Ease.InExpo))
					.Play();
			}
			else
			{
				sequence.Insert(0, instance._background.transform.DOScale(0.1f, 1f).SetEase(Ease.OutExpo))
						.OnComplete(() => {
							instance._background.SetActive(false);
							instance._backgroundSkybox.SetActive(false);
						})
						.Play();

			}
		}
	}
}
