/*
 * Builds and drives one unit's battle model from downloaded asset bundles. initObject stores the
 * parent and ids, then a chain of callbacks runs: metadata JSON is loaded, the model prefab is
 * instantiated under the parent, then textures and static effect objects are loaded one at a time
 * from queues built from that metadata. A failed metadata or model download falls back to a
 * bundled dummy. Dynamic effects are preloaded separately through loadAction into LoadData,
 * attached to named bone transforms by playAction, and removed again by stopAction. The three
 * public flags report which load stages have finished.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Common;
using MiniJSON;

// 20150128 作成
public class MobileSuitModel
{
    // ゲームオブジェクト
    public GameObject model = null;

    // 配置位置
    public string position = null;

	// ユーザーユニットステータス
	private long		userUnitId						= 0;
	// ユニットステータス
	private long		unitId							= 0;
	// パイロットステータス
	private long		pilotId							= 0;
	// 親オブジェクト
	private GameObject  parent							= null;
	// メタ情報
	private IDictionary metaInfo						= null;
	// アクション毎の静的オブジェクトリスト
	private Dictionary<string, GameObject>	actionObjectDictionary	= null;
	// アクション毎の静的オブジェクトリスト
	private Dictionary<string, IList>		staticObjectNameListDictionary	= null;
	// アクション毎の静的オブジェクトリスト
	private Dictionary<string, List<GameObject>>	staticObjectDictionary	= null;
	// メタ情報から取得した動的アセットリスト
	private IDictionary	dynamicAssetDictionary  = null;
	
	/// <summary>
	/// Set from metadata key AnimationType, or -1 when the key is absent; the lists below come from
	/// metadata and stay null when their key is missing or is not a list.
	/// </summary>
	private long		animationType						= 0;
	private IList		cameraAnimationList					= null;
	private IList		modelAnimationList					= null;
	private IList		modelZoomAnimationList				= null;
	private IList		deadCameraAnimationList				= null;
	private IList		damageAnimationList					= null;
	
	
	/// <summary>
	/// Dynamic effect prefabs keyed by action name. An entry is added only after a non-null load,
	/// so loadAction and LoadDynamicAsset use it to skip names already fetched, and playAction
	/// instantiates copies from it.
	/// </summary>
	private Dictionary<string, UnityEngine.Object> LoadData	= null;						// ロード確認用変数

	/// <summary>
	/// Invoked once per model load, right after texture and static loading have been started, so
	/// those stages may still be running; check the flags below for completion.
	/// </summary>
	UnityAction<MobileSuitModel> loadCallback				= null;						// ロード終了後に呼び出すコールバック

	/// <summary>
	/// Set when the model is instantiated, when the texture queue is drained and when the static
	/// queue is drained, respectively; no code here resets them on a reload.
	/// </summary>
	public bool	modelAssetLoadFlg							= false;					// モデル
	public bool	textureAssetLoadFlg							= false;					// テクスチャ
	public bool	effectAssetLoadFlg							= false;					// エフェクト


	
	public long GetUserUnitId()
	{
		return userUnitId;
	}
	
	/*==============================================================================*/
	// modelZoomアニメーション取得
	/* $brief アニメーション取得
	 * $param id
	 * $return アニメーション                                                            */
	/*==============================================================================*/
	public string getModelZoomAnimation(int id )
	{
		// Returns null when the list was not in metadata or the entry is null; a non-string entry
		// also yields null through the as cast. The other list getters below follow the same
		// pattern.
		if(null == modelZoomAnimationList || null == modelZoomAnimationList[id])
		{
			return null;
		}
		return modelZoomAnimationList[id] as string;
	}
	
	/*==============================================================================*/
	// damageアニメーション取得
	/* $brief アニメーション取得
	 * $param id
	 * $return アニメーション                                                            */
	/*==============================================================================*/
	public string getDamageAnimationList(int id )
	{
		if(null == damageAnimationList || null == damageAnimationList[id])
		{
			return null;
		}
		return damageAnimationList[id] as string;
	}

	/*==============================================================================*/
	// カメラアニメーション取得
	/* $brief アニメーション取得
	 * $param id
	 * $return アニメーション                                                            */
	/*==============================================================================*/
	public string getDeadCameraAnimationList(int id )
	{
		if(null == deadCameraAnimationList || null == deadCameraAnimationList[id])
		{
			return null;
		}
		return deadCameraAnimationList[id] as string;
	}
	
	/*==============================================================================*/
	// エフェクト用の情報取得                                                            */
	/*==============================================================================*/
	public IDictionary getStatusFileName()
	{
		// Action-name-to-asset-name map from metadata key DynamicAssetDictionary; loadAction and
		// LoadDynamicAsset read it to decide what to fetch.
		return dynamicAssetDictionary;
	}
	
	~MobileSuitModel()
	{
		// Clears the lookup tables and requests a full collection when this instance is finalized.
		LoadData.Clear();
		LoadData = null;
		
		actionObjectDictionary.Clear();
		actionObjectDictionary = null;
		staticObjectNameListDictionary.Clear();
		staticObjectNameListDictionary = null;
		staticObjectDictionary.Clear();
		staticObjectDictionary = null;
		System.GC.Collect();
	}

    public enum FORM : int
    {
        ACT = 0,
        POSE = 1,
        STANDBY = 2
    }
	
	/*==============================================================================*/
	//　外部から設定
	/* $brief 初期設定
	 * $param parent 親なるオブジェクト
	 * $param msData 機体情報
	 * $param callback_ ロード終了時のコールバック                                                            */
	/*==============================================================================*/
	public void initObject( GameObject parent, IDictionary msData, UnityAction<MobileSuitModel> callback_)
	{
		// Must be called first, because it creates the dictionaries that every later step reads.
		// The ids are parsed from msData values via ToString, so a missing key or a non-numeric
		// value throws before any load starts.
		this.loadCallback		= callback_;		// コールバック保存
		
		this.parent				= parent;												// 親が誰か記憶
		this.LoadData			= new Dictionary<string, UnityEngine.Object>();			// ロード確認用変数

		// ユーザーユニットステータス
		userUnitId	= long.Parse(msData["user_unit_id"].ToString());
		// ユニットステータス
		unitId		= long.Parse(msData["unit_id"].ToString());
		// パイロットステータス
		pilotId		= long.Parse(msData["pilot_id"].ToString());
		
		// Default label used in log output until ChangePosition replaces it.
		position = "backward";
		
		actionObjectDictionary		= new Dictionary<string, GameObject>();
		staticObjectNameListDictionary	= new Dictionary<string, IList>();
		staticObjectDictionary	= new Dictionary<string, List<GameObject>>();
		
		// Starts the load chain; e.g. a unitId of 105 requests the bundle named meta_105.
		LoadMetaData("meta_"+unitId);
	}


	/*==============================================================================*/
	// メタ情報を取得
	/* $brief メタ情報を取得                                                            */
	/*==============================================================================*/
	private void LoadMetaData(string metaDataName)
	{
		// The bundle name is also passed as user info; on completion LoadMetaData_CallBack
		// continues the chain.
		AssetManager.LoadCacheOrDownLoadObject(metaDataName,AssetManager.AssetBundleNameToVersion(metaDataName),typeof(TextAsset),new UnityAction<object,ConnectResponceInfo>(LoadMetaData_CallBack), metaDataName, null, "Dummy/Battle/texture_dummy");
	}

	private void LoadMetaData_CallBack(object obj, ConnectResponceInfo info)
	{
		if(info.statusCode != 0){
			Debug.LogWarning("---------- LoadMetaData_CallBack error ----------");
			Debug.LogWarning("    statusCode:" +	info.statusCode);
			Debug.LogWarning("    infoText:" +		info.infoText);
			
			// On any non-zero status the bundled dummy metadata is used instead, so the model load
			// below still runs.
			obj = Resources.Load("Dummy/Battle/meta_dummy", typeof(TextAsset));
		}

		TextAsset json = (TextAsset)obj;
		
		Debug.Log ("---------- LoadMetaData_CallBack ----------");
		Debug.Log(json.text);

		// Every key read below comes from this JSON; if it does not deserialize to a dictionary,
		// metaInfo is null and the indexing that follows throws.
		metaInfo = Json.Deserialize(json.text) as IDictionary;
		dynamicAssetDictionary		= metaInfo["DynamicAssetDictionary"] as IDictionary;
        if(metaInfo["AnimationType"] == null)
        {
            animationType = -1;
        }
        else
        {
            animationType = int.Parse(metaInfo["AnimationType"].ToString());
        }
		cameraAnimationList			= metaInfo["CameraAnimationList"] as IList;
		modelAnimationList			= metaInfo["ModelAnimationList"] as IList;
		modelZoomAnimationList		= metaInfo["ModelZoomAnimation"] as IList;
		damageAnimationList			= metaInfo["DamageAnimation"] as IList;
		deadCameraAnimationList     = metaInfo["DeadCameraAnimationList"] as IList;
		
		// Model loading reads metaInfo, so it is started only after the metadata has been parsed.
		LoadModelAsset();	// ロードが終わったらモデルデータをロード
	}
	
	
	
	// モデルデータをロード
	public void LoadModelAsset()
	{
		// コールバック内容を決定
		UnityAction<object,ConnectResponceInfo> Callback = delegate(object obj, ConnectResponceInfo info) {
		// A failed download falls back to the dummy model prefab, so the rest of the chain still
		// has a model to populate.
		if(info.statusCode != 0){
			Debug.LogWarning("---------- LaodModelAsset_CallBack error ----------");
			Debug.LogWarning("    statusCode:" +	info.statusCode);
			Debug.LogWarning("    infoText:" +		info.infoText);
			
			obj = Resources.Load("Dummy/Battle/ms_dummy", typeof(GameObject));
		}
		GameObject original = (GameObject)obj;

		// Destroying the previous instance and clearing the static cache lets LoadModelAsset be
		// called again to rebuild. The old static instances were parented under the old model, so
		// they must be recreated for the new one.
		UnityEngine.Object.Destroy(model);	// ロードし直したいので古いのはデストロイする
		staticObjectDictionary.Clear();

		model = GameObject.Instantiate(original);		
		model.transform.parent = parent.transform;
		model.transform.localPosition = Vector3.zero;
		model.transform.localRotation = Quaternion.Euler (0,0,0);
		model.transform.localScale = Vector3.one;

		// モデルオブジェクトの生成
		IList ModelOblectList = metaInfo["ModelOblectList"] as IList;
		IList TextureAssetList = metaInfo["TextureAssetList"] as IList;
		IList StaticAssetList = metaInfo["StaticAssetList"] as IList;		
		
		// Only the act entry is registered, so actionObjectDictionary and
		// staticObjectNameListDictionary only ever hold the act key; a standby child is removed
		// from the instance.
		foreach( IDictionary meta in ModelOblectList)
		{
			string actionName = meta["ActionName"] as string;
			if(actionName == "act")
			{
				actionObjectDictionary[actionName] = model.transform.Find(actionName).gameObject;

				IList _staticObjectNameList = meta["StaticObjectNameList"] as IList;
				staticObjectNameListDictionary[actionName] = _staticObjectNameList;
			}
			else if(actionName == "standby")
			{
				// スタンドバイアニメーションは今回使ってないので削除
				Transform trans = model.transform.Find("standby");
				if(trans != null)
				{
					UnityEngine.Object.Destroy(trans.gameObject);
				}
			}
		}
		
		// A null texture list becomes an empty queue, which LoadTextureAsset treats as already
		// finished.
		Queue tearureQueue;
		if(TextureAssetList == null)
		{
			tearureQueue = new Queue();		// 空のキュー
		}
		else
		{
			tearureQueue = new Queue(TextureAssetList);
		}

		Queue staticAssetQueue;
		if(StaticAssetList != null)
		{
			staticAssetQueue = new Queue(StaticAssetList);		// 静的アセットの数はもっと多い可能性はある
		}
		else
		{
			// A null static queue is accepted; LaodStaticAsset treats it as finished.
			staticAssetQueue = null;			// 静的アセットの数はもっと多い可能性はある
		}
		
		// Stage order is held by this queue of queues: the texture queue sits at the head, and
		// each stage dequeues its own queue before the next stage peeks.
		Queue<Queue> commonQueue = new Queue<Queue>();
		commonQueue.Enqueue(tearureQueue);	// 必ずテクスチャから
		commonQueue.Enqueue(staticAssetQueue);
		LoadTextureAsset(commonQueue	);
		
		// Only the model itself is guaranteed at this point; textures and static objects arrive
		// through their own callbacks.
		modelAssetLoadFlg = true;
		
		if(loadCallback != null)
		{
			loadCallback(this);
		}
		};	// Call back end


		// The callback closure captures this instance, so it works on the same parent, metaInfo
		// and dictionaries.
		string assetName = metaInfo["ModelAssetName"] as string;
		
		AssetManager.LoadCacheOrDownLoadObject(assetName,AssetManager.AssetBundleNameToVersion(assetName),typeof(GameObject),new UnityAction<object,ConnectResponceInfo>(Callback.Invoke), null, "Model", "Dummy/Battle/ms_dummy");
	}
	
	// テクスチャアセット
	private void LoadTextureAsset(Queue<Queue> queue)
	{
		Debug.Log ("LoadTextureAsset");
		// Peek, not Dequeue: the callback still needs this queue in order to remove the entry that
		// was just loaded.
		Queue textureQueue = queue.Peek();
		
		// An empty texture list hands straight over to static loading; static loading is started
		// before textureAssetLoadFlg is set.
		if(textureQueue == null||0 >= textureQueue.Count)
		{
			queue.Dequeue();
			// テクスチャの読み込みが終わったら読み込み完了フラグを建てる
			LaodStaticAsset(queue);
			textureAssetLoadFlg = true;
			return;
		}
		
		// Only the head entry is peeked and the callback dequeues it, so entries load strictly one
		// after another.
		IDictionary model = textureQueue.Peek() as IDictionary;
		string assetName = model["AssetName"] as string;
		// The whole queue of queues travels as user info so that the callback can continue the
		// chain.
		AssetManager.LoadCacheOrDownLoadObject(assetName,AssetManager.AssetBundleNameToVersion(assetName),typeof(Texture),new UnityAction<object,ConnectResponceInfo>(LoadTextureAsset_CallBack), queue, null, "Dummy/Battle/texture_dummy");
	}
	
	private void LoadTextureAsset_CallBack(object obj, ConnectResponceInfo info)
	{
		Queue<Queue> queue = info.userInfo as Queue<Queue>;
		
		if(info.statusCode != 0){
			Debug.LogWarning("---------- LoadTextureAsset_CallBack error ----------");
			Debug.LogWarning("    statusCode:" +	info.statusCode);
			Debug.LogWarning("    infoText:" +		info.infoText);
		}
		
		Texture texture = (Texture)obj;
		Queue textureQueue = queue.Peek();

		IDictionary PathArray = textureQueue.Dequeue() as IDictionary;
		IDictionary ObjectPathList = PathArray["ObjectPathList"] as IDictionary;

		//MEMO テクスチャの容量は一定よりでかいとまともに表示がされないので分割を考える必要があるかも
		if(texture != null && ObjectPathList != null)
		{
			// オブジェクト一つ一つにマテリアルをつける
			foreach( object Key in ObjectPathList.Keys)
			{
				// Keys are child paths under the model and values are material indices; e.g. an
				// entry of body/arm to 1 puts the texture on material 1 of that child's renderer.
				Transform objTransform = model.transform.Find((string)Key);
				if (objTransform != null)
				{
					Material[] mat = objTransform.gameObject.GetComponent<Renderer>().materials;
					var matNum = int.Parse(ObjectPathList[Key].ToString());
					mat[matNum].mainTexture = texture;
					string targetMatName = mat[matNum].name;
					foreach(Material material in mat)
					{
						// Other materials whose name occurs inside the target's name at index 1 or
						// later also get the texture; e.g. material body matches target arm_body
						// (index 4), while the target itself (index 0) does not.
						if(targetMatName.IndexOf(material.name) >= 1)
						{
							material.SetTexture(0,texture);
						}
					}				
				}
			}
		}
		texture = null;
		
		// Continues with the next texture, or, once the queue is empty, drops the texture queue
		// and moves on to static loading.
		if(0 < textureQueue.Count)
		{
			LoadTextureAsset(queue);
		}
		else
		{
			queue.Dequeue();
			// テクスチャの読み込みが終わったら読み込み完了フラグを建てる
			textureAssetLoadFlg = true;
			LaodStaticAsset(queue);
		}
		
		
		// デフォルトでアニメーションを再生する
		playAction("act",null);
	}
	
	// 静的アセットロード
	private void LaodStaticAsset(Queue<Queue> queue)
	{
		// Same peek-then-dequeue pattern as for textures; this stage's queue is at the head once
		// the texture queue has been removed.
		Queue staticAssetQueue = queue.Peek();
		if(staticAssetQueue == null || 0 >= staticAssetQueue.Count)
		{
			// 静的エフェクトの読み込みが終わったら読み込み完了フラグを建てる
			effectAssetLoadFlg = true;
			return;
		}
		IDictionary StaticAsset = staticAssetQueue.Peek() as IDictionary;
		string AssetName = StaticAsset["AssetName"] as string;
		AssetManager.LoadCacheOrDownLoadObject(AssetName,AssetManager.AssetBundleNameToVersion(AssetName),typeof(GameObject),new UnityAction<object,ConnectResponceInfo>(LaodStaticAsset_CallBack), queue, null, "Dummy/Battle/effect_dummy");
	}
	
	private void LaodStaticAsset_CallBack(object obj, ConnectResponceInfo info)
	{
		Queue<Queue> queue = info.userInfo as Queue<Queue>;
		
		if(info.statusCode != 0){
			Debug.LogWarning("---------- LaodStaticAsset_CallBack error ----------");
			Debug.LogWarning("    statusCode:" +	info.statusCode);
			Debug.LogWarning("    infoText:" +		info.infoText);
		}

		GameObject original = (GameObject)obj;
		
		Queue staticAssetQueue = queue.Peek();
		
		IDictionary StaticAsset  = staticAssetQueue.Dequeue() as IDictionary;
		
		IList objectNameList = StaticAsset["ObjectNameList"] as IList;
		
		if(original != null && objectNameList != null)
		{
			// オブジェクト名でアクションメタを走査する
			foreach(string objName in objectNameList)
			{
				// actにいくつ同じアセットを利用するのかを複数チェック
				int objNum = 0;
				// Counts the direct children of act with this name; e.g. three children named gun
				// give three instances. This relies on the act entry registered by LoadModelAsset.
				foreach(Transform objTransform in actionObjectDictionary["act"].transform)
				{
					if(objName == objTransform.name)
					{
						objNum++;
					}
				}
				
				// もしアセットが登録されていなければ静的オブジェクトを作成し登録する
				if(!staticObjectDictionary.ContainsKey(objName))
				{
					// 同じアセットを利用する数分、本体をinstantiateして保存していく
					List<GameObject> StaticObjectList = new List<GameObject>();
					for(int i = 0 ; i < objNum; i++)
					{
						GameObject staticObject = (GameObject)GameObject.Instantiate(original);
						if(staticObject == null)
						{
							Debug.LogError("instance is NULL");
						}
						if(model.transform.Find("objects") == null)
						{
							Debug.LogError("objects is NULL");
						}
						// Instances wait under the model's objects child until playAction moves
						// them onto act's matching children.
						staticObject.transform.parent = model.transform.Find("objects").gameObject.transform;
						
						StaticObjectList.Add(staticObject);
					}
					// アセットの登録
					staticObjectDictionary.Add(objName,StaticObjectList);
				}
			}
		}
		
		// Loops until the static queue is empty, then drops it and flags completion.
		if(0 < staticAssetQueue.Count)
		{
			LaodStaticAsset(queue);
		}
		else
		{
			queue.Dequeue();
			// 静的エフェクトの読み込みが終わったら読み込み完了フラグを建てる
			effectAssetLoadFlg = true;
		}
		
	}

	// 動的アセットを読み込み
	public void loadAction(string effectName)
	{
		// Wraps a single name so that both overloads share the same filtering.
		Queue<string> actionNameQueue = new Queue<string>();
		actionNameQueue.Enqueue(effectName);
		loadAction(actionNameQueue);
	}

	// 動的アセットを読み込み
	public void loadAction(Queue<string> actionNameQueue = null)
	{
		if(actionNameQueue != null && 1 <= actionNameQueue.Count)
		{
			Queue<string> LoadQueue = new Queue<string>();
			foreach(string actionName in actionNameQueue)
			{
				Debug.Log("エフェクトを事前ロード : [" + position + " : " + actionName + "]");
				// Only names that map to a non-empty asset name and are not yet in LoadData are
				// queued; e.g. a name mapped to an empty string is ignored.
				string ddd = dynamicAssetDictionary[actionName] as string;
				if(!string.IsNullOrEmpty(ddd))
				{
					if(!LoadData.ContainsKey(actionName))
					{
						Debug.Log(string.Format("メタに存在(NULL以外)しているのでロード対象に追加 : [{0} : {1}]", actionName, ddd));
						LoadQueue.Enqueue(actionName);
					}
				}
			}
			
			// Loading is handed off only when at least one name survived the filter.
			if(1 <= LoadQueue.Count)
			{
				// LoadDynamicAssetにぶん回す
				LoadDynamicAsset(LoadQueue);
			}
		}
	}
	
	// 動的アセット
	private void LoadDynamicAsset(Queue<string> actionNameQueue)
	{
		// 中身が無ければreturn
		if(actionNameQueue.Count <= 0)
		{
			return;
		}
		// The head stays queued during the download; LoadDynamicAsset_CallBack dequeues it, which
		// keeps loads sequential.
		string actionName = actionNameQueue.Peek();
		string AssetName = dynamicAssetDictionary[actionName] as string; 
		Debug.Log(string.Format("ロードしたいファイルを決定 : [{0} : {1}]", actionName, AssetName));
		
		// 既にロードされていなければ読み込む
		if(!LoadData.ContainsKey(actionName))
		{
			// ロード開始
			AssetManager.LoadCacheOrDownLoadObject(AssetName,AssetManager.AssetBundleNameToVersion(AssetName),typeof(GameObject),new UnityAction<object,ConnectResponceInfo>(LoadDynamicAsset_CallBack), actionNameQueue, null, "Dummy/Battle/effect_dummy");
		}
		else
		{
			// すでにロード済みの場合は次
			if(actionNameQueue.Count >= 1)
			{
				// Already loaded: drop this name and move on to the next one right away.
				actionNameQueue.Dequeue();
				LoadDynamicAsset(actionNameQueue);
			}
		}
	}

	private void LoadDynamicAsset_CallBack(object obj, ConnectResponceInfo info)
	{
		Queue<string> actionNameQueue = info.userInfo as Queue<string>;
		
		if(info.statusCode != 0){
			Debug.LogWarning("---------- LoadDynamicAsset_CallBack error ----------");
			Debug.LogWarning("    statusCode:" +	info.statusCode);
			Debug.LogWarning("    infoText:" +		info.infoText);
		}
		
		// Dequeued even on error so the chain keeps moving; only non-null results are stored, so a
		// failed name can be requested again later.
		string actionName = actionNameQueue.Dequeue();
		
		if(obj != null)
		{
			// すでにロードされていないかどうかチェック
			if(!LoadData.ContainsKey(actionName))
			{
				Debug.Log(string.Format("[{0}]が[{1}]エフェクトを追加",position, actionName));
				// Stored as the prefab; playAction instantiates copies and never removes the
				// entry.
				LoadData.Add(actionName, (UnityEngine.Object)obj);
			}
		}
		
		// アクションキューの中身がなくなるまで回す
		if(actionNameQueue.Count >= 1)
		{
			LoadDynamicAsset(actionNameQueue);
		}
	}
	
	/*==============================================================================*/
	// アニメーションを再生
	/* $brief 動的エフェクトを生成してアニメーションを再生する
	 * $param actionName ボーンのアニメと同字のアニメーションの名前
	 * $param actionNameQueue 生成する動的オブジェクト名                                                            */
	/*==============================================================================*/
	public void playAction(string actionName, Queue<string> actionNameQueue = null)
	{
		// バグ回避としてこれを呼んでますが重すぎる可能性あり
		Resources.UnloadUnusedAssets();
		// Hides every action before showing the requested one; an unknown action name leaves them
		// all hidden.
		ModelEnable();
		if(!actionObjectDictionary.ContainsKey(actionName))
		{
			return;
		}
		GameObject action = actionObjectDictionary[actionName];
		action.SetActive(true);

		// 一度g静的オブジェクトとの紐づけを解除する
		IList staticObjectList = staticObjectNameListDictionary[actionName];
		if(staticObjectList != null)
		{
			foreach(string staticObjectName in staticObjectList)
			{
				if(action.transform.Find(staticObjectName) != null)
				{
					foreach(Transform trans in action.transform)
					{
						if(trans.name == staticObjectName)
						{
							// すでにロードされていないかどうかチェック
							if(!staticObjectDictionary.ContainsKey(staticObjectName))
							{
								continue;
							}
							List<GameObject> staticObjectData = staticObjectDictionary[staticObjectName];
							foreach(GameObject staObj in staticObjectData)
							{
								// 初期化する
								if(staObj.transform.parent.parent.name != actionName)
								{
									staObj.transform.parent = trans;
									staObj.transform.localPosition = Vector3.zero;
									staObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
									staObj.transform.localScale = Vector3.one;
									// break keeps one instance per matching child.
									break;
								}
							}
						}
					}
				}
			}
		}
		
		if(null != actionNameQueue)
		{
			foreach(string dynamicObjectName in actionNameQueue)
			{
				Debug.Log(string.Format("動的オブジェクト生成フェーズ[{0}]",dynamicObjectName));
				// Only names preloaded through loadAction are instantiated; the others are logged
				// and skipped.
				if(LoadData.ContainsKey(dynamicObjectName))
				{
					// Find checks direct children only and serves as a gate; the search below then
					// covers every descendant, and one copy is attached to each transform with
					// that name.
					if(action.transform.Find(dynamicObjectName) != null)
					{
						Transform[] objTransforms = action.transform.GetComponentsInChildren<Transform>();
						foreach(Transform trans in objTransforms)
						{
							if(trans.gameObject.name == dynamicObjectName)
							{
								if(LoadData == null)
								{
									Debug.Log("LoadData is NULL");
									continue;
								}
								if(!LoadData.ContainsKey(dynamicObjectName))
								{
									Debug.Log("LoadData.ContainsKey[" + dynamicObjectName + "] is NULL");
									continue;
								}
								UnityEngine.Object original = LoadData[dynamicObjectName];
								if(original != null)
								{
									GameObject temp = UnityEngine.Object.Instantiate(original) as GameObject;
									if (temp != null) {
										temp.transform.parent		= trans;
										temp.transform.localPosition = Vector3.zero;
										temp.transform.localRotation = Quaternion.identity;
										temp.transform.localScale = Vector3.one;
									}
								}
							}
						}
					}
				}
				else
				{
					Debug.Log(string.Format("動的オブジェクト事前ロードされていません。[{0}:{1}]", position, dynamicObjectName));
				}
			}
		}
		
		action.SetActive(true);
	}

	// すべての表示オブジェクトを削除する
	public void stopAction(Queue<string> actionNameQueue = null)
	{
		// Works on the act object only, and returns at once if the first name is not a direct
		// child of act.
		if(actionNameQueue != null && 1 <= actionNameQueue.Count)
		{
			GameObject TargetObject = null;
			
			GameObject action = actionObjectDictionary["act"];
			if(action.transform.Find(actionNameQueue.Peek()) != null)
			{
				TargetObject = action;
			}
			else
			{
				// 見つからなければbreak
				return;
			}
			
			foreach(string destroyObjectName in actionNameQueue)
			{
				if(TargetObject.transform.Find(destroyObjectName) != null)
				{
					// The search runs over all of the model's descendants, not just act. For each
					// match it destroys only the direct children, which removes attached
					// instances, including static ones moved there by playAction, while the named
					// transform itself stays.
					Transform[] objTransforms = model.transform.GetComponentsInChildren<Transform>();
					foreach(Transform trans in objTransforms)
					{
						if(trans.gameObject.name == destroyObjectName)
						{
							Transform[] Transforms = trans.GetComponentsInChildren<Transform>();
							foreach(Transform t in Transforms)
							{
								if(t.gameObject.name != trans.gameObject.name)
								{
									if(t.parent == trans)
									{
										UnityEngine.Object.Destroy(t.gameObject);
									}
								}
							}
						}
					}
				}
			}
		}
	}
	
	// ボーンのアニメーションを無効にする（非アクティブ化する）
	public void ModelEnable()
	{
		// Deactivates every registered action object; playAction calls this before reactivating
		// the requested one.
		foreach(GameObject action in actionObjectDictionary.Values)
		{
			action.SetActive(false);
		}
	}
	
	/*==============================================================================*/
	// モデルローカル座標変更
	/* $brief モデルのローカル座標を変更
	 * $param position ローカル座標                                                            */
	/*==============================================================================*/
	public void ChangeModelLocalPosition(Vector3 position)
	{
		// Does nothing until the model has been instantiated.
		if(model == null) return;
		model.transform.localPosition = position;
	}

	/*==============================================================================*/
	public void ChangePosition(int replacePosition)
	{
		// e.g. 3 gives p3; within this class, the label only appears in log output.
		position = "p" + replacePosition;
	}
	
	/*==============================================================================*/
	// アニメーションタイプ取得
	/* $brief アニメーションタイプ取得
	 * $return アニメーションタイプ                                                            */
	/*==============================================================================*/
	public long getAnimationType()
	{
		return animationType;
	}
	/*==============================================================================*/
	// カメラアニメーション取得
	/* $brief アニメーション取得
	 * $param id
	 * $return アニメーション                                                            */
	/*==============================================================================*/
	public string getCameraAnimationList(int id)
	{
		if(null == cameraAnimationList || null == cameraAnimationList[id])
		{
			return null;
		}
		return cameraAnimationList[id] as string;
	}

	/*==============================================================================*/
	// モデルアニメーション取得
	/* $brief アニメーション取得
	 * $param id
	 * $return アニメーション                                                            */
	/*==============================================================================*/
	public string getModelAnimationList(int id)
	{
		if(null == modelAnimationList || null == modelAnimationList[id])
		{
			return null;
		}
		return modelAnimationList[id] as string;
	}
}
