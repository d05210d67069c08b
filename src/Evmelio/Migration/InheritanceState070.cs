/*
 * Collects the old account's code user id, password and captcha answer on the new device. Each
 * time it is enabled, it clears the inputs and stored strings, shows input layout A and requests a
 * fresh captcha image. MigrationInputDataCheck validates the stored strings and sends
 * migration_confirm. The values go onto the manager so state 8 can resend them. The response
 * stores the returned name and level, then either moves to state 8 or switches to the error layout
 * B.
 */
using Evmelio.Api.Common;
using Evmelio.Common;
using Evmelio.Manager;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Evmelio.Migration
{
    public class InheritanceState070 : InheritanceStateBase
    {
        [SerializeField]
        private GameObject inputObjects;

        [SerializeField]
        private GameObject inputPatternA;
        [SerializeField]
        private GameObject inputPatternB;

        [SerializeField]
        private GameObject underObject;

        [SerializeField]
        private UIInput userIdInput;
        [SerializeField]
        private UIInput passwordInput;
        [SerializeField]
        private UIInput captchaInput;
        /// <summary>
        /// Holds the typed captcha answer, which is sent as the "captcha" parameter.
        /// </summary>
        private string memoryConfirmation;
        private string memoryUserId = string.Empty;
        private string memoryPass = string.Empty;

        [SerializeField]
        private UITexture chaptchaTexture;

        protected override void OnEnable()
        {
            base.OnEnable();

            // Layout A puts the inputs at y -150 and the lower block at 0. The error layout uses
            // -240 and -90 instead.
            inputPatternA.SetActive(true);
            inputPatternB.SetActive(false);

            inputObjects.transform.localPosition = new Vector3(0, -150f, 0);
            underObject.transform.localPosition = new Vector3(0, 0f, 0);

            userIdInput.value = string.Empty;
            passwordInput.value = string.Empty;

            // Clearing the stored strings, not just the inputs, keeps a previous attempt's id or
            // password from being submitted with a new captcha.
            memoryUserId = string.Empty;
            memoryPass = string.Empty;
            memoryConfirmation = string.Empty;

            SendMigrationChaptcha();
        }


        /// <summary>
        /// インプットされた値をチェックしてAPIコール
        /// </summary>
        public void MigrationInputDataCheck()
        {
            // Shows the error layout without calling the server when the id is empty, the password
            // has fewer than 8 characters, or no captcha answer was stored. For example, id "abc"
            // with password "1234567" (7 characters) is rejected.
            if (
                memoryUserId == string.Empty
                || memoryPass.Length < 8
                || memoryConfirmation == string.Empty
                )
            {
                // error view
                InputMissView();
            }
            else
            {
                // API コール
                SendMigrationConfirm(memoryUserId, memoryPass, memoryConfirmation);
            }

            // The captcha input is emptied whichever branch ran.
            captchaInput.value = string.Empty;
        }

        /// <summary>
        /// 機種変更処理APIコール
        /// </summary>
        /// <param name="code_user_id"></param>
        /// <param name="password"></param>
        /// <param name="captcha"></param>
        private void SendMigrationConfirm(string code_user_id, string password, string captcha)
        {
            LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);

            // These are written before the request so InheritanceState080 can send the same id,
            // password and captcha to the migration API.
            InheritanceManager.Instance.migrationAcountCodeUserId = code_user_id;
            InheritanceManager.Instance.migrationAcountCodePass = password;
            InheritanceManager.Instance.memoryCaptcha = captcha;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("code_user_id", code_user_id);
            param.Add("password", password);
            param.Add("captcha", captcha);

            ApiManager.AddResponseListener<Evmelio.Api.Migration.migration_confirm>(OnResponse);
            ApiManager.StartRequest<Evmelio.Api.Migration.migration_confirm>(param, null, true, true, false, true);
        }

        /// <summary>
        /// 機種変更処理APIのコールバック
        /// </summary>
        /// <param name="_response"></param>
        private void OnResponse(ResponseBase _response)
        {
            LoadingManager.Instance.Dismiss();

            ApiManager.RemoveResponseListener<Evmelio.Api.Migration.migration_confirm>(OnResponse);

            Evmelio.Api.Migration.migration_confirm _requestData = _response as Evmelio.Api.Migration.migration_confirm;
            InheritanceManager.Instance.respMigrationAcountUserName = _requestData.user_name;
            InheritanceManager.Instance.respMigrationAcountUserLevel = _requestData.user_level;
            // && binds tighter than ||, so this reads as (name and level both present) or error is
            // null. Any response without an error object therefore moves on to state 8, with the
            // button sound.
            if (_requestData.user_name != null && _requestData.user_level != null || _requestData.error == null)
            {
                InheritanceManager.Instance.ChangeState(8, true);
            }
            else
            {
                // error view
                InputMissView();
            }
        }

        /// <summary>
        /// エラー時のview
        /// </summary>
        private void InputMissView()
        {
            // Calls the base OnEnable, which only resets the scroll view, rather than this class's
            // override. Typed values and the current captcha image are therefore kept while the
            // layout switches to pattern B.
            base.OnEnable();

            inputPatternA.SetActive(false);
            inputPatternB.SetActive(true);

            inputObjects.transform.localPosition = new Vector3(0, -240f, 0);
            underObject.transform.localPosition = new Vector3(0, -90f, 0);
        }


        /// <summary>
        /// capture取得処理
        /// </summary>
        public void SendMigrationChaptcha()
        {
            // The overlay is dismissed at the end of OnResponseChaptcha.
            LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);

            ApiManager.AddResponseListener<Evmelio.Api.Migration.Chaptcha>(OnResponseChaptcha);
            ApiManager.StartRequest<Evmelio.Api.Migration.Chaptcha>(null, null, true, true, false, true);
        }

        /// <summary>
        /// capture取得処理のcallback
        /// </summary>
        /// <param name="_response"></param>
        private void OnResponseChaptcha(ResponseBase _response)
        {
            ApiManager.RemoveResponseListener<Evmelio.Api.Migration.Chaptcha>(OnResponseChaptcha);

            Evmelio.Api.Migration.Chaptcha _requestData = _response as Evmelio.Api.Migration.Chaptcha;

            var captchaSrc = _requestData.captcha;

            // Image
            byte[] imageBytes = Convert.FromBase64String(captchaSrc.Split(new char[] { ',' })[1]);

            // Texture
            Texture2D texture = new Texture2D(1, 1);
            texture.LoadImage(imageBytes);
            chaptchaTexture.mainTexture = texture;

            captchaInput.value = string.Empty;

            LoadingManager.Instance.Dismiss();
        }

        /// <summary>
        /// These handlers copy UIInput.current into the id, password or captcha field by reference,
        /// and must be bound to the matching input's events.
        /// </summary>
        public void OnSubmitActionUserId()
        {
            OnSubmit(ref memoryUserId);
        }

        public void OnChangeActionUserId()
        {
            OnChange(ref memoryUserId);
        }

        public void OnSubmitActionPassword()
        {
            OnSubmit(ref memoryPass);
        }

        public void OnChangeActionPassword()
        {
            OnChange(ref memoryPass);
        }
        public void OnSubmitActionConfirmation()
        {
            OnSubmit(ref memoryConfirmation);
        }

        public void OnChangeActionConfirmation()
        {
            OnChange(ref memoryConfirmation);
        }
    }
}
