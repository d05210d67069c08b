/*
 * Controls state 140 of the dock screen, which shows a pilot detail popup. On entering the state,
 * it loads the same bundled JSON into DockResponseManager's unit and pilot lists, stores a fixed
 * pilot user unit id under a PlayerPrefs key, and then calls the popup's InitData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using MiniJSON;
using Evmelio.Common;

namespace Evmelio.DockV2 {
    public class DockState140Controller : BaseStateViewController {
        [SerializeField]
        private DockPRDetailPopupScriptV2 dockPRDetailPopupScriptV2;
        protected override void OnEnable() {
            _state = 140;
            _stateManager = DockV2Manager.Instance;
            base.OnEnable();
        }
        protected override void OnDestroy() {
            base.OnDestroy();
        }
        protected override void OnStateEnter(int state_) {
            base.OnStateEnter(state_);
            // The static lists and the PlayerPrefs value are both set before InitData is called.
            this.SetForDev ();
            PlayerPrefs.SetString ("detail_dock_pilot_user_unit_id", "3");
            PlayerPrefs.GetString ("user_unit_id", "0");
            dockPRDetailPopupScriptV2.InitData();
        }
        protected override void OnStateExit(int state_) {
            base.OnStateExit(state_);
        }
        private void SetForDev() {
            // A null result from Resources.Load, when the asset is missing, makes the cast and
            // .text throw. The JSON must also hold "units" and "pilots" as lists, or the `as
            // IList` casts store null.
            UnityEngine.Object load = Resources.Load ("Dummy/Dock/dock_dummy_v2", typeof(TextAsset));
            TextAsset textAsset = (TextAsset)load;
            Debug.Log (textAsset.text);
            IDictionary jsonResponse = Json.Deserialize (textAsset.text) as IDictionary;
            DockResponseManager.units = jsonResponse ["units"] as IList;
            DockResponseManager.pilots = jsonResponse["pilots"] as IList;
		}
    }
}
