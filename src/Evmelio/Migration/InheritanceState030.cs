/*
 * Each time it is enabled, puts the current account's code user id from the manager into the id
 * input.
 */
using UnityEngine;

namespace Evmelio.Migration
{
    public class InheritanceState030 : InheritanceStateBase
    {
        [SerializeField]
        private UIInput userIdInput;

        protected override void OnEnable()
        {
            base.OnEnable();

            userIdInput.value = InheritanceManager.Instance.nowAcountCodeUserId;
        }
    }
}
