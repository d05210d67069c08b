/*
 * Registers state 80 of the dock screen with DockV2Manager. _state and _stateManager are set
 * before base.OnEnable is called, and the enter, exit and destroy hooks add nothing to the base
 * behaviour.
 */
using UnityEngine;
using Evmelio.Common;

namespace Evmelio.DockV2 {
    public class DockState080Controller : BaseStateViewController {
        protected override void OnEnable() {
            _state = 80;
            _stateManager = DockV2Manager.Instance;
            base.OnEnable();
        }
        protected override void OnDestroy() {
            base.OnDestroy();
        }
        protected override void OnStateEnter(int state_) {
            base.OnStateEnter(state_);
        }
        protected override void OnStateExit(int state_) {
            base.OnStateExit(state_);
        }
    }
}
