/*
 * Shows the countdown for a dock with a rebuild in progress and reports when it ends. UpdateView
 * works out the time left from the entry's comp_date and the server time, then ticks UpdateTime
 * every half second. Each tick subtracts the elapsed time reported by RebuildSceneManager. When
 * the time runs out, the ticks stop and OnRebuildComplete is raised with this view; destroying the
 * view also stops the ticks.
 */
using System;
using Evmelio.Manager;
using UnityEngine;
using Evmelio.Api.Rebuild;
using Evmelio.Common;
using Evmelio.Api.Common;
using Evmelio.Rebuild;

namespace Evmelio.View
{
    public class ViewRebuilding : BaseView
    {
        const string INVOKE_UPDATE_REST_TIME = "UpdateTime";
        const string FORMAT = "0000-00-00 00:00:00";
        #region extern fields
        [SerializeField]
        protected UILabel _uiTimeLabel;
        [SerializeField]
        public UISprite SpriteItemIcon;
        public class OnCompleteEvent : UnityEngine.Events.UnityEvent<ViewRebuilding> { }
        /// <summary>
        /// Raised once per countdown, when the remaining time drops below zero, with this view as
        /// the argument.
        /// </summary>
        public OnCompleteEvent OnRebuildComplete = new OnCompleteEvent();
        #endregion

        #region private fields
        TimeSpan _timeRest;
        DateTime _timeComplete;
        TimeSpan _serverTimeSpan;
        TimeSpan _difSpan;
        double _currentTotalSeconds;
        Api.Rebuild.Rebuild _rebuild;

        #endregion


        #region unity callbacks
        protected override void OnDestroy()
        {
            CancelInvoke(INVOKE_UPDATE_REST_TIME);
        }
        #endregion

        #region public methods

        public override void UpdateView(object model)
        {
            _rebuild = model as Api.Rebuild.Rebuild;
            int rebuild_no = _rebuild.rebuild_no;
            DateTime currentServerTime = RebuildSceneManager.GetServerTime();
            _serverTimeSpan = RebuildSceneManager.GetServerTimeSpan();

            // DateTime.Parse throws if comp_date cannot be parsed, and the countdown is then not
            // started.
            _timeComplete = DateTime.Parse(_rebuild.comp_date);
            
            _timeRest = _timeComplete.Subtract(currentServerTime);

            // Cancelling first means a repeated UpdateView restarts one countdown rather than
            // running two.
            CancelInvoke(INVOKE_UPDATE_REST_TIME);
            InvokeRepeating(INVOKE_UPDATE_REST_TIME, 0f, 0.5f);

        }

        public long GetRebuildNo()
        {
            return _rebuild.rebuild_no;
        }

        void UpdateTime()
        {
            _difSpan = _timeRest.Subtract(RebuildSceneManager.GetElapsedTimeSpan());
            _currentTotalSeconds = _difSpan.TotalSeconds;
            if (_currentTotalSeconds >= 0)
            {
                var format = "{0:D2} : {1:D2} : {2:D2}";
                // Floored TotalHours keeps spans past a day unwrapped: 30 h 2 m 1 s shows as "30 :
                // 02 : 01".
                _uiTimeLabel.text = string.Format(format, Mathf.RoundToInt((float)Math.Floor(_difSpan.TotalHours)), _difSpan.Minutes, _difSpan.Seconds);
            }
            else
            {
                CancelInvoke(INVOKE_UPDATE_REST_TIME);
                OnRebuildComplete.Invoke(this);
            }
        }

        #endregion

    }
}
