/*
 * Opens the migration flow. Each time it is enabled, it calls the publish API and routes the user
 * on the response. A returned code_user_id, password flag and limit time are stored on the manager
 * for the later states. migration_status 1 goes to state 4, 2 to state 2, 3 to state 3, and any
 * other value only logs an error.
 */
using Evmelio.Api.Common;
using Evmelio.Common;
using Evmelio.Manager;
using UnityEngine;
using UnityEngine.Events;

namespace Evmelio.Migration
{
    public class InheritanceState010 : InheritanceStateBase
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            SendPublish();
        }

        /// <summary>
        /// <para>PublishのResponseによって次のステートへ飛ばす。</para>
        /// </summary>
        public void SendPublish()
        {
            // The listener is added just before the request and removed in the callback, so each
            // request gets one response handler. A new one is added on every enable.
            ApiManager.AddResponseListener<Evmelio.Api.Migration.publish>(PublishOnResponse);
            ApiManager.StartRequest<Evmelio.Api.Migration.publish>(null, null, true, true, false, true);
        }

        protected void PublishOnResponse(ResponseBase _response)
        {
            ApiManager.RemoveResponseListener<Evmelio.Api.Migration.publish>(PublishOnResponse);

            Evmelio.Api.Migration.publish _requestData = _response as Evmelio.Api.Migration.publish;

            // If the response has no code_user_id, the manager keeps whatever id, flag and limit
            // time it held before.
            if(_requestData.code_user_id != null)
            {
                InheritanceManager.Instance.nowAcountCodeUserId = _requestData.code_user_id;
                InheritanceManager.Instance.isNowAcountCodePass = _requestData.serial_flag;
                InheritanceManager.Instance.limitTime = _requestData.limit_time;
            }

            // These transitions pass false, so no button sound plays on automatic routing.
            if (_requestData.migration_status == 1)
            {
                InheritanceManager.Instance.ChangeState(4, false);
            }
            else if (_requestData.migration_status == 2)
            {
                InheritanceManager.Instance.ChangeState(2, false);
            }
            else if (_requestData.migration_status == 3)
            {
                InheritanceManager.Instance.ChangeState(3, false);
            }
            else
            {
                Debug.LogError("Gaw.Api.Migration.publish Api取得エラー");
            }
        }
    }
}
