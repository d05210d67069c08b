/*
 * Loads card textures from asset bundles, caches them by key and applies them to NGUI textures or
 * builds sprites from them. A SetTexture call first checks the pool. On a miss it starts
 * CheckLoadTexture, which runs LoadTexture inline, and LoadTexture starts a server request whose
 * success or failure handler passes the texture, or null, to a callback that fills the pool. The
 * static loadCount is shared by every instance and counts loads in flight. The per-instance
 * _pendingLoads lets OnDestroy take back its own share. GetSprite only returns a sprite once the
 * load for that key has reached the pool.
 */
using UnityEngine;
using System.Collections;

using FenvaTo;
using System.Collections.Generic;

using Evmelio.Common;

namespace Evmelio.DockV2
{
	public class DockV2AssetsManager : MonoBehaviour {

		/// <summary>
		/// Goes up when SetTexture starts a load and down in the success or fail handler, so it
		/// stays nonzero while any load is unfinished.
		/// </summary>
		public static int LoadCount { get { return loadCount; } }
		private static int loadCount = 0;
		/// <summary>
		/// Counts the same loads as loadCount, but only for this instance, so OnDestroy can
		/// subtract exactly what this instance still has outstanding.
		/// </summary>
		private int _pendingLoads = 0;

		public static bool isLoad {
			get { if (loadCount != 0) return true; else return false; }
		}

		/// <summary>
		/// Each value is cast to int and used as an index into texturePath, so the order here must
		/// match that array: HOME (0) selects "card/home/home_".
		/// </summary>
		public enum TexturePattern
		{
			HOME = 0,
			MYPAGE = 1,
			ITEM = 2,
			SMALL = 3,
			PILOT = 4,
			PILOTGASHA = 5
		}

		private static DockV2AssetsManager _Instance;
		/// <summary>
		/// Created lazily on first access as a new GameObject named "_DockV2AssetsManager";
		/// OnDestroy resets _Instance, so a later access creates a fresh one.
		/// </summary>
		public static DockV2AssetsManager Instance {
			get {
				if (_Instance == null) {
					GameObject _go = new GameObject("_" + typeof(DockV2AssetsManager).Name);
					_Instance = _go.AddComponent<DockV2AssetsManager>();
				}
				return _Instance;
			}
		}

		/// <summary>
		/// Six prefixes, one per TexturePattern value; TextureURL appends the unit id and ".png".
		/// </summary>
		private string[] texturePath = new string[] {
			"card/home/home_" , "card/mypage/mypage_" , "card/item/item_" , "card/small/small_",
			"card/pilot/mypage/mypage_","card/gasha/gasha_",
		};

		/// <summary>
		/// Keys are either "{id}_{PATTERN}" from GetTextureID or the raw URL given to the string
		/// overload of SetTexture.
		/// </summary>
		private Dictionary<string, Texture2D> _poolTexture = new Dictionary<string, Texture2D>();

		/// <summary>
		/// Pending loads are subtracted first so the shared count is not left raised by this
		/// instance; the pool is then unloaded and nulled.
		/// </summary>
		private void OnDestroy() {
			loadCount -= _pendingLoads;
			_pendingLoads = 0;
			ClearMemory();
			_poolTexture = null;
			_Instance = null;
		}

		/// <summary>
		/// Unloads every pooled texture with Resources.UnloadAsset before emptying the dictionary;
		/// it does nothing on a null or empty pool.
		/// </summary>
		public void ClearMemory() {
			if(_poolTexture != null && _poolTexture.Count > 0) {
				foreach (var _tex in _poolTexture.Values) {
					Resources.UnloadAsset(_tex);
				}
				_poolTexture.Clear();
			}
		}

		/// <summary>
		/// Unloads and removes a single entry; a missing key is ignored.
		/// </summary>
		public void SelectUnloadTexture(string key)
		{
			if (_poolTexture != null && _poolTexture.Count > 0 && _poolTexture.ContainsKey(key)) {
				Resources.UnloadAsset(_poolTexture[key]);
				_poolTexture[key] = null;
				_poolTexture.Remove(key);
			}
		}

		/// <summary>
		/// The key comes from GetTextureID. A pooled key returns without loading; otherwise a load
		/// starts and the result is added to the pool under that key.
		/// </summary>
		public void SetTexture(int unitId, TexturePattern texturePattern, Texture tex = null)
		{
			string texture_id = GetTextureID(unitId, texturePattern);

			if (_poolTexture.ContainsKey(texture_id))
			{
				Texture2D tex2D = _poolTexture[texture_id];
				if (tex2D == null)
				{
					Debug.LogError("DockV2AssetsManager pooled texture was null!");
					if (tex != null)
					{
						tex = null;
					}
					return;
				}
			}
			else
			{
				// Counted before the coroutine starts, so isLoad is already true on return.
				loadCount += 1;
				_pendingLoads += 1;
				StartCoroutine(CheckLoadTexture(unitId, texturePattern, delegate (Texture2D texture) {
					if (texture == null)
					{
						Debug.LogError("DockV2AssetsManager::SetTexture () - texture was null");
						if (tex != null)
						{
							tex = null;
						}
						return;
					}
					// Two calls for the same key made before the first load finishes both start
					// loads; the first result is stored and later ones are dropped, which avoids a
					// duplicate-key exception from Add.
					if (!_poolTexture.ContainsKey(texture_id))
					{
						_poolTexture.Add(texture_id, texture);
					}
					var tex2D = _poolTexture[texture_id];
				}));
			}
		}

