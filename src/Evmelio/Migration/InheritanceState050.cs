/*
 * Registers a new migration password. The two inputs copy their text into memoryPass and
 * memoryConfirmation through the base OnSubmit and OnChange. OpenPassCheckDialog validates the
 * entry and shows either the confirmation dialog, with id, expiry and masked password, or the
 * error dialog. NewPassInputDataCheck validates again and sends input_pass. OnResponse then shows
 * the success dialog or closes everything. CloseAction returns to state 1, which calls publish
 * again.
 */
using Evmelio.Api.Common;
using Evmelio.Api.Migration;
using Evmelio.Common;
using Evmelio.Manager;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Evmelio.Migration
{
    public class InheritanceState050 : InheritanceStateBase
    {
        [SerializeField]
        private UILabel userIdLabel;
        [SerializeField]
        private UIInput userIdInput;
        [SerializeField]
        private UIInput passwordInput;
        [SerializeField]
        private UIInput confirmationInput;
        /// <summary>
        /// Stays null until the confirmation input fires an event. Null never equals memoryPass, so
        /// the checks treat that case as a mismatch.
        /// </summary>
        private string memoryConfirmation;
        
        /// <summary>
        /// 確認画面のID部表示オブジェクト
        /// </summary>
        [SerializeField]
        private UILabel viewId;
        /// <summary>
        /// 確認画面の有効期限表示オブジェクト
        /// </summary>
        [SerializeField]
        private UILabel viewPeriod;
        /// <summary>
        /// 確認画面のパスワード表示オブジェクト
        /// </summary>
        [SerializeField]
        private UILabel viewPass;
        /// <summary>
        /// パスワード（＊表示）
        /// </summary>
        private string passAst;

        private string memoryPass = string.Empty;

        [SerializeField]
        private GameObject confirmRegistrationDialog;
        [SerializeField]
        private GameObject confirmRegistrationErrorDialog;
        [SerializeField]
        private GameObject successRegistrationDialog;

        /// <summary>
        /// 有効期限日時分ラベル
        /// </summary>
        [SerializeField]
        private UILabel timelimitLabel;

        /// <summary>
        /// 初期化処理
        /// </summary>
        protected override void OnEnable()
        {
            // Closing the front dialog first means re-entering this state never shows a leftover
            // dialog. This call also plays the button sound.
            CloseFrontDialog();
            base.OnEnable();

            // ID.
            userIdInput.value = InheritanceManager.Instance.nowAcountCodeUserId;
            passwordInput.value = string.Empty;
            confirmationInput.value = string.Empty;

            // 有効期限.
            System.DateTime now = System.DateTime.Now;
            // Local time plus three days, shown as year/month/day whatever the device culture.
            System.DateTime limit = now.AddDays(3);
            // The custom format prints the date followed by the literal "--:--" in place of hours
            // and minutes. The confirmation dialog shows the actual time.
            var temptimelimit = limit.ToString("yyyy/MM/dd/--:--", System.Globalization.CultureInfo.InvariantCulture);
            timelimitLabel.text = temptimelimit.ToString();
        }

        /// <summary>
        /// インプットされた新パスをチェックしてAPIコール
        /// </summary>
        public void NewPassInputDataCheck()
        {
            // Rejects the entry when the stored strings differ, the typed password is shorter than
            // 8 characters, or the typed confirmation is longer than 13. For example, "abcd1234"
            // in both inputs passes, while "abc1234" fails the length check. On failure, the user
            // is sent back to state 4 without sending anything.
            if (
                (memoryPass != memoryConfirmation)
                || (this.passwordInput.value.Length < 8)
                || (this.confirmationInput.value.Length > 13)
                )
            {
                CloseFrontDialog();
                InheritanceManager.Instance.ChangeState(4, false);
            }
            else
            {
                // API コール
                SendNewPassConfirm(memoryPass, memoryConfirmation);
            }
        }

        /// <summary>
        /// パスワード新規登録API
        /// </summary>
        /// <param name="password"></param>
        /// <param name="passwordCheck"></param>
        private void SendNewPassConfirm(string password, string passwordCheck)
        {
            // The loading overlay stays up until OnResponse dismisses it.
            LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);

            // Both strings are sent, so the server receives the password and its confirmation as
            // separate fields.
            Dictionary<string, object>   param = new Dictionary<string, object>();
            param.Add("password", password);
            param.Add("password_check", passwordCheck);

            ApiManager.AddResponseListener<Evmelio.Api.Migration.input_pass>(OnResponse);
            ApiManager.StartRequest<Evmelio.Api.Migration.input_pass>(param, null, true, true, false, true);
        }

        /// <summary>
        /// パスワード新規登録APIへのコールバック
        /// </summary>
        /// <param name="_response"></param>
        private void OnResponse(ResponseBase _response)
        {
            LoadingManager.Instance.Dismiss();

            ApiManager.RemoveResponseListener<Evmelio.Api.Migration.input_pass>(OnResponse);

            Evmelio.Api.Migration.input_pass _requestData = _response as Evmelio.Api.Migration.input_pass;
            // A non-zero error code closes the front dialog and all three inner dialogs, leaving
            // the user on the input screen. A zero code shows only the success dialog.
            if (_requestData.error.error_code != 0)
            {
                CloseFrontDialog();
                confirmRegistrationDialog.SetActive(false);
                confirmRegistrationErrorDialog.SetActive(false);
                successRegistrationDialog.SetActive(false);
       
            }
            else
            {
                confirmRegistrationDialog.SetActive(false);
                confirmRegistrationErrorDialog.SetActive(false);
                successRegistrationDialog.SetActive(true);
            }
        }

        /// <summary>
        /// Returning to state 1 re-enables InheritanceState010, which calls publish again and
        /// refreshes the stored id, flag and limit time.
        /// </summary>
        public void CloseAction()
        {
            CloseFrontDialog();
            InheritanceManager.Instance.ChangeState(1, false);
        }

        /// <summary>
        /// 確認画面のパスワードを表示される
        /// </summary>
        public void ViewPassword()
        {
            // Shows the stored password in plain text. ClosePassword restores the mask built by
            // the last OpenPassCheckDialog, and passAst is null before that first call.
            viewPass.text = memoryPass;
        }
        /// <summary>
        /// 確認画面のパスワードを見えなくする
        /// </summary>
        public void ClosePassword()
        {
            viewPass.text = passAst;
        }

        /// <summary>
        /// 機種移行パスワード設定確認用ダイアログ
        /// </summary>
        public void OpenPassCheckDialog()
        {
            // The front dialog opens, with its sound, before validation, so one of the two inner
            // dialogs always appears inside it.
            base.OpenFrontDialog();
            if (
                (memoryPass != memoryConfirmation)
                || (this.passwordInput.value.Length < 8)
                || (this.confirmationInput.value.Length > 13)
                )
            {
                confirmRegistrationDialog.SetActive(false);
                confirmRegistrationErrorDialog.SetActive(true);
                successRegistrationDialog.SetActive(false);
            }
            else
            {
                confirmRegistrationDialog.SetActive(true);
                confirmRegistrationErrorDialog.SetActive(false);
                successRegistrationDialog.SetActive(false);

                // ID
                viewId.text = InheritanceManager.Instance.nowAcountCodeUserId;

                // 有効期限
                System.DateTime now = System.DateTime.Now;
                System.DateTime limit = now.AddDays(3);
                // The expiry is computed again at the moment the dialog opens and includes the
                // hour and minute, so it can differ from the label filled in OnEnable.
                var timelimit = limit.ToString("yyyy/MM/dd/HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                viewPeriod.text = timelimit.ToString();

                // パスワードの文字数設定
                // 同時にパスワード再入力用にAstも作る
                viewPass.text = string.Empty;

                // Builds two characters per password character, so an 8-character password becomes
                // "* * * * * * * * ". This string is kept in passAst so it can be restored after
                // the password is revealed.
                for (int i = 0; i < memoryPass.Length ; i++)
                {
                    viewPass.text += "* ";
                }
                passAst = viewPass.text;
            }
        }


        /// <summary>
        /// Each pair copies the event's UIInput.current value into the matching field by reference.
        /// The pairs must be wired to the matching input's submit and change events, or the wrong
        /// field is filled.
        /// </summary>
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
