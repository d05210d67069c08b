/*
 * Dialog listing every squad, one SquadView cell each, with a button that cycles which unit
 * statistic the cells show. Assigning SquadsModel rebuilds the scroll list and resubscribes to the
 * view mode. Every mode change is then pushed to all cells and to the label naming the current
 * statistic. The mode starts at Atk and is kept when a new squad list arrives, since the property
 * itself is never reset.
 */
using NorviVel;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using NorviVel.Event;
using NorviVel.UniIx;

namespace Evmelio.Dominate
{
    /// <summary>
    /// 部隊確認ダイアログビュー.
    /// </summary>
    public class SquadConfirmationDialogView : ViewBase<DominateHexMapController>
    {
        #region field
        [SerializeField][IgnoreNullCheck] private UIButton _closeButton = null;
        [SerializeField][IgnoreNullCheck] private UIButton _changeViewModeButton = null;
        [SerializeField][IgnoreNullCheck] private UITemplate_ScrollViewGenerator _scrollRoot = null;
        [SerializeField][IgnoreNullCheck] private UILabel _viewModeLabel = null;
        [SerializeField][IgnoreNullCheck] private GameObject _squadViewPrefab = null;
        private ListDisposable _disposable;
        BehaviourEventProperty<ReadOnlyCollection<SquadModel>> _squadsModelProperty = new BehaviourEventProperty<ReadOnlyCollection<SquadModel>>();
        /// <summary>
        /// Shared by all cells; holds Atk until the first button press.
        /// </summary>
        BehaviourEventProperty<UnitView.ViewMode> _viewModeProperty = new BehaviourEventProperty<UnitView.ViewMode>(UnitView.ViewMode.Atk);

        /// <summary>
        /// Label text per view mode, read by OnChangeViewMode. A mode missing here throws
        /// KeyNotFoundException when it becomes current, so every value EnumUtility.GetNext can
        /// return must be listed.
        /// </summary>
        private static readonly Dictionary<UnitView.ViewMode, string> ViewModeText = new Dictionary<UnitView.ViewMode, string>()
        {
            { UnitView.ViewMode.Atk, "攻撃力" },
            { UnitView.ViewMode.HP, "耐久力" },
            { UnitView.ViewMode.TerrainProper, "地形適正" },
            { UnitView.ViewMode.Leadership, "指揮力" },
            { UnitView.ViewMode.MSApproproate, "MS適正" },
            { UnitView.ViewMode.Rank, "ランク" },
            { UnitView.ViewMode.Spd, "スピード" },
            { UnitView.ViewMode.Lv, "レベル" }
        };
        #endregion

        #region property
        public ReadOnlyCollection<SquadModel> SquadsModel
        {
            get { return _squadsModelProperty.Value; }
            set { _squadsModelProperty.Value = value; }
        }
        #endregion

        #region function
        void Awake()
        {
            _squadsModelProperty.Where(v => !(v == null)).ThrottleFrameLast(1).AddOnValueChangeEvent(OnReceive, this);
        }

        IEnumerator Start()
        {
            _closeButton.onClick.Clear();
            _closeButton.onClick.Add(new EventDelegate(OnClickCloseButton));

            _changeViewModeButton.onClick.Clear();
            // The lambda reads the mode at click time, so each press advances from the current
            // value rather than from the value when Start ran.
            _changeViewModeButton.onClick.Add(new EventDelegate(()=>OnClickChangeViewModeButton(_viewModeProperty.Value)));

            yield return null;
        }

        void OnReceive(ReadOnlyCollection<SquadModel> model)
        {
            // Cells are built before the view-mode subscription, so OnChangeViewMode can reach
            // them through CellList.
            _scrollRoot.SetUp<object>(_squadViewPrefab, model.Cast<object>());

            if (_disposable != null)
            {
                _disposable.Dispose();
                _disposable = null;
            }

            _disposable = new ListDisposable();
            // Subscribed here rather than in Awake, so the mode is pushed only once cells exist;
            // the old subscription is released first to keep a single listener.
            _disposable.Add(
                _viewModeProperty
                    .ThrottleFrameLast(1)
                    .AddOnValueChangeEvent(OnChangeViewMode, this)
            );
        }

        void OnChangeViewMode(UnitView.ViewMode viewMode)
        {
            // Every cell from the generator must be a SquadView, otherwise Cast throws
            // InvalidCastException; this ties the dialog to _squadViewPrefab.
            _scrollRoot.ScrollCellGenerator.CellList.Cast<SquadView>().ForEach
            (
                view => view.ViewMode = viewMode
            );
            _viewModeLabel.text = ViewModeText[viewMode];
        }

        void OnClickCloseButton()
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
            Destroy(gameObject);
        }

        void OnClickChangeViewModeButton(UnitView.ViewMode viewMode)
        {
            SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
            // The new value goes through _viewModeProperty, so the subscription made in OnReceive
            // updates both the cells and the label.
            _viewModeProperty.Value = EnumUtility.GetNext(viewMode);
        }
        #endregion
    }
}