		/// <summary>
		/// The URL itself is the pool key. A pooled or freshly loaded texture is shown with a white
		/// tint; a null texture clears the image and sets Color.clear to hide it.
		/// </summary>
		public void SetTexture(string url, UITexture image = null)
		{
			string texture_id = url;
			if (_poolTexture.ContainsKey(texture_id))
			{
				Texture2D tex2D = _poolTexture[texture_id];
				if (tex2D == null)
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
					image.mainTexture = tex2D;
					image.color = Color.white;
				}
			}
			else
			{
				loadCount += 1;
				_pendingLoads += 1;
				StartCoroutine(CheckLoadTexture(url, delegate (Texture2D texture) {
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
					var tex2D = _poolTexture[texture_id];

					if (image != null)
					{
						image.mainTexture = tex2D;
						image.color = Color.white;
					}
				}));
			}
		}

		/// <summary>
		/// Builds the URL with TextureURL and steps LoadTexture's enumerator by hand, yielding each
		/// value it produces. A unit id of 0 is only logged, and the load still goes ahead.
		/// </summary>
		private IEnumerator CheckLoadTexture(int unit_id, TexturePattern texturePattern, UnityEngine.Events.UnityAction<Texture2D> Callback)
		{
			if (unit_id == 0) {
				UnityEngine.Debug.Log ("error!!!");
			}
			IEnumerator loader = LoadTexture(TextureURL(unit_id, texturePattern), Callback);
			while (loader.MoveNext()) {
				yield return loader.Current;
			}
		}

		/// <summary>
		/// Same as the id overload, but it asks for BundleType.Texture instead of LoadTexture's
		/// default Image.
		/// </summary>
		private IEnumerator CheckLoadTexture(string url, UnityEngine.Events.UnityAction<Texture2D> Callback)
		{
			if (string.IsNullOrEmpty(url)) {
				UnityEngine.Debug.Log("error!!!");
			}
			IEnumerator loader = LoadTexture(url, Callback, BundleFileInfo.BundleType.Texture);
			while (loader.MoveNext()) {
				yield return loader.Current;
			}
		}

		/// <summary>
		/// Waits for Caching.ready, registers both handlers, then starts the request as a separate
		/// coroutine, so this enumerator ends before the download does.
		/// </summary>
		private IEnumerator LoadTexture(string url, UnityEngine.Events.UnityAction<Texture2D> Callback, BundleFileInfo.BundleType type = BundleFileInfo.BundleType.Image)
		{
			while (!Caching.ready) {
				yield return null;
			}

			var req = new FenvaTo.ServerRequest.BundleFileRequest (GameConfig.AssetHome, new BundleFileInfo(type, url, 1));
			req.SuccessRequestEvent += delegate(FenvaTo.ServerRequest.IServerRequest request, object response) {

				var a_bundle = response as AssetBundle;
				if (a_bundle != null) {
					// Only the first asset is used. If it is not a Texture2D, the callback gets
					// null and the caller treats that as a failed load.
					var all_assets = a_bundle.LoadAllAssets();
					var tex2d = all_assets [0] as Texture2D;

					Callback.Invoke(tex2d);
					// Unload(false) frees the bundle but keeps the loaded texture alive for the
					// pool.
					a_bundle.Unload (false);
					Destroy (a_bundle);
				} else {
					UnityEngine.Debug.LogError("Error asset budle != null is false url: " + url);
					Callback.Invoke(null);
				}

				// Both handlers decrement, so every started load is counted down exactly once.
				--loadCount;
				--_pendingLoads;
			};
			req.FailRequestEvent += delegate(FenvaTo.ServerRequest.IServerRequest request, string reason) {
				--loadCount;
				--_pendingLoads;
				UnityEngine.Debug.LogError("Error " + reason);
				Callback.Invoke(null);
			};

			StartCoroutine(req.Request());
		}

		/// <summary>
		/// ITEM ids are zero-padded to four digits: 42 with ITEM gives "card/item/item_0042.png",
		/// while 42 with HOME gives "card/home/home_42.png".
		/// </summary>
		private string TextureURL(int unitId, TexturePattern texturePattern)
		{
			if (texturePattern == TexturePattern.ITEM)
			{
				return string.Format(texturePath[(int)texturePattern] + "{0:0000}.png", unitId);
			}


			return string.Format(texturePath[(int)texturePattern] + "{0}.png", unitId.ToString());
		}

		/// <summary>
		/// 42 with HOME gives "42_HOME", the same key SetTexture uses for the pool.
		/// </summary>
		public string GetTextureID(int id, TexturePattern texturePattern)
		{
			return string.Format("{0}_{1}", id, texturePattern.ToString());
		}

		/// <summary>
		/// Returns null and logs if the texture is not pooled yet. Otherwise each call creates a
		/// new Sprite covering the whole texture, with its pivot at the centre.
		/// </summary>
		public Sprite GetSprite(int unitId, TexturePattern texturePattern)
		{
			string key1 = GetTextureID(unitId, texturePattern);
			Texture2D tex = _poolTexture.ContainsKey(key1) ? _poolTexture[key1] : null;
			if (tex == null)
			{
				UnityEngine.Debug.LogError("LoadMemoryTexture: userID  texture is null");
				return null;
			}
			return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		}        
	}
}
