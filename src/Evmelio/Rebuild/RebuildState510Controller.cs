/*
 * Runs the rebuild result step. Entering the state sends a Check request for the selected dock,
 * and the response drives a result animation before moving on to STATE_520. The response's first
 * planted unit fills the animation data, the animation prefab is instantiated, and the loading
 * overlay left from the confirmation screen is dismissed. When the animation completes it hides
 * itself and passes its controller to STATE_520 through that state's data.
 */
using System.Collections.Generic;
using Evmelio.Api.Rebuild;
using UnityEngine;
using Evmelio.Api.Common;
using Evmelio.Manager;
using UnityEngine.Events;
using Evmelio.Common;

namespace Evmelio.Rebuild
{
    public class RebuildState510Controller : BaseStateViewController
    {
        [SerializeField]
        GameObject PrefabRebuildResultAnimation;

        /// <summary>
        /// Holds the controller of the most recently instantiated result animation; each response
        /// replaces it.
        /// </summary>
        [SerializeField]
        RebuildAnimationController RootRebuildResultAnimation;

        protected void OnResponseTest(ResponseBase response_)
        {
            Check checkResponse = response_ as Check;
            Unit legendUnit = new Unit();
            legendUnit.ms_name = "ニムバス専用ブルーディスティニー２号機";
            legendUnit.unit_id = 3126;
            legendUnit.rarity = 1;

            RebuildAnimationEntity.RebuildAnimationData data = new RebuildAnimationEntity.RebuildAnimationData();
            data.unit_id = legendUnit.unit_id.ToString("D4");
            data.rarity = legendUnit.rarity;
            data.is_great_success = false;
            data.unit_name = legendUnit.ms_name;
            RootRebuildResultAnimation = Instantiate(PrefabRebuildResultAnimation).GetComponentInChildren<RebuildAnimationController>();
            RootRebuildResultAnimation.SetAnimation(() => {
                RootRebuildResultAnimation.gameObject.SetActive(false);
                RebuildSceneManager.SetStateData(RebuildSceneManager.STATE.STATE_520, "RootRebuildResultAnimation", RootRebuildResultAnimation);
                SingletonMonoBehaviour<RebuildSceneManager>.Instance.ChangeState(RebuildSceneManager.STATE.STATE_520);
            }, data);
        }

        /// <summary>
        /// Only plant_unit[0] is used; the unit id is padded to four digits, so id 312 becomes
        /// "0312".
        /// </summary>
        protected void OnReponse(ResponseBase response_)
        {
            Check checkResponse = response_ as Check;
            Unit[] plantUnit = checkResponse.plant_unit;
            Unit unitBase = plantUnit[0];

            RebuildAnimationEntity.RebuildAnimationData data = new RebuildAnimationEntity.RebuildAnimationData();
            data.unit_id = unitBase.unit_id.ToString("D4");
            data.rarity = unitBase.rarity;
            data.is_great_success = checkResponse.is_great_success;
            data.unit_name = unitBase.ms_name;
            data.plant_unit = unitBase;
            // The prefab root is instantiated and only its child controller is kept; STATE_520
            // later destroys the root through that controller's parent transform.
            RootRebuildResultAnimation = Instantiate(PrefabRebuildResultAnimation).GetComponentInChildren<RebuildAnimationController>();
            SingletonMonoBehaviour<LoadingManager>.Instance.ForceDismiss();

            RootRebuildResultAnimation.SetAnimation(() => {
                RootRebuildResultAnimation.gameObject.SetActive(false);
                // This key must match STATE_520's KEY_ROOT_RESULT_ANIMATION, which reads the
                // controller back in its Start.
                RebuildSceneManager.SetStateData(RebuildSceneManager.STATE.STATE_520, "RootRebuildResultAnimation", RootRebuildResultAnimation);
                SingletonMonoBehaviour<RebuildSceneManager>.Instance.ChangeState(RebuildSceneManager.STATE.STATE_520);
            }, data);
        }

        protected override void OnStateEnter(RebuildSceneManager.STATE state_)
        {
            Debug.Log("OnStateEnter: " + state_);
            // The listener is removed in OnStateExit, so only Check responses arriving while this
            // state is active are handled.
            ApiManager.AddResponseListener<Check>(OnReponse);
            long strSelectedBuildNo = RebuildSceneManager.GetSelectedBuildNo();
            Dictionary<string, object> requestData = new Dictionary<string, object>();
            requestData.Add("rebuild_no", strSelectedBuildNo);
            ApiManager.StartRequest<Check>(requestData, null, true, true, false, true);
        }

        protected override void OnStateExit(RebuildSceneManager.STATE state_)
        {
            ApiManager.RemoveResponseListener<Check>(OnReponse);
            Debug.Log("OnStateExit: " + state_);
        }
    }
}
