/*
 * Drives the dock unlock screen. Entering the state compares the player's GP with the selected
 * dock's unlock_gp from the cached Index response. It then shows either an unlock button or a
 * buy-GP button. Unlocking sends an Unlock request under a loading overlay, and the response
 * clears this state's data, returns to STATE_100 and dismisses the overlay. The Unlock listener is
 * registered only between entering and exiting the state.
 */
using System;
using System.Collections.Generic;
using Evmelio.Api;
using Evmelio.Api.Common;
using Evmelio.Manager;
using UnityEngine;
using Evmelio.Common;

namespace Evmelio.Rebuild
{
    public class RebuildState910Controller : BaseStateViewController
    {
        [SerializeField]
        protected GameObject RootDetails;
        [SerializeField]
        protected UILabel LabelNeededGP;
        [SerializeField]
        protected UILabel LabelInventoryGP;
        [SerializeField]
        protected UILabel LabelWarning;

        [SerializeField]
        protected GameObject ButtonUnlock;
        [SerializeField]
        protected GameObject ButtonBuyGP;

        void Start()
        {
            
        }

        /// <summary>
        /// Handles the Unlock response to OnClickUnlock; the loading overlay is dismissed after the
        /// state change.
        /// </summary>
        protected void OnReponse(ResponseBase response_)
        {
            Api.Rebuild.Unlock unlockResponse = response_ as Api.Rebuild.Unlock;
            
            RebuildSceneManager.ClearStateData(_state);
            SingletonMonoBehaviour<RebuildSceneManager>.Instance.ChangeState(RebuildSceneManager.STATE.STATE_100);

            SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
        }

        protected override void OnStateEnter(RebuildSceneManager.STATE state_)
        {
            Debug.Log("OnStateEnter: " + state_);
            ApiManager.AddResponseListener<Api.Rebuild.Unlock>(OnReponse);
            Api.Rebuild.Index indexResponse = ApiManager.GetResponse<Api.Rebuild.Index>();
            // Dock numbers are 1-based, so dock 2 maps to rebuild[1]; a number past the array end
            // yields null.
            long strSelectedBuildNo = RebuildSceneManager.GetSelectedBuildNo() - 1;
            Api.Rebuild.Rebuild currentRebuild = (indexResponse.rebuild.Length != 0 && strSelectedBuildNo < indexResponse.rebuild.Length) ? indexResponse.rebuild[strSelectedBuildNo] : null;
            // With no matching entry, the details and both buttons are hidden.
            if (currentRebuild == null)
            {
                RootDetails.SetActive(false);
                ButtonBuyGP.gameObject.SetActive(false);
                ButtonUnlock.gameObject.SetActive(false);
                return;
            }

            RootDetails.SetActive(true);
            LabelInventoryGP.text = indexResponse.gp.ToString();
            LabelNeededGP.text = currentRebuild.unlock_gp.ToString();
            // Equal GP is enough: 500 GP against an unlock_gp of 500 shows the unlock button,
            // while 300 GP shows the buy button and the shortage warning.
            if (indexResponse.gp >= currentRebuild.unlock_gp)
            {
                ButtonBuyGP.gameObject.SetActive(false);
                ButtonUnlock.gameObject.SetActive(true);
                LabelWarning.text = "GPを消費して\nリビルド枠を開放してよろしいですか？";
            }
            else
            {
                ButtonBuyGP.gameObject.SetActive(true);
                ButtonUnlock.gameObject.SetActive(false);
                LabelWarning.text = "GPを不足しています。";
            }
        }

        protected override void OnStateExit(RebuildSceneManager.STATE state_)
        {
            Debug.Log("OnStateExit: " + state_);
            ApiManager.RemoveResponseListener<Api.Rebuild.Unlock>(OnReponse);
        }

        public void OnClickCancel()
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
            RebuildSceneManager.ClearStateData(_state);
            SingletonMonoBehaviour<RebuildSceneManager>.Instance.ChangeState(RebuildSceneManager.STATE.STATE_100);
        }

        public void OnClickBuy()
        {
            LoadTargetControl.LoadTarget("unity:Payment", false, true, true);
        }

        /// <summary>
        /// The number sent comes from GetNextUnlockNo rather than the selected dock used for the
        /// displayed costs; the overlay stays up until OnReponse dismisses it.
        /// </summary>
        public void OnClickUnlock()
        {
            int strSelectedBuildNo = RebuildSceneManager.GetNextUnlockNo();
            ApiManager.StartRequest<Api.Rebuild.Unlock>(new Dictionary<string, object>{{"rebuild_no", strSelectedBuildNo}});
            SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
        }
    }
}
