/*
 * Displays one unit's stats in a scrollable list cell, showing one stat widget at a time as chosen
 * by the view mode. A cell container hands in an optional unit model through SetValue. That value
 * and the mode each live in an event property whose changes are throttled to one per frame before
 * OnReceive and OnChangeViewMode update the widgets. Awake must run before values arrive, so that
 * the subscriptions and the shared icon view exist.
 */
using NorviVel.Event;
using NorviVel.UniMonad;
using UnityEngine;
using Evmelio.View;
using Evmelio.Common;

namespace Evmelio.Dominate
{
  [RequireComponent(typeof(UIWidget))]
  public class UnitView : ViewBase<DominateHexMapController>, IScrollableCell, IScrollableCell<object>
  {
    public enum ViewMode
    {
      Atk, HP, 
      TerrainProper,
      Leadership,
      MSApproproate,
      Rank,
      Spd,
      Lv
    }

    #region Inspector

    [SerializeField]
    GameObject _leaderFrame;

    [SerializeField]
    GameObject _normalFrame;

    [SerializeField]
    UIWidget _justRoot;

    [SerializeField]
    UIWidget _noneRoot;

    [SerializeField]
    UISlider _hpSlider;

    [SerializeField]
    UILabel _atkLabel;

    [SerializeField]
    UILabel _hpLabel;

    [SerializeField]
    UILabel _terrainProperLabel;

    [SerializeField]
    UILabel _leadershipLabel;

    [SerializeField]
    UISprite _msAppropriateSprite;

    [SerializeField]
    UILabel _rankLabel;

    [SerializeField]
    UILabel _spdLabel;

    [SerializeField]
    UILabel _lvLabel;

    [SerializeField]
    UIWidget _iconRoot;

    [SerializeField]
    GameObject _commonIconPrefab;

    #endregion

    CommonUnitIconView _unitIconView;

    /// <summary>
    /// Holds the latest optional model passed to SetValue; nulls are filtered out before OnReceive
    /// sees them.
    /// </summary>
    BehaviourEventProperty<IMonad_Option<UnitModel>> _optionalUnitModelProperty
      = new BehaviourEventProperty<IMonad_Option<UnitModel>>();

    /// <summary>
    /// Starts at Atk; assigning Mode writes here and reaches OnChangeViewMode through the
    /// subscription made in Awake.
    /// </summary>
    BehaviourEventProperty<ViewMode> _modeProperty
      = new BehaviourEventProperty<ViewMode>(ViewMode.Atk);

    public ViewMode Mode
    {
      get { return _modeProperty.Value; }
      set { _modeProperty.Value = value; }
    }

    void Awake()
    {
      // Creates the icon view once per cell under _iconRoot; OnReceive later only swaps its Data.
      _unitIconView = CommonUnitIconView.Generate(_commonIconPrefab, _iconRoot);

      _optionalUnitModelProperty
        .Where(v => v != null)
        .ThrottleFrameLast(1)   // 大量に変更されたときは、最後だけを採用します。
        .AddOnValueChangeEvent(OnReceive, this);

      _modeProperty
        .ThrottleFrameLast(1)
        .AddOnValueChangeEvent(OnChangeViewMode, this);
    }

    void OnReceive(IMonad_Option<UnitModel> model)
    {
      // Do toggles the filled and empty roots by IsJust, then Execute fills every stat widget from
      // the unit, so all widgets stay current and a later mode switch needs no reload.
      model.Do(
          optionResult =>
          {
            // IsJustがtrueだったら、ユニット情報やボタンで提示できるので
            _justRoot.cachedGameObject.SetActive(optionResult.IsJust);

            _noneRoot.cachedGameObject.SetActive(!optionResult.IsJust);
          })
        .Execute(value =>
          {
            _leaderFrame.SetActive(value.IsLeader);
            _normalFrame.SetActive(!value.IsLeader);


            // The float casts keep the ratio fractional: 30 of 120 HP gives 0.25, where integer
            // division would give 0.
            _hpSlider.value  = (float)value.CurrentHP / (float) value.MaxHP ;

            // The bracketed hex code colours the prefix in NGUI markup, and [-] restores the
            // previous colour before the number.
            _atkLabel.text = string.Format("[ff0000]攻 [-]{0}", value.Atk);

            _hpLabel.text = string.Format("[06a2cb]耐 [-]{0}", value.CurrentHP);

            _terrainProperLabel.text = value.TerrainProper;

            _leadershipLabel.text = value.Leadership.ToString();

            // Picks the star sprite by rating, e.g. an MSAppropriate of 3 selects ico_fit_star3.
            _msAppropriateSprite.spriteName = string.Format("ico_fit_star{0}", value.MSAppropriate);

            _rankLabel.text = string.Format("+{0}", value.Rank);

            _spdLabel.text = value.Spd.ToString();

            _lvLabel.text = string.Format("{0}/{1}", value.CurrentLevel, value.MaxLevel);

            _unitIconView.Data = value;

          });
    }

    void OnChangeViewMode(ViewMode viewMode)
    {
      // Only the widget whose ViewMode matches stays active; the others are hidden but keep their
      // last values.
      _atkLabel.cachedGameObject.SetActive(viewMode == ViewMode.Atk);
      _hpLabel.cachedGameObject.SetActive(viewMode == ViewMode.HP);
      _terrainProperLabel.cachedGameObject.SetActive(viewMode == ViewMode.TerrainProper);
      _leadershipLabel.cachedGameObject.SetActive(viewMode == ViewMode.Leadership);
      _msAppropriateSprite.cachedGameObject.SetActive(viewMode == ViewMode.MSApproproate);
      _rankLabel.cachedGameObject.SetActive(viewMode == ViewMode.Rank);
      _spdLabel.cachedGameObject.SetActive(viewMode == ViewMode.Spd);
      _lvLabel.cachedGameObject.SetActive(viewMode == ViewMode.Lv);
    }

    void IScrollableCell<object>.SetValue(object value)
    {
      // Values of any other type are ignored, and the cell keeps showing its previous unit.
      if (value is IMonad_Option<UnitModel>)
      {
        _optionalUnitModelProperty.Value = value as IMonad_Option<UnitModel>;
      }
    }

    object IScrollableCell<object>.GetValue()
    {
      return _optionalUnitModelProperty.Value;
    }

    Transform IScrollableCell<object>.GetTransform()
    {
      return transform;
    }
  }
}
