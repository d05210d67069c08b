/*
 * Bottom bar for the hex map screen that forwards four button presses to callbacks set by its
 * owner. The owner assigns MapModel and SettingModel, then each OnClick property; a press hands
 * both models to the matching callback. Models are read when the button is pressed, not when the
 * callback is set, so they can be assigned in either order.
 */
using System;
using UnityEngine;
using NorviVel;
using NorviVel.Event;

namespace Evmelio.Dominate
{
    /// <summary>
    /// オペレーションビュー.
    /// </summary>
    public class OperationView : ViewBase<DominateHexMapController>
    {
        #region field
        [SerializeField][IgnoreNullCheck] private UIButton _rewardConfirmationButton = null;
        [SerializeField][IgnoreNullCheck] private UIButton _squadConfirmationButton = null;
        [SerializeField][IgnoreNullCheck] private UIButton _optionButton = null;
        [SerializeField][IgnoreNullCheck] private UIButton _eventTopButton = null;

        /// <summary>
        /// These properties only store values; nothing in this class subscribes to their changes.
        /// </summary>
        BehaviourEventProperty<HexMapModel> _mapModelProperty = new BehaviourEventProperty<HexMapModel>();
        BehaviourEventProperty<SettingModel> _settingModelProperty = new BehaviourEventProperty<SettingModel>();
        #endregion

        #region property

        public HexMapModel MapModel
        {
            get { return _mapModelProperty.Value; }
            set { _mapModelProperty.Value = value; }
        }

        public SettingModel SettingModel
        {
            get { return _settingModelProperty.Value; }
            set { _settingModelProperty.Value = value; }
        }

        /// <summary>
        /// 獲得リスト確認ボタンが押された時のコールバック
        /// </summary>
        public Action<HexMapModel, SettingModel> OnClickRewardConfirmationButton
        {
            // Write-only property: onClick is cleared first, so each assignment replaces the
            // earlier callback instead of adding a second one, and a press invokes one delegate.
            set
            {
                _rewardConfirmationButton.onClick.Clear();
                _rewardConfirmationButton.onClick.Add(
                    new EventDelegate(() =>
                    {
                        // A press before both models are assigned is ignored silently rather than
                        // calling the callback with a null argument.
                        if (MapModel == null || SettingModel == null)
                            return;
                        value(MapModel, SettingModel);
                    })
                );
            }
        }

        /// <summary>
        /// 部隊確認ボタンが押された時のコールバック
        /// </summary>
        public Action<HexMapModel, SettingModel> OnClickSquadConfirmationButton
        {
            // Same pattern as the reward button: assigning again replaces the previous handler.
            set
            {
                _squadConfirmationButton.onClick.Clear();
                _squadConfirmationButton.onClick.Add(
                    new EventDelegate(() =>
                    {
                        if (MapModel == null || SettingModel == null)
                            return;
                        value(MapModel, SettingModel);
                    })
                );
            }
        }

        /// <summary>
        /// オプションボタンが押された時のコールバック
        /// </summary>
        public Action<HexMapModel, SettingModel> OnClickOptionButton
        {
            set
            {
                _optionButton.onClick.Clear();
                _optionButton.onClick.Add(
                    new EventDelegate(() =>
                    {
                        // As with the other buttons, the press is dropped while either model is
                        // null.
                        if (MapModel == null || SettingModel == null)
                            return;
                        value(MapModel, SettingModel);
                    })
                );
            }
        }

        /// <summary>
        /// トップボタンが押された時のコールバック
        /// </summary>
        public Action<HexMapModel, SettingModel> OnClickEventTopButton
        {
            set
            {
                // Clearing first keeps the top button to a single handler however often this
                // property is set.
                _eventTopButton.onClick.Clear();
                _eventTopButton.onClick.Add(
                    new EventDelegate(() =>
                    {
                        if (MapModel == null || SettingModel == null)
                            return;
                        value(MapModel, SettingModel);
                    })
                );
            }
        }
        #endregion
    }
}
