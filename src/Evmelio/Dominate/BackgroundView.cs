/*
 * Loads and shows the background image for whichever HexMapModel is assigned. Setting MapModel
 * reaches OnReceive through a null filter and ThrottleFrameLast(1). OnReceive builds an asset name
 * from the map's Environment and starts the LoadTexture coroutine, which hands a loaded Texture2D
 * to _backgroundTexture. The running coroutine is held in _disposable, so the next map's OnReceive
 * disposes it before starting its own load.
 */
using UnityEngine;
using System.Collections;
using NorviVel;
using NorviVel.Event;
using System;

namespace Evmelio.Dominate
{
    /// <summary>
    /// 背景を描画するビュー
    /// </summary>
    public class BackgroundView : ViewBase<DominateHexMapController>
    {
        [SerializeField]
        private UITexture _backgroundTexture;

        private BehaviourEventProperty<HexMapModel> _mapModelProperty = new BehaviourEventProperty<HexMapModel>();

        private ListDisposable _disposable;

        public HexMapModel MapModel { get { return _mapModelProperty.Value; } set { _mapModelProperty.Value = value; } }

        private void Awake()
        {
            _mapModelProperty.Where(v => v != null)
                .ThrottleFrameLast(1)
                .AddOnValueChangeEvent(OnReceive, this);
        }

        private void OnReceive(HexMapModel model)
        {
            if (_disposable != null)
            {
                _disposable.Dispose();
                _disposable = null;
            }
            _disposable = new ListDisposable();

            // Environment is zero-padded to three digits: 7 gives "map/map_007.png", and 1234
            // gives "map/map_1234.png".
            var assetName = string.Format("map/map_{0}.png", model.Environment.ToString("000"));
            var coroutine = StartCoroutine(LoadTexture(assetName, (texture => _backgroundTexture.mainTexture = texture)));
            _disposable.Add(new CoroutineDisposable(coroutine, this));    
        }

        private IEnumerator LoadTexture(string assetName, Action<Texture2D> onLoaded)
        {
            Texture2D result = null;
            yield return AssetManager.LoadCacheOrDownLoadObject(assetName, 1,
                typeof(Texture),
                (obj, info) =>
                {
                    var texture = obj as Texture2D;
                    result = texture;
                },
                null, "Image", null);

            // result stays null when the loaded object is not a Texture2D or the callback never
            // ran, and the current background is then kept.
            if (result != null)
            {
                onLoaded(result);    
            }
        }
    }
}
