/*
 * Adds nothing to the base; enabling it only resets its scroll view.
 */
using UnityEngine;

namespace Evmelio.Migration
{
    public class InheritanceState100 : InheritanceStateBase
    {
        protected override void OnEnable()
        {
            base.OnEnable();
        }
    }
}
