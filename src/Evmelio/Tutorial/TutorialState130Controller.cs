/*
 * Drives tutorial step 130, which presents the units from the tutorial gacha result. On entry, a
 * coroutine builds one GachaGetMSPanel per unit and clears the blackout once textures finish
 * loading, while a dialogue runs. When the dialogue closes, a pulsing fade image is laid over the
 * first panel. Two seconds later a second dialogue ends by pointing an arrow at the next button,
 * and only then can NextState move to step 150, once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Evmelio.Common;

using Evmelio.Manager;

namespace Evmelio.Tutorial
{
	public class TutorialState130Controller : BaseStateViewController
	{
		public const string UNITS_KEY = "130";

		[SerializeField]
		private GachaGetMSPanel msPanel;

		[SerializeField]
		private GameObject panelsParent;

		[SerializeField]
		private GameObject nextButton;

		private int unitCount, loadCount;

		List<GameObject> createObjects = new List<GameObject>();
        
        private bool isNext;

		protected override void OnEnable()
		{
			_state = (int)TutorialNewManager.STATE.STATE_130;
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
            // StartCoroutine runs the panel loop synchronously up to its first yield, so
            // createObjects is filled before the dialogue callback reads createObjects[0].
            StartCoroutine(ViewCreateCoroutine());

            TutorialNewManager.OpenDialogue("アストナージ・メドッソ", TutorialNewManager.GetTutorialStateString(new int[]{130,0}), delegate() {
                // Move fade.
                fadeImage.gameObject.SetActive(true);
                // Reparenting puts the fade image over the first panel; its scale is reset and it
                // sits 85 units up.
                fadeImage.gameObject.transform.SetParent(createObjects[0].transform);
                fadeImage.gameObject.transform.localScale = Vector3.one;
                fadeImage.gameObject.transform.localPosition = new Vector3(0, 85, 0);
                
                // Open.
                SetFade();
                TutorialNewManager.HideAllDialogue();
                // Invoked by name, so renaming ViewTextLatterHalf breaks this call.
                Invoke("ViewTextLatterHalf", 2f);
            });
		}
        
        /// <summary>
        /// Fades alpha to 0.6, then to 0.1, taking 0.4 seconds each, and restarts while the image
        /// is active. Deactivating the image ends the loop at the next cycle.
        /// </summary>
        void SetFade()
        {
            if(fadeImage.gameObject.activeSelf)
            {
                DOTween.ToAlpha(
                () => fadeImage.color ,
                color => fadeImage.color = color,
                0.6f,
                0.4f
                ).OnComplete(
                () => DOTween.ToAlpha(
                () => fadeImage.color ,
                color => fadeImage.color = color,
                0.1f,
                0.4f
                ).OnComplete(()=> {SetFade();})
                );                
            }
        }
        
        [SerializeField]
        private Image fadeImage;
        
        void ViewTextLatterHalf()
        {
            fadeImage.gameObject.SetActive(false);
            TutorialNewManager.OpenDialogue("アストナージ・メドッソ", TutorialNewManager.GetTutorialStateString(new int[]{130,1}), ArrowPop);
        }

        public void ArrowPop()
        {
            isNext = true;
            TutorialNewManager.ArrowPop(nextButton, new Vector3(100,0,0));
        }

		private IEnumerator ViewCreateCoroutine()
		{
			List<Evmelio.Api.Common.TutorialGachaGetUnit> getUnits = TutorialNewManager.GetGachaGetUnitData();
			unitCount = getUnits.Count;

			foreach (var obj in getUnits)
			{
				GachaGetMSPanel panel = (GachaGetMSPanel)Instantiate(msPanel);
				panel.transform.SetParent(panelsParent.transform);
				panel.transform.localScale = Vector3.one;
				panel.PanelInit(obj);
				TutorialAssetsManager.Instance.SetTexture(obj.unit_id, TutorialAssetsManager.TexturePattern.MYPAGE, panel.unitImage);

                createObjects.Add(panel.gameObject);
			}
			
			// Waits for the asset manager's loading flag to clear before lifting the blackout.
			while(TutorialAssetsManager.isLoad)
			{
				yield return null;
			}
			
			TutorialNewManager.BlackoutClearScreenCreate(null);
		}
        
		protected override void OnStateExit(int state_)
		{
			base.OnStateExit(state_);
		}

		public void NextState()
		{
            // isNext is set only by ArrowPop and cleared here, so repeated presses change the
            // state only once.
            if(isNext)
            {
			    TutorialNewManager.PlaySFX();
			    TutorialNewManager.Instance.ChangeState((int)TutorialNewManager.STATE.STATE_150, false);
                isNext = false;
            }
		}
	}

}
