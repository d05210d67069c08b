/*
 * Runs the first tutorial state, in which the player is shown candidate units and confirms one. On
 * entry it loads the tutorial dialogue data. On a fresh start it then shows the unit list; when
 * resuming, it reloads the saved unit and jumps straight to the resumed state. Confirming sends
 * the chosen unit_id to the server, stores the returned user unit and its id for later states, and
 * moves to the state named by the server's next_scene. Each request registers its listener before
 * starting and removes it inside its handler, and error responses send the player back to the
 * login scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Api.Adventure;
using Evmelio.Api.Tutorial;
using Evmelio.Api.Common;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Controller.Battle;
using UnityEngine.Events;
using Unit = Evmelio.Api.Common.Unit;

namespace Evmelio.Tutorial
{
	public class TutorialState010Controller : BaseStateViewController
	{
		private const float DEFAULT_WIDTH = 640f;
		private const float DEFAULT_HIGHT = 1138f;

		/// <summary>
		/// Viewer that renders the status panel, unit icon and scrollable candidate list; it is
		/// dereferenced on the fresh-start path, so it has to be set.
		/// </summary>
		public TutorialState010Viewer thisViewer;
				/// <summary>
				/// Starts as an empty Unit. It is replaced by the first listed candidate, then by
				/// the unit returned from the decision request, which carries the user_unit_id.
				/// </summary>
				private Unit _selectUnit = new Unit ();
		public Unit selectUnit {
			get { return _selectUnit; }
			set { _selectUnit = value; }
		}
		
		/// <summary>
		/// Unit ids whose textures were loaded here; in this class only the first candidate's id is
		/// added.
		/// </summary>
		public List<int> loadTextureIds = new List<int> ();
		/// <summary>
		/// State to enter after this one. It is taken from the load arguments on entry and later
		/// overwritten from the decision response's next_scene.
		/// </summary>
		private int nextState;

		/// <summary>
		/// Content root, activated in PreloadAllAssets only, that is, on the fresh-start path
		/// before the unit list is requested.
		/// </summary>
		[SerializeField] private GameObject root;
    
		protected override void OnEnable ()
		{
			// Both fields are assigned before the base call, so they are in place when
			// base.OnEnable runs.
			_state = (int)TutorialNewManager.STATE.HARO_ENTRANCE;
			_stateManager = TutorialNewManager.Instance;
			base.OnEnable ();
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
		}
    
		protected override void OnStateEnter (int state_)
		{
			base.OnStateEnter (state_);
			// A missing or non-numeric argument falls back to HARO_ENTRANCE, meaning a fresh
			// start. TryParse writes 0 on failure, but the ternary replaces that with the
			// fallback.
			nextState = int.TryParse (LoadTargetControl.GetArguments (), out nextState) ? nextState : (int)TutorialNewManager.STATE.HARO_ENTRANCE;
			// The listener is added before the request starts, so the handler is registered when
			// the response arrives.
			ApiManager.AddResponseListener<GetTutorialAdventure> (OnResponseTutorialDialogue);
			ApiManager.StartRequest<GetTutorialAdventure> (null);
			// Playing BGM
			SoundManager.Instance.LoadAndPlayBGM (SoundDiv.BGM_NEW_TUTORIAL.GetSoundName (), AudioClipLoader.Instance, 1.0f);
		}

		private void OnResponseTutorialDialogue (ResponseBase response_)
		{
			// Cleared before refilling so dialogue from an earlier run is not duplicated; on an
			// error response the list stays empty.
			TutorialNewManager.tutorialTalkDataList.Clear();
			ApiManager.RemoveResponseListener<GetTutorialAdventure> (OnResponseTutorialDialogue);
			GetTutorialAdventure response = response_ as GetTutorialAdventure;
			// This counts as failure only when a non-zero code and a non-empty message are both
			// present. A non-zero code with an empty message continues.
			if (response.error.error_code != 0 && !string.IsNullOrEmpty(response.error.error_message)) {
				Debug.Log("中断チュートリアルセーブデータ読み込み : 失敗");
				LoadTargetControl.LoadTarget("unity:Login", false, true, true);
				return ;	
			}
			
			// A null payload leaves the talk list empty rather than failing.
			if (response.tutorial_adventure_data != null) {
				TutorialNewManager.tutorialTalkDataList.AddRange (response.tutorial_adventure_data);
			}
				
			// NONE can only arrive through a parsed argument, because the fallback is
			// HARO_ENTRANCE. In that case it is logged and no transition happens.
			if (nextState != (int)TutorialNewManager.STATE.NONE) {
				// 中断時は下記に遷移
				if (nextState == (int)TutorialNewManager.STATE.HARO_ENTRANCE) {
					// Fresh start: close the shutter with no delay, then load the candidate list
					// behind it.
					TutorialNewManager.ShutterClose (PreloadAllAssets, 0f, false, false);
				} else {
					// Resume: the unit saved by an earlier confirmation is reloaded before jumping
					// to nextState, so later states find it through the manager.
					TutorialNewManager.ShutterClose (delegate() {
						string savedUnitId = TutorialNewManager.GetSavedUnitID ();
						LoadUnit(savedUnitId);
					}, 0f, false, false);
				}
			} else {
				Debug.LogError("error 今いるステートが空");
			}
		}

		protected override void OnStateExit (int state_)
		{
			base.OnStateExit(state_);
		}
		
		private void LoadUnit(string user_unit_Id){
			ApiManager.AddResponseListener<global::Evmelio.Api.Tutorial.UserUnit> (LoadUnitResponse);
            // long.Parse throws on a null or non-numeric id. The saved value is written as
            // user_unit_id.ToString() in TutorialFastConfirmMSResponse, so that value parses back.
            ApiManager.StartRequest<global::Evmelio.Api.Tutorial.UserUnit>(new Dictionary<string, object>() { { "user_unit_id", long.Parse(user_unit_Id) } });
		}
		
		private void LoadUnitResponse(ResponseBase response_){
			ApiManager.RemoveResponseListener<global::Evmelio.Api.Tutorial.UserUnit> (LoadUnitResponse);
            LoadingManager.Instance.Dismiss();
            global::Evmelio.Api.Tutorial.UserUnit response = response_ as global::Evmelio.Api.Tutorial.UserUnit;
            // Same error rule as the dialogue request: both a code and a message are needed to
            // bail out.
            if (response_.error.error_code != 0 && !string.IsNullOrEmpty(response_.error.error_message))
            {
                Debug.Log("中断チュートリアルセーブデータ読み込み : 失敗");
                LoadTargetControl.LoadTarget("unity:Login", false, true, true);
                return;
            }
			
			Debug.Log("中断チュートリアルセーブデータ読み込み : " + response.unit[0].user_unit_id);
			// unit[0] is read without a length check, so a successful response must contain at
			// least one unit. The state then changes directly, skipping the candidate list.
			TutorialNewManager.SetUnitData(response.unit[0]);
			
			// ステート切り替え
			TutorialNewManager.Instance.ChangeState (nextState);

		}

		private void PreloadAllAssets ()
		{
			// Activated inside the ShutterClose callback, so the content appears behind the closed
			// shutter.
			root.SetActive (true);
			ApiManager.AddResponseListener<global::Evmelio.Api.Tutorial.Units> (TutorialFastUnitListDataResponse);
			ApiManager.StartRequest<global::Evmelio.Api.Tutorial.Units> (null);
		}

		// Tutorialの場合は先頭ユニットが戦闘の対象になる
		private void TutorialFastUnitListDataResponse (ResponseBase response_)
		{
			ApiManager.RemoveResponseListener<global::Evmelio.Api.Tutorial.Units> (TutorialFastUnitListDataResponse);
			global::Evmelio.Api.Tutorial.Units response = response_ as global::Evmelio.Api.Tutorial.Units;
			// Unlike the dialogue and unit reload handlers, any non-zero code fails here, even
			// without a message.
			if (response_.error.error_code != 0) {
				Debug.Log("中断チュートリアルセーブデータ読み込み : 失敗");
				LoadTargetControl.LoadTarget("unity:Login", false, true, true);
				return ;
			}
				
			Debug.Log("チュートリアル、初回選択候補MS数 : " + response.units.Length);
			// The first candidate is preselected, so the list must be non-empty. Its icon and
			// status are shown before the list is built.
			selectUnit = response.units[0];
			TutorialAssetsManager.Instance.SetTexture(selectUnit.unit_id, TutorialAssetsManager.TexturePattern.HOME, thisViewer.msIconImage);
			loadTextureIds.Add(selectUnit.unit_id);
			thisViewer.SetStatusView(selectUnit);
			// The shutter opens and the intro dialogue (HARO_ENTRANCE, sub-key 0) starts only
			// after CreateScrollList invokes this callback. Icon textures start loading right
			// after the dialogue is opened.
			StartCoroutine (thisViewer.CreateScrollList (response.units, () => {
				TutorialNewManager.ShutterOpen (null, 0, true);
				// テキスト追加
				TutorialNewManager.OpenDialogue("アストナージ・メドッソ", 
				TutorialNewManager.GetTutorialStateString(new int[] { (int)TutorialNewManager.STATE.HARO_ENTRANCE, 0 }), 
				() =>{ // Action
					TalkEndFastView();
				}, 
				null);
				StartCoroutine(thisViewer.SetIconTextures());
			}));
		}
    

	
		/// <summary>
		/// Closes the intro dialogue and redraws the status view for the currently selected unit.
		/// </summary>
		public void TalkEndFastView ()
		{
			TutorialNewManager.HideAllDialogue ();
			// ステータスの表示
			thisViewer.SetStatusView (selectUnit);
		}
	
		/// <summary>
		/// Closes the popup and shows sub-key 2 of the HARO_ENTRANCE text. The decision request is
		/// sent only once that dialogue ends.
		/// </summary>
		public void ConfirmMS ()
		{
			TutorialNewManager.PopUpDialogClose ();
	
			TutorialNewManager.OpenDialogue ("アストナージ・メドッソ", 
					TutorialNewManager.GetTutorialStateString(new int[] { (int)TutorialNewManager.STATE.HARO_ENTRANCE, 2 }), 
				() =>{ // Action
					ConfirmMSApi ();
				},
				null);
		}

		private void ConfirmMSApi ()
		{
			Debug.Log("初回選択 unit_id = " + selectUnit.unit_id );
			ApiManager.AddResponseListener<UnitDecision> (TutorialFastConfirmMSResponse);
			// Sends the catalogue unit_id of the selection; the response returns the owned unit
			// with its user_unit_id.
			ApiManager.StartRequest<UnitDecision> (new Dictionary<string, object>() { { "unit_id", selectUnit.unit_id } }, null, true, false, false, true);
		}

		private void TutorialFastConfirmMSResponse (ResponseBase response_)
		{
			ApiManager.RemoveResponseListener<UnitDecision> (TutorialFastConfirmMSResponse);
			UnitDecision response = response_ as UnitDecision;
			if (response_.error.error_code != 0) {
				Debug.Log("error 初回選択ユニットAPI通信");
				LoadTargetControl.LoadTarget("unity:Login", false, true, true);
				return ;		
			} 
			
			Debug.Log("初回選択ユニット正常にAPI通信完了 userunitid : " + response.unit[0].user_unit_id.ToString());
			// selectUnit now holds the server's unit. Its user_unit_id is saved as a string for
			// resuming and is read by later states.
			selectUnit = response.unit[0];
			
			// MSのユニットデータを保存
			TutorialNewManager.SaveUnitID(selectUnit.user_unit_id.ToString());
			TutorialNewManager.SetUnitData(selectUnit);
			// The server picks the following state through next_scene, rather than this class
			// using a fixed transition.
			nextState = (int)TutorialNewManager.ParseNextState(response.next_scene);
			NextState ();		
		}

		public void NextState ()
		{
			// Frees textures loaded in this state, then closes any dialogue or popup before
			// switching, so nothing carries into the next state.
			TutorialAssetsManager.Instance.ClearMemory ();
			TutorialNewManager.HideAllDialogue ();
			TutorialNewManager.PopUpDialogClose ();
			TutorialNewManager.Instance.ChangeState (nextState);
		}
	}
}
