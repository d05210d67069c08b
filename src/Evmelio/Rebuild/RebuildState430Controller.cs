/*
 * Drives the rebuild confirmation screen for one selected item and dock. When the entry animation
 * finishes, it looks up the selected dock's entry in the cached Index response and shows the item.
 * For a running rebuild it also starts a one-second countdown. Confirming either hands the item on
 * to STATE_210 or, by default, sends a Consume request. That response triggers a fresh Index
 * request, and the Index response moves the scene to STATE_510. The next and back targets and the
 * item come from this state's data in RebuildSceneManager, and the handlers clear that data when
 * leaving.
 */
using System;
using System.Collections.Generic;
using Evmelio.Api.Rebuild;
using Evmelio.Manager;
using UnityEngine;
using UnityEngine.Events;
using Evmelio.Common;
using Evmelio.Api.Common;

namespace Evmelio.Rebuild
{
    public class RebuildState430Controller : BaseStateViewController
    {
        /// <summary>
        /// Keys under which a caller stores this state's data: the state to go to on confirm, the
        /// state to go back to on cancel, and the item shown.
        /// </summary>
        new public const string KEY_TARGET_NEXT_STATE = "targetNextState";
        new public const string KEY_TARGET_BACK_STATE = "targetBackState";
        new public const string KEY_SELECTED_ITEM = "selectedItem";
        const string INVOKE_UPDATE_REST_TIME = "UpdateTime";
        const string FORMAT = "0000-00-00 00:00:00";

        [SerializeField]
        UILabel LabelDuration;
        [SerializeField]
        DateTime TimeRebuildDate;
        [SerializeField]
        RebuildItemListObject SelectedItem;
        [SerializeField]
        GameObject GameObjectRootDetails;
        [SerializeField]
        GameObject GameObjectTimeDuration;
        [SerializeField]
        UISprite SpriteBlueBorder;

        /// <summary>
        /// Time left when the countdown was set up, comp_date minus server time; UpdateTime
        /// subtracts the elapsed time from it on each tick.
        /// </summary>
        TimeSpan _timeRest;
        DateTime _timeComplete;
        TimeSpan _serverTimeSpan;
        TimeSpan _difSpan;
        double _currentTotalSeconds;

        /// <summary>
        /// Called by InvokeRepeating every second; it recomputes the remaining time from the stored
        /// span instead of decrementing a counter, so a late tick does not drift.
        /// </summary>
        void UpdateTime()
        {
            var format = "{0:D2} : {1:D2} : {2:D2}";

            _difSpan = _timeRest.Subtract(RebuildSceneManager.GetElapsedTimeSpan());
            _currentTotalSeconds = _difSpan.TotalSeconds;
            if (_currentTotalSeconds >= 0)
            {
                // Hours come from the floored TotalHours rather than Hours, so spans over a day
                // are not wrapped: 1 day 3 h 5 m 9 s is 27.08 h and shows as "27 : 05 : 09".
                LabelDuration.text = string.Format(format, Mathf.RoundToInt((float) Math.Floor(_difSpan.TotalHours)),
                    _difSpan.Minutes, _difSpan.Seconds);
            }
            else
            {
                // Once the time has run out, the repeating call is stopped and the label is pinned
                // at zero instead of showing negative parts.
                CancelInvoke(INVOKE_UPDATE_REST_TIME);
                LabelDuration.text = "00 : 00 : 00";
            }
        }

        /// <summary>
        /// Shows the item the previous state stored under KEY_SELECTED_ITEM; a stored value that is
        /// not an ItemBase arrives as null.
        /// </summary>
        protected void SetSelectedItem()
        {
            GameObjectRootDetails.SetActive(true);
            SelectedItem.gameObject.SetActive(true);
            ItemBase item = RebuildSceneManager.GetStateData(_state, KEY_SELECTED_ITEM) as ItemBase;
            SelectedItem.SetValue(item, true);
        }

        protected void OnConsume(ResponseBase response_)
        {
            var response = response_ as Consume;

            // A fresh Index response is fetched after consuming, so STATE_510 and later states
            // read current dock data; OnIndex finishes the transition.
            ApiManager.AddResponseListener<Api.Rebuild.Index>(OnIndex);
            ApiManager.StartRequest<Api.Rebuild.Index>();
        }

        protected void OnIndex(ResponseBase response_)
        {
            // The selected dock number is recorded as the rebuild number before the scene switches
            // to STATE_510.
            long buildNo = RebuildSceneManager.GetSelectedBuildNo();
            RebuildSceneManager.SetRebuildNo(buildNo);
            SingletonMonoBehaviour<RebuildSceneManager>.Instance.ChangeState(RebuildSceneManager.STATE.STATE_510);
            // The listener is added anew on each Consume response, so removing it here stops later
            // Index responses from repeating this transition.
            ApiManager.RemoveResponseListener<Api.Rebuild.Index>(OnIndex);
        }

