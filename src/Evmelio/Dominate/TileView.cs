/*
 * View for one hex tile that draws its state, event icon and optional reward, and reports clicks.
 * Assigning a non-null TileModel runs OnReceive, which hides Empty tiles, enables the button only
 * for the current or reachable states, and picks sprite names from the two lookup tables. A
 * reward's texture is loaded by a coroutine tracked in _disposable, so the next model releases it.
 * AnimationValue cross-fades the event widgets against the reward widgets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NorviVel;
using NorviVel.Event;
using NorviVel.UniMonad;

namespace Evmelio.Dominate
{
    /// <summary>
    /// タイルビュー.
    /// </summary>
    public class TileView : ViewBase<DominateHexMapController>
    {
        #region field

        [SerializeField][IgnoreNullCheck] private UISprite _tileSprite = null;
        [SerializeField][IgnoreNullCheck] private UISprite _eventIconSprite = null;
        [SerializeField][IgnoreNullCheck] private UITexture _rewardIconTexture = null;
        [SerializeField][IgnoreNullCheck] private UILabel _rewardAmountLabel = null;
        [SerializeField][IgnoreNullCheck] private GameObject _rewardGetMark = null;
        [SerializeField][IgnoreNullCheck] private UIButton _button = null;
        [SerializeField][IgnoreNullCheck] private UIWidget _eventViewRoot = null;
        [SerializeField][IgnoreNullCheck] private UIWidget _rewardViewRoot = null;


        /// <summary>
        /// Holds the reward texture coroutine for the current model; it is disposed and recreated
        /// on every OnReceive.
        /// </summary>
        private ListDisposable _disposable;
        BehaviourEventProperty<TileModel> _tileProperty = new BehaviourEventProperty<TileModel>();
        BehaviourEventProperty<float> _animationValueProperty = new BehaviourEventProperty<float>(1f);

        /// <summary>
        /// Keys must cover every CurrentState a non-empty tile can have; any other state throws
        /// KeyNotFoundException in OnReceive.
        /// </summary>
        private static readonly Dictionary<TileState, string> TileSpriteNameDictionary = new Dictionary<TileState, string>()
        {
            { TileState.CurrentPoint, "hex_select" },
            { TileState.CanMoved, "hex_movable" },
            { TileState.CanNotMoved, "hex_unmovable" },
        };
        /// <summary>
        /// None maps to an empty sprite name, so a tile without an event gets no icon sprite.
        /// </summary>
        private static readonly Dictionary<TileEventType, string> EventIconSpriteNameDictionary = new Dictionary<TileEventType, string>()
        {
            { TileEventType.None, string.Empty},
            { TileEventType.Unknown, "icon_map_hatena" },
            { TileEventType.Compensation, "icon_map_container" },
            { TileEventType.Enemy, "icon_map_enemy" },
            { TileEventType.BossEnemy, "icon_map_boss" },
        };

        #endregion

        #region property

        public TileModel TileModel
        {
            get { return _tileProperty.Value; }
            set { _tileProperty.Value = value; }
        }

        public Action<TileModel> OnClick
        {
            set
            {
                // Clearing first makes each assignment replace the earlier handler; clicks before
                // a model is set are ignored.
                _button.onClick.Clear();
                _button.onClick.Add(
                    new EventDelegate(()=>
                    {
                        if (TileModel == null)
                            return;
                        value(TileModel);
                    })
                );
            }

        }

        public float AnimationValue
        {
            get { return _animationValueProperty.Value; }
            set { _animationValueProperty.Value = value; }
        }
        #endregion

        #region function

        void Start()
        {
            // Subscribed in Start rather than Awake; the Where filter keeps null models away from
            // OnReceive.
            _tileProperty.Where(v => !(v == null)).ThrottleFrameLast(1).AddOnValueChangeEvent(OnReceive, this);
            _animationValueProperty.AddOnValueChangeEvent(OnChangeAnimationValue, this);
        }

        void OnReceive(TileModel model)
        {
            if (_disposable != null)
            {
                _disposable.Dispose();
                _disposable = null;
            }

            _disposable = new ListDisposable();

            // Empty tiles deactivate their whole object and stop here, so their button and sprites
            // keep whatever they showed before.
            gameObject.SetActive(model.Type != TileType.Empty);
            if (model.Type == TileType.Empty)
                return;

            // Only CanMoved and CurrentPoint tiles accept clicks; CanNotMoved disables the button.
            _button.isEnabled = model.CurrentState == TileState.CanMoved || model.CurrentState == TileState.CurrentPoint;

            string spriteName = TileSpriteNameDictionary[model.CurrentState];
            // Example: a cleared CanMoved tile gets "hex_movable_clear", and that same name is
            // also set as the button's normal sprite.
            if (model.IsCleared)
                spriteName += "_clear";

            _tileSprite.spriteName = spriteName;
            _button.normalSprite = spriteName;

            string iconSpriteName = EventIconSpriteNameDictionary[model.TileEventType];
            _eventIconSprite.spriteName = iconSpriteName;

            // The Do step shows or hides the icon and amount by whether a reward exists; the
            // Execute callback receives the reward and fills the texture, amount and received
            // mark.
            model.RewardItem
                 .Do(optionResult =>
                 {
                     _rewardIconTexture.cachedGameObject.SetActive(optionResult.IsJust);
                     _rewardAmountLabel.cachedGameObject.SetActive(optionResult.IsJust);
                 })
                 .Execute
                 (
                     value =>
                     {
                         var coroutine = StartCoroutine
                         (
                             FenvaTo.ServerRequest.ServerRequest.LoadItemTexture
                             (
                                 value.ItemID,
                                 (texture) => _rewardIconTexture.mainTexture = texture
                             )
                         );

                         // Tracking the coroutine ties it to this model, so a newer model releases
                         // it through _disposable.
                         _disposable.Add(new CoroutineDisposable(coroutine, this));
                         // The amount gets group separators: 12345 becomes "x12,345" under a
                         // culture that uses commas.
                         _rewardAmountLabel.text = string.Format("x{0:#,0}", value.Amount);
                         _rewardGetMark.SetActive(value.IsReceived);
                     }
                 );
        }

        /// <summary>
        /// Cross-fade: 1 shows only the event widgets and 0 only the reward widgets; 0.25 gives
        /// event alpha 0.25 and reward alpha 0.75.
        /// </summary>
        void OnChangeAnimationValue(float value)
        {
            _eventViewRoot.alpha = value;
            _rewardViewRoot.alpha = 1f - value;
        }
        #endregion
    }
}
