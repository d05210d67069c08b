/*
 * Drives state 40 of the dock screen, which pages between three party panels and opens the
 * auto-order, dismiss, confirm, sort and bonus popups. OnPressedAutoOrder stores the dialog's
 * chosen field type, rarity and arrangement in fields, and SendAutoOrderRequest later reads those
 * fields. The arrow buttons move a UICenterOnChild between the children named Party1 to Party3.
 * Update watches which child is centered and shows or hides the left and right arrows to match.
 * SetPartyInfoData writes the league parties from a response into DockResponseManager's static
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using Evmelio.Common;

namespace Evmelio.DockV2 {
    public class DockState040Controller : BaseStateViewController {
        private const string DIALOG_TITLE = "発動中編成ボーナス";
        private const string PATH_VIEW_ACHIEVEMEMT = "Prefabs/Common/AchievementView";
        private const string PATH_VIEW_ACHIEVEMEMT_BONUS = "Prefabs/Common/AchievementWeeklyBonusView";

        [SerializeField]
        protected AutoOptionDialog autoOptionWindow;
        [SerializeField]
        protected SortPopV2 sortPopupWindow;
        /// <summary>
        /// These hold the most recent confirmed auto-order choice. They stay at their defaults
        /// until the dialog's OK is pressed.
        /// </summary>
        protected int _selectedFieldType;
        protected int _selectedRarity;
        protected AutoOptionDialog.TYPE_ARRANGEMENT _selectedArrangement;
        /// <summary>
        /// Caches which party page the arrows were last set for: 0 means none yet, 1 to 3 mean
        /// Party1 to Party3. Update uses it to toggle the arrows only when the page changes.
        /// </summary>
        protected int party_flag = 0;
        [SerializeField]
        private DockMissionDismissCheckPopupV2 dimissedCheckedPopupPrefab;
        [SerializeField]
        private DockMissionConfirmCheckPopupV2 confirmCheckedPopupPrefab;
        [SerializeField]
        private DockMissionAutoSetCheckPopupV2 autoSetCheckedPopupPrefab;
        [SerializeField]
        private GameObject arrowR;
        [SerializeField]
        private GameObject arrowL;
        [SerializeField]
        private UICenterOnChild grid;
        [SerializeField]
        private List<GameObject> gridChilds;
        [SerializeField]
        private OrganizationBonusDialog organizationBonusDialog;

        protected override void OnEnable() {
            _state = 40;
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
                
        public void OnPressedAutoOrder() {
            // Passing null as the parent makes NGUITools create a new dialog instance from the
            // prefab on each press.
            var go = NGUITools.AddChild(null,autoOptionWindow.gameObject);
            var scr = go.GetComponent<AutoOptionDialog>();
            // On OK, the three selections are copied before the dialog is destroyed, because the
            // dialog component is no longer usable after Destroy.
            scr.dialogOkDelegate = delegate {
                this._selectedFieldType = scr.FieldType;
                this._selectedRarity = scr.Rarity;
                this._selectedArrangement = scr.Arrangement;
                Destroy(scr.gameObject);
            };
            // Cancel only destroys the dialog, so the previous selections stay in the fields.
            scr.dialogCancelDelegate = delegate {
                Destroy(scr.gameObject);
            };
        }
        public void OnPressedDelPartyBtn(){
            Instantiate (dimissedCheckedPopupPrefab);
        }
        public void OnPressedPartySetBtn(){
            Instantiate (confirmCheckedPopupPrefab);
        }
        public void SendAutoOrderRequest() {
            LoadingManager.Instance.Show(
                null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
            
            // Takes the values from the last confirmed auto-order dialog. Arrangement is cast to
            // its int value, and warroir_type is always sent as 0.
            Dictionary<string, object> _params = new Dictionary<string, object> {
                {"arrangement", (int)_selectedArrangement},
                {"field_type", _selectedFieldType},
                {"warroir_type", 0},
                {"rarity", _selectedRarity}
            };
            string message_ = Json.Serialize(_params);

        }
        public void OnPartyBonusClick(){
            Instantiate (organizationBonusDialog);
        }
        /// <summary>
        /// If "league_parties" is present, its value is stored and needToGetUnitsData is cleared.
        /// If the value is not an IList, the cast gives null but the flag is still cleared. If the
        /// key is absent, the flag is set to true instead.
        /// </summary>
        protected void SetPartyInfoData(IDictionary jsonResponse) {
            if (jsonResponse.Contains("league_parties")) {
                DockResponseManager.league_parties = jsonResponse["league_parties"] as IList;
                DockResponseManager.needToGetUnitsData = false;
            } else {
                DockResponseManager.needToGetUnitsData = true;
            }
        }
        public void OnPressedSortTabButton(){
            SoundManager.Instance.LoadAndPlayUISE(
                SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON),
                SingletonMonoBehaviour<AudioClipLoader>.Instance);
            Instantiate(sortPopupWindow);
        }
        public void OnPressedRightBtn(){
            SoundManager.Instance.LoadAndPlayUISE(
                SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON),
                SingletonMonoBehaviour<AudioClipLoader>.Instance);
            // The code expects gridChilds to hold the pages in order Party1, Party2, Party3. For
            // example, Party1 moves to index 1 and Party2 moves to index 2. On Party3 the button
            // does nothing.
            if( grid.centeredObject.name == "Party1"){
                grid.CenterOn(gridChilds[1].transform);     
            }else if( grid.centeredObject.name == "Party2"){
                grid.CenterOn(gridChilds[2].transform);
            }
        }
        public void OnPressedLeftBtn(){
            SoundManager.Instance.LoadAndPlayUISE(
                SoundDivExtentions.GetSoundName(SoundDiv.SE_PUSH_MENU_BUTTON),
                SingletonMonoBehaviour<AudioClipLoader>.Instance);
            // This mirrors the right button: Party3 moves to index 1 and Party2 moves to index 0.
            // On Party1 the button does nothing.
            if( grid.centeredObject.name == "Party3"){
                grid.CenterOn(gridChilds[1].transform);     
            }else if( grid.centeredObject.name == "Party2"){
                grid.CenterOn(gridChilds[0].transform);
            }
        }
        /// <summary>
        /// Runs every frame but changes the arrows only when the centered page differs from
        /// party_flag. Party1 hides the left arrow, Party3 hides the right arrow, and Party2 shows
        /// both. Any other centered name leaves the arrows as they are.
        /// </summary>
        private void Update(){
            if( grid.centeredObject.name == "Party1"){
                if( party_flag != 1){
                    party_flag = 1;
                    arrowL.SetActive(false);
                    arrowR.SetActive(true);
                }
            }else if( grid.centeredObject.name == "Party2"){
                if (party_flag != 2) {
                    party_flag = 2;
                    arrowL.SetActive(true);
                    arrowR.SetActive(true);
                }
            }else if( grid.centeredObject.name == "Party3"){
                if( party_flag != 3){
                    party_flag = 3;
                    arrowL.SetActive(true);
                    arrowR.SetActive(false);
                }
            }
        }
    }
}
