/*
 * Final step of the flow: MigrationAllEnd asks LoadTargetControl to load the Login scene.
 */
using Evmelio.Common;
using UnityEngine;

namespace Evmelio.Migration
{
    public class InheritanceState090 : InheritanceStateBase
    {
        protected override void OnEnable()
        {
            base.OnEnable();
        }

        public void MigrationAllEnd()
        {
            LoadTargetControl.LoadTarget("unity:Login");
        }
    }
}
