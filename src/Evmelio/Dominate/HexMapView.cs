/*
 * Builds a grid of TileView objects from the assigned HexMapModel, wires their click handler, and
 * animates the map between the normal and reward views. A new MapModel disposes the previous
 * tiles' holder and generates new tiles laid out in offset columns. It then reapplies OnClickTile
 * to the new tiles and hands the tiles and squads to _leaderView. A change of RewardViewMode
 * tweens _animationValue, and each tween step copies the value to the leader view and every tile.
 * Controller._isMapViewInAnimation stays true while the tween plays. The component must sit on an
 * object with a UIWidget.
 */
using UnityEngine;
using NorviVel.Event;
using System;
using NorviVel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DG.Tweening;
using NorviVel.UniIx;

namespace Evmelio.Dominate
{
    [RequireComponent(typeof(UIWidget))]
    public class HexMapView : ViewBase<DominateHexMapController>
    {
        private BehaviourEventProperty<HexMapModel> _mapModelProperty = new BehaviourEventProperty<HexMapModel>();
        public HexMapModel MapModel { get { return _mapModelProperty.Value; } set { _mapModelProperty.Value = value; } }

        /* タイルのタッチアクション */
        BehaviourEventProperty<Action<TileModel>> _onClickTileProperty = new BehaviourEventProperty<Action<TileModel>>();
        public Action<TileModel> OnClickTile { get { return _onClickTileProperty.Value; } set { _onClickTileProperty.Value = value; } }

        [SerializeField]
        private GameObject _tilePrefab;
        [SerializeField]
        private Vector2 _tileSize;
        [SerializeField]
        private float _tileGap;
        [SerializeField]
        private LeaderView _leaderView;

        private ListDisposable _disposable;

        /* 再描画用リスト */
        private ReadOnlyCollection<TileView> _currentTiles;

        /* アニメーション関連 */
        private Tweener _moveTweener;
        private const float ANIMATION_TIME = 0.5f;
        private const Ease ANIMATION_EASE = Ease.OutQuint;

        /// <summary>
        /// The value starts at 1.0, the Normal mode value, so the view matches Normal before any
        /// tween runs.
        /// </summary>
        private float _animationValue = 1.0f;
        /// <summary>
        /// A mode missing from this table makes the lookup in OnChangeRewardViewMode throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<RewardViewMode, float> AnimationTargetValueDictionary = new Dictionary<RewardViewMode, float>()
        {
            { RewardViewMode.Normal, 1.0f },
            { RewardViewMode.RewardView, 0.0f },
        };


        private void Awake()
        {
            _mapModelProperty.Where(v => v != null)
                .ThrottleFrameLast(1)
                .AddOnValueChangeEvent(OnReceive, this);

            _onClickTileProperty.Where(v => v != null)
                .ThrottleFrameLast(1)
                .AddOnValueChangeEvent(SetOnClickTile, this);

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

            // List<TileModel>をColumn数ごとに分割し、それぞれを横方向、Column分割数を縦方向のIndexにして配置する
            System.IDisposable tilesDisposable;
            // The tile objects go into tilesDisposable, so disposing _disposable on the next map
            // releases this map's tiles along with it.
            _currentTiles = GenerateTileViewList(model, out tilesDisposable);
            SetOnClickTile(OnClickTile);
            _leaderView.Tiles = _currentTiles;
            _leaderView.SquadsModel = model.Squads;
            _disposable.Add(tilesDisposable);
        }

        /// <summary>
        /// タイルの一覧を生成する。
        /// </summary>
        private ReadOnlyCollection<TileView> GenerateTileViewList(HexMapModel model, out System.IDisposable disposable)
        {
            var listDisposable = new ListDisposable();
            var resultList = new List<TileView>();
            // Each cell step is the tile size plus the gap on both axes: a 100x100 tile with a gap
            // of 4 steps 104. After the x cut below, it steps 78 across and 104 down.
            var tileSize = _tileSize + _tileGap * Vector2.one;

            // タイル同士が引っ付くため、位置調整のために1/4引いておく
            tileSize.x -= tileSize.x * 0.25f;

            // rowCount is the number of chunks: 12 tiles in columns of 5 form chunks of 5, 5 and
            // 2, which gives 3 rows with a short last row.
            var rowCount = model.Tiles.Buffer(model.TileColmuns).Count();
            // With 5 columns, 3 rows and steps of 78 by 104, the origin is x = 78 * (3 - 5) = -156
            // and y = 104 * (3 - 2) - 26 = 78.
            var centerLocation = new Vector3(
                tileSize.x * (Mathf.CeilToInt(model.TileColmuns / 2.0f) - model.TileColmuns),
                tileSize.y * -(Mathf.CeilToInt(rowCount / 2.0f) - rowCount) - tileSize.y * 0.25f);

            foreach (var f in model.Tiles.Buffer(model.TileColmuns).Indexed())
            {
                foreach (var s in f.Value.Indexed())
                {
                    // Even columns drop half a row because (s % 2 - 1) is -1 for even columns and
                    // 0 for odd ones. So the tile at row 0, column 0 sits at (-156, 26), and the
                    // tile at row 0, column 1 sits at (-78, 78).
                    var location = centerLocation + new Vector3(s.Index * tileSize.x, f.Index * -tileSize.y + (s.Index % 2 - 1) * tileSize.y * 0.5f);
                    var tileGameObject = GameObjectGenerator.Generate(_tilePrefab, transform);
                    var tileView = tileGameObject.GetComponent<TileView>();
                    tileGameObject.transform.localPosition = location;
                    tileView.TileModel = s.Value;
                    resultList.Add(tileView);

                    listDisposable.Add(new GameObjectDisposable(tileGameObject));
                }
            }

            disposable = listDisposable;
            return resultList.AsReadOnly();
        }

        /// <summary>
        /// Handlers only reach tiles that already exist; a new map reapplies the current handler
        /// to the tiles it creates.
        /// </summary>
        private void SetOnClickTile(Action<TileModel> onClickTile)
        {
            if (_currentTiles == null) return;
            if (onClickTile == null) return;
            _currentTiles.ForEach(v =>
            {
                v.OnClick = onClickTile;
            });
        }

        private void OnChangeRewardViewMode(RewardViewMode mode)
        {
            if (_moveTweener != null)
            {
                _moveTweener.Kill();
                _moveTweener = null;
            }

            // The tween starts from the current _animationValue, so a mode change during an
            // animation continues from the partial value (for example from 0.4 to 0.0) instead of
            // jumping.
            _moveTweener = DOTween.To(() => _animationValue, v => _animationValue = v, AnimationTargetValueDictionary[mode], ANIMATION_TIME)
                .SetEase(ANIMATION_EASE)
                .OnPlay(() => { Controller._isMapViewInAnimation = true; })
                .OnComplete(() => { Controller._isMapViewInAnimation = false; })
                .OnUpdate(OnViewValueUpdate)
                .Play();
        }

        /// <summary>
        /// Runs on each tween step and pushes the current value to the leader view and every tile;
        /// tiles are skipped until a map has built _currentTiles.
        /// </summary>
        private void OnViewValueUpdate()
        {
            _leaderView.AnimationValue = _animationValue;
            if (_currentTiles != null) _currentTiles.ForEach(tile => tile.AnimationValue = _animationValue);
        }
    }
}
