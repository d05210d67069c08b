/*
 * Fills a scroll list with one cell per bonus of the assigned map, and slides the list in or out
 * as the controller's reward view mode changes. A new MapModel rebuilds the cells from
 * model.Bonuses and gives each cell the same map. A change of RewardViewMode tweens _moveRoot
 * between two fixed local positions and keeps Controller._isBonusListViewInAnimation true while
 * the tween plays.
 */
using UnityEngine;
using NorviVel;
using DG.Tweening;
using NorviVel.Event;
using System.Linq;
using NorviVel.UniIx;

namespace Evmelio.Dominate
{
    /// <summary>
    /// ボーナスリストのビュー
    /// </summary>
    public class BonusListView : ViewBase<DominateHexMapController>
    {
        private BehaviourEventProperty<HexMapModel> _mapModelProperty = new BehaviourEventProperty<HexMapModel>();

        [SerializeField]
        private Transform _moveRoot;

        [SerializeField]
        private UITemplate_ScrollViewGenerator _bonusListView;

        [SerializeField]
        private GameObject _bonusViewPrefab;

        private ListDisposable _disposable;

        public HexMapModel MapModel { get { return _mapModelProperty.Value; } set { _mapModelProperty.Value = value; } }

        #region アニメーション関連

        /// <summary>
        /// Normal mode moves the list to y 775 and RewardView mode to y 568; only y differs between
        /// the two positions.
        /// </summary>
        private static readonly Vector3 HidePosition = new Vector3(0.0f, 775f, 0f);
        private static readonly Vector3 ShowPosition = new Vector3(0.0f, 568f, 0f);

        private Tweener _moveTweener;
        private const float ANIMATION_TIME = 0.5f;
        private const Ease ANIMATION_EASE = Ease.OutQuint;

        #endregion

        private void Awake()
        {
            _mapModelProperty.Where(v => v != null)
                .ThrottleFrameLast(1)
                .AddOnValueChangeEvent(OnReceive, this);

            Controller.RewardViewModeProperty
                .ThrottleFrameLast(1)
                .AddOnValueChangeEvent(OnChangeRewardViewMode, this);
        }

        private void OnReceive(HexMapModel model)
        {
            if (_disposable != null)
            {
                _disposable.Dispose();
                _disposable = null;
            }
            _disposable = new ListDisposable();

            _bonusListView.SetUp(_bonusViewPrefab, model.Bonuses.Cast<object>());

            // Cells are cast to BonusRewardView, so the prefab must carry that component or Cast
            // throws. Each cell needs MapModel to choose between "ALL" and an area count.
            _bonusListView.ScrollCellGenerator.CellList.Cast<BonusRewardView>().ForEach(cell =>
            {
                cell.MapModel = model;
            });
        }

        private void OnChangeRewardViewMode(RewardViewMode mode)
        {
            // A mode other than Normal or RewardView leaves the target at Vector3.zero.
            var targetPosition = Vector3.zero;
            switch (mode)
            {
                case RewardViewMode.Normal:
                    targetPosition = HidePosition;
                    break;
                case RewardViewMode.RewardView:
                    targetPosition = ShowPosition;
                    break;
            }

            // Killing the running tween keeps two tweens from driving _moveRoot at once. The new
            // tween starts from wherever the old one left the root.
            if (_moveTweener != null)
            {
                _moveTweener.Kill();
                _moveTweener = null;
            }

            _moveTweener = _moveRoot.DOLocalMove(targetPosition, ANIMATION_TIME)
                .SetEase(ANIMATION_EASE)
                .OnPlay(() => { Controller._isBonusListViewInAnimation = true; })
                .OnComplete(() => { Controller._isBonusListViewInAnimation = false; })
                .Play();
        }

    }
}
