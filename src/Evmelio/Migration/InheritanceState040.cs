/*
 * Shows the current account's migration info each time it is enabled. It hides the success text,
 * resets the lower block's position, and fills the id input. The password button's label and the
 * limit-time text depend on whether a password already exists.
 */
using Evmelio.Api.Migration;
using Evmelio.Common;
using Evmelio.Manager;
using UnityEngine;
using UnityEngine.Events;

namespace Evmelio.Migration
{
    public class InheritanceState040 : InheritanceStateBase
    {
        [SerializeField]
        private GameObject underObject;

        [SerializeField]
        private UILabel passChangeSuccessText;

        [SerializeField]
        private UILabel userIdLabel;
        [SerializeField]
        private UIInput userIdInput;
        [SerializeField]
        private UILabel passChangeButtonLabel;
        [SerializeField]
        private UILabel limitTime;

        protected override void OnEnable()
        {
            base.OnEnable();
            this.passChangeSuccessText.gameObject.SetActive(false);
            underObject.transform.localPosition = new Vector3(0, 0f, 0);

            userIdInput.value = InheritanceManager.Instance.nowAcountCodeUserId;

            // The flag comes from the publish response's serial_flag. True means a password
            // exists, so the button offers to reset it rather than set it.
            if (InheritanceManager.Instance.isNowAcountCodePass)
            {
                passChangeButtonLabel.text = "パスワード再設定";
            }
            else
            {
                passChangeButtonLabel.text = "パスワード設定";
            }

            // Only an exactly empty string shows the "password not set" message; any other stored
            // value, including one from publish, is displayed as is.
            if (InheritanceManager.Instance.limitTime != string.Empty)
            {
                limitTime.text = InheritanceManager.Instance.limitTime;
            }
            else
            {
                limitTime.text = "パスワードが設定されてません";
            }

        }
    }
}
