/*
 * Binds the dock's total-power view to state 10 of DockV2Manager. OnEnable records the state
 * number and the manager and then calls the base class; the enter, exit and destroy hooks only
 * forward to the base class.
 */
using UnityEngine;
using Evmelio.Common;
using Evmelio.Api;
using Evmelio.Util;
using Evmelio.Manager;
using FenvaTo;
using FenvaTo.ServerRequest;

namespace Evmelio.DockV2
{
    /// <summary>
    /// 総力コントローラー
    /// </summary>
    public class DockState010Controller : BaseStateViewController
    {
        //-----------------------------------------------
        /// <summary>
        ///  有効化時
        /// </summary>
        protected override void OnEnable()
        {
            // Both values are assigned before base.OnEnable runs, so the base call already sees
            // this controller's state number and manager.
            _state = 10;
	        _stateManager = DockV2Manager.Instance;
            base.OnEnable();
        }
        
        /// <summary>
        /// OnDestroy
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void OnStateEnter(int state_)
        {
            base.OnStateEnter (state_);
        }
        
        /// <summary>
        /// ステートの終了時
        /// </summary>
        protected override void OnStateExit(int state_)
        {
            base.OnStateExit (state_);
        }
        
    }
}
