/*
 * Loads and drives one mobile suit's battle model. Init builds an empty root, reads the unit's
 * meta (from cache or by download), then loads the model and, if requested, the weapon and static
 * effects, and finally hands the model back to ObjectPoolManager under the unit id. Meta must come
 * first because the model and effect steps read metaInfo, and the effect steps depend on the act
 * and attack_weapon transforms that the model step finds. Later, ModelEnable spawns the pooled
 * model, PlayAction attaches pooled effects to named marker children, and ModelDisable or
 * StaticObjDictClear despawn them again. A progress ratio is built up across the load phases
 * through shared offset and weight fields.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using Evmelio.DataModel.Battle;
using Evmelio.Manager.Battle;
using Evmelio.Util;
using FenvaTo;

using BattleMSData = Evmelio.DataModel.Battle.MobileSuitData;

namespace Evmelio.Controller.Battle
{
	using ObjectPoolManager = Evmelio.Manager.Battle.ObjectPoolManager;

	public class MSObject
	{
		public enum FORM
		{
			ACT,
			POSE,
			STANDBY
		}

		/// <summary>
		/// Load phase currently running; each asset loader sets it on entry.
		/// </summary>
		public enum LOAD_STATE : byte
		{
			NONE		= 0,

			META		= 2,
			MODEL		= 4,
			TEXTURE		= 8,
			EFFECT_STATIC	= 16,
			EFFECT_DYNAMIC	= 32,
		}

		/// <summary>
		/// Bit flags selecting which asset groups Init loads. ALL (255) sets every bit, so it
		/// matches each single flag in HasObjectTypeByLoadType.
		/// </summary>
		public enum LOAD_TYPE : byte
		{
			NONE	= 0,
			MODEL	= 2,
			TEXTURE	= 4,
			EFFECT	= 8,
			ALL = 255,
		} 

		//汎用データ---------------
		protected Transform _modelT = null;//GameObject型では階層の移動が難しい
		protected Transform _objectsT = null;
		protected Transform _actT = null;
		protected Transform _attackWeaponT = null;//武器エフェクトの位置
		private string _hashMetaStr = null;
		private int _hashMetaId = 0;
		/// <summary>
		/// Action name to the GameObject that holds its marker children. Model actions all map to
		/// the act object. "attack_weapon" is stored with a null value and only marks the weapon
		/// effect as preloaded.
		/// </summary>
		private Dictionary<string,UnityEngine.GameObject> _actionObjDict = new Dictionary<string,UnityEngine.GameObject>();
		private Dictionary<string,string[]> _staticObjNameListDict = new Dictionary<string, string[]>();
		/// <summary>
		/// Asset hash to the static effect instances spawned by PlayAction and still out of the
		/// pool. ModelDisable and StaticObjDictClear despawn them and empty it.
		/// </summary>
		private Dictionary<int,Transform[]> _staticObjDict = new Dictionary<int, Transform[]>();

		//新方式
		private Dictionary<int,int> _staticHashDict = new Dictionary<int, int>();	// staticObjName hash vs staticAssetName hash
		private Dictionary<int,int> _staticCountDict = new Dictionary<int, int>();	// staticObjName hash vs same staticObjName count
		private UnityEngine.GameObject _goModel = null;

		/// <summary>
		/// Per-unit battle data. The public getters below read it, so it must be set, by the id
		/// constructor or by Init, before they are used.
		/// </summary>
		private BattleMSData _msData=null;

		//メタデータごときで使用する一部情報
		private string _strInitPosition = null;
		private string _strPosition = null;
		private int _positionInt = 0;
		private RangeType _rangeType = 0;
		private Dictionary<string,string> _dynamicAssetDict = new Dictionary<string, string>();

		//動的オブジェクト情報
		private UnityEngine.GameObject[] _dynamicObjects = new UnityEngine.GameObject[0];

		//ロードステータス
		private bool _modelAssetLoadFlg = false;
		private bool _textureAssetLoadFlg = false;
		private bool _effectAssetLoadFlg = false;

		//ロード進捗状況
		private float _loadProgressTotal = 0.0f;
		private LOAD_STATE _loadProgressState = 0;
		private float _loadProgressCurrentValue = 0.0f;
		private float _loadProgressMaxValue = 0.0f;
		/// <summary>
		/// Sum of the points of finished steps. Each step adds its share on top, so a step that
		/// completes at offset 100 with weight 100 leaves 200.
		/// </summary>
		private float _loadProgressOffsetValue = 0.0f;
		private float _progressApplyRate = 0.0f;
		private float _progressWeight = 0.0f;

		//メタ情報
		private Meta metaInfo = null;
		private int _animationType = 0;
		private string[] _cameraAnimationList;
		private string[] _modelAnimationList;

		//アニメーション情報
		private Animation[] _modelAnimations = null;
		private int _dynamicObjectNameHash = 0;
		
		//ロードタイプ
		private LOAD_TYPE _loadType = 0;
		
		
		public MSObject()
		{
			
		}

		/// <summary>
		/// Fixes the load type to MODEL|TEXTURE. Init then ignores its loadType argument unless
		/// isForceType is true.
		/// </summary>
		public MSObject(int msId)
		{
			_msData = new BattleMSData(msId);
			_loadType = LOAD_TYPE.MODEL | LOAD_TYPE.TEXTURE;
		}

		//データ
		public string hashMetaStr { get { return _hashMetaStr; } }		
		public int hashMetaId { get { return _hashMetaId; } }
		public UnityEngine.GameObject goModel { get { return _goModel; } }
		public int idInt { get { return _msData.idInt; } }
		public string strInitPosition { get { return _strInitPosition; } }
		public string strPosition { get { return _strPosition; } }
		public int param0 { get { return _msData.param0; } }
		public long nowHp { get { return _msData.nowHp; } }
		public long maxHp { get { return _msData.maxHp; } }
		public string id { get { return _msData.id; } }
		public string msName { get { return _msData.msName; } }
		public string hasPilot { get { return _msData.hasPilot; } }
		public int attackSe { get { return _msData.attackSe; } }
		public bool isFriend { get { return _msData.isFriend; } }
		public int positionInt { get { return _positionInt; } }
		public RangeType rangeType { get { return _msData.warriorType; } }
		public bool modelAssetLoadFlg { get { return _modelAssetLoadFlg; } }
		public bool textureAssetLoadFlg { get { return _textureAssetLoadFlg; } }
		public bool effectAssetLoadFlg { get { return _effectAssetLoadFlg; } }
		public float loadProgress { get { return _loadProgressTotal; } }

		/// <summary>
		/// True only when every bit of targetLoadType is set in loadType. For example,
		/// MODEL|TEXTURE (6) checked against MODEL (2) gives 6 &amp; 2 = 2, so the result is true.
		/// </summary>
		private bool HasObjectTypeByLoadType(LOAD_TYPE loadType,LOAD_TYPE targetLoadType){
			bool result = false;
			if((loadType & targetLoadType) == targetLoadType){
				result = true;
			}
			return result;
		}
    
		public IEnumerator Init(BattleMSData msData =  null,LOAD_TYPE loadType = LOAD_TYPE.ALL, bool isForceType = false)
		{
			if(msData != null)
			{
				_msData = msData;
			}
			// A load type already chosen by the constructor is kept unless the caller forces a new
			// one.
			if(_loadType == LOAD_TYPE.NONE || isForceType)
			{
				_loadType = loadType;
			}
			// With 3D display off nothing is loaded, but meta is still read and progress is still
			// set up.
			if(BattleSequenceManager.Display3d == false)
			{
				_loadType = MSObject.LOAD_TYPE.NONE;
			}


			// Placeholder root. The child objects of a downloaded model are moved under it. When a
			// pooled copy exists, LoadModelAssetAsync destroys it and uses the copy instead.
			_goModel = new GameObject("ms_" + _msData.id);
			_modelT = _goModel.transform;
			PrepareProgress(_loadType);

			ParseData(_msData);
			
			// Must finish before the model and effect steps, which read metaInfo.
			yield return CoroutineUtil.Start(LoadMetaDataAsync(_hashMetaStr));
			
			if(HasObjectTypeByLoadType(_loadType,MSObject.LOAD_TYPE.MODEL) && !modelAssetLoadFlg)
			{
				yield return CoroutineUtil.Start(LoadModelAssetAsync());
			}
			// The effect steps use _actT and _attackWeaponT found by the model step, so EFFECT
			// without MODEL in the same call has no transforms to work on.
			if(HasObjectTypeByLoadType(_loadType,MSObject.LOAD_TYPE.EFFECT) && !effectAssetLoadFlg)
			{
				yield return CoroutineUtil.Start(LoadDynamicAssetAsync());
				yield return CoroutineUtil.Start(LoadStaticAssetAsync());
			}

			// Marks every group as loaded, so a later Init on this object skips the model and
			// effect steps. The model then goes back to the pool, and ModelEnable must be called
			// to show it.
			_modelAssetLoadFlg = _textureAssetLoadFlg = _effectAssetLoadFlg = true;
			ObjectPoolManager.Despawn(idInt, _modelT);

			_goModel = null;
			_modelT = null;
		}
		
		/// <summary>
		/// 初期化はせず、データだけを更新する
		/// </summary>
		public IEnumerator UpdateData(BattleMSData msData)
		{
			_msData = msData;
			_strInitPosition = _msData.strPosition;
			_strPosition = _msData.strPosition;
			_positionInt = _msData.positionInt;
			yield return null;
		}

		/// <summary>
		/// Each selected group (model, texture, effect) adds 100 points to the maximum, with a
		/// floor of 100. For example, ALL gives 300, MODEL|TEXTURE gives 200, and NONE gives 100.
		/// This keeps the ratio in UpdateProgress from dividing by zero.
		/// </summary>
		private void PrepareProgress(LOAD_TYPE loadType = LOAD_TYPE.ALL)
		{
			_loadProgressState = MSObject.LOAD_STATE.NONE;
			_loadProgressTotal = 0;
			_loadProgressCurrentValue = 0;
			_loadProgressMaxValue = 0;
			_loadProgressOffsetValue = 0;
			_progressApplyRate = 1;
			_progressWeight = 100;

			if(HasObjectTypeByLoadType(loadType,MSObject.LOAD_TYPE.MODEL)){
				_loadProgressMaxValue += _progressWeight;
			}
			if(HasObjectTypeByLoadType(loadType,MSObject.LOAD_TYPE.TEXTURE)){
				_loadProgressMaxValue += _progressWeight;
			}
			if(HasObjectTypeByLoadType(loadType,MSObject.LOAD_TYPE.EFFECT)){
				_loadProgressMaxValue += _progressWeight;
			}
			
			_loadProgressMaxValue = Mathf.Max(_loadProgressMaxValue, _progressWeight);

			CoroutineUtil.Start(UpdateProgress());
		}

		/// <summary>
		/// Runs on its own coroutine and ends only once the ratio reaches 1.
		/// </summary>
		IEnumerator UpdateProgress()
		{
			while(_loadProgressTotal < 1.0f)
			{
				_loadProgressTotal = (_loadProgressCurrentValue / _loadProgressMaxValue);
				yield return null;
			}
		}

		/// <summary>
		/// Resets the shared AssetManager progress. Until the caller stops this coroutine, it maps
		/// each frame's 0–1 download progress into the current step's share. For example, 0.5 × 100
		/// × 1 + offset 100 gives 150.
		/// </summary>
		IEnumerator CheckAssetManagerProgress()
		{
			AssetManager.CurrentProgress = 0;

			while(AssetManager.CurrentProgress < 1)
			{
				_loadProgressCurrentValue = (AssetManager.CurrentProgress * _progressWeight * _progressApplyRate) + _loadProgressOffsetValue;
				yield return null;
			}
		}
    
		void ParseData(BattleMSData msData)
		{
			_hashMetaStr = "meta_" + msData.id;
			// Key for MobileSuitManager.MetaCache, so units with the same id share one parsed
			// Meta.
			_hashMetaId = _hashMetaStr.GetHashCode();
			_strInitPosition = _msData.strPosition;
			_strPosition = _msData.strPosition;
			_positionInt = _msData.positionInt;
		}
		
		IEnumerator LoadMetaDataAsync(string metaDataName)
		{
			// A cache hit skips the download and reuses the sound events stored when the entry was
			// added.
			if(GameConfig.CACHE_BATTLE_META && MobileSuitManager.MetaCache.ContainsKey(_hashMetaId) == true)
			{
				metaInfo = MobileSuitManager.MetaCache[_hashMetaId];
				_dynamicAssetDict = metaInfo.DynamicAssetDictionary;
				_animationType = metaInfo.AnimationType == null?-1:int.Parse(metaInfo.AnimationType);
				_cameraAnimationList = metaInfo.CameraAnimationList;
                _modelAnimationList = metaInfo.ModelAnimationList;
			}
			else
			{
				// LoadMetaDataDone receives the result and fills metaInfo.
				yield return AssetManager.LoadCacheOrDownLoadObject(metaDataName, AssetManager.AssetBundleNameToVersion(metaDataName), typeof(TextAsset), new UnityEngine.Events.UnityAction<object, ConnectResponceInfo>(LoadMetaDataDone), metaDataName, null, "Dummy/Battle/meta_dummy");
			}
		}

		private void LoadMetaDataDone(object obj, ConnectResponceInfo info){
			// On a failed load, the meta_dummy TextAsset from Resources is parsed instead, so
			// metaInfo is still filled.
			if ((int)info.statusCode != 0) {
				Debug.LogWarning("---------- LoadMetaData_CallBack error ----------");
				Debug.LogWarning("    statusCode:" + info.statusCode);
				Debug.LogWarning("    infoText:" + info.infoText);
				string filePath = "Dummy/Battle/meta_dummy";
				obj = Resources.Load(filePath, typeof(TextAsset));
			}
			TextAsset textAsset = obj as TextAsset;
			metaInfo = Api.Utils.DecodeJson<Meta>(textAsset.text);
			_dynamicAssetDict = metaInfo.DynamicAssetDictionary;
			// A missing AnimationType becomes -1. A non-numeric value makes int.Parse throw.
			_animationType = metaInfo.AnimationType == null?-1:int.Parse(metaInfo.AnimationType);
			
			Dictionary<string,AnimationEvent[]> soundEventList = MobileSuitManager.ParseSoundEventData(metaInfo);
			
			if(GameConfig.CACHE_BATTLE_META)
			{
				MobileSuitManager.AddMetaCache(_hashMetaId, metaInfo, soundEventList);
			}

			_cameraAnimationList = metaInfo.CameraAnimationList;
			_modelAnimationList = metaInfo.ModelAnimationList;
		}

		/// <summary>
		/// Public entry for loading the model alone. metaInfo must already be loaded.
		/// </summary>
		public IEnumerator LoadModelAsset()
		{
			yield return CoroutineUtil.Start(LoadModelAssetAsync());
		}

		private IEnumerator LoadModelAssetAsync()
		{
			_loadProgressState = MSObject.LOAD_STATE.MODEL;
			_progressApplyRate = 1;

			// With game-object caching on and a pool for this unit id, a pooled copy replaces the
			// placeholder root and no download happens.
			if(GameConfig.CACHE_BATTLE_GAMEOBJECT && ObjectPoolManager.TransformCache.ContainsKey(_msData.idInt) == true)
			{
				UnityEngine.Object.Destroy(_goModel);

				_modelT = ObjectPoolManager.Spawn(_msData.idInt);
				_goModel = _modelT.gameObject;
			}
			else
			{
				string ModelAssetName = metaInfo.ModelAssetName.ToLower();
				Debug.Log("LoadModelAssetAsync");
				// Tracks download progress only for the duration of the load and is stopped right
				// after it.
				IEnumerator ie = CheckAssetManagerProgress();
				CoroutineUtil.Start(ie);
				yield return AssetManager.LoadCacheOrDownLoadObject(ModelAssetName, AssetManager.AssetBundleNameToVersion(ModelAssetName), typeof(UnityEngine.GameObject), new UnityEngine.Events.UnityAction<object, ConnectResponceInfo>(OnModelLoaded), null, "Model", "Dummy/Battle/ms_dummy");
				CoroutineUtil.Stop(ie);
			}
			// Finishing the model step always adds a full 100 points and moves the offset to that
			// total.
			_loadProgressCurrentValue = _progressWeight + _loadProgressOffsetValue;
			_loadProgressOffsetValue = _loadProgressCurrentValue;

			_actT = _modelT.Find("act");
			_objectsT = _modelT.Find("objects");
			// Throws if the model has no "act" child, since _actT would then be null.
			_attackWeaponT = _actT.Find("attack_weapon");
			// Some models name the container "object" instead of "objects".
			if(_objectsT == null)
			{
				_objectsT = _modelT.Find("object");
			}

			foreach(ModelObject modelObject in metaInfo.ModelOblectList)
			{
				string actionName = modelObject.ActionName;
				// A "standby" entry is not registered as an action. Any child of that name is
				// removed from the model; Destroy takes effect at the end of the frame.
				if(actionName == "standby")
				{
					Transform tf = _goModel.transform.Find("standby");
					if(tf != null)
					{
						Debug.Log("destroy standby gameobject.: " + _goModel.name);
						UnityEngine.Object.Destroy(tf.gameObject);
					}
					continue;
				}
				string[] staticObjNameList = modelObject.StaticObjectNameList;
				// Every other action uses the single act object as the parent of its marker
				// children.
				_actionObjDict[actionName] = _actT.gameObject;
				_staticObjNameListDict[actionName] = staticObjNameList;
			}
			
			_actT.gameObject.SetActive(true);
	
			// Includes inactive children. Each clip is set to time 0, sampled to apply the first
			// pose, then stopped, so the model shows its start pose until PlayCurrentState.
			_modelAnimations = _actT.GetComponentsInChildren<Animation>(true);
			foreach(Animation anim in _modelAnimations)
			{
				anim.enabled = true;
				foreach(AnimationState state in anim)
				{
					anim[state.name].normalizedTime = 0;
				}
				anim.Rewind();
				anim.Sample();
				anim.Stop();
			}
			yield return null;
		}

		private void OnModelLoaded(object obj, ConnectResponceInfo info){
			// On a failed download, the ms_dummy prefab from Resources is used, so a model still
			// appears.
			if ((int)info.statusCode != 0) {
				Debug.LogWarning("---------- LaodModelAsset_CallBack error ----------");
				Debug.LogWarning("    statusCode:" + info.statusCode);
				Debug.LogWarning("    infoText:" + info.infoText);
				string filePath = "Dummy/Battle/ms_dummy";
				obj = Resources.Load(filePath, typeof(GameObject));
			}
			GameObject resource = obj as GameObject;
			GameObject spawn = UnityEngine.Object.Instantiate(resource) as GameObject;
			int childCount = spawn.transform.childCount;
			// Reparenting removes the child from spawn, so index 0 always holds the next one. With
			// 3 children the loop takes child 0 three times.
			for(int i=0; i<childCount; i++)
			{
				Transform tf = spawn.transform.GetChild(0);
				tf.SetParent(_modelT);
				tf.transform.localPosition = Vector3.zero;
			}

			// Only the empty instance shell remains here, and it is discarded.
			UnityEngine.Object.Destroy(spawn);

			//Addition: CacheInGame
			if(GameConfig.CACHE_BATTLE_GAMEOBJECT)
			{
				// The pool is seeded with the filled placeholder root under the unit id. Init and
				// ModelDisable later despawn it into this pool, and ModelEnable spawns it from
				// there.
				ObjectPoolManager.InitPool(_msData.idInt, _goModel, 1, true);
			}
		}

		private IEnumerator LoadModelTextureAssetAsync()
		{
			_loadProgressState = MSObject.LOAD_STATE.TEXTURE;
			// Each texture counts for an equal part of one 100-point step. With 4 textures, each
			// adds 25.
			_progressApplyRate = 1.0f / metaInfo.TextureAssetList.Length;

			foreach(TextureAsset textureAsset in metaInfo.TextureAssetList)
			{
				string assetName = textureAsset.AssetName.ToLower();
				// Textures are shared through BattleController by lowercase-name hash. A pooled
				// texture skips the download.
				Texture texture = BattleController.GetTexture(assetName.GetHashCode());
				if(texture == null)
				{
					IEnumerator ie = CheckAssetManagerProgress();
					CoroutineUtil.Start(ie);
					yield return AssetManager.LoadCacheOrDownLoadObject(assetName, AssetManager.AssetBundleNameToVersion(assetName), typeof(Texture), new UnityEngine.Events.UnityAction<object, ConnectResponceInfo>(OnModelTextureLoaded), textureAsset, null, "Dummy/Battle/texture_dummy");
					CoroutineUtil.Stop(ie);
				}
				_loadProgressCurrentValue = ((_progressWeight * _progressApplyRate)) + _loadProgressOffsetValue;
				_loadProgressOffsetValue = _loadProgressCurrentValue;

				MobileSuitManager.SetupTextureToMaterial(_goModel, texture, textureAsset.ObjectPathList);
			}
			yield return null;
		}

		private void OnModelTextureLoaded(object obj, ConnectResponceInfo info){
			if ((int)info.statusCode != 0) {
				Debug.LogWarning("---------- LoadTextureAsset_CallBack error ----------");
				Debug.LogWarning("    statusCode:" + info.statusCode);
				Debug.LogWarning("    infoText:" + info.infoText);
				return;
			}
			// userInfo carries the TextureAsset passed to LoadCacheOrDownLoadObject.
			TextureAsset textureAsset = info.userInfo as TextureAsset;
			
			Texture resource = obj as Texture;
			if(resource == null)
			{
				Debug.LogWarning("OnModelTextureLoaded: _texture is null.");
				return;
			}
			
			// Pooled under the hash of the name as written in the meta, not its lowercased form.
			BattleController.PoolTexture(textureAsset.AssetName.GetHashCode(), resource);
		}

		private IEnumerator LoadStaticAssetAsync()
		{
			_loadProgressState = MSObject.LOAD_STATE.EFFECT_STATIC;
			_progressApplyRate = _loadProgressMaxValue / metaInfo.StaticAssetList.Length;

			foreach(StaticAsset staticAsset in metaInfo.StaticAssetList)
			{
				string assetName = staticAsset.AssetName.ToLower();
				
				int assetNameHash = assetName.GetHashCode();
				// Waits one frame at a time until this unit holds the per-asset lock. This keeps
				// two units from loading or resizing the same pool at the same time.
				while(!MobileSuitManager.Lock(assetNameHash))
				{
					yield return null;
				}
				
				// Another unit has already created this pool. This unit only records its marker
				// names and counts, and grows the pool if it needs more instances.
				if(ObjectPoolManager.ContainsKey(assetNameHash))//if Static Object has been loaded already
				{
					int staticCount = BuildStaticAssetInfo(staticAsset);
					
					if(staticCount > ObjectPoolManager.Count(assetNameHash))
					{
						ObjectPoolManager.Resize(assetNameHash, staticCount);
					}
					
					_loadProgressCurrentValue = ((_progressWeight * _progressApplyRate)) + _loadProgressOffsetValue;
					_loadProgressOffsetValue = _loadProgressCurrentValue;
					
					// The lock is released in both branches. A yield between Lock and Unlock that
					// never resumes would leave the asset locked for other units.
					MobileSuitManager.Unlock(assetNameHash);
				}
				else
				{
					IEnumerator ie = CheckAssetManagerProgress();
					CoroutineUtil.Start(ie);
					yield return AssetManager.LoadCacheOrDownLoadObject(assetName, AssetManager.AssetBundleNameToVersion(assetName), typeof(GameObject), new UnityEngine.Events.UnityAction<object, ConnectResponceInfo>(OnLoadStaticAssetDone), staticAsset, null, "Dummy/Battle/effect_dummy");
					CoroutineUtil.Stop(ie);
					_loadProgressCurrentValue = ((_progressWeight * _progressApplyRate)) + _loadProgressOffsetValue;
					_loadProgressOffsetValue = _loadProgressCurrentValue;

					MobileSuitManager.Unlock(assetNameHash);
				}
			}

			yield return null;
		}

		/// <summary>
		/// Counts, for each object name the asset lists, the direct children of _actT with that
		/// name, and records the name→asset hash and per-name count. Returns the sum. For example,
		/// act children beam, beam, shield with list [beam, shield] give 2 + 1 = 3. Dictionary.Add
		/// throws on a repeated name, so each name may be recorded only once per unit.
		/// </summary>
		private int BuildStaticAssetInfo(StaticAsset staticAsset)
		{
			string[] staticObjectNameList = staticAsset.ObjectNameList;
			
			int hash = staticAsset.AssetName.GetHashCode();
			
			int count = 0;
			
			foreach(string staticObjName in staticObjectNameList)
			{
				int staticObjCount = 0;
				
				int hashName = staticObjName.GetHashCode();
				
				foreach(Transform tfName in _actT)
				{
					if(staticObjName == tfName.name)
					{
						staticObjCount += 1;
					}
				}
				
				
				_staticHashDict.Add(hashName, hash);
				_staticCountDict.Add(hashName, staticObjCount);
				
				count += staticObjCount;
			}
			
			return count;
		}

		/// <summary>
		/// Runs in the download callback and creates the pool with one instance per matching
		/// marker. If no marker matches (count 0) or nothing loaded, no pool is created.
		/// </summary>
		private void OnLoadStaticAssetDone(object obj, ConnectResponceInfo info)
		{
			StaticAsset asset = info.userInfo as StaticAsset;
			int hash = asset.AssetName.GetHashCode();
			
			GameObject resource = obj as GameObject;
			
			if(resource != null)
			{
				int count = BuildStaticAssetInfo(asset);
				if(count == 0)
				{
					return;
				}
				ObjectPoolManager.InitPool(hash, resource, count, false);
			}
		}

		/// <summary>
		/// Starts the weapon effect load without returning the coroutine, so the caller can't wait
		/// for it.
		/// </summary>
		public void LoadAction(string actionName)
		{
			CoroutineUtil.Start(LoadDynamicAssetAsync());
		}

		private IEnumerator LoadActionAsync()
		{
			yield return null;
		}

		/// <summary>
		/// Only the "attack_weapon" entry of the meta's dynamic asset list is loaded.
		/// </summary>
		private IEnumerator LoadDynamicAssetAsync()
		{
			_loadProgressState = MSObject.LOAD_STATE.EFFECT_DYNAMIC;
			_progressApplyRate = 1;
			
			// No weapon effect listed: the step still reports its 100 points before leaving.
			if(_dynamicAssetDict.ContainsKey("attack_weapon") == false)
			{
				_loadProgressCurrentValue = _progressWeight + _loadProgressOffsetValue;
				yield break;
			}
			
			string dynamicObjectName = _dynamicAssetDict["attack_weapon"];
			
			_dynamicObjectNameHash = dynamicObjectName.GetHashCode();
			
			while(!MobileSuitManager.Lock(_dynamicObjectNameHash))
			{
				yield return null;
			}
			
			// The pool already exists, so this unit only marks the action as available.
			if(ObjectPoolManager.ContainsKey(_dynamicObjectNameHash))
			{
				if(_actionObjDict.ContainsKey("attack_weapon") == false)
				{
					_actionObjDict.Add("attack_weapon", null);
				}
				_loadProgressCurrentValue = _progressWeight + _loadProgressOffsetValue;
			}
			else
			{
				IEnumerator ie = CheckAssetManagerProgress();
				CoroutineUtil.Start(ie);
				yield return AssetManager.LoadCacheOrDownLoadObject(dynamicObjectName, AssetManager.AssetBundleNameToVersion(dynamicObjectName), typeof(GameObject), new UnityEngine.Events.UnityAction<object, ConnectResponceInfo>(OnLoadDynamicAssetDone), "attack_weapon", null, "Dummy/Battle/effect_dummy");
				CoroutineUtil.Stop(ie);
				_loadProgressCurrentValue = _progressWeight + _loadProgressOffsetValue;
				_loadProgressOffsetValue = _loadProgressCurrentValue;
			}

			MobileSuitManager.Unlock(_dynamicObjectNameHash);
		}

		/// <summary>
		/// Runs only for the first unit to load this effect. It builds one instance under
		/// attack_weapon with a reset local transform, and seeds a 10-instance pool from it.
		/// </summary>
		private void OnLoadDynamicAssetDone(object obj, ConnectResponceInfo info)
		{	
			string actionName = info.userInfo as string;
			if(!_actionObjDict.ContainsKey(actionName))
			{
				UnityEngine.Object resource = obj as UnityEngine.Object;
				if(resource == null)
				{
					return;
				}
				
				//Addition: CacheInGame
				UnityEngine.Object spawn = UnityEngine.Object.Instantiate(resource);
				GameObject effectObj = spawn as GameObject;

				TrailRenderer[] trailRenderers = effectObj.GetComponentsInChildren<TrailRenderer>(true);

				foreach(TrailRenderer trailRenderer in trailRenderers)
				{
					// Stops Unity from destroying pooled instances once their trails stop
					// emitting.
					trailRenderer.autodestruct = false;
				}

				Transform returnTransform = effectObj.transform;
				returnTransform.parent = _attackWeaponT;
				returnTransform.localPosition = Vector3.zero;
				returnTransform.localRotation = Quaternion.identity;
				returnTransform.localScale = Vector3.one;
		
				ObjectPoolManager.InitPool(_dynamicObjectNameHash, effectObj, 10, true);

				// The template instance goes straight back into the pool and waits there until
				// PlayAction spawns it.
				ObjectPoolManager.Despawn(_dynamicObjectNameHash, returnTransform);

				_actionObjDict.Add(actionName, null);
			}
		}

		/// <summary>
		/// Restarts every model animation from its first frame. Time is set to 0 after Play because
		/// Play can continue a clip from its current time.
		/// </summary>
		public void PlayCurrentState()
		{
			foreach(Animation anim in _modelAnimations)
			{
				anim.Rewind();
				anim.Sample();
				anim.Play();
				foreach(AnimationState state in anim)
				{
					anim[state.name].normalizedTime = 0;
				}
			}
		}

		/// <summary>
		/// Same as the overload above, but also sets the playback speed of every clip.
		/// </summary>
		public void PlayCurrentState(float speed)
		{
			foreach(Animation anim in _modelAnimations)
			{
				anim.Rewind();
				anim.Sample();
				anim.Play();
				foreach(AnimationState state in anim)
				{
					anim[state.name].speed = speed;
					anim[state.name].normalizedTime = 0;
				}
			}
		}

		/// <summary>
		/// Spawns the pooled static effects for this action onto the act object's same-named marker
		/// children. It then spawns the weapon effect on every descendant named after each queued
		/// action that was preloaded. Unknown actions do nothing.
		/// </summary>
		public void PlayAction(string actionName, Queue<string> actionNameQueue = null)
		{
			if(!_actionObjDict.ContainsKey(actionName))
			{
				return;
			}
			
			UnityEngine.GameObject actionObj = _actionObjDict[actionName];
			
			string[] staticObjNameList = _staticObjNameListDict[actionName];
			if(staticObjNameList != null)
			{
				foreach(string staticObjName in staticObjNameList)
				{
					int staticObjNameHash = staticObjName.GetHashCode();
					
					// Names whose asset never loaded, or that had no markers, were not recorded
					// and are skipped.
					if(!_staticHashDict.ContainsKey(staticObjNameHash))
					{
						continue;
					}
					
					int hash = _staticHashDict[staticObjNameHash];
					int count = _staticCountDict[staticObjNameHash];
					
					List<Transform> staticTransforms = new List<Transform>();
					
					if(actionObj.transform.Find(staticObjName) != null)
					{
						foreach(Transform srcStatictf in actionObj.transform)
						{
							if(srcStatictf.name == staticObjName)
							{
								// One pooled instance per marker. If the pool returns nothing, the
								// remaining markers for this name are skipped.
								Transform staticObj = ObjectPoolManager.Spawn(hash);
								
								if(staticObj == null)
								{
									Debug.LogError("staticObj is null: " + staticObjName);
									break;
								}
								
								for(int i = 0; i < count; i++)
								{
									// Reads the grandparent of the spawned instance, so the pooled
									// instance must have a parent that itself has a parent.
									if(staticObj.transform.parent.parent.name != actionName)
									{
										//Addition: for play kame-ha/black hole
										staticObj.transform.parent = srcStatictf;
										staticObj.transform.localPosition = Vector3.zero;
										staticObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
										staticObj.transform.localScale = Vector3.one;
										
										// Clears trail points left from the previous use, so no
										// streak is drawn from the old position to the marker.
										TrailRenderer[] tr = staticObj.GetComponentsInChildren<TrailRenderer>();
										foreach(TrailRenderer trail in tr)
										{
											trail.Clear();
										}
										
										//Return Static Object To ObjectPoolManager
										staticTransforms.Add(staticObj);
										
										break;
									}
								}
							}
						}
					}
					
					// New instances are added to those already out for this asset, so a repeated
					// PlayAction before ModelDisable keeps all of them tracked for despawn.
					if(_staticObjDict.ContainsKey(hash))
					{
						staticTransforms.AddRange(_staticObjDict[hash]);
						_staticObjDict[hash] = staticTransforms.ToArray();
					}
					else
					{
						_staticObjDict.Add(hash, staticTransforms.ToArray());
					}
				}
			}
			
			if(actionNameQueue != null)
			{
				foreach(string actionNameMoving in actionNameQueue)
				{
					Debug.Log(string.Format("動的オブジェクト生成フェーズ[{0}]", actionNameMoving));
					// A key in _actionObjDict means the weapon effect pool was prepared by the
					// dynamic load.
					if(_actionObjDict.ContainsKey(actionNameMoving))
					{
						Transform tfDynamicObj = actionObj.transform.Find(actionNameMoving);
						if(tfDynamicObj != null)
						{
							// Includes the act object itself and all its descendants, so markers
							// at any depth get an effect.
							Transform[] dynamicObjects = actionObj.transform.GetComponentsInChildren<Transform>();
							
							List<GameObject> tmpDynamicObjects = new List<GameObject>();
							
							foreach(Transform dynamicObject in dynamicObjects)
							{
								if(dynamicObject.gameObject.name == actionNameMoving)
								{
									Transform t = ObjectPoolManager.Spawn(_dynamicObjectNameHash);
									if(t != null)
									{
										GameObject returnObject = t.gameObject;
										
										returnObject.transform.parent = dynamicObject;
										returnObject.transform.localPosition = Vector3.zero;
										returnObject.transform.localRotation = Quaternion.identity;
										returnObject.transform.localScale = Vector3.one;
										
										Animation[] anims = t.GetComponentsInChildren<Animation>(true);
										foreach(Animation anim in anims)
										{
											anim.Rewind();
											anim.Sample();
											anim.Play();
											foreach(AnimationState state in anim)
											{
												anim[state.name].normalizedTime = 0;
											}
										}
										returnObject.SetActive(true);

										tmpDynamicObjects.Add(t.gameObject);
									}
								}
							}
							// Replaces the tracked list, so instances from an earlier queued
							// action that were not stopped are no longer tracked.
							_dynamicObjects = tmpDynamicObjects.ToArray();
						}
					}
					else
					{
						Debug.Log(string.Format("動的オブジェクト事前ロードされていません。[{0}:{1}]", _msData.strPosition, actionNameMoving));
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the weapon effect instances to their pool and forgets them, leaving them active.
		/// </summary>
		public void StopAction()
		{
			if(_dynamicObjects.Length > 0)
			{
				for(int i=0; i<_dynamicObjects.Length; i++)
				{
					GameObject dynamicObject = _dynamicObjects[i];
					ObjectPoolManager.Despawn(_dynamicObjectNameHash, dynamicObject.transform);
				}
				_dynamicObjects = new GameObject[0];
			}
		}
		
		/// <summary>
		/// Like StopAction, but also deactivates each instance after despawning it.
		/// </summary>
		public void DisableDynamicObjects()
		{
			if(_dynamicObjects.Length > 0)
			{
				for(int i=0; i<_dynamicObjects.Length; i++)
				{
					GameObject dynamicObject = _dynamicObjects[i];
					ObjectPoolManager.Despawn(_dynamicObjectNameHash, dynamicObject.transform);
					dynamicObject.gameObject.SetActive(false);
				}
				_dynamicObjects = new GameObject[0];
			}
		}
		
		/// <summary>
		/// ModelDisable already despawns the model and clears _modelT when present, so the check
		/// below only covers a null model.
		/// </summary>
		public void OnAttackFinished()
		{
			ModelDisable();
			if(_modelT != null)
			{
				ObjectPoolManager.Despawn(_msData.idInt, _modelT);
			}
			_goModel = null;
			_modelT = null;
		}
		
		/// <summary>
		/// Requires the model to be in the pool under the unit id, as Init leaves it. The optional
		/// parent resets the local transform, so the model sits at the parent's origin.
		/// </summary>
		public void ModelEnable(Transform parent = null)
		{
			_modelT = ObjectPoolManager.Spawn(_msData.idInt);
			_goModel = _modelT.gameObject;
			
			if(parent != null)
			{
				_modelT.SetParent(parent);
				_modelT.localPosition = Vector3.zero;
				_modelT.localRotation = Quaternion.Euler(0,0,0);
				_modelT.localScale = Vector3.one;
			}
		}
		
		/// <summary>
		/// Returns static effects, then weapon effects, then the model to their pools. Effects go
		/// first because they are parented inside the model.
		/// </summary>
		public void ModelDisable()
		{
			if(_staticObjDict.Count > 0)
			{
				foreach(KeyValuePair<int, Transform[]> staticDic in _staticObjDict)
				{
					int hash = staticDic.Key;
					
					Transform[] tfs = staticDic.Value;
					foreach(Transform tf in tfs)
					{
						ObjectPoolManager.Despawn(hash, tf);
					}
				}
				_staticObjDict.Clear();
			}
			DisableDynamicObjects();
			
			if(_modelT != null)
			{
				ObjectPoolManager.Despawn(idInt, _modelT);
				_goModel = null;
				_modelT = null;
			}
		}
		
		/// <summary>
		/// Same effect cleanup as ModelDisable, but the model stays spawned.
		/// </summary>
		public void StaticObjDictClear()
		{
			if(_staticObjDict.Count > 0)
			{
				foreach(KeyValuePair<int, Transform[]> staticDic in _staticObjDict)
				{
					int hash = staticDic.Key;
					
					Transform[] tfs = staticDic.Value;
					foreach(Transform tf in tfs)
					{
						ObjectPoolManager.Despawn(hash, tf);
					}
				}
				_staticObjDict.Clear();
			}
			DisableDynamicObjects();
		}
		
		public void ChangeModelLocalPosition(Vector3 position)
		{
			// Does nothing while the model is in the pool.
			if(_goModel == null) return;
			_goModel.transform.localPosition = position;
		}
		
		/// <summary>
		/// Changes only the current position; strInitPosition keeps the value from the data.
		/// </summary>
		public void ChangePosition(int replacePosition)
		{
			_strPosition = replacePosition.ToString();
			_positionInt = replacePosition;
		}
		/// <summary>
		/// Returns -1 when the meta had no AnimationType.
		/// </summary>
		public long getAnimationType()
		{
			return _animationType;
		}
		/// <summary>
		/// Returns the lowercase entry, or null when no list or no entry exists. An id outside the
		/// array throws.
		/// </summary>
		public string GetCameraAnimationList(int id)
		{
			if(_cameraAnimationList == null || _cameraAnimationList[id] == null) return null;
			return _cameraAnimationList[id].ToLower();
		}
		public string GetModelAnimationList(int id)
		{
			if(_modelAnimationList == null || _modelAnimationList[id] == null) return null;
			return _modelAnimationList[id].ToLower();
		}
        /// <summary>
        /// Returns the live dictionary taken from the meta, not a copy.
        /// </summary>
        public IDictionary GetDynamicAssetDictionary()
        {
            return _dynamicAssetDict;
        }
	}
}
