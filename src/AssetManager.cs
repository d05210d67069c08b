/*
 * Downloads Unity asset bundles over WWW from the configured asset home URL, loads their contents
 * and delivers them to callbacks or to a name-keyed pool. LoadAssetBundleManifest should finish
 * first. It fills the manifest and the CRC map, which AssetBundleDownLoad uses to choose between a
 * hash-and-CRC cache lookup and a plain version number, and which the main loader uses to fetch
 * dependencies first. Concurrent requests for the same URL share one download through _EventsDic.
 * Dependency bundles stay in _AssetBundleCache only while a session is open. A single background
 * runner works through queued download-only tasks one at a time, and failed loads fall back to a
 * Resources path when one is given.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Common;
using Evmelio.Manager.Battle;
using Evmelio.Event;
using MiniJSON;

/// <summary>
/// AssetManager
/// </summary>
public class AssetManager : SingletonMonoBehaviour<AssetManager> {
	/// <summary>
	/// Cache version of each kind of asset; the game's card images are version 1.
	/// </summary>
	public enum ASSET_LOAD_INFO {
		ASSET_GAW = 1,
	}
	/// <summary>
	/// CRCマップ
	/// </summary>
	private static Dictionary<Hash128, uint> _CrcMap = new Dictionary<Hash128, uint>();
	/// <summary>
	/// Gets or sets the crc map.
	/// </summary>
	/// <value>The crc map.</value>
	public static Dictionary<Hash128, uint> CrcMap {
		// AssetBundleDownLoad reads the backing field, so a dictionary assigned here takes effect
		// for the next download.
		get { return _CrcMap; }
		set { _CrcMap = value; }
	}
	/// <summary>
	/// AssetBundleManifest
	/// </summary>
	private static AssetBundleManifest _AssetBundleManifest;
	/// <summary>
	/// Gets or sets the asset bundle manifest.
	/// </summary>
	/// <value>The asset bundle manifest.</value>
	public static AssetBundleManifest AssetBundleManifest {
		// This stays null until LoadManifest finishes. While it is null, AssetBundleDownLoad keeps
		// a default Hash128 for its CRC lookup and the main loader fetches no dependencies.
		get { return _AssetBundleManifest; }
		set { _AssetBundleManifest = value; }
	}

	/// <summary>
	/// リソースバンドルキャッシュ
	/// </summary>
	private static Dictionary<int, AssetBundle> _AssetBundleCache = 
		new Dictionary<int, AssetBundle>();

	/// <summary>
	/// BackgroundKeys
	/// </summary>
	private static List<int> _BackgroundKeys = new List<int>();

	/// <summary>
	/// BackgroundPool
	/// </summary>
	private static List<IEnumerator> _BackgroundPool = 
		new List<IEnumerator>();

	/// <summary>
	/// ParallelDegree
	/// </summary>
	private static int _parallelDegree = 1;

	/// <summary>
	/// CurrentTask
	/// </summary>
	private static IEnumerator _CurrentTask;
	/// <summary>
	/// 処理実行中フラグ
	/// </summary>
	private static bool _IsRunning;
	/// <summary>
	/// FinishedCount
	/// </summary>
	private static int _FinishedCount;
	/// <summary>
	/// TotalCount
	/// </summary>
	private static int _TotalCount;

	/// <summary>
	/// While this is false, the dependency bundles that a load adds to _AssetBundleCache are
	/// unloaded and removed when that load ends.
	/// </summary>
	private static bool _SessionEnabled = false;

	/// <summary>
	/// Gets the asset bundle hash.
	/// </summary>
	/// <returns>The asset bundle hash.</returns>
	/// <param name="assetBundleName">Asset bundle name.</param>
	public static Hash128 GetAssetBundleHash(string assetBundleName) {
		// Needs LoadAssetBundleManifest to have completed, because the manifest property is null
		// before then.
		return AssetBundleManifest.GetAssetBundleHash(assetBundleName);
	}

	/// <summary>
	/// Sessions the start.
	/// </summary>
	public static void SessionStart() {
		// From now until SessionClose, dependency bundles stay cached across loads instead of
		// being unloaded after each one.
		_SessionEnabled = true;
	}

	/// <summary>
	/// Sessions the close.
	/// </summary>
	public static void SessionClose() {
		foreach(KeyValuePair<int, AssetBundle> kvp in _AssetBundleCache) {
			// Unload(false) frees the bundle data but leaves assets already loaded from it alive,
			// so objects handed to callbacks stay usable.
			kvp.Value.Unload(false);
		}
		_AssetBundleCache.Clear();
		_SessionEnabled = false;
	}
	
	/// <summary>
	/// ロード中のリソース数
	/// </summary>
	public static int LoadingCount {
		get { return loadingCount; }
	}
	
	/// <summary>
	/// AssetBundleDownLoad raises this when it starts and lowers it when it ends, so it counts
	/// downloads in flight. LoadingCount exposes it.
	/// </summary>
	public static int loadingCount = 0;
	
	private static int loading = 0;
	
	const string BUNDLE_SUFFIX = ".unity3d";
	
	public const string KEY_META      = "Meta";
	public const string KEY_PILOT     = "Mspilot";
	public const string KEY_MODEL     = "Model";
	public const string KEY_EFFECT    = "Effect";
	public const string KEY_TEXTURE   = "Texture";
	public const string KEY_SOUND     = "Sound";
	public const string KEY_ANIMATION = "Animation";
	
	public const string META_DATA_PATH      = "Dummy/Battle/meta_dummy";
	public const string MODEL_DATA_PATH     = "Dummy/Battle/ms_dummy";
	public const string EFFECT_DATA_PATH    = "Dummy/Battle/effect_dummy";
	public const string TEXTURE_DATA_PATH   = "Dummy/Battle/texture_dummy";
	public const string ANIMATION_DATA_PATH = "Dummy/Battle/animation_dummy";
	
	public static float CurrentProgress = 0f;
	
	const string STATUS_MSG_OK = "OK";
	const string STATUS_MSG_WWW_NULL = "WWW null";
	const string STATUS_MSG_BUNDLE_NOT_FOUND = "bundle not found";
	
	[SerializeField]
	bool _enableLog = true;
	

	/// <summary>
	/// Awake
	/// </summary>
	void Awake () {
		if (assetBundleNameVersion == null)
		{
			assetBundleNameVersion = new Dictionary<string, int>();
		}
		
		if (bundlePoolDataDictionary == null)
		{
			bundlePoolDataDictionary = new Dictionary<string, BundlePoolData>();
		}
		
		DontDestroyOnLoad(this.transform.gameObject);
		// Set to twice the processor count; for example, 4 cores gives 8.
		_parallelDegree = SystemInfo.processorCount * 2;
	}
	
	protected override void OnDestroy()
	{
		// Bundle pool entries are dropped on destroy only when the config does not cache battle
		// objects.
		if (!FenvaTo.GameConfig.CACHE_BATTLE_GAMEOBJECT)
		{
			UnInit(true);
		}
		base.OnDestroy();
	}
	
	/// <summary>
	/// uninit the instance.
	/// </summary>
	public static void UnInit(bool isOnDestroy = false)
	{
		if (bundlePoolDataDictionary != null)
		{
			foreach (string bundleName in bundlePoolDataDictionary.Keys)
			{
				// Each entry's asset reference is cleared before the dictionary is emptied, so
				// later AssetBundleLoad calls for those names log an error and return null.
				bundlePoolDataDictionary[bundleName]._bundle = null;
			}
			bundlePoolDataDictionary.Clear();
		}
	}
	
	public static Coroutine LoadAssetBundleManifest()
	{
		// Callers can yield on the returned Coroutine to wait for the manifest load and then the
		// CRC map load.
		return Instance.StartCoroutine(Instance.LoadManifestSet());
	}
	
	private IEnumerator LoadManifestSet() {
		// The manifest loads before the CRC map; the two requests run one after the other, not in
		// parallel.
		yield return StartCoroutine(LoadManifest());
		yield return StartCoroutine(LoadCRCMap());
	}
	
	/// <summary>
	/// AssetBundleManifestのロード処理
	/// </summary>
	private IEnumerator LoadManifest()
	{
		// The platform name, for example Android, is appended to the asset home URL to reach that
		// platform's manifest bundle.
		string platformStr = Application.platform.ToString();
		Dictionary<string, string> headers = new Dictionary<string, string>(); 

		using (WWW www = new WWW(FenvaTo.GameConfig.AssetHome + platformStr, null, headers))
		{
			yield return www;
			if (!string.IsNullOrEmpty(www.error)) {
				Debug.LogError(www.error + " : " + www.url);
				yield break;
			} else {
				Debug.Log("loaded: " + www.url);
				if (www.assetBundle != null) {
					AssetBundleRequest abr = www.assetBundle.LoadAllAssetsAsync<AssetBundleManifest>();
					yield return abr;
					Debug.Log("AssetBundleManifest loaded.");
					AssetBundleManifest = abr.asset as AssetBundleManifest;
					// Unload(false) releases the manifest bundle but keeps the loaded manifest
					// object in use.
					www.assetBundle.Unload(false);
				}
			}
		}
	}


	IEnumerator LoadCRCMap()
	{
		char[] spliter = {'\n'};

		string crcmap = string.Empty;
		Dictionary<string, string> headers = new Dictionary<string, string>(); 
		using (WWW www = new WWW(FenvaTo.GameConfig.AssetHome + "crcmap", null, headers))
		{
			yield return www;
			if (!string.IsNullOrEmpty(www.error)) {
				Debug.LogError(www.error + " : " + www.url + " error: " + www.error);
			} else {
				crcmap = www.text;
				// Trailing newlines are trimmed so that a final newline does not leave an empty
				// last line for the parser.
				crcmap = crcmap.TrimEnd(spliter);
				Debug.Log("loaded: " + www.url);
			}
		}
		Dictionary<Hash128, uint> dic = new Dictionary<Hash128, uint>();
		char[] delimiter = {','};
		int breakCounter = 0;
		const int breakMaxCount = 2000;
		string[] lines = crcmap.Split(spliter);
		//parse
		for (int i = 0; i < lines.Length; i++) {
			// Each line is read as a hash and a CRC separated by a comma. For example, a hex hash
			// followed by ",12345" maps that Hash128 to CRC 12345. A repeated hash makes Add
			// throw.
			string[] items = lines[i].Split(delimiter);
			dic.Add(Hash128.Parse(items[0]), uint.Parse(items[1]));
			
			// The post-increment compares the old value, so a frame is yielded on the 2002nd line
			// and then every 2002 lines after the reset. This spreads a large file over several
			// frames.
			if (breakCounter++ > breakMaxCount) {
				breakCounter = 0;
				yield return null;
			}
		}
		Debug.Log("LoadCRCMap: done.");
		// The map is swapped in only after parsing ends, so downloads started meanwhile keep using
		// the previous map.
		CrcMap = dic;
	}

	/// <summary>
	/// OnApplicationPause
	/// </summary>
	/// <param name="pauseStatus"></param>
	void OnApplicationPause (bool pauseStatus)
	{
	}
	
	/// <summary>
	/// Maps bundle names to versions from the server list. AssetBundleNameToVersion returns 1 for
	/// any name missing from this map.
	/// </summary>
	private static Dictionary<string, int> assetBundleNameVersion = 
		new Dictionary<string, int>();
		
	/// <summary>
	/// Holds preloaded objects keyed by asset name. AssetBundlePreLoadOrDownLoad and LoadDummy fill
	/// it, and AssetBundleLoad reads it.
	/// </summary>
	private static Dictionary<string, BundlePoolData> bundlePoolDataDictionary = 
		new Dictionary<string, BundlePoolData>();
		
	/// <summary>
	/// Holds pending loads keyed by the hash of the bundle URL. An entry lives from the first
	/// request until DoCallback removes it. Later requests for the same URL add listeners to it
	/// instead of downloading again.
	/// </summary>
	protected static Dictionary<int, AssetBundleLoadedEvent> _EventsDic 
		= new Dictionary<int, AssetBundleLoadedEvent>();

	/// <summary>
	/// Rebuilds the name-to-version map from a dictionary of category dictionaries; for example,
	/// {"Model": {"ms_1": "3"}} maps ms_1 to 3. Categories are read in the order Meta, Mspilot,
	/// Model, Effect, Texture, Sound, Animation, and the first version seen for a name wins.
	/// Versions are strings passed to int.Parse, and a null list leaves the map empty.
	/// </summary>
	public void UpdateAssetBunbleList(IDictionary assetBundleList)
	{
		if (assetBundleNameVersion == null)
		{
			assetBundleNameVersion = new Dictionary<string, int>();
		}
		else 
		{
			assetBundleNameVersion.Clear();
		}
		if (assetBundleList == null) 
		{
			return;
		}

		if (assetBundleList.Contains(KEY_META)) {
			foreach (DictionaryEntry model in (IDictionary)assetBundleList[KEY_META])
			{
				if (!assetBundleNameVersion.ContainsKey((string)model.Key)) {
					assetBundleNameVersion.Add((string)model.Key, int.Parse((string)model.Value));
				}
			}
		}
		if (assetBundleList.Contains(KEY_PILOT))
		{
			foreach (DictionaryEntry model in (IDictionary)assetBundleList[KEY_PILOT])
			{
				if (!assetBundleNameVersion.ContainsKey((string)model.Key)) {
					assetBundleNameVersion.Add((string)model.Key, int.Parse((string)model.Value));
				}
			}
		}
		if (assetBundleList.Contains(KEY_MODEL))
		{
			foreach (DictionaryEntry model in (IDictionary)assetBundleList[KEY_MODEL])
			{
				if (!assetBundleNameVersion.ContainsKey((string)model.Key)) {
					assetBundleNameVersion.Add((string)model.Key, int.Parse((string)model.Value));
				}
			}
		}
		if (assetBundleList.Contains(KEY_EFFECT))
		{
			foreach (DictionaryEntry model in (IDictionary)assetBundleList[KEY_EFFECT])
			{
				if (!assetBundleNameVersion.ContainsKey((string)model.Key)) {
					assetBundleNameVersion.Add((string)model.Key, int.Parse((string)model.Value));
				}
			}
		}
		if (assetBundleList.Contains(KEY_TEXTURE))
		{
			foreach (DictionaryEntry model in (IDictionary)assetBundleList[KEY_TEXTURE])
			{
				if (!assetBundleNameVersion.ContainsKey((string)model.Key)) {
					assetBundleNameVersion.Add((string)model.Key, int.Parse((string)model.Value));
				}
			}
		}
		if (assetBundleList.Contains(KEY_SOUND))
		{
			foreach (DictionaryEntry model in (IDictionary)assetBundleList[KEY_SOUND])
			{
				if (!assetBundleNameVersion.ContainsKey((string)model.Key)) {
					assetBundleNameVersion.Add((string)model.Key, int.Parse((string)model.Value));
				}
			}
		}
		if (assetBundleList.Contains(KEY_ANIMATION))
		{
			foreach (DictionaryEntry model in (IDictionary)assetBundleList[KEY_ANIMATION])
			{
				if (!assetBundleNameVersion.ContainsKey((string)model.Key)) {
					assetBundleNameVersion.Add((string)model.Key, int.Parse((string)model.Value));
				}
			}
		}
	}

	public static int AssetBundleNameToVersion(string assetName)
	{
		if (assetName != null && assetBundleNameVersion != null &&
			assetBundleNameVersion.ContainsKey(assetName))
		{
			return assetBundleNameVersion[assetName];
		}
		return 1;
	}

	/// <summary>
	/// This overload passes no object name, so every asset in the bundle is loaded.
	/// </summary>
	public static Coroutine LoadCacheOrDownLoadObject(string assetName, int version = 0, System.Type type = null, UnityAction<object, ConnectResponceInfo> callback = null, object userInfo = null, string middleFilePath = null, string dataLossPath = null)
	{
		return LoadCacheOrDownLoadObject(assetName, null, version, type, callback, userInfo, middleFilePath, dataLossPath);
	}

	[System.Obsolete("Not recommended using this function.")]
	public static IEnumerator Load(string assetName_, System.Action<WWW, string> callback_)
	{
		// This URL puts a slash between the asset home and the name, while the other URL builders
		// concatenate the two directly.
		var url = string.Format("{0}/{1}{2}", FenvaTo.GameConfig.AssetHome, assetName_, BUNDLE_SUFFIX);
		return Instance.AssetBundleDownLoad(url, assetName_, 0, callback_);
	}

	public static Coroutine LoadCacheOrDownLoadObject(string assetName, string bundleInObjectName, int version, System.Type type, UnityAction<object, ConnectResponceInfo> callback_, 
		object userInfo = null, string middleFilePath = null, string dataLossPath = null) {

		// An empty name reports WWW_ERROR at once and returns null, so callers must accept a null
		// Coroutine. callback_ is invoked here, so it must not be null.
		if (string.IsNullOrEmpty(assetName))
		{
			callback_(null, new ConnectResponceInfo(ConnectResponceInfo.STATUS_CODE.WWW_ERROR, string.Empty,
					userInfo, string.Empty));
			return null;
		}

		// The folder comes from the requested type unless middleFilePath is given. For example, a
		// Texture request for "tex_a" gives AssetHome + "Texture/tex_a.unity3d". Any other type,
		// including null, gives AssetHome + "/tex_a.unity3d".
		string middlePath = string.Empty;
		if (middleFilePath == null)
		{
			if (type == typeof(AnimationClip)) {
				middlePath = KEY_ANIMATION;
			} else if (type == typeof(TextAsset)) {
				middlePath = KEY_META;
			} else if (type == typeof(AudioClip)) {
				middlePath = KEY_SOUND;
			} else if (type == typeof(Texture)) {
				middlePath = KEY_TEXTURE;
			} else if (type == typeof(GameObject)) {
				middlePath = KEY_EFFECT;
			}
		}
		else
		{
			middlePath = middleFilePath;
		}

		string url = FenvaTo.GameConfig.AssetHome + middlePath + "/" + assetName + BUNDLE_SUFFIX;
		// The URL's string.GetHashCode keys both this lookup and DoCallback, so every caller must
		// build exactly the same URL string.
		int key = url.GetHashCode();

		AssetBundleLoadedEvent e = new AssetBundleLoadedEvent();
		// A repeat request for a URL still loading adds its callback to the shared event and only
		// waits, so it receives the same result as the first request.
		if (_EventsDic.ContainsKey(key))
		{
			e = _EventsDic[key];
			e.AddListener(callback_);
			// Other cilent wait until load complete.
			return Instance.StartCoroutine(Instance.WaitUntilLoad(key));
		}
		
		e.AddListener(callback_);
		_EventsDic.Add(key, e);
		// callback_ is also passed along, but the loader invokes it only through the event; it is
		// used there just as a condition.
		return Instance.StartCoroutine(Instance.AssetBundleLoadChacheOrDownload(url, assetName, bundleInObjectName, version, type, callback_, userInfo, dataLossPath, middlePath,e));
	}

	private IEnumerator WaitUntilLoad(int key_)
	{
		// Polls once per frame until DoCallback removes the key.
		while(_EventsDic.ContainsKey(key_)) {
			yield return null;
		}
	}

	private IEnumerator AssetBundleLoadChacheOrDownload(string bundleURL, string assetName, string bundleInObjectName, 
	                                                    int version, System.Type type, UnityAction<object, ConnectResponceInfo> callback_, object userInfo, string dataLossPath,
	                                                    string middlePath_ = "", AssetBundleLoadedEvent assetBundleLoadedEvent_ = null)
	{
		// key and cahceKeyIdMain hold the same hash of bundleURL. The first indexes _EventsDic and
		// the second indexes _AssetBundleCache.
		int key = bundleURL.GetHashCode();
		
		string cacheKey = bundleURL;
		int cahceKeyIdMain = cacheKey.GetHashCode();

		WWW www = null;
		AssetBundle bundle = null;
		AssetBundle dependentBundle = null;

		//Find cache
		if (_AssetBundleCache.ContainsKey(cahceKeyIdMain))
		{
			//Return cache
			bundle = _AssetBundleCache[cahceKeyIdMain];

			ConnectResponceInfo info = new ConnectResponceInfo(ConnectResponceInfo.STATUS_CODE.OK, STATUS_MSG_OK,
				userInfo, bundleURL);
			// A bundle already in the session cache gets all its assets returned at once, with no
			// dependency loading and no download.
			DoCallback(key, assetBundleLoadedEvent_, bundle.LoadAllAssets(), info);
			yield break;
		}
		List<int> cacheKeyList = new List<int>();

		//Load dependencies
		if (AssetBundleManifest != null)
		{
			string assetBundlePath = string.Empty;
			// The manifest names bundles by relative path, for example "Effect/fx_a.unity3d", or
			// just "fx_a.unity3d" when there is no folder.
			if (string.IsNullOrEmpty(middlePath_))
			{
				assetBundlePath = string.Format("{0}{1}", assetName, BUNDLE_SUFFIX);
			}
			else
			{
				assetBundlePath = string.Format("{0}/{1}{2}", middlePath_, assetName, BUNDLE_SUFFIX);
			}
			string[] dependencies = AssetBundleManifest.GetAllDependencies(assetBundlePath);

			for (int i = 0; i < dependencies.Length; ++i)
			{
				string assetPath = dependencies[i];
				// A dependency path with a folder gets its first letter upper-cased; for example,
				// "effect/fx_b.unity3d" becomes "Effect/fx_b.unity3d", the capitalised form that
				// the KEY_ constants use.
				if (assetPath.Contains("/"))
				{
					char[] tmp = assetPath.ToCharArray();
					tmp[0] = System.Char.ToUpperInvariant(tmp[0]);
					assetPath = new string(tmp);
				}

				// Dependencies are keyed by the hash of their full URL, the same form as
				// cahceKeyIdMain, so a dependency loaded earlier in the session is skipped.
				string cahceKeyStr = string.Format("{0}{1}", FenvaTo.GameConfig.AssetHome, assetPath);
				int cahceKeyId = cahceKeyStr.GetHashCode();
				//Find cache
				if (_AssetBundleCache.ContainsKey(cahceKeyId))
				{
					continue;
				}
				//Load dependent
				yield return StartCoroutine(AssetBundleDownLoad(cahceKeyStr, assetPath, version, (WWW wwwInstance, string wwwAssetName) => {
					www = wwwInstance;
				}, string.Empty, string.Empty));
				// A dependency whose download failed is skipped, and the main bundle still loads.
				if (!string.IsNullOrEmpty(www.error))
				{
					www.Dispose();
					www = null;
					continue;
				}

				dependentBundle = www.assetBundle;

				//Load the asset
				AssetBundleRequest abr = dependentBundle.LoadAllAssetsAsync();
				// Waits until this dependency's assets have loaded before moving to the next
				// dependency.
				yield return abr;

				//Cache the asset
				cacheKeyList.Add(cahceKeyId);
				// cacheKeyList records only the dependencies this call added, so the cleanup at
				// the end never removes bundles cached by other loads.
				_AssetBundleCache.Add(cahceKeyId, dependentBundle);
			}
		}

		yield return StartCoroutine(AssetBundleDownLoad(cacheKey, assetName, version, (www_, wwwAssetName) => {
			www = www_;
		}, middlePath_, BUNDLE_SUFFIX));
		
		// Both failure branches report through LoadDummyData, which loads dataLossPath from
		// Resources when it is given and otherwise passes null.
		if(www == null){
			Debug.LogError(STATUS_MSG_WWW_NULL + " url: " + bundleURL);

			ConnectResponceInfo info = new ConnectResponceInfo(ConnectResponceInfo.STATUS_CODE.WWW_NULL, STATUS_MSG_WWW_NULL,
				userInfo, bundleURL);

			LoadDummyData(bundleURL, assetBundleLoadedEvent_, info, dataLossPath);
		} 
		else if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError(www.error + " url: " + www.url);

			ConnectResponceInfo info = new ConnectResponceInfo(ConnectResponceInfo.STATUS_CODE.BUNDLE_NOT_FOUND, STATUS_MSG_BUNDLE_NOT_FOUND,
				userInfo, bundleURL);

			LoadDummyData(bundleURL, assetBundleLoadedEvent_, info, dataLossPath);
		}
		else
		{
			try
			{
				bundle = www.assetBundle;//ダウンロードしてきたリソースをbadleオブジェクトに展開
			}
			catch (System.Exception e)
			{
				Debug.LogError(e);
			}
			if (bundle != null)
			{
				// Assets are loaded only when a callback or event is waiting. In every case the
				// bundle is then unloaded with false, so the assets already delivered survive.
				if (callback_ != null || _EventsDic.ContainsKey(key))
				{
					ConnectResponceInfo info = new ConnectResponceInfo(ConnectResponceInfo.STATUS_CODE.OK, STATUS_MSG_OK,//ロードリソースミスはない
					                                                   userInfo, bundleURL);
					// Without an object name, every asset is loaded and abr.asset is passed on.
					// With a name, only that asset of the given type is loaded.
					if (string.IsNullOrEmpty(bundleInObjectName))
					{
						AssetBundleRequest abr = bundle.LoadAllAssetsAsync();
						yield return abr;
						DoCallback(key, assetBundleLoadedEvent_, abr.asset, info);
					}
					else
					{
						AssetBundleRequest abr = bundle.LoadAssetAsync(bundleInObjectName, type);
						yield return abr;
						DoCallback(key, assetBundleLoadedEvent_, abr.asset, info);
					}
				}
				
				bundle.Unload(false);

			}
			else
			{
				//Ver.0.0.2 default loader 
				object res = null;
				if (!string.IsNullOrEmpty(dataLossPath))
				{
					res = Resources.Load(dataLossPath);
				}
				ConnectResponceInfo info = new ConnectResponceInfo(ConnectResponceInfo.STATUS_CODE.BUNDLE_NOT_FOUND, "[" + bundleURL + "]bundle not found", 
					userInfo, dataLossPath);
				// A download that produced no bundle falls back to the Resources path. It is
				// reported as BUNDLE_NOT_FOUND, with dataLossPath given as the URL.
				DoCallback(key, assetBundleLoadedEvent_, res, info);
			}
		}

		if (www != null)
		{
			www.Dispose();
		}

		//Not to Cache
		if (!_SessionEnabled)
		{
			// Outside a session, the dependencies this call cached are unloaded now, so the cache
			// only lasts between SessionStart and SessionClose.
			foreach(int cacheKey_ in cacheKeyList)
			{
				if (_AssetBundleCache.ContainsKey(cacheKey_))
				{
					_AssetBundleCache[cacheKey_].Unload(false);
					_AssetBundleCache.Remove(cacheKey_);
				}
			}
			cacheKeyList.Clear();
		}

		yield return null;
	}


	/// <summary>
	/// Empties only the small asset cache below; the bundle caches and the pool are left as they
	/// are.
	/// </summary>
	public static void ClearCache() {
		AssetCache.Clear();
	}

	/// <summary>
	/// A recent-use cache of 25 queue slots. Every use enqueues the key again, so one key can fill
	/// several slots, and its data is removed only when its last slot expires.
	/// </summary>
	private static class AssetCache {
		static readonly int CachaCount = 25;
		static Queue<string> cacheKeys = null;
		static Dictionary<string, Object> cacheDatas = new Dictionary<string, Object>();

		static AssetCache() {
			cacheKeys = new Queue<string>(CachaCount);
		}

		public static void Clear() {
			cacheKeys.Clear();
			cacheDatas.Clear();
		}

		public static void CacheData(string key, Object item) {
			// For example, with 25 slots full, adding "b" dequeues the oldest slot, say "a". The
			// data for "a" stays if "a" is still queued further back.
			if (cacheKeys.Count == CachaCount) {
				var expire = cacheKeys.Dequeue();
				if (!cacheKeys.Contains(expire)) {
					cacheDatas.Remove(expire);
				}
			}

			cacheKeys.Enqueue(key);
			cacheDatas[key] = item;
		}

		public static Object GetCacheData(string key) {
			// A hit counts as a fresh use by re-queuing the key, which can push out the oldest
			// slot.
			if (cacheKeys.Contains(key)) {
				var res = cacheDatas[key];
				CacheData(key, res);
				return res;
			}
			return null;
		}
	}
	
	/// <summary>
	/// This always removes the key from _EventsDic, which releases every WaitUntilLoad on it. A
	/// key that is not present is skipped.
	/// </summary>
	private static void DoCallback(int hashKey_, AssetBundleLoadedEvent assetBundleLoadedEvent_, object obj, ConnectResponceInfo info)
	{
		if (assetBundleLoadedEvent_ != null)
		{
			// An exception from a listener is caught and logged, so the _EventsDic entry below is
			// still removed and the waiters are released.
			try
			{
				Debug.Log("DoCallback: " + info.url);
				assetBundleLoadedEvent_.Invoke(obj, info);
				assetBundleLoadedEvent_.RemoveAllListeners();
			}
			catch (System.Exception e)
			{
				Debug.LogError(e);
				Debug.LogError("DoCallback failed: " + info.url);
			}
			
		}
		if (_EventsDic.ContainsKey(hashKey_))
		{
			_EventsDic[hashKey_].RemoveAllListeners();
			_EventsDic.Remove(hashKey_);
		}
	}
	
	/// <summary>
	/// Downloads the only in background.
	/// </summary>
	/// <param name="assetName">Asset name.</param>
	/// <param name="version">Version.</param>
	/// <param name="middleFilePath">Middle file path.</param>
	/// <param name="callback">Callback.</param>
	public static void DownloadOnlyInBackground(string assetName, int version, string middleFilePath = null, System.Action<WWW, string> callback = null)
	{
		if (string.IsNullOrEmpty(assetName))
		{
			return;
		}
		
		// assetbundle url
		string url;
		if (string.IsNullOrEmpty(middleFilePath))
		{
			url = FenvaTo.GameConfig.AssetHome + assetName + BUNDLE_SUFFIX;
		}
		else 
		{
			url = FenvaTo.GameConfig.AssetHome + middleFilePath + "/" + assetName + BUNDLE_SUFFIX;
		}

		bool alreadyRequested = false;
		// The id hashes the URL plus the version; for version 3 it hashes ".../meta_1.unity3d3". A
		// new version of the same name therefore counts as a new request.
		int id = (url + version).GetHashCode();
		alreadyRequested = _BackgroundKeys.Contains(id);
		// A repeat without a callback is dropped. A repeat with a callback is downloaded again at
		// once, outside the queue, so its callback still fires.
		if (alreadyRequested && callback == null)
		{
			// 既にリクエスト済みなら処理をスキップする。
			Debug.Log("Already requested download for: " + url);
			return;
		}
		else if (alreadyRequested && callback != null)
		{
			Instance.StartCoroutine(Instance.AssetBundleDownLoad(url, assetName, version, callback));
		}
		else
		{
			// Ids stay in _BackgroundKeys once added; nothing in this class removes them.
			_BackgroundKeys.Add(id);
			_BackgroundPool.Add(Instance.AssetBundleDownLoad(url, assetName, version, callback));
			_TotalCount ++;
			
			// Only one runner is started. _IsRunning stays true because BackgroundTaskRun loops
			// forever, so later requests just add to the pool.
			if (!_IsRunning) {
				_IsRunning = true;
				_FinishedCount = 0;
				Instance.StartCoroutine(Instance.BackgroundTaskRun());
			}
		}
	}
	/// <summary>
	/// Downloads the meta data in background.
	/// </summary>
	/// <returns>The download task.</returns>
	/// <param name="jsonResponse">Json response.</param>
	public static IEnumerator DownloadTask(IDictionary jsonResponse)
	{
		// Expects a "task_load" dictionary with an optional "meta" list of unit ids and an
		// optional "mspilot" list of names. Each meta id is cast to int and becomes a name such as
		// meta_12.
		IDictionary taskDic = jsonResponse["task_load"] as IDictionary;

		if(taskDic.Contains("meta"))
		{
			IList list = taskDic["meta"] as IList;
			int count = list.Count;

			for(int i=0; i<count; i++)
			{
				int unitIdInt = (int)list[i];
				string assetName = string.Format("meta_{0}", unitIdInt);

				// unitIdInt is declared inside the loop, so each callback captures its own id.
				// Because these requests carry a callback, a repeat runs again rather than being
				// skipped.
				DownloadOnlyInBackground(assetName, AssetBundleNameToVersion(assetName), KEY_META, ((www, assetName_) => {
					Instance.StartCoroutine(MobileSuitManager.BackgroundLoadMSTask(www, unitIdInt, assetName_));
				}));
			}
		}

		if(taskDic.Contains("mspilot"))
		{
			IList list = taskDic["mspilot"] as IList;
			int count = list.Count;

			for(int i=0; i<count; i++)
			{
				string assetName = list[i].ToString();

				DownloadOnlyInBackground(assetName, AssetBundleNameToVersion(assetName), KEY_PILOT);
			}
		}
		// All requests are queued synchronously; the coroutine itself only lasts one frame.
		yield return null;
	}

	/// <summary>
	/// Loads the asset async.
	/// </summary>
	/// <returns>The asset async.</returns>
	/// <param name="www">Www.</param>
	/// <param name="name">Name.</param>
	/// <param name="callback">Callback.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static IEnumerator LoadAssetAsync<T>(WWW www, string name, System.Action<AssetBundleRequest> callback = null) {
		// The WWW is owned here: after the callback, the bundle is unloaded with false and the WWW
		// is disposed, so callers must not use either afterwards. A missing bundle calls back with
		// null.
		AssetBundle bundle = www.assetBundle;
		if (bundle != null) {
			//Load the asset async
			AssetBundleRequest abr = bundle.LoadAssetAsync(name, typeof(T));
			yield return abr;

			if(callback!=null)
				callback.Invoke(abr);
		} else {
			if(callback!=null)
				callback.Invoke(null);
		}
		
		if (bundle != null)
			bundle.Unload(false);
		www.Dispose();
		yield return null;
	}

	/// <summary>
	/// バックグラウンドタスク処理
	/// </summary>
	/// <returns></returns>
	private IEnumerator BackgroundTaskRun()
	{
		bool isActive = true;

		// The runner never exits and runs tasks strictly one after another. When the pool empties
		// it waits one second; if the pool is still empty, it resets the counters and idles,
		// checking every frame for new tasks.
		while (true) {
			if (_BackgroundPool.Count > 0) {
				_CurrentTask = _BackgroundPool[0];
				_BackgroundPool.RemoveAt(0);
				yield return StartCoroutine(_CurrentTask);
				_FinishedCount ++;
				if (!isActive) { isActive = true; }
			} else if (isActive) {
				
				yield return new WaitForSeconds(1f);
				if(0 == _BackgroundPool.Count)
				{
					// The pool is empty at this point, so _TotalCount becomes 0.
					_TotalCount = _BackgroundPool.Count;
					_FinishedCount = 0;
					isActive = false;
				}
			}

			yield return null;
		}
	}

	/// <summary>
	/// Assets the bundle pre load object.
	/// </summary>
	/// <returns>The bundle pre load object.</returns>
	/// <param name="assetName">Asset name.</param>
	/// <param name="version">Version.</param>
	/// <param name="middleFilePath">Middle file path.</param>
	/// <param name="dataLossPath">Data loss path.</param>
	public static Coroutine AssetBundlePreLoadObject(string assetName, int version, string middleFilePath = null, string dataLossPath = null) {
		// An empty name returns null without starting anything.
		if (string.IsNullOrEmpty(assetName))
		{
			return null;
		}
		//PreLoad Start
		string url;
		if (string.IsNullOrEmpty(middleFilePath))
		{
			url = FenvaTo.GameConfig.AssetHome + assetName + BUNDLE_SUFFIX;
		}
		else
		{
			url = FenvaTo.GameConfig.AssetHome + middleFilePath + "/" + assetName + BUNDLE_SUFFIX;
		}
		// Unlike LoadCacheOrDownLoadObject, this path derives no folder from a type and registers
		// no event. Results go to bundlePoolDataDictionary for AssetBundleLoad.
		return Instance.StartCoroutine(Instance.AssetBundlePreLoadOrDownLoad(url, assetName, version, dataLossPath, middleFilePath));
	}

	private IEnumerator AssetBundleWait()
	{
		yield return null;
	}

	/// <summary>
	/// AssetBundleのダウンロード
	/// </summary>
	/// <param name="bundleURL"></param>
	/// <param name="assetName"></param>
	/// <param name="version"></param>
	/// <param name="callback"></param>
	/// <param name="middlePath_"></param>
	/// <param name="ext_"></param>
	/// <returns></returns>
	private IEnumerator AssetBundleDownLoad(string bundleURL, string assetName, int version, System.Action<WWW, string> callback = null, string middlePath_ = "", string ext_ = ".unity3d")
	{
		loadingCount ++;
		WWW www = null;
		Hash128 hash128 = new Hash128 ();
		// The name is lower-cased and joined to the lower-cased folder to form the manifest key;
		// for example, "Effect" and "Fx_A" give "effect/fx_a.unity3d".
		assetName = assetName.ToLower () + ext_;
		if (!string.IsNullOrEmpty(middlePath_)) {
			assetName = middlePath_.ToLower () + "/" + assetName;
		}
		if (AssetBundleManifest != null) {
			hash128 = AssetBundleManifest.GetAssetBundleHash (assetName);
		}
		Debug.Log ("bundleURL: " + bundleURL);
	
		// When the CRC map holds the manifest hash, the cache is keyed by that hash with a CRC
		// check. Otherwise, the integer version keys the cache.
		if (_CrcMap.ContainsKey(hash128))
		{
			try
			{
				www = WWW.LoadFromCacheOrDownload(bundleURL, hash128, _CrcMap[hash128]);
			}
			catch(System.Exception e)
			{
				Debug.LogWarning(e);
			}
		}
		else
		{
			try
			{
				www = WWW.LoadFromCacheOrDownload(bundleURL, version);
			}
			catch(System.Exception e)
			{
				Debug.LogWarning(e);
			}
		}
		// Progress goes into the shared CurrentProgress every frame. With several downloads
		// running at once, it shows whichever download updated last.
		while (!www.isDone) {
			CurrentProgress = www.progress;
			
			yield return null;
		}
		
		yield return www;
		CurrentProgress = 1f;

		if (callback != null) {
			// With a callback, the WWW is handed over and the callback side must dispose it;
			// without one, it is disposed here. The name passed on is the lower-cased manifest
			// key, not the original asset name.
			callback(www, assetName);
		} else {
			www.Dispose();
		}
		loadingCount --;
	}
	
	
	private IEnumerator AssetBundlePreLoadOrDownLoad(string bundleURL, string assetName, int version, string dataLossPath,  string middlePath_) {
		// This path uses the URL hash for both the cache lookup and the event lookup.
		int key = bundleURL.GetHashCode();
		
		// Get CACHE
		if (_AssetBundleCache.ContainsKey(key))
		{
			AssetBundle bundleCache = _AssetBundleCache[key];
			
			ConnectResponceInfo info = new ConnectResponceInfo(ConnectResponceInfo.STATUS_CODE.OK, STATUS_MSG_OK,//ロードリソースミスはない
			                                                   null, bundleURL);
			
			// A cache hit here passes no event, and the key was never added to _EventsDic by this
			// path, so DoCallback may not find the key there.
			Object[] cachedObjects = bundleCache.LoadAllAssets();
			if (!bundlePoolDataDictionary.ContainsKey(assetName))
			{
				// Only element 0 of LoadAllAssets is stored in the pool entry.
				bundlePoolDataDictionary.Add(assetName, new BundlePoolData(assetName, version, cachedObjects[0]));
			}
			DoCallback(key, null, cachedObjects , info);
			
			yield break;
		}
		
		
		// Already exist Dictionary
		if (bundlePoolDataDictionary.ContainsKey(assetName))
		{
			// A name that is already pooled is not downloaded again, even for a different version.
			yield break;
		}
		
		WWW www = null;
		yield return StartCoroutine(AssetBundleDownLoad(bundleURL, assetName, version, (www_, assetName_) => {
			www = www_;
		}, middlePath_, BUNDLE_SUFFIX));
		
		if(www == null){
			yield break;
		}
		
		// Checked again because another preload of the same name may have finished while this one
		// was downloading.
		if (!bundlePoolDataDictionary.ContainsKey(assetName))
		{
			AssetBundle bundle = null;
			bundle = www.assetBundle;
			if (bundle != null)
			{
				Object[] allObjects = bundle.LoadAllAssets();
				
				BundlePoolData bundlePoolData = new BundlePoolData(assetName, version, allObjects[0]);
				bundlePoolDataDictionary.Add(assetName, bundlePoolData);
				bundle.Unload(false);
			}
			else
			{
				// A download without a bundle stores the Resources fallback, or null, so the name
				// counts as pooled and is not retried.
				LoadDummy(assetName, dataLossPath, version);
			}
		}
		
		
		if (www != null)
		{
			www.Dispose();
		}
		
		yield return null;
	}

	/// <summary>
	/// AssetBundleにロード済みのリソースを
	/// キーを指定して取り出す
	/// </summary>
	/// <param name="assetName">アセット名</param>
	/// <returns>object</returns>
	public static object AssetBundleLoad(string assetName)
	{
		if (string.IsNullOrEmpty(assetName))
		{
			Debug.LogError("the assetName is null or empty!");
			return null;
		}
		
		if (bundlePoolDataDictionary.ContainsKey(assetName))
		{
			// The pooled object can be null when the fallback was used without a Resources path.
			return bundlePoolDataDictionary[assetName]._bundle;
		}
		Debug.LogError("AssetBundleLoad failed: assetName: " + assetName);
		return null;
	}
	
	private static void LoadDummy(string assetName, string dataLossPath, int version)
	{
		//Ver.0.0.2 default loader 
		object res = null;
		if (!string.IsNullOrEmpty(dataLossPath))
		{
			res = Resources.Load(dataLossPath);
		}
		if (!bundlePoolDataDictionary.ContainsKey(assetName))
		{
			BundlePoolData bundlePoolData = new BundlePoolData(assetName, version, res);
			bundlePoolDataDictionary.Add(assetName, bundlePoolData);
		}
	}
	
	private void LoadDummyData(string bundleURL, AssetBundleLoadedEvent assetBundleLoadedEvent_, ConnectResponceInfo userInfo_, string dataLossPath)
	{
		//Ver.0.0.2 default loader 
		object res = null;
		if (!string.IsNullOrEmpty(dataLossPath))
		{
			res = Resources.Load(dataLossPath);
		}
		
		// This hash must match the key that LoadCacheOrDownLoadObject registered, so that the
		// waiters on that URL are released.
		DoCallback(bundleURL.GetHashCode(), assetBundleLoadedEvent_, res, userInfo_);
	}

}
