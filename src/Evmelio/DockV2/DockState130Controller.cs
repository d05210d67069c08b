/*
 * Controls state 130 of the dock screen, which shows a unit detail popup. On entering the state,
 * it fills DockResponseManager's unit and pilot lists from a bundled JSON resource, stores a fixed
 * user unit id under a PlayerPrefs key, and then calls the popup's InitData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using Evmelio.Common;

namespace Evmelio.DockV2 {
    public class DockState130Controller : BaseStateViewController {
        [SerializeField]
        private DockMSDetailPopupScriptV2 dockMSDetailPopupScriptV2;
        protected override void OnEnable() {
            _state = 130;
            _stateManager = DockV2Manager.Instance;
            base.OnEnable();
        }
        protected override void OnDestroy() {
            base.OnDestroy();
        }
        protected override void OnStateEnter(int state_) {
            base.OnStateEnter(state_);
            // The data load and the PlayerPrefs write both happen before InitData is called.
            this.SetForDev ();
            PlayerPrefs.SetString ("detail_dock_user_unit_id", "9951118");
            dockMSDetailPopupScriptV2.InitData();
        }
        protected override void OnStateExit(int state_) {
            base.OnStateExit(state_);
        }
        private void SetForDev() {
            // The lookup returns null if the resource path has no TextAsset, and the cast and the
            // .text access then fail.
            UnityEngine.Object load = Resources.Load ("Dummy/Dock/dock_dummy_v2", typeof(TextAsset));
            TextAsset textAsset = (TextAsset)load;
            Debug.Log (textAsset.text);
            IDictionary jsonResponse = Json.Deserialize (textAsset.text) as IDictionary;
            // The "units" and "pilots" lists replace whatever DockResponseManager held before.
            DockResponseManager.units = jsonResponse ["units"] as IList;
            DockResponseManager.pilots = jsonResponse["pilots"] as IList;
        }
    }
}
