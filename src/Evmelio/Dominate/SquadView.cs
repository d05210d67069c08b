/*
 * Scroll cell that renders one squad: its name, power, two unit lists, a current-squad mark and a
 * mark shown when no unit is left alive. The generator passes the squad in through SetValue. Once
 * nulls are filtered out, OnReceive fills the widgets and subscribes to the squad's IsCurrent and
 * to this cell's ViewMode. ViewMode, set by the confirmation dialog, is forwarded to every
 * UnitView in both lists.
 */
using NorviVel;
using System.Linq;
using UnityEngine;
using NorviVel.UniMonad;
using NorviVel.Event;
using NorviVel.UniIx;

namespace Evmelio.Dominate
{
    /// <summary>
    /// 部隊ビュー.
    /// </summary>
    public class SquadView : ViewBase<DominateHexMapController>, IScrollableCell, IScrollableCell<object>
    {
        #region field
        [SerializeField][IgnoreNullCheck] private UILabel _nameLabel = null;
        [SerializeField][IgnoreNullCheck] private UILabel _powerLabel = null;
        [SerializeField][IgnoreNullCheck] private UITemplate_ScrollViewGenerator _vanguardUnitsView = null;
        [SerializeField][IgnoreNullCheck] private UITemplate_ScrollViewGenerator _rearGuardUnitsView = null;
        [SerializeField][IgnoreNullCheck] private GameObject _currentMark = null;
        [SerializeField][IgnoreNullCheck] private GameObject _extinctionMark = null;
        [SerializeField][IgnoreNullCheck] private GameObject _unitViewPrefab = null;
        /// <summary>
        /// Collects the per-model subscriptions so they can all be released together when the next
        /// squad arrives.
        /// </summary>
        private ListDisposable _disposable;
        BehaviourEventProperty<SquadModel> _squadModelProperty = new BehaviourEventProperty<SquadModel>();
        /// <summary>
        /// Starts at Atk; the dialog overwrites it for each cell when its own mode changes.
        /// </summary>
        BehaviourEventProperty<UnitView.ViewMode> _viewModeProperty = new BehaviourEventProperty<UnitView.ViewMode>(UnitView.ViewMode.Atk);
        #endregion

        #region property

        public UnitView.ViewMode ViewMode
        {
            get { return _viewModeProperty.Value; }
            set { _viewModeProperty.Value = value; }
        }
        #endregion
        #region function

        void Awake()
        {
            _squadModelProperty.Where(v => !(v == null)).ThrottleFrameLast(1).AddOnValueChangeEvent(OnReceive, this);
        }

        void OnReceive(SquadModel model)
        {
            if (_disposable != null)
            {
                _disposable.Dispose();
                _disposable = null;
            }

            // Both unit lists use the same prefab, each filled from its own side of the model.
            _disposable = new ListDisposable();
            _nameLabel.text = model.SquadName;
            _powerLabel.text = model.SquadPower.ToString();
            _vanguardUnitsView.SetUp<object>(_unitViewPrefab, model.VanguardUnits.Cast<object>());
            _rearGuardUnitsView.SetUp<object>(_unitViewPrefab, model.RearGuardUnits.Cast<object>());
            _disposable.Add(
                _viewModeProperty
                    .ThrottleFrameLast(1)
                    .AddOnValueChangeEvent(OnChangeViewMode, this)
            );

            // This subscription is added to _disposable, so it is released when another model
            // arrives.
            _disposable.Add(
                model.IsCurrent.AddOnValueChangeEvent(v => _currentMark.SetActive(v), this)
            );
            // Shown when every slot is empty or holds a unit with CurrentHP of zero or less. For
            // example, HPs 0 and -3 plus an empty slot show it, while one unit at 5 HP hides it.
            // With no units at all, All returns true and the mark is shown.
            _extinctionMark.SetActive
            (
                model.VanguardUnits
                     .Concat(model.RearGuardUnits)
                     .Select(unit => unit.RunOption())
                     .All(unit => unit.IsNone || !(unit.Value.CurrentHP > 0))
            );
        }

        void OnChangeViewMode(UnitView.ViewMode viewMode)
        {
            // Vanguard and rear guard cells get the same mode; every cell must be a UnitView,
            // otherwise the cast throws.
            _vanguardUnitsView.ScrollCellGenerator.CellList
                              .Concat(_rearGuardUnitsView.ScrollCellGenerator.CellList)
                              .Cast<UnitView>()
                              .ForEach(view => view.Mode = viewMode);
        }

        /// <summary>
        /// Values that are not a SquadModel are ignored and leave the current squad in place.
        /// </summary>
        void IScrollableCell<object>.SetValue(object value)
        {
            if (value is SquadModel)
                _squadModelProperty.Value = value as SquadModel;
        }

        /// <summary>
        /// Returns the stored squad, which stays null until SetValue has received one.
        /// </summary>
        object IScrollableCell<object>.GetValue()
        {
            return _squadModelProperty.Value;
        }

        Transform IScrollableCell<object>.GetTransform()
        {
            return transform;
        }
        #endregion
    }
}
