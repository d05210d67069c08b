/*
 * Presents the limit-break evolution step. On entry it unloads the mix scenes left by the previous
 * state and requests materials. On success it sets up the dock with the saved unit, the
 * limit-break materials and four pages of text, opens a talk flow with page 0, and opens the
 * shutter. When the talk ends it goes to LIMITBREAK_COMPLETE. An error response returns to login,
 * and the listener is removed in both cases.
 */
using UnityEngine;
using Evmelio.Api.Common;
using Evmelio.Api.Tutorial;
using Evmelio.Common;
using Evmelio.Manager;
using Unit = Evmelio.Api.Common.Unit;

namespace Evmelio.Tutorial {
public class TutorialState080Controller : BaseStateViewController
	{
		/// <summary>
		/// Images passed to the talk flow alongside its opening text.
		/// </summary>
		[SerializeField] private GameObject[] ListImages;
		
		private Materials Item;
		
		protected override void OnEnable ()
		{
			_state = (int)TutorialNewManager.STATE.LIMITBREAK_EVOLVED;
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
			// Mix scenes from LIMITBREAK_LOSEUP are unloaded before the new request is made.
			TutorialNewManager.UnloadMixScenes ();
			ApiManager.AddResponseListener<GetMaterials> (OnResponse);
			ApiManager.StartRequest<GetMaterials> (null, null, false, true, false, true);
		
		}
		
		public void OnResponse (ResponseBase _response)
		{
			GetMaterials response = _response as GetMaterials;
			if (response.error.error_code == 0)
			{
				// Uses limit_break_materials here, where the LIMITBREAK_ENTRANCE state uses
				// mixed_materials.
				Item = response.limit_break_materials;

				Unit unit = TutorialNewManager.GetUnitData ();
				// アニメーションが終了する前にLoadingManagerがTalkFlow呼ぶので
				// 先にListをインジェクションしておく
				TutorialNewManager.SetupDock (unit, "アストナージ・メドッソ", new string[][]
				                              {
					TutorialNewManager.GetTutorialStateString(new int[] { (int)TutorialNewManager.STATE.LIMITBREAK_EVOLVED, 1 }),
					TutorialNewManager.GetTutorialStateString(new int[] { (int)TutorialNewManager.STATE.LIMITBREAK_EVOLVED, 2 }),
					TutorialNewManager.GetTutorialStateString(new int[] { (int)TutorialNewManager.STATE.LIMITBREAK_EVOLVED, 3 }),
					TutorialNewManager.GetTutorialStateString(new int[] { (int)TutorialNewManager.STATE.LIMITBREAK_EVOLVED, 4 })
				}, Item);
				// チュートリアルダイアログ
				TutorialNewManager.OpenTalkFlow ("アストナージ・メドッソ", ListImages, TutorialNewManager.GetTutorialStateString(new int[] { (int)TutorialNewManager.STATE.LIMITBREAK_EVOLVED, 0 }), NextState);
				TutorialNewManager.ShutterOpen (null, 0.0f, true);
			}
			else
			{
				LoadTargetControl.LoadTarget("unity:Login", false, true, true);
			}
			ApiManager.RemoveResponseListener<GetMaterials> (OnResponse);
		}
			
		protected override void OnStateExit (int state_)
		{
			base.OnStateExit (state_);
		}
		
		public void NextState () {
			TutorialNewManager.HideAllDialogue ();
			TutorialNewManager.Instance.ChangeState ((int)TutorialNewManager.STATE.LIMITBREAK_COMPLETE);
		}
	}
}
