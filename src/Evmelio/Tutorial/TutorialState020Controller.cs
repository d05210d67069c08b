/*
 * Runs the state that introduces the first battle. After an intro dialogue, an arrow points at the
 * start button and the button's canvas group becomes interactive. Tapping closes the shutter and
 * requests a tutorial battle log for the saved user unit. A successful result goes to
 * TutorialNewManager.StartBattle with BattleController flagged as a tutorial; failure returns to
 * login.
 */
using UnityEngine;
using Evmelio.Controller.Battle;
using Evmelio.Common;
using Evmelio.Api.Mission.Main;
using Evmelio.Manager;
using Evmelio.Api.Tutorial;
using Evmelio.Api.Common;
using System.Collections;
using System.Collections.Generic;

namespace Evmelio.Tutorial { public class TutorialState020Controller : BaseStateViewController
	{
		/// <summary>
		/// Target of the arrow shown once the intro dialogue ends.
		/// </summary>
		[SerializeField] private GameObject StartBattleButton;
		/// <summary>
		/// Gates input on the start button. It is enabled after the arrow appears and disabled as
		/// soon as the button is tapped, so a second tap cannot start another request.
		/// </summary>
		[SerializeField] private CanvasGroup CanvasGroup;

		protected override void OnEnable ()
		{
			_state = (int)TutorialNewManager.STATE.FIRST_BATTLE_INTRODUCTION;
			_stateManager = TutorialNewManager.Instance;
			base.OnEnable ();
		}
		
		protected override void OnDestroy ()
		{
			base.OnDestroy ();
		}
		
		protected override void OnStateEnter (int state_)
		{
			TutorialNewManager.ShutterOpen (null, 0.0f, true);
			
			// チュートリアルダイアログ
			TutorialNewManager.OpenDialogue ("アストナージ・メドッソ", TutorialNewManager.GetTutorialStateString((int)TutorialNewManager.STATE.FIRST_BATTLE_INTRODUCTION), () => {
				ArrowPop();
			});
			
			base.OnStateEnter (state_);
		}

		protected override void OnStateExit (int state_)
		{
			base.OnStateExit (state_);
		}
		
		public void ArrowPop () {
			TutorialNewManager.ArrowPop (StartBattleButton, new Vector3(100.0f, 0.0f, 0.0f));
			
			CanvasGroup.interactable = true;
		}
		
		public void OnBattleStart () {
			// タップ音
			TutorialNewManager.PlaySFX ();
			CanvasGroup.interactable = false;
			StartCoroutine(RequestBattle());
		}

		/// <summary>
		/// The coroutine yields once. The real work runs in the ShutterClose callback, so the
		/// battle request is sent only after the shutter has closed.
		/// </summary>
		private IEnumerator RequestBattle ()
		{
			// ローディング開始
			LoadingManager.Instance.Show (null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, -1);
			
			TutorialNewManager.ShutterClose (delegate (){
				TutorialNewManager.HideAllDialogue ();
				// バトルスタジオ処理
				Dictionary<string, object> parameterDictionary = new Dictionary<string, object> ();
				// The saved id is passed as the stored string, not parsed to long as in the unit
				// reload of the first state.
				parameterDictionary.Add ("user_unit_id", TutorialNewManager.GetSavedUnitID());
				ApiManager.AddResponseListener<global::Evmelio.Api.Tutorial.BattleLog> (OnRequestBattleDone);
				ApiManager.StartRequest<global::Evmelio.Api.Tutorial.BattleLog> (parameterDictionary, null, true, true, false, false, null, false);

			}, 0.0f, false, false);
			
			yield return null;
		}
		
		private void OnRequestBattleDone (ResponseBase response_)
		{
			global::Evmelio.Api.Mission.Main.BattleLog response = response_ as global::Evmelio.Api.Mission.Main.BattleLog;
			if (response.error.error_code == 0) {
				// The tutorial flag is set before StartBattle so the battle starts in tutorial
				// mode.
				BattleController.IsTutorial = true;
				
				TutorialNewManager.StartBattle (response);
			} else {
				Debug.Log("中断チュートリアルセーブデータ読み込み : 失敗");
				LoadTargetControl.LoadTarget("unity:Login", false, true, true);
			}
		}
		
		// ダミーバトル
		public static string BattleJSONData = @"{
		""field_name"": ""city"",
		  ""bgm_name"": ""AW2_BGM03"",
		  ""field_type"": ""0"",
		  ""unit_list"": [
		    ""4005"",
		    ""3180"",
		    ""4161""
		  ],
		  ""pilot_list"": {
		    ""p7"": ""100008""
		  },
		  ""object_list"": [
		    ""p7:11,7501,7501,4005,ザクII,0,0,127,-80,2,0.000000,0,ジーン,8"",
		    ""p1:22,29205,29205,3180,ガンダム+1,0,0,0,0,5,0.000000,0,,13"",
		    ""p4:23,8801,8801,4161,ハイザック・カスタム,0,0,-139,-74,6,0.000000,0,,1""
		  ],
		  ""sequence_list"": [
		    ""turn,1"",
		    ""attack,4,7,-3400,4,0,,,,,0,0,0,0,0"",
		    ""attack,7,1,-1600,2,0,,,,,0,0,0,0,0"",
		    ""attack,1,7,-11202,5,0,,,,,0,0,0,0,0"",
		    ""dead,7"",
		    ""end,2""
		  ],
		  ""argment_list"": {
		    ""turn"": ""6"",
		    ""skip"": ""4""
		  }
	}";

	} }
