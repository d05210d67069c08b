/*
 * Introduces the limit-break step. On entry it reads an optional next state stored under
 * NEXT_STATE_KEY, then fetches materials. On success it prepares the dock with the saved unit, the
 * mixed materials and four pages of text, opens a talk flow with page 0, and opens the shutter.
 * When the talk ends it goes to the stored next state, or to LIMITBREAK_MIXED when none was
 * stored. An error response returns to login.
 */
using Evmelio.Api.Common;
using Evmelio.Api.Tutorial;
using Evmelio.Common;
using Evmelio.Manager;
using UnityEngine;
using Unit = Evmelio.Api.Common.Unit;

namespace Evmelio.Tutorial {
	public class TutorialState050Controller : BaseStateViewController
	{

		/// <summary>
		/// Images passed to the talk flow alongside its opening text.
		/// </summary>
		[SerializeField] private GameObject[] ListImages;

		/// <summary>
		/// Key under which StateHandler data for this state may hold the state to go to after the
		/// talk.
		/// </summary>
		public const string NEXT_STATE_KEY = "NextStateKey";

		/// <summary>
		/// NONE means no override was stored, which selects LIMITBREAK_MIXED.
		/// </summary>
		private TutorialNewManager.STATE NextState;
		private Materials Item;
		

		protected override void OnEnable ()
		{
			_state = (int)TutorialNewManager.STATE.LIMITBREAK_ENTRANCE;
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
			// GetStateData is read twice: null yields NONE, otherwise the stored value is cast to
			// STATE.
			NextState = Common.StateHandler.GetStateData (_state, NEXT_STATE_KEY) != null ? (TutorialNewManager.STATE)Common.StateHandler.GetStateData (_state, NEXT_STATE_KEY) : TutorialNewManager.STATE.NONE;

			ApiManager.AddResponseListener<GetMaterials> (OnResponse);
			ApiManager.StartRequest<GetMaterials> (null, null, false, true, false, true);
		}



		protected override void OnStateExit (int state_)
		{
			base.OnStateExit (state_);
		}

		public void OnResponse (ResponseBase _response)
		{
			GetMaterials response = _response as GetMaterials;
			if (response.error.error_code == 0)
			{
				Unit units = TutorialNewManager.GetUnitData();
				Item = response.mixed_materials;
				// アニメーションが終了する前にLoadingManagerがTalkFlow呼ぶので
				// 先にListをインジェクションしておく
				TutorialNewManager.SetupDock (units, "アストナージ・メドッソ",new string[][]
				                              {
					TutorialNewManager.GetTutorialStateString(new int[] { (int)TutorialNewManager.STATE.LIMITBREAK_ENTRANCE, 1 }),
					TutorialNewManager.GetTutorialStateString(new int[] { (int)TutorialNewManager.STATE.LIMITBREAK_ENTRANCE, 2 }),
					TutorialNewManager.GetTutorialStateString(new int[] { (int)TutorialNewManager.STATE.LIMITBREAK_ENTRANCE, 3 }),
					TutorialNewManager.GetTutorialStateString(new int[] { (int)TutorialNewManager.STATE.LIMITBREAK_ENTRANCE, 4 })
				}, Item);
			
				// 昇格チュートリアルダイアログ
				TutorialNewManager.OpenTalkFlow ("アストナージ・メドッソ", ListImages, TutorialNewManager.GetTutorialStateString(new int[] { (int)TutorialNewManager.STATE.LIMITBREAK_ENTRANCE, 0 }), OnNextState);
				
				TutorialNewManager.ShutterOpen (null, 0.0f, true);
			}
			else
			{
				LoadTargetControl.LoadTarget("unity:Login", false, true, true);
			}
			// Removed after either branch, so a failed response also unregisters the listener.
			ApiManager.RemoveResponseListener<GetMaterials> (OnResponse);
		}

		public void OnNextState () {
			TutorialNewManager.HideAllDialogue ();

			// 素材売却戦闘に行かないで昇格からスタートすることがあるので
			if (NextState != TutorialNewManager.STATE.NONE)
			{
				TutorialNewManager.Instance.ChangeState ((int)NextState);
			}
			else
			{
				TutorialNewManager.Instance.ChangeState ((int)TutorialNewManager.STATE.LIMITBREAK_MIXED);
			}
		}
	}
}
