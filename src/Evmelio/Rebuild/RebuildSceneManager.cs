/*
 * Drives the rebuild screen as a state machine whose steps are STATE values. ChangeState
 * instantiates the prefab for a step under the stack transform and sets Animator parameters.
 * StateMachine behaviours on the Animator call back into OnStateEnter and OnStateExit, which fire
 * the static per-state listener events and move _newState into _currentState. Views and slots
 * reach the singleton through static helpers that read per-state data, the selected rebuild number
 * and the server clock taken from the latest rebuild Index response. Start must run before any
 * state data call, because it creates the per-state dictionaries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using Evmelio.Api;
using Evmelio.Api.Rebuild;
using Index = Evmelio.Api.Rebuild.Index;
using Evmelio.Manager;
using Evmelio.Common;
using FenvaTo.ServerRequest;

namespace Evmelio.Rebuild
{
	public class RebuildSceneManager : SingletonMonoBehaviour<RebuildSceneManager> {

		public enum STATE {
			NONE = 0,
			STATE_100 = 100,
			STATE_210 = 210,
			STATE_220 = 220,
			STATE_230 = 230,
			STATE_240 = 240,
			STATE_310 = 310,
			STATE_410 = 410,
			STATE_420 = 420,
			STATE_430 = 430,
			STATE_510 = 510,
			STATE_520 = 520,
			STATE_910 = 910
		}

		public enum RebuildState {
			RebuildDisabled = -1,
			Rebuild = 0,
			Rebuilding = 1,
			RebuildingWithItem = 2,
			RebuildFinished = 3,
			RebuildUnlock = 9
		}

		protected class StateChangeEvent : UnityEngine.Events.UnityEvent<STATE> {
		}

		protected class AnimationEvent : UnityEngine.Events.UnityEvent {
		}

		/// <summary>
		/// Maps a slot's displayed status to the step it opens. Both Rebuild and RebuildDisabled
		/// lead to STATE_210, and a RebuildState value with no entry here makes the lookup throw
		/// KeyNotFoundException.
		/// </summary>
		public static Dictionary<RebuildState, STATE> BindStateDic = new Dictionary<RebuildState, STATE> {
			{ RebuildState.Rebuild, STATE.STATE_210 },
			{ RebuildState.RebuildingWithItem, STATE.STATE_310 },
			{ RebuildState.RebuildDisabled, STATE.STATE_210 },
			{ RebuildState.Rebuilding, STATE.STATE_410 },
			{ RebuildState.RebuildFinished, STATE.STATE_510 },
			{ RebuildState.RebuildUnlock, STATE.STATE_910 }
		};

		public const string PATH_STATE_PREFAB = "Prefabs/Rebuild/";
		public const string ANIM_STATE_KEY = "state";

		/// <summary>
		/// _currentState only advances in OnStateExit, so between ChangeState and the Animator's
		/// exit callback it still names the step being left while _newState names the target.
		/// </summary>
		protected STATE _lastState = STATE.STATE_100;
		protected STATE _currentState = STATE.STATE_100;
		protected STATE _backButtonState;
		protected bool _backButtonEnabled;
		[SerializeField] protected CommonMenuManager _commonMenuManager;
		[SerializeField] protected UpperBarJSON _upperBar;
		[SerializeField] protected Animator _animator;
		[SerializeField] protected Transform _forwardT;
		[SerializeField] protected Transform _backwardT;
		[SerializeField] protected Transform _stackT;
		[SerializeField] protected AnimationClip _fadeInAnimation;
		[SerializeField] protected AnimationClip _fadeOutAnimation;
		[SerializeField] protected UIButton _uiBackButton;

		protected IDictionary _jsonData;
		protected STATE _newState;
		protected int _stateKey;
		protected GameObject _goActive;

		protected StateMachine[] _stateMachines;

		protected string _nonce = String.Empty;

		/// <summary>
		/// Server clock parsed from the last Index response, plus the realtimeSinceStartup reading
		/// taken at that moment; together they let GetElapsedTimeSpan estimate how far the server
		/// clock has moved since.
		/// </summary>
		protected DateTime _serverTime;
		protected TimeSpan _serverTimeSpan;
		protected float _serverRealTimer;

		protected long _selectedBuildNo;

		protected int _nextUnlockRebuildNo;

		/// <summary>
		/// The listener tables are static, so entries added by a view stay in them across manager
		/// instances until they are removed.
		/// </summary>
		static protected Dictionary<STATE, StateChangeEvent> _StateEnterEvent = new Dictionary<STATE, StateChangeEvent>();
		static protected Dictionary<STATE, StateChangeEvent> _StateExitEvent = new Dictionary<STATE, StateChangeEvent>();
		static protected Dictionary<STATE, AnimationEvent> _AnimationFinishEvent = new Dictionary<STATE, AnimationEvent>();

		/// <summary>
		/// Per-state key/value data passed between steps; Start fills it with one empty dictionary
		/// per STATE, and ChangeState replaces a state's dictionary whole when it receives
		/// stateData_.
		/// </summary>
		protected Dictionary<STATE, Dictionary<string, object>> _stateDataDic = new Dictionary<STATE, Dictionary<string, object>>();

		public static CommonMenuManager GetCommonMenuManager() {
			return instance._commonMenuManager;
		}

		/// <summary>
		/// Creates the event for a state on first use, so listeners can be added before that state
		/// has ever been entered.
		/// </summary>
		public static void AddStateEnterListener(BaseStateViewController view_, STATE state_, UnityEngine.Events.UnityAction<STATE> action_) {
 			if(_StateEnterEvent.ContainsKey(state_) == false) {
 				_StateEnterEvent.Add(state_, new StateChangeEvent());
 			}
 			_StateEnterEvent[state_].AddListener(action_);
 		}

 		/// <summary>
 		/// Removing from a state that never had a listener does nothing.
 		/// </summary>
 		public static void RemoveStateEnterListener(BaseStateViewController view_, STATE state_, UnityEngine.Events.UnityAction<STATE> action_) {
 			if(_StateEnterEvent.ContainsKey(state_)) {
 				_StateEnterEvent[state_].RemoveListener(action_);
 			}
 		}

 		public static void AddStateExitListener(BaseStateViewController view_, STATE state_, UnityEngine.Events.UnityAction<STATE> action_) {
 			if(_StateExitEvent.ContainsKey(state_) == false) {
 				_StateExitEvent.Add(state_, new StateChangeEvent());
 			}
 			_StateExitEvent[state_].AddListener(action_);
 		}

 		public static void RemoveStateExitListener(BaseStateViewController view_, STATE state_, UnityEngine.Events.UnityAction<STATE> action_) {
 			if(_StateExitEvent.ContainsKey(state_)) {
 				_StateExitEvent[state_].RemoveListener(action_);
 			}
 		}

 		/// <summary>
 		/// Animation-finish listeners are keyed by state and are fired by OnAnimationFinished for
 		/// whichever step is current at that time.
 		/// </summary>
 		public static void AddAnimationFinishListener(STATE state_, UnityEngine.Events.UnityAction action_) {
 			if(_AnimationFinishEvent.ContainsKey(state_) == false) {
 				_AnimationFinishEvent.Add(state_, new AnimationEvent());
 			}
 			_AnimationFinishEvent[state_].AddListener(action_);
 		}

 		public static void RemoveAnimationFinishListener(STATE state_, UnityEngine.Events.UnityAction action_) {
 			if(_AnimationFinishEvent.ContainsKey(state_)) {
 				_AnimationFinishEvent[state_].RemoveListener(action_);
 			}
 		}



 		/// <summary>
 		/// Inserts or overwrites one key of a state's data. Like the other state data helpers, it
 		/// indexes _stateDataDic directly, so it throws KeyNotFoundException if called before Start
 		/// has filled the table.
 		/// </summary>
 		public static void SetStateData(STATE state_, string key_, object data_) {
 			if(instance._stateDataDic[state_].ContainsKey(key_) == true) {
 				instance._stateDataDic[state_][key_] = data_;
 			} else {
 				instance._stateDataDic[state_].Add(key_, data_);
 			}
 		}

 		/// <summary>
 		/// Replaces the whole dictionary, so later changes through the helpers act on the caller's
 		/// instance. Passing null makes the key-based helpers for that state throw
 		/// NullReferenceException.
 		/// </summary>
 		public static void SetStateData(STATE state_, Dictionary<string, object> stateData_) {
 			instance._stateDataDic[state_] = stateData_;
 		}

 		public static Dictionary<string, object> GetStateData(STATE state_) {
 			return instance._stateDataDic[state_];
 		}

 		/// <summary>
 		/// Returns null both for a missing key and for a key stored with a null value.
 		/// </summary>
 		public static object GetStateData(STATE state_, string key_) {
 			if(instance._stateDataDic[state_].ContainsKey(key_) == true) {
 				return instance._stateDataDic[state_][key_];
 			}
 			return null;
 		}

 		public static void RemoveStateData(STATE state_, string key_) {
 			if(instance._stateDataDic[state_].ContainsKey(key_) == true) {
 				instance._stateDataDic[state_].Remove(key_);
 			}
 		}

 		public static void ClearStateData(STATE state_) {
 			instance._stateDataDic[state_].Clear();
 		}

 		public static void SetRebuildNo(long rebuildNo_) {
 			instance._selectedBuildNo = rebuildNo_;
 		}

 		public static DateTime GetServerTime() {
 			return instance._serverTime;
 		}

 		public static TimeSpan GetServerTimeSpan() {
 			return instance._serverTimeSpan;
 		}

 		/// <summary>
 		/// Gives whole seconds since the last Index response, truncated by the int cast. For
 		/// example, realtimeSinceStartup 125.8 with _serverRealTimer 100.2 gives 25 seconds.
 		/// </summary>
 		public static TimeSpan GetElapsedTimeSpan() {
 			return new TimeSpan(0, 0, 0, (int)(Time.realtimeSinceStartup - instance._serverRealTimer));
 		}

 		public static long GetSelectedBuildNo() {
 			return instance._selectedBuildNo;
 		}

 		public static int GetNextUnlockNo() {
 			return instance._nextUnlockRebuildNo;
 		}

		/// <summary>
		/// Does a linear search of the units in the most recently cached rebuild Index response and
		/// returns null when no unit has the given user_unit_id.
		/// </summary>
		public static Evmelio.Api.Common.Unit GetUserUnitByUserUnitId(long userUnitId_) {
			Evmelio.Api.Common.Unit unit = null;
			Evmelio.Api.Rebuild.Index api = ApiManager.GetResponse<Evmelio.Api.Rebuild.Index>();
			foreach (Evmelio.Api.Common.Unit u in api.units) {
				if (u.user_unit_id == userUnitId_) {
					unit = u;
					break;
				}
			}
			return unit;
		}

		/// <summary>
		/// Runs the same search as GetUserUnitByUserUnitId but returns unit_id, with 0 meaning no
		/// match.
		/// </summary>
		public static long GetUnitIdByUserUnitId(long userUnitId_) {
			long unitId = 0;
			Evmelio.Api.Rebuild.Index api = ApiManager.GetResponse<Evmelio.Api.Rebuild.Index>();
			foreach (Evmelio.Api.Common.Unit u in api.units) {
				if (u.user_unit_id == userUnitId_) {
					unitId = u.unit_id;
					break;
				}
			}
			return unitId;
		}

		#region MONO BEHAVIOUR

		/// <summary>
		/// The Index listener is registered here and removed in OnDestroy, so each rebuild Index
		/// response received while this manager exists refreshes the server clock and the unlock
		/// count.
		/// </summary>
		protected override void Awake() {
			base.Awake();

			InitializeUpBar();

			ApiManager.AddResponseListener<Index>(OnIndexReponse);
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			ApiManager.RemoveResponseListener<Index>(OnIndexReponse);
		}

		private void InitializeUpBar() {
			// Fetches the user index for the upper bar. On failure it dismisses loading and shows
			// a request-failed error; on success it continues in PostProcessUserIndexDone.
			ServerRequestJson requestMyData = ServerRequest.NewJsonRequest(FenvaTo.GameConfig.ServerDomain + "/api/user/index", FenvaTo.ServerRequest.ResponseType.Text);
			requestMyData.SuccessRequestEvent += delegate (ServerRequestJson req, IDictionary jsonResponse) {
				StartCoroutine(PostProcessUserIndexDone(jsonResponse));
			};
			requestMyData.FailRequestEvent += delegate (IServerRequest req, string reason) {
				LoadingManager.Instance.Dismiss();
				ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
			};
			// Codes 303 and 101 are passed to SuppressError and are the two codes
			// PostProcessUserIndexDone branches on.
			requestMyData.SuppressError(new int[] { 303, 101 });
			StartCoroutine(requestMyData.Request());
		}

		private IEnumerator PostProcessUserIndexDone(IDictionary jsonResponse) {
			// Code 303 with a non-empty next_scene leaves for that scene and ends the coroutine,
			// while 303 without one skips the upper bar and falls through to the unit refresh. Any
			// other code fills the upper bar, and 101 also waits for the LoginBonus scene to
			// finish loading additively.
			var error_info = jsonResponse["error"] as IDictionary;

			// 事前メンテエラー
			if ((long)error_info["error_code"] == 303) {
				string nextScene = jsonResponse["next_scene"] as string;
				if (nextScene != null && nextScene != string.Empty) {
					// The third LoadTarget argument is false only when the target is
					// unity:LoginBonusSpecial.
					LoadTargetControl.LoadTarget(nextScene, true, !nextScene.Equals("unity:LoginBonusSpecial"), true);
					yield break;
				}
			} else {
				_upperBar.SetDataFromJson(jsonResponse["user"] as IDictionary);
				// プレイヤーのユニットにプロジェクトで使用できないユニットあった場合
				if ((long)error_info["error_code"] == 101) {
					yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("LoginBonus", UnityEngine.SceneManagement.LoadSceneMode.Additive);
				}
			}

			// Unit data is fetched only when DockResponseManager flags it as needed, and only
			// after any LoginBonus load has completed.
			if(DockResponseManager.needToGetUnitsData) {
				yield return ApiManager.GetUnitIndex();
			}
		}

		protected override void Start() {
			_commonMenuManager.onClick += OnClickMenu;



			// Enum.GetValues yields all thirteen STATE values, including NONE, so every state has
			// a data dictionary before any view reads or writes one.
			foreach (STATE _state in Enum.GetValues(typeof(STATE))) {
				_stateDataDic[_state] = new Dictionary<string, object>();
			}

			// Gives each StateMachine behaviour on the Animator a reference to this manager, which
			// is how the Animator's state callbacks reach OnStateEnter and OnStateExit.
			_stateMachines = _animator.GetBehaviours<StateMachine>();
			foreach(StateMachine _machine in _stateMachines) {
				_machine.manager = this;
			}
			// Hashes the name of the integer parameter that ChangeState sets to the target STATE
			// number.
			_stateKey = Animator.StringToHash(ANIM_STATE_KEY);

			// Builds an override controller in which every clip of the original controller is
			// replaced by _fadeInAnimation, so each step plays the same fade clip; ChangeState
			// plays it backwards by setting speed to -1.
			var animatorOverrideController = new AnimatorOverrideController ();
			animatorOverrideController.runtimeAnimatorController = _animator.runtimeAnimatorController;

			AnimationClipPair _overridePair = new AnimationClipPair();
			_overridePair.overrideClip = _fadeInAnimation;

			AnimationClip[] _clips = _animator.runtimeAnimatorController.animationClips;
			AnimationClipPair[] _overrides = new AnimationClipPair[] { _overridePair };
			foreach(AnimationClip _source in _clips) {
				animatorOverrideController[_source.name] = _overridePair.overrideClip;
			}
			_animator.runtimeAnimatorController = animatorOverrideController;
		}
		#endregion

		/// <summary>
		/// Clears part of the prefab stack, adds the new step's prefab on top and fires the
		/// Animator trigger. _currentState is not changed here but in OnStateExit, once the
		/// Animator leaves the old state.
		/// </summary>
		public void ChangeState(STATE newState_, bool isReverse_ = false, Dictionary<string, object> stateData_ = null) {
			Debug.Log("ChangeState: " + _currentState + " -> " + newState_);
			if(stateData_ != null) {
				_stateDataDic[newState_] = stateData_;
			}

			GameObject _goPrefab = null;
			GameObject _goLast = _goActive;

			_newState = newState_;

			// Entering STATE_100 shows the loading overlay, which RebuildState100Controller
			// dismisses when its Index response arrives.
			if(newState_ == STATE.STATE_100) {
				LoadingManager.instance.Show(null , null, "Prefabs/Common/HaroNowLoadingPrefab", false , true);
			}

			// Steps 100, 210, 220, 230, 510 and 520 start from an empty stack. Steps 410, 420 and
			// 430 keep any 100 and 210 controllers underneath, and 240, 310, 910 and NONE keep
			// everything. Destroy takes effect at frame end, so the removed children still exist
			// for the rest of this call.
			switch(newState_) {
			case STATE.STATE_100:
			case STATE.STATE_210:
			case STATE.STATE_220:
			case STATE.STATE_230:
			case STATE.STATE_510:
			case STATE.STATE_520:
				foreach(Transform _child in _stackT) {
					Destroy(_child.gameObject);
				}
				break;
			case STATE.STATE_410:
			case STATE.STATE_420:
			case STATE.STATE_430:
				foreach(Transform _child in _stackT) {
					if(_child.GetComponent<RebuildState100Controller>() == null && _child.GetComponent<RebuildState210Controller>() == null) {
						Destroy(_child.gameObject);
					}
				}
				break;
			}
			// The prefab path uses the lower-cased enum name; for example, STATE_410 loads
			// Prefabs/Rebuild/state_410.
			_goPrefab = (GameObject)Resources.Load(PATH_STATE_PREFAB + newState_.ToString().ToLower());
			_goActive = NGUITools.AddChild(_stackT.gameObject, _goPrefab);
			// A speed of -1 plays the transition backwards for a reverse move, and the trigger
			// fires with the state integer already set.
			_animator.SetFloat("speed", isReverse_ ? -1.0f : 1.0f);
			_animator.SetInteger(_stateKey, (int)_newState);
			_animator.SetTrigger("trigger");

			// Recomputes where back leads and re-enables the back button that OnBackButtonClick
			// may have disabled.
			UpdateBackButtonState(_newState);
		}

		/// <summary>
		/// An open common menu takes priority, and the click only hides it. Otherwise, NONE clears
		/// the back stack and pops, a menu or dock on top of the stack is popped, and any other
		/// back state is entered through ChangeState with the button disabled until
		/// UpdateBackButtonState enables it again.
		/// </summary>
		public void OnBackButtonClick(UIButton uiButton_) {
			SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.instance);
			// 最大化してコモンメニュー表示時、表示を隠してからバックボタンの挙動に戻る
			gameObject.SetActive(true);
			if(_commonMenuManager.CurrentType != CommonMenuManager.MenuType.NONE) {
				_commonMenuManager.HideAllMenu();
				return;
			}

			// 首になる場合は100確定なので、バックスタックを全部除く。
			if(_backButtonState == STATE.NONE) {
				BackButtonController.instance.Clear();
				BackButtonController.instance.Pop();
			} else if(BackButtonController.instance.IsTopStackMenuOrDock()) {
				BackButtonController.instance.Pop();
			} else if(_backButtonState != STATE.NONE) {
				if(_commonMenuManager.CurrentType != CommonMenuManager.MenuType.NONE) {
					_commonMenuManager.HideAllMenu();
				}
				uiButton_.isEnabled = false;
				ChangeState(_backButtonState);
			} else {
				BackButtonController.instance.Pop();
			}
		}

		/// <summary>
		/// Sets the parent step for back: 210, 410 and 910 go to 100, 220 and 230 go to 210, and
		/// every other step gets NONE, so back is handled by BackButtonController.
		/// _backButtonEnabled is recorded per step, but the UI button is enabled in every case.
		/// </summary>
		private void UpdateBackButtonState(STATE newState_) {
			_backButtonEnabled = false;

			switch(newState_) {
			case STATE.STATE_210:
				_backButtonState = STATE.STATE_100;
				_backButtonEnabled = true;
				break;
			case STATE.STATE_410:
				_backButtonState = STATE.STATE_100;
				_backButtonEnabled = false;
				break;
			case STATE.STATE_220:
				_backButtonState = STATE.STATE_210;
				_backButtonEnabled = true;
				break;
			case STATE.STATE_230:
				_backButtonState = STATE.STATE_210;
				_backButtonEnabled = true;
				break;
			case STATE.STATE_910:
				_backButtonState = STATE.STATE_100;
				_backButtonEnabled = true;
				break;
			default:
				_backButtonState = STATE.NONE;
				break;
			}
			_uiBackButton.isEnabled = true;
		}

		/// <summary>
		/// Runs when the Animator enters the target state and raises the enter listeners of
		/// _newState while _currentState still names the previous step.
		/// </summary>
		public void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex) {
			if(_StateEnterEvent.ContainsKey(_newState)) {
				_StateEnterEvent[_newState].Invoke(_newState);
			}
		}

		/// <summary>
		/// Exit listeners run for the step being left before _lastState and _currentState advance;
		/// afterwards _currentState equals _newState.
		/// </summary>
		public void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex) {
			if(_StateExitEvent.ContainsKey(_currentState)) {
				_StateExitEvent[_currentState].Invoke(_currentState);
			}

			_lastState = _currentState;
			_currentState = _newState;
		}

		/// <summary>
		/// Raises the finish listeners of whichever step is current when this runs.
		/// </summary>
		private void OnAnimationFinished() {
			if(_AnimationFinishEvent.ContainsKey(_currentState)) {
				_AnimationFinishEvent[_currentState].Invoke();
			}
		}

		/// <summary>
		/// Records the server time and the realtime at which it arrived, then counts unlocked slots
		/// and refreshes unit data.
		/// </summary>
		private void OnIndexReponse(Evmelio.Api.Common.ResponseBase response_) {
			Index response = response_ as Index;
			int pendingStatus = 9;
			// When the timestamp does not match yyyyMMddHHmmss, TryParseExact leaves _serverTime
			// at DateTime.MinValue and no exception is thrown.
			DateTime.TryParseExact(response.timestamp, "yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.None, out _serverTime);
			// The span holds the server time as ticks counted from the start of year 1.
			_serverTimeSpan = new TimeSpan(_serverTime.Ticks);
			_serverRealTimer = Time.realtimeSinceStartup;

			// Starts at 1 and adds one for each rebuild entry whose status is not 9
			// (RebuildUnlock). Statuses 3, 0, 9, 9 give 3, which is the number of the first locked
			// slot when unlocked slots come first.
			_nextUnlockRebuildNo = 1;
			foreach(global::Evmelio.Api.Rebuild.Rebuild data in response.rebuild) {
				var status = data.status;
				if(status != pendingStatus) {
					_nextUnlockRebuildNo++;
				}
			}

			StartCoroutine(UpdateUnitData());
		}

		private IEnumerator UpdateUnitData() {
			yield return ApiManager.GetUnitIndex();
		}

		/// <summary>
		/// Nothing happens on pause. On resume, if more than 20 seconds have passed since the last
		/// Index response, a new Index request refreshes the clock and the slot list through the
		/// registered listeners.
		/// </summary>
		private IEnumerator OnApplicationPause(bool pauseStatus) {
			if (pauseStatus) {
			} else if(Time.realtimeSinceStartup - _serverRealTimer > 20f) {
				ApiManager.StartRequest<Index>();
			}
			yield return null;
		}

		/// <summary>
		/// Deactivates the rebuild scene while a common menu is shown and sets back to STATE_100,
		/// so the next back press after the menu leads to the title step.
		/// </summary>
		private void OnClickMenu(CommonMenuManager.MenuType type) {
			gameObject.SetActive(false);
			_upperBar.GetComponent<UIPanel>().alpha = 1.0f;
			_backButtonState = STATE.STATE_100;
		}

		/// <summary>
		/// Each footer button hides the rebuild scene first, then delegates to the common menu
		/// manager.
		/// </summary>
		public void OnHomeBtnClick() {
			HideRebuildScene();
			_commonMenuManager.OnHomeBtnClick();
		}

		public void OnGachaBtnClick() {
			HideRebuildScene();
			_commonMenuManager.OnGachaBtnClick();
		}

		public void OnMissionBtnClick()	{
			HideRebuildScene();
			_commonMenuManager.OnMissionBtnClick();
		}

		public void OnDockBtnClick() {
			HideRebuildScene();
			_commonMenuManager.OnDockBtnClick();
		}

		public void OnMenuClick() {
			HideRebuildScene();
			_commonMenuManager.OnMenuClick();
		}


		[SerializeField]
		private GameObject SceneChangeActiveFalseObject;

		/// <summary>
		/// Clears the back stack, then deactivates this object and the object assigned to
		/// SceneChangeActiveFalseObject.
		/// </summary>
		private void HideRebuildScene() {
			BackButtonController.Instance.Clear();

			if (gameObject != null) {
				gameObject.SetActive(false);
			}
			SceneChangeActiveFalseObject.SetActive(false);
		}
	}
}
