/*
 * Renders one bonus cell: the number of cleared areas it needs, its reward item icon and amount,
 * and whether the reward was already received. The scroll list sets Bonus through
 * IScrollableCell<object>.SetValue, and the list view sets MapModel. The two properties are
 * combined, and OnReceive runs only once both are non-null. Each redraw disposes the holder of the
 * previous icon-loading coroutine before it starts a new one.
 */
using UnityEngine;
using NorviVel;
using NorviVel.Event;
using DG.Tweening;
using FenvaTo.ServerRequest;

namespace Evmelio.Dominate
{
    /// <summary>
    /// 各ボーナスの報酬内容を描画するビュー
    /// </summary>
    public class BonusRewardView : ViewBase<DominateHexMapController>, IScrollableCell, IScrollableCell<object>
    {
        private BehaviourEventProperty<BonusModel> _bonusProperty = new BehaviourEventProperty<BonusModel>();
        private BehaviourEventProperty<HexMapModel> _mapModelProperty = new BehaviourEventProperty<HexMapModel>();

        [SerializeField]
        private UILabel _requireClearedTileLabel;
        [SerializeField]
        private UITexture _rewardIconTexture;
        [SerializeField]
        private UILabel _rewardAmountLabel;
        [SerializeField]
        private GameObject _rewardGetMark;

        private ListDisposable _disposable;
        
        public BonusModel Bonus { get { return _bonusProperty.Value; } set { _bonusProperty.Value = value; } }
        public HexMapModel MapModel { get { return _mapModelProperty.Value; } set { _mapModelProperty.Value = value; } }


        private Tweener _moveTweener;

        private void Awake()
        {
            _bonusProperty.CombineLatest(_mapModelProperty, (x, y) => new { bonuses = x, map = y })
                .Where(zipedValue => zipedValue.bonuses != null && zipedValue.map != null)
                .ThrottleFrameLast(1)
                .AddOnValueChangeEvent(zipedValue =>
                {
                    OnReceive(zipedValue.bonuses, zipedValue.map);
                },
                this);
        }

        private void OnReceive(BonusModel bonus, HexMapModel map)
        {
            if (_disposable != null)
            {
                _disposable.Dispose();
                _disposable = null;
            }
            _disposable = new ListDisposable();
            
            // The map's tile count picks the label: with 12 tiles, a RequireClearedTile of 12
            // shows "ALL" and a value of 5 shows "5エリア".
            _requireClearedTileLabel.text = map.Tiles.Count == bonus.RequireClearedTile ? "ALL" : string.Format("{0}エリア", bonus.RequireClearedTile);

            // The icon stays hidden until its texture arrives, so the old icon is not shown next
            // to a new bonus.
            _rewardIconTexture.cachedGameObject.SetActive(false);
            var assetCoroutine = StartCoroutine(ServerRequest.LoadItemTexture(bonus.RewardItem.ItemID,
                (texture => { _rewardIconTexture.mainTexture = texture;
                _rewardIconTexture.cachedGameObject.SetActive(true);
                })));
            _disposable.Add(new CoroutineDisposable(assetCoroutine, this));
            // The amount gets thousands grouping in the current culture's format: 12345 becomes
            // "x12,345" with a comma separator, and 0 becomes "x0".
            _rewardAmountLabel.text = string.Format("x{0:#,0}", bonus.RewardItem.Amount);
            _rewardGetMark.SetActive(bonus.RewardItem.IsReceived);
        }

        void IScrollableCell<object>.SetValue(object value)
        {
            // Values that are not a BonusModel are ignored, and the previous bonus stays.
            if (value is BonusModel)
            {
                _bonusProperty.Value = value as BonusModel;
            }
        }

        object IScrollableCell<object>.GetValue()
        {
            // This may be null before the first SetValue.
            return _bonusProperty.Value;
        }

        Transform IScrollableCell<object>.GetTransform()
        {
            return transform;
        }
    }
}
