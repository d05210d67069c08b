/*
 * Creates MSObject instances from parsed data, keeps them keyed by position for battle lookups,
 * and stashes them between battles so that a later creation with the same id can reuse one instead
 * of loading it anew. A per-id lock makes concurrent CreateMobileSuite coroutines for the same id
 * run one after another. The background tasks decode a JSON Meta from an asset bundle and cache it
 * under the hash of the asset name, with its sound events converted to AnimationEvents. They then
 * queue downloads of every referenced model, texture, animation and effect, one frame apart. The
 * pool variant also instantiates the model, seeds ObjectPoolManager with it and applies the
 * downloaded textures to its materials.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;
using Evmelio.Util;
using Evmelio.Common;
using Evmelio.DataModel.Battle;
using Evmelio.DataModel;
using Evmelio.Controller.Battle;
using Evmelio.Api;

namespace Evmelio.Manager.Battle
{
	public class MobileSuitManager : SingletonMonoBehaviour<MobileSuitManager> 
	{
		/// <summary>
		/// Both keys must exist in a Meta's SoundEffectEvent whenever it is not null, since
		/// ParseSoundEventData reads each one through the dictionary indexer.
		/// </summary>
		private static readonly string[] SE_EVENT_GROUPS = { "player", "enemy" };
		private const string STR_PLAYER       = "player";
		private const string STR_ENEMY        = "enemy";
		private const string STR_ASSET_NAME   = "AssetName";
		private const string STR_SOUND_START  = "sound_start";
		private const string STR_TIME         = "time";

		public enum FORM
		{
			ACT,
			POSE,
			STANDBY,
		}

		public static Dictionary<int, Meta>  MetaCache
		{
			get 
			{
				return _MetaCache;
			}
		}

		/// <summary>
		/// Keyed by the string hash of the meta asset name; the background tasks fill it once per
		/// key, and it is read back when CACHE_BATTLE_META is on.
		/// </summary>
		private static Dictionary<int, Meta> _MetaCache = new Dictionary<int, Meta>();
		/// <summary>
		/// Uses the same key as _MetaCache and holds each meta's sound events split into the player
		/// and enemy groups.
		/// </summary>
		private static Dictionary<int, Dictionary<string, AnimationEvent[]>> _MetaSoundEventCache = new Dictionary<int, Dictionary<string, AnimationEvent[]>>();

		/// <summary>
		/// Live suits of the current battle, keyed by their positionInt.
		/// </summary>
		private static Dictionary<int, MSObject> _MSDict        = new Dictionary<int, MSObject>();
		/// <summary>
		/// Extra position aliases added by MovePosition; these are consulted only when _MSDict has
		/// no entry for the position.
		/// </summary>
		private static Dictionary<int, MSObject> _MSPositionDict = new Dictionary<int, MSObject>();

		//--------------------------------------------------
		//  MSObject   
		//--------------------------------------------------
		private static List<MSObject> _MSCacheList    = new List<MSObject>(); 
		/// <summary>
		/// Scratch array that is used only while Save copies the dictionary values.
		/// </summary>
		private static MSObject[]     _MSCaches       = new MSObject[0];
		/// <summary>
		/// Number of leading entries in _MSCacheList that CheckMSCache searches; Init sets it to
		/// zero, which hides whatever the list still holds.
		/// </summary>
		private static int            _MSCacheListCount = 0;

		/// <summary>
		/// Ids whose creation is in progress.
		/// </summary>
		private static HashSet<int>        _locks = new HashSet<int>();
		/// <summary>
		/// Non-blocking try-lock: returns false if the key is held and otherwise takes it; callers
		/// poll it once per frame.
		/// </summary>
		public static bool Lock(int key) 
		{
			if(_locks.Contains(key)) 
			{
				return false;
			}
			_locks.Add(key);
			return true;
		}
		/// <summary>
		/// Removing a key that is not held does nothing.
		/// </summary>
		public static void Unlock(int key)
		{
			_locks.Remove(key);
		}

		//Regular Version (Primary Methord) : Load Model??Meta > Materials(Texture assets) >
		public static IEnumerator CreateMobileSuiteByCSV(string csvStr, Action<MSObject> callback = null) 
		{
			// Parses the CSV text into a fresh MobileSuitData and hands it to CreateMobileSuite,
			// finishing when that coroutine finishes.
			MobileSuitData msData = new MobileSuitData();
			msData.ParseCSV(csvStr);

			yield return CoroutineUtil.Start(MobileSuitManager.CreateMobileSuite(msData, callback));
		}

		public static IEnumerator CreateMobileSuite(MobileSuitData msData, Action<MSObject> callback = null) 
		{
			// The lock is per suit id, so a second request for the same id waits until the first
			// has added its object and released the key, while other ids proceed in parallel.
			int key = msData.idInt;
			while(!Lock(key))
			{
				yield return null;
			}

			// A suit kept by Save with the same id is taken out of the cache and refreshed with
			// the new data; otherwise a new object does a full load.
			MSObject ms = CheckMSCache(msData.idInt);

			if(ms != null) {
				yield return CoroutineUtil.Start(ms.UpdateData(msData));
			} else {
				ms = new MSObject();

				yield return CoroutineUtil.Start(ms.Init (msData, MSObject.LOAD_TYPE.ALL, false));
			}

			// Keyed by the position the object reports after loading; Add throws if that position
			// is already occupied, so Init or Save must clear the lookups between battles.
			_MSDict.Add(ms.positionInt, ms);

			// One frame passes before the lock is released and the callback runs.
			yield return null;

			Unlock(key);

			if(callback != null) {
				callback.Invoke(ms);
			}
		}

		public static void Init() 
		{
			_MSDict.Clear();
			_MSPositionDict.Clear();
			_MSCacheListCount = 0;
		}

		public static void Save() 
		{    
			// Moves every live suit into the reuse list (for example, three suits give a list of
			// three and a count of three), then empties both battle lookups so the next battle can
			// register positions again.
			int len = _MSDict.Values.Count;
			_MSCaches             = new MSObject[len];
			_MSDict.Values.CopyTo(_MSCaches, 0);
			_MSCacheList          = new List<MSObject>(_MSCaches);
			_MSCaches             = new MSObject[0];
			_MSCacheListCount     = len;

			_MSDict.Clear();
			_MSPositionDict.Clear();
		}

		public static void UnInit()
		{
			// Drops every cache, including meta and sound events; _MSCaches is left null and is
			// only rebuilt by the next Save.
			_MetaCache.Clear();
			_MetaSoundEventCache.Clear ();
			_MSDict.Clear();
			_MSPositionDict.Clear();
			_MSCacheList.Clear ();
			_MSCaches            = null;
			_MSCacheListCount = 0;
		}

		/// <summary>
		/// The hashMetaId must already be in the sound cache or the indexer throws; a missing
		/// player or enemy group yields an empty array.
		/// </summary>
		public static AnimationEvent[] GetSoundEventList(int hashMetaId, bool isPlayer = true) 
		{
			AnimationEvent[] aeList = new AnimationEvent[0];
			string s = isPlayer==true ? STR_PLAYER : STR_ENEMY;

			if(_MetaSoundEventCache[hashMetaId].ContainsKey(s)) 
			{
				aeList = _MetaSoundEventCache[hashMetaId][s];
			}

			return aeList;
		}

		/// <summary>
		/// Dictionary.Add throws on a key that is already present, so the background tasks check
		/// ContainsKey before calling this.
		/// </summary>
		public static void AddMetaCache(int hashMetaId, Meta metaInfo, Dictionary<string, AnimationEvent[]> animationEventDict) 
		{
			_MetaCache.Add(hashMetaId, metaInfo);
			_MetaSoundEventCache.Add(hashMetaId, animationEventDict);
		}

		/// <summary>
		/// Loads the meta TextAsset from the bundle and, once it arrives, starts
		/// BackgroundLoadMSAssetTask keyed by the hash of the asset name; the returned enumerator
		/// covers only the meta load, not the later downloads.
		/// </summary>
		public static IEnumerator BackgroundLoadMSTask(WWW www, int unitId, string assetName, Action<int, string> callback = null) 
		{
			return AssetManager.LoadAssetAsync<TextAsset>(www, assetName, (abreq) => 
			{
				int hashId = assetName.GetHashCode();
				CoroutineUtil.Start(MobileSuitManager.BackgroundLoadMSAssetTask(hashId, unitId, abreq, callback));
			});
		}

		/// <summary>
		/// Works like BackgroundLoadMSTask but hands off to BackgroundPoolMSAssetTask, whose
		/// callback receives the instantiated model.
		/// </summary>
		public static IEnumerator BackgroundPoolMSTask(WWW www, int unitId, string assetName, Action<int, GameObject> callback = null) 
		{
			return AssetManager.LoadAssetAsync<TextAsset>(www, assetName, (abreq) => 
			{
				int hashId = assetName.GetHashCode();
				CoroutineUtil.Start(MobileSuitManager.BackgroundPoolMSAssetTask(hashId, unitId, abreq, callback));
			});
		}

		/// <summary>
		/// Load Model??Meta > Materials(Texture assets) >
		/// </summary>
		/// <returns>The MS asset.</returns>
		/// <param name="abr">Abr.</param>
		public static IEnumerator BackgroundLoadMSAssetTask(int hashId, int unitId, AssetBundleRequest abreq, Action<int, string> callback) 
		{
			// Stays empty when abreq is null, so the callback then receives an empty model name.
			string modelAssetName = string.Empty;

			// With meta caching on and this meta already seen, nothing is downloaded again and
			// only the model name is returned.
			if(FenvaTo.GameConfig.CACHE_BATTLE_META && _MetaCache.ContainsKey(hashId))
			{
				Meta meta = _MetaCache[hashId];
				modelAssetName = meta.ModelAssetName;
			} 
			else if(abreq != null) 
			{
				// Get meta data from AssetBundle
				TextAsset metaData = abreq.asset as TextAsset;
				// TextureAssetList, StaticAssetList and DynamicAssetDictionary are read without
				// null checks, so the meta must supply them; both animation lists may be null.
				Meta metaInfo   = Utils.DecodeJson<Meta>(metaData.text);
				Dictionary<string, string> dynamicAssetDictionary = metaInfo.DynamicAssetDictionary;
				Dictionary<string, AnimationEvent[]> soundEventList = ParseSoundEventData (metaInfo);

				if(!_MetaCache.ContainsKey(hashId))
					AddMetaCache(hashId, metaInfo, soundEventList);

				// The model bundle download is queued first, followed by textures, camera and
				// model animations, static effects and dynamic effects, each queued without a
				// callback.
				modelAssetName           = metaInfo.ModelAssetName;
				TextureAsset[] textureAssetList	= metaInfo.TextureAssetList;
				StaticAsset[]  staticAssetList = metaInfo.StaticAssetList;
				string[]       cameraAnimationList = metaInfo.CameraAnimationList;
				string[]       modelAnimationList  = metaInfo.ModelAnimationList;

				// Load Model
				AssetManager.DownloadOnlyInBackground(modelAssetName, AssetManager.AssetBundleNameToVersion(modelAssetName), "Model", null);

				int count = textureAssetList.Length;

				// Load Materials (Textures)
				for(int i = 0; i < count; i++) {
					TextureAsset assetData = textureAssetList[i];

					string assetName = assetData.AssetName;

					AssetManager.DownloadOnlyInBackground(assetName, AssetManager.AssetBundleNameToVersion(assetName), "Texture", null);

					// Yielding one frame per queued download spreads the requests across frames;
					// the task does not wait for any of them to finish.
					yield return null;
				}

				// Load Animation : Camera Reflect
				if(cameraAnimationList != null) {
					count = cameraAnimationList.Length;
					for(int i = 0; i < count; i++) {
						string assetName = cameraAnimationList[i].ToString();

						AssetManager.DownloadOnlyInBackground(assetName, AssetManager.AssetBundleNameToVersion(assetName), "Animation", null);
						yield return null;
					}
				}

				// Load Animation : Model
				if(modelAnimationList != null) {
					count = modelAnimationList.Length;
					for(int i = 0; i < count; i++) {
						string assetName = modelAnimationList[i].ToString();

						AssetManager.DownloadOnlyInBackground(assetName, AssetManager.AssetBundleNameToVersion(assetName), "Animation", null);

						yield return null;
					}
				}


				// Load Effects
				count = staticAssetList.Length;
				for(int i = 0; i < count; i++) {
					StaticAsset assetData = staticAssetList[i];

					string assetName = assetData.AssetName;

					AssetManager.DownloadOnlyInBackground(assetName, AssetManager.AssetBundleNameToVersion(assetName), "Effect", null);

					yield return null;
				}

				count = dynamicAssetDictionary.Count;
				// Dynamic effects are taken from the dictionary values; the keys are not used
				// here.
				foreach(var assetData in dynamicAssetDictionary.Values) {
					string assetName = assetData.ToString();

					AssetManager.DownloadOnlyInBackground(assetName, AssetManager.AssetBundleNameToVersion(assetName), "Effect", null);

					yield return null;
				}
			} else {
				Debug.LogWarning("abr is null.: unitId: " + unitId);
			}

			// The callback runs on every path, including the cache hit and the null-request
			// warning.
			if(callback != null) {
				callback.Invoke(unitId, modelAssetName);
			}
		}

		/// <summary>
		/// Load Model??Meta > Materials(Texture assets) >
		/// </summary>
		/// <returns>The MS asset.</returns>
		/// <param name="abr">Abr.</param>
		public static IEnumerator BackgroundPoolMSAssetTask(int hashId, int unitId, AssetBundleRequest abreq, Action<int, GameObject> callback) 
		{
			string modelAssetName = string.Empty;
			// Stays null on the cache-hit path and when abreq is null, so the callback then
			// receives null.
			GameObject go = null;

			if(FenvaTo.GameConfig.CACHE_BATTLE_META && _MetaCache.ContainsKey(hashId))
			{
				Meta meta = _MetaCache[hashId];
				modelAssetName = meta.ModelAssetName;
			} 
			else if(abreq != null) 
			{
				// Get meta data from AssetBundle
				TextAsset metaData = abreq.asset as TextAsset;
				Meta metaInfo   = Utils.DecodeJson<Meta>(metaData.text);
				Dictionary<string, string> dynamicAssetDictionary = metaInfo.DynamicAssetDictionary;
				Dictionary<string, AnimationEvent[]> soundEventList = ParseSoundEventData (metaInfo);

				if(!_MetaCache.ContainsKey(hashId))
					AddMetaCache(hashId, metaInfo, soundEventList);

				modelAssetName           = metaInfo.ModelAssetName;
				TextureAsset[] textureAssetList	= metaInfo.TextureAssetList;
				StaticAsset[]  staticAssetList = metaInfo.StaticAssetList;
				string[]       cameraAnimationList = metaInfo.CameraAnimationList;
				string[]       modelAnimationList  = metaInfo.ModelAnimationList;

				// Load Model
				yield return AssetManager.LoadCacheOrDownLoadObject(modelAssetName, AssetManager.AssetBundleNameToVersion(modelAssetName), typeof(GameObject), (obj, info) => {
					// When the download fails, the local dummy prefab from Resources replaces the
					// model, so a pool is still built.
					if(info.statusCode != ConnectResponceInfo.STATUS_CODE.OK) {
						Debug.LogWarning("---------- LaodModelAsset_CallBack error ----------");
						Debug.LogWarning("    statusCode:" + info.statusCode);
						Debug.LogWarning("    infoText:" + info.infoText);
						obj = Resources.Load("Dummy/Battle/ms_dummy", typeof(GameObject)) as GameObject;
					}
					GameObject dummy = obj as GameObject;
				
					// This instance becomes the pool's original: InitPool with isClone true and a
					// count of 2 renames it with the suffix _0, parents it under the pool and adds
					// one clone to the idle list.
					go = Instantiate(dummy);
					ObjectPoolManager.InitPool (unitId, go, 2);
				}, null, "Model", "Dummy/Battle/ms_dummy");

				// Flag shared with each texture callback, so the loop waits for one texture bundle
				// before requesting the next.
				bool isLoading = true;

				int count = textureAssetList.Length;
				// Load Materials (Textures)
				for(int i = 0; i < count; i++) {
					isLoading = true;
					TextureAsset assetData = textureAssetList[i];
					string assetName = assetData.AssetName;

					AssetManager.DownloadOnlyInBackground(assetName, AssetManager.AssetBundleNameToVersion(assetName), "Texture", (www, name) => {
						// Applies the downloaded texture to go, the instance built in the model
						// callback, using this iteration's own assetData.
						CoroutineUtil.Start(LoadMSTextureAsset<Texture>(www, name, go, assetData));

						isLoading = false;
					});

					// Textures are fetched one at a time, each waiting until its download callback
					// has run.
					while(isLoading) {
						yield return null;
					}
				}

				// Load Animation : Camera Reflect
				if(cameraAnimationList != null) {
					count = cameraAnimationList.Length;
					for(int i = 0; i < count; i++) {
						string assetName = cameraAnimationList[i].ToString();

						AssetManager.DownloadOnlyInBackground(assetName, AssetManager.AssetBundleNameToVersion(assetName), "Animation", null);
						yield return null;
					}
				}

				// Load Animation : Model
				if(modelAnimationList != null) {
					count = modelAnimationList.Length;
					for(int i = 0; i < count; i++) {
						string assetName = modelAnimationList[i].ToString();

						AssetManager.DownloadOnlyInBackground(assetName, AssetManager.AssetBundleNameToVersion(assetName), "Animation", null);

						yield return null;
					}
				}


				// Load Effects
				count = staticAssetList.Length;
				for(int i = 0; i < count; i++) {
					StaticAsset assetData = staticAssetList[i];

					string assetName = assetData.AssetName;

					AssetManager.DownloadOnlyInBackground(assetName, AssetManager.AssetBundleNameToVersion(assetName), "Effect", null);

					yield return null;
				}

				count = dynamicAssetDictionary.Count;
				foreach(var assetData in dynamicAssetDictionary.Values) {
					string assetName = assetData.ToString();

					AssetManager.DownloadOnlyInBackground(assetName, AssetManager.AssetBundleNameToVersion(assetName), "Effect", null);

					yield return null;
				}
			}

			// The callback receives go once every download has been queued; applying textures may
			// still be running in its own coroutine.
			if(callback != null) {
				callback.Invoke(unitId, go);
			}

			yield return null;
		}

		/// <summary>
		/// Consumes the WWW: on an error it logs and disposes; otherwise it loads the named asset
		/// as T, applies it as a texture and unloads the bundle with false so the loaded texture
		/// stays usable.
		/// </summary>
		private static IEnumerator LoadMSTextureAsset<T>(WWW www, string name, GameObject model, TextureAsset assetData) 
		{
			if(!string.IsNullOrEmpty(www.error)) {
				Debug.LogError(string.Format("LoadMSTextureAsset: {0}, url: {1}", www.error, www.url));
				www.Dispose();
				yield break;
			}

			AssetBundle bundle = www.assetBundle;

			AssetBundleRequest abr = bundle.LoadAssetAsync(name, typeof(T));

			yield return abr;
		
			// If the asset is missing or is not a Texture, tex is null and SetupTextureToMaterial
			// returns without changes.
			Texture tex = abr.asset as Texture;
			Dictionary<string,int>  objectPathList =  assetData.ObjectPathList;
			SetupTextureToMaterial (model, tex, objectPathList);

			bundle.Unload(false);
			www.Dispose();
		}

		/// <summary>
		/// objectPathList maps a child path under model to the index of a material on that child's
		/// Renderer; paths that are not found are skipped, and a null texture or null map changes
		/// nothing.
		/// </summary>
		public static  void SetupTextureToMaterial(GameObject model,Texture texture , Dictionary<string,int> objectPathList)
		{
			if (texture == null) {
				return;
			}

			if (objectPathList != null) {
				Dictionary<string,int>.KeyCollection objectPathKeys = objectPathList.Keys;
				foreach (var objectPath in objectPathKeys) {
					Transform t = model.transform.Find (objectPath);
					if (t != null) {
						// sharedMaterials are edited, so the change lands on the material assets
						// themselves and shows on every renderer that uses them, including pooled
						// clones.
						Material[] materials = t.gameObject.GetComponent<Renderer> ().sharedMaterials;
						int index = objectPathList[objectPath];
						materials[index].mainTexture = texture;
						string tempPath = materials[index].name;
						foreach (Material material in materials) {
							// Other materials on the same renderer also get the texture when their
							// name occurs in the target material's name after its first character:
							// with target 'Arm_Body', 'Body' matches at index 4, while 'Arm_Body'
							// matches at 0 and is skipped, though it already has mainTexture set.
							if (tempPath.IndexOf (material.name) >= 1) {
								material.SetTexture (0, texture);
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Turns each player and enemy sound event into an AnimationEvent that calls sound_start
		/// with the sound's asset name at its time, so two player events become an array of two; a
		/// null SoundEffectEvent yields an empty dictionary.
		/// </summary>
		public static Dictionary<string, AnimationEvent[]> ParseSoundEventData(Meta metaDic) 
		{
			Dictionary<string, SoundEvent[]> seDict = metaDic.SoundEffectEvent;
			Dictionary<string, AnimationEvent[]> aeDict = new Dictionary<string, AnimationEvent[]>();

			if(seDict != null) 
			{
				int col = SE_EVENT_GROUPS.Length;

				for(int i = 0; i < col; i++) 
				{
					// Both groups must be present, since the indexer throws on a missing key.
					SoundEvent[] sList = seDict[SE_EVENT_GROUPS[i]];   


					int row = sList.Length;
					AnimationEvent[] ae = new AnimationEvent[row];

					for(int s = 0; s < row; s++) 
					{
						SoundEvent sData = sList[s];

						AnimationEvent e = new AnimationEvent();
						e.functionName  = STR_SOUND_START;
						e.stringParameter = sData.AssetName;
						e.time          = (float)sData.time;
						ae[s] = e;
					}

					aeDict.Add(SE_EVENT_GROUPS[i], ae);
				}
			}
			return aeDict;
		}

		//--------------------------------------------------
		//  MSObject
		//--------------------------------------------------
		public static MSObject GetCharacter3dControllerByPositionId(int positionId) 
		{
			// Live positions take precedence over MovePosition aliases; returns null when neither
			// has the position.
			if(_MSDict.ContainsKey(positionId)) 
			{
				return _MSDict[positionId];
			}

			if(_MSPositionDict.ContainsKey(positionId)) 
			{
				return _MSPositionDict[positionId];
			}

			return null;
		}

		public static MSObject[] GetCharacter3dControllersById(int[] ids)
		{
			// The result has one slot per id in the same order, with null where no suit is found.
			List<MSObject> cs = new List<MSObject>(ids.Length);

			foreach(var id in ids)
			{
				cs.Add(GetCharacter3dControllerByPositionId(id));
			}
			return cs.ToArray();
		}

		/// <summary>
		/// Instance counterpart of the array overload, so it has to be called through the singleton
		/// instance.
		/// </summary>
		public MSObject[] GetCharacter3dControllersById(List<int> ids)
		{
			List<MSObject> cs = new List<MSObject>(ids.Count);

			foreach(var id in ids)
			{
				cs.Add(GetCharacter3dControllerByPositionId(id));
			}
			return cs.ToArray();
		}

		public static MSObject[] GetCharacter3dControllersByParam0(int[] ids)
		{
			List<MSObject> cs = new List<MSObject>(ids.Length);
			// Searches only the live suits, not the position aliases; results are grouped in the
			// order of ids, and a repeated id repeats its matches.
			MSObject[] list_ = GetCharacter3dControllerList();

			foreach(var id in ids) {
				foreach(var kv in list_)
				{
					if(id == kv.param0) {
						cs.Add(kv);
					}
				}
			}
			return cs.ToArray();
		}

		public static MSObject[] GetCharacter3dControllerList()
		{
			// Returns a snapshot copy, so changing the array does not affect the lookup.
			MSObject[] list_ = new MSObject[_MSDict.Count];
			_MSDict.Values.CopyTo (list_, 0);
			return list_;
		}

		/// <summary>
		/// Switches the position.
		/// 戦闘中の交代用
		/// </summary>
		/// <param name="currentPositionId">Current position identifier.</param>
		/// <param name="nextPositionId">Next position identifier.</param>
		public static void SwitchPosition(int currentPositionId, int nextPositionId) 
		{
			// The occupant of the target position is dropped from the lookup first so the re-add
			// below cannot collide; that object is not destroyed.
			if(_MSDict.ContainsKey(nextPositionId)) {
				_MSDict.Remove(nextPositionId);
			}

			// The current position must resolve to a suit; otherwise ChangePosition is called on
			// null.
			MSObject c = GetCharacter3dControllerByPositionId (currentPositionId);

			c.ChangePosition(nextPositionId);

			_MSDict.Remove(currentPositionId);

			// Re-keyed under the position the object reports after ChangePosition, so switching 1
			// to 4 moves the suit from key 1 to key 4.
			_MSDict.Add(c.positionInt, c);
		}

		/// <summary>
		/// Moves the position.
		/// 戦闘終了後にキャラクタを戦闘場に再配置する用
		/// </summary>
		/// <param name="nextPositionId">Next position identifier.</param>
		/// <param name="currentPositionId">Current position identifier.</param>
		public static void MovePosition(int nextPositionId, int currentPositionId) 
		{
			// Adds an alias only and leaves the key in _MSDict as it is; Add throws if
			// nextPositionId already has an alias, until Init or Save clears them.
			MSObject c = GetCharacter3dControllerByPositionId (currentPositionId);

			_MSPositionDict.Add (nextPositionId, c);
		}

		/// <summary>
		/// Checks the MS cache.
		/// </summary>
		private static MSObject CheckMSCache(int msId) 
		{
			// Linear scan over the first _MSCacheListCount entries; a match is removed and the
			// count lowered, so each saved suit is reused at most once.
			int i = 0;
			MSObject cache_ = null;
			for(;i < _MSCacheListCount; i++)
			{
				var kv = _MSCacheList[i];
				if(kv.idInt == msId) { 
					cache_ = kv;
					_MSCacheList.RemoveAt(i);
					_MSCacheListCount--;
					break;
				}
			}
			return cache_;
		}
	}
}
