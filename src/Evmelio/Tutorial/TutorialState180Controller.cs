/*
 * Tutorial step 180 opens the shutter and shows a dialogue; closing the dialogue also hides the
 * filter. NextState plays a sound and changes to step 190 only after the shutter has closed.
 */
using UnityEngine;
using DG.Tweening;
using Evmelio.Common;

using Evmelio.Manager;

namespace Evmelio.Tutorial
{
	public class TutorialState180Controller : BaseStateViewController
	{
		[SerializeField]
		private TutorialCreateName createname;
		
		[SerializeField]
		private GameObject Filter;

		protected override void OnEnable()
		{
			_state = (int)TutorialNewManager.STATE.STATE_180;
			_stateManager = TutorialNewManager.Instance;
			base.OnEnable();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		protected override void OnStateEnter(int state_)
		{
			base.OnStateEnter(state_);
			TutorialNewManager.ShutterOpen();
			
			TutorialNewManager.OpenDialogue("アストナージ・メドッソ", TutorialNewManager.GetTutorialStateString(180), CloseDialogue);
		}
		
		protected override void OnStateExit(int state_)
		{
			base.OnStateExit(state_);
		}

		public void CloseDialogue()
		{
   			Filter.SetActive(false);
			TutorialNewManager.HideAllDialogue();
		}

		public void NextState()
		{
			TutorialNewManager.PlaySFX();
			TutorialNewManager.ShutterClose(delegate() {
				TutorialNewManager.Instance.ChangeState ((int)TutorialNewManager.STATE.STATE_190, false);	
			});
		}
	}
}
