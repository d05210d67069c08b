/*
 * Performs the tutorial mix and plays its result animation. Entering sends a Mixed request for the
 * saved user unit; on success it fetches materials. It then hands the cached Mixed response, the
 * mixed material image path and the pre-mix unit to the mix animation loader, before replacing the
 * saved unit with the mixed result. When the animation scene has loaded, the loading overlay is
 * dismissed and the scene activated after a short delay. A dialogue opened through PopupDialog
 * must finish before NextState moves to LIMITBREAK_EVOLVED.
 */
using UnityEngine;
using System.Collections.Generic;
using Evmelio.Api.Common;
using Evmelio.Api.Tutorial;
using Evmelio.Manager;
using Evmelio.Common;
using Unit = Evmelio.Api.Common.Unit;

namespace Evmelio.Tutorial {
	public class TutorialState070Controller : BaseStateViewController
	{
		/// <summary>
		/// Scene load handed back by the mix animation loader; it is activated in DelayedShowMix.
		/// </summary>
		private AsyncOperation LoadedMixAnimationScene;
		private const long UPGRADE_MATERIAL_ID = 5503;
		/// <summary>
		/// Set only when the popup dialogue ends. NextState ignores calls until then and clears the
		/// flag on use.
		/// </summary>
		private bool isTalkCheck = false;

		protected override void OnEnable ()
		{
			_state = (int)TutorialNewManager.STATE.LIMITBREAK_LOSEUP;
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
			
			long userUnitData = TutorialNewManager.GetUserUnitData ();

			Dictionary<string, object> parameterDictionary = new Dictionary<string, object> ();

			parameterDictionary.Add ("user_unit_id", userUnitData);

			ApiManager.AddResponseListener<Mixed> (OnResponse);
			ApiManager.StartRequest<Mixed> (parameterDictionary, null, true, true, false, true);
		}
		
		protected override void OnStateExit (int state_)
		{
			base.OnStateExit (state_);
		}
		
		
		public void OnResponseGetMaterial (ResponseBase _response)
		{
			GetMaterials response = _response as GetMaterials;
			if (response.error.error_code == 0)
			{
				Unit unit = TutorialNewManager.GetUnitData ();
				// Despite the variable name, this passes the unit's unit_id to the loader.
				long user_unit_id = unit.unit_id;
				// The Mixed response kept from the request sent on state entry.
				Mixed responseLimitBreak = ApiManager.GetResponse<Mixed> ();
				TutorialNewManager.LoadMixAnimationManager (OnLoadedMixAnimation, NextState, responseLimitBreak, response.mixed_materials.image_pass, unit, user_unit_id);
				// The saved unit is replaced only after the loader has received the pre-mix unit,
				// so the animation gets both the old unit and the result.
				TutorialNewManager.SetUnitData(responseLimitBreak.unit[0]);
			}
			else
			{
				LoadTargetControl.LoadTarget("unity:Login", false, true, true);
			}
			ApiManager.RemoveResponseListener<GetMaterials> (OnResponseGetMaterial);
		}
		
		public void OnResponse (ResponseBase _response)
		{
			Mixed response = _response as Mixed;
			if (response.error.error_code == 0)
			{
				// Materials are requested only after the mix succeeded, because
				// OnResponseGetMaterial needs both responses.
				ApiManager.AddResponseListener<GetMaterials> (OnResponseGetMaterial);
				ApiManager.StartRequest<GetMaterials>(null, null, true, true, false, true);
			}
			else
			{
				LoadTargetControl.LoadTarget("unity:Login", false, true, true);
			}
			ApiManager.RemoveResponseListener<Mixed> (OnResponse);
		}
		
		public void NextState () {
			if(isTalkCheck) {
				TutorialNewManager.Instance.ChangeState ((int)TutorialNewManager.STATE.LIMITBREAK_EVOLVED);
				isTalkCheck = false;
			}
		}
		
		// リザルトアニメーション再生演出の中に隠す
		public void OnLoadedMixAnimation (AsyncOperation op) {
			LoadedMixAnimationScene = op;
			// Invoke, like the calls in PopupDialog, finds methods by name, so renaming these
			// methods breaks the delayed calls without a compile error.
			Invoke ("DelayedShowMix", 0.15f);
		}
		
		public void DelayedShowMix () {
			LoadingManager.Instance.Dismiss ();
			LoadedMixAnimationScene.allowSceneActivation = true;
		}

		public void PopupDialog () {
			// Input is disabled at 0.25 s and the dialogue opened at 0.5 s; TalkCheck turns input
			// back on when the dialogue ends.
			Invoke ("HackDisableNGUI", 0.25f);
			Invoke ("PopupDialogInvoke", 0.50f);
		}
		
		public void HackDisableNGUI () {
			TutorialNewManager.EnableNGUIInput (false, true);
		}

		public void PopupDialogInvoke () {
			// チュートリアルダイアログ
			TutorialNewManager.OpenDialogue("アストナージ・メドッソ", TutorialNewManager.GetTutorialStateString((int)TutorialNewManager.STATE.LIMITBREAK_LOSEUP), () =>{ // Action
				TalkCheck();
			});
		}
		
		public void TalkCheck() {
			TutorialNewManager.EnableNGUIInput (true);
			TutorialNewManager.HideAllDialogue ();
			isTalkCheck = true;
		}
	}
}
