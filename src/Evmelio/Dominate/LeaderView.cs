/*
 * Positions a leader marker on the hex map and fills it with the leader's picture. Assigning
 * SquadsModel or Tiles runs the matching OnReceive overload once null values are filtered out. For
 * squads, the current squad's leader is found and that unit's texture is downloaded. For tiles,
 * this object moves onto the tile in the current-point state. AnimationValue feeds the root
 * widget's alpha, and each new squad list releases the download started for the previous one.
 */
using NorviVel;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using FenvaTo.ServerRequest;
using NorviVel.Event;

namespace Evmelio.Dominate
{
    /// <summary>
    /// リーダービュー.
    /// </summary>
    [RequireComponent(typeof(UIWidget))]
    public class LeaderView : ViewBase<DominateHexMapController>
    {
        #region field

        [SerializeField][IgnoreNullCheck] private UITexture _texture = null;
        [SerializeField][IgnoreNullCheck] private UIWidget _viewRoot = null;

        /// <summary>
        /// Created on the first read of CacheLoader and reused for every later download.
        /// </summary>
        private BundleFileRequest.Loader<Texture2D> _cacheLoader = null;
        /// <summary>
        /// Holds the download coroutine for the latest squad list; it is replaced on every squad
        /// OnReceive.
        /// </summary>
        private ListDisposable _squadsDisposable;
        BehaviourEventProperty<ReadOnlyCollection<SquadModel>> _squadsProperty = new BehaviourEventProperty<ReadOnlyCollection<SquadModel>>();
        BehaviourEventProperty<ReadOnlyCollection<TileView>> _tilesProperty = new BehaviourEventProperty<ReadOnlyCollection<TileView>>();
        BehaviourEventProperty<float> _animationValueProperty = new BehaviourEventProperty<float>(1f);
        #endregion
        #region property
        public ReadOnlyCollection<SquadModel> SquadsModel
        {
            get { return _squadsProperty.Value; }
            set { _squadsProperty.Value = value; }
        }

        public ReadOnlyCollection<TileView> Tiles
        {
            get { return _tilesProperty.Value; }
            set { _tilesProperty.Value = value; }
        }

        public float AnimationValue
        {
            get { return _animationValueProperty.Value; }
            set { _animationValueProperty.Value = value; }
        }
        private BundleFileRequest.Loader<Texture2D> CacheLoader
        {
            get
            {
                if (_cacheLoader == null) _cacheLoader = BundleFileRequest.GenerateLoader<Texture2D>();
                return _cacheLoader;
            }
        }
        #endregion
        #region function

        void Awake()
        {
            // Where drops null assignments, so OnReceive never gets a null collection; the
            // overload is chosen by the element type of each property.
            _squadsProperty.Where(v => !(v == null)).ThrottleFrameLast(1).AddOnValueChangeEvent(OnReceive, this);
            _tilesProperty.Where(v => !(v == null)).ThrottleFrameLast(1).AddOnValueChangeEvent(OnReceive, this);
            _animationValueProperty.AddOnValueChangeEvent(OnChangeAnimationValue, this);
        }

        void OnReceive(ReadOnlyCollection<SquadModel> squads)
        {
            // The earlier request's coroutine is released first, even when the new list has no
            // current squad or no leader.
            if (_squadsDisposable != null)
            {
                _squadsDisposable.Dispose();
                _squadsDisposable = null;
            }
            _squadsDisposable = new ListDisposable();

            // Only the first squad whose IsCurrent is true is used; with none, the method returns
            // and the texture keeps what it showed before.
            var curentSquad = squads.FirstOrDefault(v => v.IsCurrent.Value);
            if (curentSquad == null)
                return;

            // Vanguard units are searched before rear guard units, and empty slots (IsJust false)
            // are skipped, so with two leaders the first vanguard one wins.
            var leaderUnit = curentSquad.VanguardUnits.Concat(curentSquad.RearGuardUnits)
                                       .Select(v => v.RunOption())
                                       .Where(v => v.IsJust)
                                       .FirstOrDefault(v => v.Value.IsLeader);

            if (leaderUnit == null)
                return;

            // The asset name pads UnitID to four digits, so UnitID 37 gives "0037_enemy". The
            // texture is assigned in the callback, so it appears only when the download completes.
            Coroutine coroutine = StartCoroutine(
                CacheLoader.DownloadAsset
                (
                    string.Format("{0:0000}_enemy", leaderUnit.Value.UnitID), FenvaTo.BundleFileInfo.BundleType.Mspilot,
                    (Texture2D texture) => _texture.mainTexture = texture
                )
            );
            _squadsDisposable.Add(new CoroutineDisposable(coroutine, this));
        }

        void OnReceive(ReadOnlyCollection<TileView> tiles)
        {
            // If no tile is in the CurrentPoint state the marker stays where it is; with several,
            // the first in list order is used.
            var tile = tiles.FirstOrDefault(v => v.TileModel.CurrentState == TileState.CurrentPoint);
            if (tile == null)
                return;
            this.transform.position = tile.transform.position;
        }

        void OnChangeAnimationValue(float value)
        {
            _viewRoot.alpha = value;
        }
        #endregion
    }
}
