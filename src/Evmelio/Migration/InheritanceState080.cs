/*
 * Shows the name and level returned by migration_confirm and lets the user confirm the transfer.
 * SendMigration posts the id, password and captcha that InheritanceState070 stored on the manager
 * to the migration API.
 */
using Evmelio.Api.Common;
using Evmelio.Common;
using Evmelio.Manager;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Evmelio.Migration
{
    public class InheritanceState080 : InheritanceStateBase
    {
        [SerializeField]
        private UILabel userName;
        [SerializeField]
        private UILabel userLevel;

        protected override void OnEnable()
        {
            base.OnEnable();
            // The fixed prefixes are kept even when the stored value is null, which then shows as
            // the bare prefix.
            userName.text = "【名前】" + InheritanceManager.Instance.respMigrationAcountUserName;
            userLevel.text = "【レベル】" + InheritanceManager.Instance.respMigrationAcountUserLevel;
        }

        public void SendMigration()
        {
            // The overlay is dismissed in OnResponse, whatever the result.
            LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("code_user_id", InheritanceManager.Instance.migrationAcountCodeUserId);
            param.Add("password", InheritanceManager.Instance.migrationAcountCodePass);
            param.Add("captcha", InheritanceManager.Instance.memoryCaptcha);

            ApiManager.AddResponseListener<Evmelio.Api.Migration.migration>(OnResponse);
            ApiManager.StartRequest<Evmelio.Api.Migration.migration>(param, null, true, true, false, true);
        }

        /// <summary>
        /// 機種変更処理
        /// </summary>
        /// <param name="_response"></param>
        private void OnResponse(ResponseBase _response)
        {
            LoadingManager.Instance.Dismiss();

            ApiManager.RemoveResponseListener<Evmelio.Api.Migration.migration>(OnResponse);

            // Success clears the install identifier and cookie and moves to state 9; on error the
            // user stays on this step with both kept.
            if (_response.error.error_code == 0) 
            {
                PlayerPrefs.DeleteKey("uniqueInstallationIdentifier");
                FenvaTo.ServerRequest.ServerRequest.ClearCookie();
                InheritanceManager.Instance.ChangeState(9, true);
            }
        }

    }
}
