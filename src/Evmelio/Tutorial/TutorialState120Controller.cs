/*
 * Runs tutorial state 120, the gacha pull. It requests MsGacha for the user's unit, copies the
 * returned units, loads their textures into the fast-animation images and builds
 * TutorialGachaAnimator's per-unit cards. It then passes each sprite to TutorialState125Controller
 * by unit id and starts the fast animation after the shutter opens. ChangeAnimation swaps to the
 * one-by-one animator, which calls NextState when its cards are done, and SkipAction jumps there
 * directly. NextState goes to state 125 when any unit has a nonzero before_ms_attack, otherwise to
 * 130.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Manager;
using Evmelio.Api.Tutorial;
using Evmelio.Api.Common;
using Evmelio.Common;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Evmelio.Tutorial
{
	public class TutorialState120Controller : BaseStateViewController
    {
		[SerializeField]
        TutorialState125Controller tutorialState125Controller;

        [SerializeField]
        private List<Image> unitImagesGachaAnimationFast;

		[SerializeField]
        private Animator animatorFast;

        private List<UnityEngine.GameObject> viewRarityObjs = new List<UnityEngine.GameObject>();

        [SerializeField]
        private TutorialGachaAnimator animatorLast;

        public List<TutorialGachaGetUnit> getUnits = new List<TutorialGachaGetUnit>();

		/// <summary>
		/// Units with a nonzero before_ms_attack. Their count decides between state 125 and state
		/// 130.
		/// </summary>
		private List<TutorialGachaGetUnit> overlapUnits = new List<TutorialGachaGetUnit>();

        [SerializeField]
        private GameObject msGachaAnimationParent;

        /// <summary>
        /// Stays false until the view is built, so SkipAction does nothing before that.
        /// </summary>
        private bool isSkip;

        protected override void OnEnable()
        {
            _state = 120;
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

            msGachaAnimationParent.SetActive(true);

            long userUnitId = TutorialNewManager.GetUserUnitData();

            ApiManager.AddResponseListener<MsGacha>(GachaAcquisitionResponse);

			Dictionary<string, System.Object> dic = 
				new Dictionary<string, System.Object>();
			dic.Add("user_unit_id", userUnitId);

			Debug.Log("fastUserUnitId : " + userUnitId);

            ApiManager.StartRequest<MsGacha>(dic);

		}

		private void GachaAcquisitionResponse(ResponseBase response_)
        {
            var msGacha = response_ as MsGacha;

            // On error, a non-empty server message is logged before the player is sent to the
            // login scene.
            if (response_.error.error_code != 0)
            {
                if (!string.IsNullOrEmpty(response_.error.error_message))
                {
                    Debug.Log("ガチャデータ読み込み失敗 エラーメッセージ : " + response_.error.error_message);
                }

                LoadTargetControl.LoadTarget("unity:Login", false, true, true);
            }
            else
            {
                ApiManager.RemoveResponseListener<MsGacha>(GachaAcquisitionResponse);

                ViewCreate(msGacha);
            }
        }

        private void ViewCreate( MsGacha msGacha )
        {
            StartCoroutine(ViewCreateCoroutine(msGacha));
        }

        private IEnumerator ViewCreateCoroutine(MsGacha msGacha)
        {
            // getUnits is passed to TutorialNewManager here, then cleared and refilled with this
            // response's units. TutorialState125Controller reads the gacha unit data back through
            // GetGachaGetUnitData.
            TutorialNewManager.SetGachaGetUnitData(getUnits);
            getUnits.Clear();

			int i = 0;
			foreach (TutorialGachaGetUnit u in msGacha.units)
            {
				getUnits.Add(u);
				// Images are matched to units by position, so unitImagesGachaAnimationFast needs
				// at least as many entries as the response has units.
				TutorialAssetsManager.Instance.SetTexture(u.unit_id, TutorialAssetsManager.TexturePattern.HOME, unitImagesGachaAnimationFast[i]);
				i++;
            }

			while (TutorialAssetsManager.isLoad)
			{
				yield return null;
			}
            
			// Yielding the enumerator waits until every card in animatorLast has its texture and
			// the animator has hidden itself.
			yield return animatorLast.InitAfterAnimation(getUnits);

            int count = 0;

			foreach (TutorialGachaGetUnit unit in getUnits)
			{
                if (unit.before_ms_attack != 0)
                {
                    overlapUnits.Add(unit);
                }

                // Dictionary.Add throws if two units share a unit_id or if this coroutine runs
                // twice on the same TutorialState125Controller.
                MemoryUnitSprite(unit.unit_id, unitImagesGachaAnimationFast[count].sprite);
                count++;
            }

            animatorFast.gameObject.SetActive(true);
            isSkip = true;
            TutorialNewManager.ShutterOpen();
            // The fast animator is enabled 0.1 seconds after the shutter starts opening.
            Invoke("StartAnimation",.1f);
        }

        private void StartAnimation()
        {
            animatorFast.enabled = true;
        }

		protected override void OnStateExit(int state_)
        {
            base.OnStateExit(state_);
        }

        public void NextState()
        {
            this.gameObject.SetActive(false);
            msGachaAnimationParent.SetActive(false);

            // For example, a pull of ten units in which two have a nonzero before_ms_attack leads
            // to state 125.
            if (overlapUnits.Count > 0)
            {
                TutorialNewManager.Instance.ChangeState(125);
            }
            else
            {
                Debug.Log("error チュートリアルではここに来ない");
                TutorialNewManager.Instance.ChangeState(130);
            }
        }

        public void SkipAction()
        {
            if (isSkip)
            {
                TutorialNewManager.PlaySFX();

                NextState();
            }
        }

        public void ChangeAnimation()
        {
            // The fast animator is hidden and the one-by-one animator is shown, and AnimationPlay
            // then reveals its first card.
            animatorFast.gameObject.SetActive(false);
            animatorLast.gameObject.SetActive(true);
            animatorLast.AnimationPlay();
        }

        public void MemoryUnitSprite(int id,Sprite sprite)
        {
            tutorialState125Controller.loadSprites.Add(id, sprite);
        }
    }
}
