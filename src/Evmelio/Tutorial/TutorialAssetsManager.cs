/*
 * Loads textures from asset bundles, caches them by key and applies them to UI Image or UITexture
 * components. Each SetTexture variant uses a cached texture at once. Otherwise it counts a pending
 * load, runs CheckLoadTexture and LoadTexture to fetch the bundle, and in the completion callback
 * pools the texture and assigns it. Keys come from GetTextureID for unit ids and are the URL
 * itself for the string overloads, while TextureURL builds the bundle path from texturePath. The
 * static loadCount, exposed through LoadCount and isLoad, counts requests in flight across
 * instances; the per-instance _pendingLoads lets OnDestroy remove its own share.
 */
namespace Evmelio.Tutorial
{
    using FenvaTo;
    using FenvaTo.ServerRequest;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class TutorialAssetsManager : MonoBehaviour
    {
        /// <summary>
        /// Shared across instances and raised before each uncached load; LoadTexture's success and
        /// failure handlers lower it.
        /// </summary>
        private static int loadCount = 0;
        /// <summary>
        /// This instance's share of loadCount, kept so OnDestroy can subtract the loads it leaves
        /// unfinished.
        /// </summary>
        private int _pendingLoads = 0;
        /// <summary>
        /// Cached textures keyed by GetTextureID, for example 12 and HOME give 12_HOME, or by URL
        /// for the string overloads.
        /// </summary>
        private Dictionary<string, Texture2D> _poolTexture = new Dictionary<string, Texture2D>();
        /// <summary>
        /// Indexed by the TexturePattern value, so entries must stay in enum order: ITEM is 2 and
        /// selects card/item/item_.
        /// </summary>
        private string[] texturePath = {
            "card/home/home_",
            "card/mypage/mypage_",
            "card/item/item_",
            "card/small/small_",
            "card/pilot/mypage/mypage_",
            "card/gasha/gasha_",
        };
        public enum TexturePattern
        {
            HOME,
            MYPAGE,
            ITEM,
            SMALL,
            PILOT,
            PILOTGASHA
        }

        public static int LoadCount { get { return loadCount; } }

        public static bool isLoad
        {
            get
            {
                if (loadCount != 0)
                    return true;
                else
                    return false;
            }
        }

        private static TutorialAssetsManager _Instance;

        /// <summary>
        /// Creates a GameObject named _TutorialAssetsManager with this component on first use, and
        /// again after OnDestroy clears the field.
        /// </summary>
        public static TutorialAssetsManager Instance
        {
            get
            {
                if (_Instance == null)
                {
                    var _Object = new GameObject("_" + typeof(TutorialAssetsManager).Name);
                    _Instance = _Object.AddComponent<TutorialAssetsManager>();
                }
                return _Instance;
            }
        }
        /// <summary>
        /// Releases the pooled textures and resets the singleton, so the next Instance access
        /// builds a new one.
        /// </summary>
        void OnDestroy()
        {
            // Removes this instance's unfinished loads from the shared count.
            loadCount -= _pendingLoads;
            _pendingLoads = 0;
            ClearMemory();
            _poolTexture = null;
            _Instance = null;
        }

        public void ClearMemory()
        {
            // Textures loaded from bundles outlive Unload(false), so each is released with
            // Resources.UnloadAsset before the pool is emptied.
            if (_poolTexture != null && _poolTexture.Count > 0)
            {
                foreach (Texture2D tex in _poolTexture.Values)
                {
                    Resources.UnloadAsset(tex);
                }

                _poolTexture.Clear();
            }
        }

        /// <summary>
        /// Does nothing for an unknown key; otherwise it releases that texture and drops it from
        /// the pool, so a later request reloads it.
        /// </summary>
        public void SelectUnloadTexture(string key)
        {
            if (_poolTexture != null && _poolTexture.Count > 0 && _poolTexture.ContainsKey(key))
            {
                Resources.UnloadAsset(_poolTexture[key]);
                _poolTexture[key] = null;
                _poolTexture.Remove(key);
            }
        }

        /// <summary>
        /// Returns null when the texture is cached, after assigning it synchronously. Otherwise it
        /// returns an enumerator the caller must run, since nothing starts it here. That enumerator
        /// finishes once the request is issued, and the image is set later by the request's event.
        /// </summary>
        public IEnumerator SyncSetTexture(int unitId, TexturePattern texturePattern, Image image = null)
        {
            string texture_id = GetTextureID(unitId, texturePattern);

            if (_poolTexture.ContainsKey(texture_id))
            {
                Texture2D tex = _poolTexture[texture_id];
                // A key present with a null value is treated as a failed load: the image is
                // cleared and made invisible.
                if (tex == null)
                {
                    Debug.LogError("TutorialAssetsManager pooled texture was null!");
                    if (image != null)
                    {
                        image.sprite = null;
                        image.color = Color.clear;
                    }
                    return null;
                }

                if (image != null)
                {
                    // The new sprite covers the whole texture with a centered pivot; white color
                    // makes it visible again after any earlier clear.
                    image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    image.color = Color.white;
                }
                return null;
            }
            else
            {
                // Both counters go up here and come down in LoadTexture's success or failure
                // handler.
                loadCount++;
                _pendingLoads++;
                return CheckLoadTexture(unitId, texturePattern, (Texture2D texture) =>
                {
                    if (texture == null)
                    {
                        Debug.LogError("TutorialAssetsManager::SetTexture () - texture was null");
                        if (image != null)
                        {
                            image.sprite = null;
                            image.color = Color.clear;
                        }
                        return;
                    }
                    // Two overlapping requests for the same key both miss the pool and both load.
                    // This check keeps the first texture pooled, and every image then uses that
                    // pooled one.
                    if (!_poolTexture.ContainsKey(texture_id))
                    {
                        _poolTexture.Add(texture_id, texture);
                    }

                    Texture2D argTexture = _poolTexture[texture_id];
                    if (image != null)
                    {
                        image.sprite = Sprite.Create(argTexture,
                                                    new Rect(0, 0, argTexture.width, argTexture.height), Vector2.one * 0.5f);
                        image.color = Color.white;
                    }
                });
            }
        }

        public void SetTexture(int unitId, TexturePattern texturePattern, Image image = null)
        {
            string texture_id = GetTextureID(unitId, texturePattern);

            if (_poolTexture.ContainsKey(texture_id))
            {
                Texture2D tex = _poolTexture[texture_id];
                if (tex == null)
                {
                    Debug.LogError("TutorialAssetsManager pooled texture was null!");
                    if (image != null)
                    {
                        image.sprite = null;
                        image.color = Color.clear;
                    }
                    return;
                }

                if (image != null)
                {
                    image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    image.color = Color.white;
                }
            }
            else
            {
                loadCount++;
                _pendingLoads++;
                // Same flow as SyncSetTexture, but the load coroutine is started on this
                // component.
                StartCoroutine(CheckLoadTexture(unitId, texturePattern, (Texture2D texture) =>
                {
                    if (texture == null)
                    {
                        Debug.LogError("TutorialAssetsManager::SetTexture () - texture was null");
                        if (image != null)
                        {
                            image.sprite = null;
                            image.color = Color.clear;
                        }
                        return;
                    }
                    if (!_poolTexture.ContainsKey(texture_id))
                    {
                        _poolTexture.Add(texture_id, texture);
                    }

                    Texture2D argTexture = _poolTexture[texture_id];
                    if (image != null)
                    {
                        image.sprite = Sprite.Create(argTexture,
                                                    new Rect(0, 0, argTexture.width, argTexture.height), Vector2.one * 0.5f);
                        image.color = Color.white;
                    }
                }));
            }
        }

        /// <summary>
        /// The URL itself is the pool key, and the load uses the Texture bundle type rather than
        /// the default Image type.
        /// </summary>
        public void SetTexture(string url, Image image = null)
        {
            string texture_id = url;

            if (_poolTexture.ContainsKey(texture_id))
            {
                Texture2D tex = _poolTexture[texture_id];
                if (tex == null)
                {
                    Debug.LogError("TutorialAssetsManager pooled texture was null!");
                    if (image != null)
                    {
                        image.sprite = null;
                        image.color = Color.clear;
                    }
                    return;
                }

                if (image != null)
                {
                    image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    image.color = Color.white;
                }
            }
            else
            {
                loadCount++;
                _pendingLoads++;
                StartCoroutine(CheckLoadTexture(url, (Texture2D texture) =>
                {
                    if (texture == null)
                    {
                        Debug.LogError("TutorialAssetsManager::SetTexture () - texture was null");
                        if (image != null)
                        {
                            image.sprite = null;
                            image.color = Color.clear;
                        }
                        return;
                    }
                    if (!_poolTexture.ContainsKey(texture_id))
                    {
                        _poolTexture.Add(texture_id, texture);
                    }

                    Texture2D argTexture = _poolTexture[texture_id];
                    if (image != null)
                    {
                        image.sprite = Sprite.Create(argTexture,
                                                    new Rect(0, 0, argTexture.width, argTexture.height), Vector2.one * 0.5f);
                        image.color = Color.white;
                    }
                }));
            }
        }

        /// <summary>
        /// Same flow for a UITexture, which takes the Texture2D as mainTexture directly without
        /// building a sprite.
        /// </summary>
        public void SetTexture(string url, UITexture image = null)
        {
            string texture_id = url;

            if (_poolTexture.ContainsKey(texture_id))
            {
                Texture2D tex = _poolTexture[texture_id];
                if (tex == null)
                {
                    Debug.LogError("TutorialAssetsManager pooled texture was null!");
                    if (image != null)
                    {
                        image.mainTexture = null;
                        image.color = Color.clear;
                    }
                    return;
                }

                if (image != null)
                {
                    image.mainTexture = tex;
                    image.color = Color.white;
                }
            }
            else
            {
                loadCount++;
                _pendingLoads++;
                StartCoroutine(CheckLoadTexture(url, (Texture2D texture) =>
                {
                    if (texture == null)
                    {
                        Debug.LogError("TutorialAssetsManager::SetTexture () - texture was null");
                        if (image != null)
                        {
                            image.mainTexture = null;
                            image.color = Color.clear;
                        }
                        return;
                    }
                    if (!_poolTexture.ContainsKey(texture_id))
                    {
                        _poolTexture.Add(texture_id, texture);
                    }

                    Texture2D argTexture = _poolTexture[texture_id];
                    if (image != null)
                    {
                        image.mainTexture = argTexture;
                        image.color = Color.white;
                    }
                }));
            }
        }

        #region Texture URL Resource (CheckLoadTexture, LoadTexture, TextureURL)

        private IEnumerator CheckLoadTexture(int unit_id, TexturePattern texturePattern, UnityAction<Texture2D> Callback)
        {
            // An id of 0 is only logged; the load still goes ahead with the resulting path.
            if (unit_id == 0)
            {
                Debug.Log("error!!!");
            }

            // Pumping the inner enumerator here runs LoadTexture's steps inside this coroutine
            // instead of starting a separate one.
            IEnumerator ie = LoadTexture(TextureURL(unit_id, texturePattern), Callback);
            while (ie.MoveNext()) yield return ie.Current;
        }

        private IEnumerator CheckLoadTexture(string url, UnityAction<Texture2D> Callback)
        {
            if (string.IsNullOrEmpty(url))
            {
                Debug.Log("error!!!");
            }

            IEnumerator ie = LoadTexture(url, Callback, BundleFileInfo.BundleType.Texture);
            while (ie.MoveNext()) yield return ie.Current;
        }

        /// <summary>
        /// Waits for Caching.ready, then issues the bundle request on its own coroutine and
        /// returns; the result reaches Callback only through the success or failure event.
        /// </summary>
        private IEnumerator LoadTexture(string url, UnityAction<Texture2D> Callback, BundleFileInfo.BundleType type = BundleFileInfo.BundleType.Image)
        {
            while (!Caching.ready)
            {
                yield return null;
            }

            BundleFileRequest req =
                new BundleFileRequest(GameConfig.AssetHome, new BundleFileInfo(type, url, 1));
            req.SuccessRequestEvent += (IServerRequest request, object response) =>
                                                {
                                                    AssetBundle bundle = response as AssetBundle;
                                                    if (bundle != null)
                                                    {
                                                        // The bundle's first asset is taken as the texture;
                                                        // if it is not a Texture2D, Callback receives null
                                                        // and clears the image.
                                                        UnityEngine.Object[] items = bundle.LoadAllAssets();
                                                        Texture2D tex = items[0] as Texture2D;
                                                        Callback(tex);
                                                        // Unload(false) frees the bundle but keeps the
                                                        // loaded texture, which the pool now holds.
                                                        bundle.Unload(false);
                                                        Destroy(bundle);
                                                    }
                                                    else
                                                    {
                                                        Debug.LogError(
                                                            "Error asset budle != null is false url: " + url);
                                                        Callback(null);
                                                    }
                                                    // The counters drop after Callback has run, so
                                                    // isLoad stays true until the texture has been
                                                    // applied.
                                                    loadCount--;
                                                    _pendingLoads--;
                                                };
            req.FailRequestEvent += (IServerRequest request, string reason) =>
                                {
                                    loadCount--;
                                    _pendingLoads--;
                                    Debug.LogError("Error " + reason);
                                    Callback(null);
                                };
            StartCoroutine(req.Request(null));
        }

        private string TextureURL(int unitId, TexturePattern texturePattern)
        {
            // ITEM ids are zero-padded to four digits: 7 gives card/item/item_0007.png, while HOME
            // with 7 gives card/home/home_7.png.
            if (texturePattern == TexturePattern.ITEM)
                return string.Format(texturePath[(int)texturePattern] + "{0:0000}.png", unitId);
            else
                return string.Format(texturePath[(int)texturePattern] + "{0}.png", unitId.ToString());
        }

        #endregion

        public string GetTextureID(int id, TexturePattern texturePattern)
        {
            return string.Format("{0}_{1}", id, texturePattern.ToString());
        }

        #region Memory Management
        /// <summary>
        /// Builds a new sprite from the pooled texture on each call. It returns null with an error
        /// log when the key is not pooled, so a SetTexture or SyncSetTexture load must have
        /// completed first.
        /// </summary>
        public Sprite GetSprite(int unitId, TexturePattern texturePattern)
        {
            string texture_id = GetTextureID(unitId, texturePattern);
            Texture2D tex = _poolTexture.ContainsKey(texture_id) ? _poolTexture[texture_id] : null;

            if (tex == null)
            {
                Debug.LogError("LoadMemoryTexture: userID  texture is null");
                return null;
            }

            return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
        }
        #endregion
    }

}
