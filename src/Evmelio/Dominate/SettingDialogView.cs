/*
 * Dialog that shows and edits the map's battle mode and offers a progress reset. Three toggles
 * mirror SettingModel.BattleMode. When a model arrives, its BattleMode is watched and pushed into
 * the toggles, and a toggle switched on writes its mode back. The reset button plays a sound and
 * opens a yes/no popup whose confirmation runs the OnClickResetButton callback with both models.
 * Closing destroys the dialog's game object.
 */
using System;
using System.Collections;
using UnityEngine;
using NorviVel;
using NorviVel.Event;

namespace Evmelio.Dominate
{
    /// <summary>
    /// 設定ダイアログビュー.
    /// </summary>
    public class SettingDialogView : ViewBase<DominateHexMapController>
    {
        #region field
        [SerializeField][IgnoreNullCheck] private UIButton _resetButton = null;
        [SerializeField][IgnoreNullCheck] private UIButton _closeButton = null;
        [SerializeField][IgnoreNullCheck] private UIToggle _normalButton = null;
        [SerializeField][IgnoreNullCheck] private UIToggle _bossOnlyButton = null;
        [SerializeField][IgnoreNullCheck] private UIToggle _simpleButton = null;
        /// <summary>
        /// Subscription to the current SettingModel's BattleMode, kept so it can be released when
        /// another model is assigned.
        /// </summary>
        private IDisposable _currentDisposable;
        BehaviourEventProperty<HexMapModel> _mapModelProperty = new BehaviourEventProperty<HexMapModel>();
        BehaviourEventProperty<SettingModel> _settingModelProperty = new BehaviourEventProperty<SettingModel>();

        /// <summary>
        /// Caption of the reset confirmation popup, asking whether to reset map progress.
        /// </summary>
        private const string CautionText = "マップの進行状況をリセットしますか？\n";
        /// <summary>
        /// Popup body wrapped in NGUI colour markup. It warns that the map returns to its initial
        /// state and that area rewards already received cannot be received again.
        /// </summary>
        private const string CautionSubText = "[ffff00]※これまでの進行データはリセットされMAPは\n初期状態に戻ります\n" +
            "※進行状況リセット後、獲得した｢エリア初回クリア報酬｣｢エリアクリア数報酬｣は再獲得できません\n" +
            "※｢全エリアクリア報酬｣は進行状況リセット後、\n最高ランクまで戻ります。獲得済の場合は再獲得できません[-]";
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
        /// リセットボタンが押された時のコールバック
        /// </summary>
        public Action<HexMapModel, SettingModel> OnClickResetButton
        {
            // Assigning replaces any earlier handler because onClick is cleared first; the null
            // checks and the popup live in OnClickResetButtonCore.
            set
            {
                _resetButton.onClick.Clear();
                _resetButton.onClick.Add(
                    new EventDelegate(() =>
                    {
                        OnClickResetButtonCore(value);
                    })
                );
            }
        }
        #endregion
        #region function

        void Awake()
        {
            _settingModelProperty.Where(v => !(v == null)).ThrottleFrameLast(1).AddOnValueChangeEvent(OnReceive, this);
        }

        /// <summary>
        /// Runs as a coroutine, so all handler wiring before the yield completes during the first
        /// Start call; the yield only ends the routine.
        /// </summary>
        IEnumerator Start()
        {

            _closeButton.onClick.Clear();
            _closeButton.onClick.Add(new EventDelegate(OnClickCloseButton));

            _normalButton.onChange.Clear();
            _normalButton.onChange.Add
            (
                new EventDelegate(() =>
                {
                    // Only the toggle being switched on writes; toggles being switched off leave
                    // BattleMode alone, so one mode change results in one write.
                    if (_normalButton.value)
                        SettingModel.BattleMode.Value = BattleMode.Normal;
                })
            );

            _bossOnlyButton.onChange.Clear();
            _bossOnlyButton.onChange.Add(
                new EventDelegate(() =>
                {
                    if (_bossOnlyButton.value)
                        SettingModel.BattleMode.Value = BattleMode.BossOnly;
                })
            );

            _simpleButton.onChange.Clear();
            _simpleButton.onChange.Add(
                new EventDelegate(() =>
                {
                    if (_simpleButton.value)
                        SettingModel.BattleMode.Value = BattleMode.Simple;
                })
            );
            yield return null;
        }

        void OnReceive(SettingModel model)
        {
            if (_currentDisposable != null)
            {
                _currentDisposable.Dispose();
                _currentDisposable = null;
            }

            // Only one model's BattleMode is watched at a time, because the earlier subscription
            // is disposed above before this one is added.
            _currentDisposable = model.BattleMode.AddOnValueChangeEvent(SetBattleMode, this);
        }

        /// <summary>
        /// For the three listed modes exactly one toggle ends up on; any other mode value turns all
        /// three off.
        /// </summary>
        void SetBattleMode(BattleMode mode)
        {
            _normalButton.value = mode == BattleMode.Normal;
            _bossOnlyButton.value =  mode == BattleMode.BossOnly;
            _simpleButton.value = mode == BattleMode.Simple;
        }

        void OnClickCloseButton()
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
            Destroy(gameObject);
        }

        void OnClickResetButtonCore(Action<HexMapModel, SettingModel> action)
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
            // The press still plays the sound, but without both models no popup opens; the log
            // points at the code that opened the dialog.
            if (MapModel == null || SettingModel == null)
            {
                Debug.Log("MapModelかSettingModelが空です。ダイアログ呼び出し部分の実装を確認してください。");
                return;
            }

            // The yes branch reads MapModel and SettingModel when the player confirms, so it gets
            // the values current at that moment; the no branch is null.
            CommonYesNoPopup.OpenPopup
            (
                CautionText, CautionSubText, () => action(MapModel, SettingModel), null, NGUIText.Alignment.Center, NGUIText.Alignment.Left, string.Empty, string.Empty
            );
        }
        #endregion
    }
}