        /// <summary>
        /// Registered in OnStateEnter for this state's entry animation; it builds the screen from
        /// the Index response cached by ApiManager.
        /// </summary>
        public void OnAnimationFinished()
        {
            Api.Rebuild.Index responseIndex = ApiManager.GetResponse<Api.Rebuild.Index>();

            // Dock numbers are 1-based, so dock 1 maps to rebuild[0]; a number past the array end
            // yields null and skips both status branches.
            long strSelectedBuildNo = RebuildSceneManager.GetSelectedBuildNo() - 1;
            Api.Rebuild.Rebuild _rebuild = (responseIndex.rebuild.Length != 0 && strSelectedBuildNo < responseIndex.rebuild.Length) ? responseIndex.rebuild[strSelectedBuildNo] : null;

            GameObjectRootDetails.SetActive(true);
            SpriteBlueBorder.gameObject.SetActive(true);
            // For status 1 or 2 a countdown runs toward comp_date; any earlier invoke is cancelled
            // first so only one tick loop exists.
            if (_rebuild != null && (_rebuild.status == 1 || _rebuild.status == 2))
            {
                int rebuild_no = _rebuild.rebuild_no;
                DateTime currentServerTime = RebuildSceneManager.GetServerTime();
                _serverTimeSpan = RebuildSceneManager.GetServerTimeSpan();
                DateTime.TryParse(_rebuild.comp_date, out _timeComplete);
                _timeRest = _timeComplete.Subtract(currentServerTime);
                CancelInvoke(INVOKE_UPDATE_REST_TIME);
                InvokeRepeating(INVOKE_UPDATE_REST_TIME, 0f, 1.0f);
                LabelDuration.gameObject.SetActive(true);
            }
            // For status 0 the time row is hidden and the UITable is repositioned, so the
            // remaining rows close the gap.
            if (_rebuild != null && _rebuild.status == 0)
            {
                GameObjectTimeDuration.SetActive(false);
                GameObjectRootDetails.GetComponent<UITable>().Reposition();
            }
            SetSelectedItem();
            Debug.Log("gp: " + responseIndex.gp);
        }

        /// <summary>
        /// For a status 0 entry, the blue border's bottom anchor is moved to the middle of its
        /// target with a 49-pixel offset, fitting the layout without the time row. The anchors are
        /// reset and updated so the change applies at once.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Api.Rebuild.Index indexResponse = ApiManager.GetResponse<Api.Rebuild.Index>();
            long strSelectedBuildNo = RebuildSceneManager.GetSelectedBuildNo() - 1;
            Api.Rebuild.Rebuild _rebuild = (indexResponse.rebuild.Length != 0 && strSelectedBuildNo < indexResponse.rebuild.Length) ? indexResponse.rebuild[strSelectedBuildNo] : null;

            if (_rebuild != null && _rebuild.status == 0)
            {
                SpriteBlueBorder.bottomAnchor.Set(0.5f, 49);
                SpriteBlueBorder.ResetAnchors();
                SpriteBlueBorder.UpdateAnchors();
            }
        }

        /// <summary>
        /// These listeners pair with the removals in OnStateExit, so they are live only while this
        /// state is active.
        /// </summary>
        protected override void OnStateEnter(RebuildSceneManager.STATE state_)
        {
            ApiManager.AddResponseListener<Consume>(OnConsume);
            RebuildSceneManager.AddAnimationFinishListener(_state, OnAnimationFinished);
            Debug.Log("OnStateEnter: " + state_);
        }

        protected override void OnStateExit(RebuildSceneManager.STATE state_)
        {
            ApiManager.RemoveResponseListener<Consume>(OnConsume);
            RebuildSceneManager.RemoveAnimationFinishListener(_state, OnAnimationFinished);
            // Stops any running countdown so it does not keep writing the label after the state is
            // left.
            CancelInvoke(INVOKE_UPDATE_REST_TIME);
            RebuildSceneManager.ClearStateData(_state);
            Debug.Log("OnStateExit: " + state_);
        }

        /// <summary>
        /// Goes back to the state stored under KEY_TARGET_BACK_STATE, or to STATE_100 when none was
        /// stored.
        /// </summary>
        public void OnClickCancel()
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
            RebuildSceneManager.STATE targetState = RebuildSceneManager.STATE.STATE_100;
            object returnedState = RebuildSceneManager.GetStateData(RebuildSceneManager.STATE.STATE_430, KEY_TARGET_BACK_STATE);
            if (returnedState != null)
            {
                targetState = (RebuildSceneManager.STATE)returnedState;
                RebuildSceneManager.RemoveStateData(_state, KEY_TARGET_BACK_STATE);
            }
            SingletonMonoBehaviour<RebuildSceneManager>.Instance.ChangeState(targetState);
            RebuildSceneManager.ClearStateData(_state);
        }

        public void OnClickConfirm()
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
            RebuildSceneManager.STATE targetState = RebuildSceneManager.STATE.STATE_100;
            var stateDatas = RebuildSceneManager.GetStateData(_state);
            // Without a stored next state, the default STATE_100 path consumes the item for the
            // selected dock.
            if (stateDatas.ContainsKey(KEY_TARGET_NEXT_STATE))
            {
                targetState = (RebuildSceneManager.STATE)stateDatas[KEY_TARGET_NEXT_STATE];
                RebuildSceneManager.RemoveStateData(_state, KEY_TARGET_NEXT_STATE);
            }

            // The loading overlay shown here stays up across the Consume and Index requests until
            // STATE_510 dismisses it on the Check response.
            if (targetState == RebuildSceneManager.STATE.STATE_100)
            {
                RebuildSceneManager.ClearStateData(_state);
                Dictionary<string, object> requestData = new Dictionary<string, object>();
                requestData.Add("rebuild_no", RebuildSceneManager.GetSelectedBuildNo());

                ApiManager.StartRequest<Consume>(requestData, null, true, true, false, true);
                
                SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
            }
            else if (targetState == RebuildSceneManager.STATE.STATE_210)
            {
                // The item is copied into STATE_210's data before this state's data is cleared,
                // since it is read from those same stored values.
                RebuildSceneManager.SetStateData(RebuildSceneManager.STATE.STATE_210, KEY_SELECTED_ITEM, (Api.Rebuild.Item)stateDatas[KEY_SELECTED_ITEM]);
                SingletonMonoBehaviour<RebuildSceneManager>.Instance.ChangeState(RebuildSceneManager.STATE.STATE_210);
                RebuildSceneManager.ClearStateData(_state);
            }
        }
    }
}
