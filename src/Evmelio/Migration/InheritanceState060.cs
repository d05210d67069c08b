/*
 * A step whose only action moves to state 7: it closes the front dialog, with the button sound,
 * and changes state without a second sound.
 */
using UnityEngine;

namespace Evmelio.Migration
{
    public class InheritanceState060 : InheritanceStateBase
    {
        protected override void OnEnable()
        {
            base.OnEnable();
        }

        public void ChangeState070()
        {
            CloseFrontDialog();
            InheritanceManager.Instance.ChangeState(7, false);
        }
    }
}
