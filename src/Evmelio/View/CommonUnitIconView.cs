/*
 * Shows a unit icon made of a unit texture, a pilot texture, a rarity sprite and a type sprite,
 * all taken from the IUnitIconData assigned to Data. Each assignment goes into an event property
 * that Awake filters for non-null values and throttles to the last value per frame before calling
 * OnReceive, so several assignments in one frame cause one redraw. OnReceive stops the downloads
 * from the previous value, sets the sprites and shine controllers, then starts two texture
 * downloads through one shared loader. Generate instantiates a prefab under a root widget, scales
 * it to the root's size and shifts its child depths by the root's depth.
 */
using System;
using NorviVel;
using NorviVel.Event;
using NorviVel.UniIx;
using FenvaTo;
using FenvaTo.ServerRequest;
using UnityEngine;

namespace Evmelio.View {
  #region class CommonUnitIconView

  [RequireComponent(typeof(UIWidget))]
  public class CommonUnitIconView : MonoBehaviour, IShineUIDataHolder {

    #region instances

    [SerializeField]
    UITexture _msView;
    [SerializeField]
    UITexture _pilotView;
    [SerializeField]
    UISprite _rarityView;
    [SerializeField]
    UISprite _typeView;

    UIWidget _cacheWidget;
    /// <summary>
    /// Fetched once and then cached; RequireComponent makes sure a UIWidget exists on this
    /// GameObject.
    /// </summary>
    UIWidget CacheWidget {
      get {
        if (_cacheWidget == null) {
          _cacheWidget = this.GetComponent<UIWidget>();
        }
        return _cacheWidget;
      }
    }

    Transform _cacheTransform;

    Transform CacheTransform {
      get {
        if (_cacheTransform == null) {
          _cacheTransform = this.transform;
        }
        return _cacheTransform;
      }
    }

    BehaviourEventProperty<IUnitIconData> _dataProperty =
      new BehaviourEventProperty<IUnitIconData>();

    BundleFileRequest.Loader<Texture2D> _cacheLoader;

    /// <summary>
    /// Created on first use and reused for both downloads in every OnReceive.
    /// </summary>
    BundleFileRequest.Loader<Texture2D> CacheLoader {
      get {
        if (_cacheLoader == null) {
          _cacheLoader = BundleFileRequest.GenerateLoader<Texture2D>();
        }
        return _cacheLoader;
      }
    }

    /// <summary>
    /// Holds the coroutines from the latest OnReceive so that a newer value can stop downloads
    /// still running for the old one.
    /// </summary>
    ListDisposable _disposable;

    #endregion

    #region property

    public IUnitIconData Data {
      get {
        return _dataProperty.Value;
      }
      set {
        _dataProperty.Value = value;
      }
    }

    /// <summary>
    /// Gives 0 while no data is set.
    /// </summary>
    int IShineUIDataHolder.Aura {
      get {
        return Data != null ? Data.Aura : 0;
      }
    }

    #endregion

    #region method

    /// <summary>
    /// If the prefab lacks this component, the new instance is destroyed before the exception is
    /// thrown.
    /// </summary>
    public static CommonUnitIconView Generate(GameObject prefab, UIWidget rootWidget) {
      var instance = GameObject.Instantiate(prefab) as GameObject;
      var iconView = instance.GetComponent<CommonUnitIconView>();
      if (iconView == null) {
        GameObject.Destroy(instance);
        throw new Exception("prefabにCommonUnitIconViewがアタッチされていません");
      }

      iconView.CacheTransform.SetParent(rootWidget.cachedTransform);
      iconView.CacheTransform.localPosition = prefab.transform.position;
      iconView.CacheTransform.localScale = prefab.transform.localScale;
      iconView.CacheTransform.localRotation = prefab.transform.localRotation;
      iconView.MatchWidgetSize(rootWidget);
      // Shifts each child's depth by the root's depth, including inactive children. For example,
      // root depth 10 and a child at depth 2 gives depth 12, so the icon keeps its internal order
      // but is offset from the root.
      iconView.GetComponentsInChildren<UIWidget>(true).ForEach(child => {
        child.depth += rootWidget.depth;
      });

      return iconView;
    }

    void Awake() {
      // Because of the null filter, setting Data to null leaves the last drawn icon in place.
      _dataProperty.Where(v => v != null).ThrottleFrameLast(1).AddOnValueChangeEvent(OnReceive, this);
    }

    /// <summary>
    /// The scale is the target size divided by this widget's size. For example, a 200x100 target
    /// and a 100x100 widget give a scale of (2, 1, 1).
    /// </summary>
    public void MatchWidgetSize(UIWidget target) {
      CacheWidget.cachedTransform.localScale = new Vector3(
        (float)target.width / (float)CacheWidget.width,
        (float)target.height / (float)CacheWidget.height,
        1
      );
    }

    void OnReceive(IUnitIconData data) {
      if (_disposable != null) {
        _disposable.Dispose();
        _disposable = null;
      }
      _disposable = new ListDisposable();

      _typeView.spriteName = Util.ImageUtil.GetSpriteNameByRangeType(data.MSTypeID);
      _rarityView.spriteName = Util.ImageUtil.GetSpriteNameByRarity(data.RarityGroupID);
      ShineUIController.sShineTriggered = false;

      GAWUtils.AddShineUIController(_msView.gameObject, data.Aura, data.Awaked);
      GAWUtils.AddShineUIController(_pilotView.gameObject, data.Aura, data.Awaked);

      var routineA = StartCoroutine(CacheLoader.DownloadAsset(
        DockConfig.MobileSuitTextureURL(data.UnitID.ToString()),
        BundleFileInfo.BundleType.Image,
        texture => {
          _msView.mainTexture = texture;
        }
      ));
      var routineB = StartCoroutine(CacheLoader.DownloadAsset(
        DockConfig.PilotTextureURL(data.PilotID.ToString()),
        BundleFileInfo.BundleType.Image,
        texture => {
          _pilotView.mainTexture = texture;
        }
      ));
      // Wrapping the handles lets the next OnReceive stop these downloads before they assign a
      // stale texture.
      _disposable.Add(new CoroutineDisposable(routineA, this));
      _disposable.Add(new CoroutineDisposable(routineB, this));
    }

    #endregion

  }

  #endregion

}
