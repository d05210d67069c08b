/*
 * Holds one battle unit's parameters and its model, and loads everything the unit needs from asset
 * bundles described by a JSON meta file. initObject parses a "position:csv" string and then
 * LoadMetaData reads the meta info, either from four static caches keyed by the hash of "meta_"+id
 * or by download; SetMetaInfo then fills the animation lists and runs the constructor's callback.
 * LoadModelAsset, which needs that meta info, spawns the model from a pool or instantiates it,
 * then chains texture loading into static effect loading through a queue of two queues, each step
 * started from the previous load's callback and raising one of three flags when done. loadAction
 * preloads dynamic effect prefabs into LoadData one at a time, and playAction later activates the
 * "act" object, moves the static effect instances under it and instantiates the preloaded dynamic
 * ones. The static Background* coroutines parse and cache meta info ahead of time and start
 * background downloads, or build a pool of the model.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// オブジェクトMS.
/// </summary>
public class ObjectMS {

    ////////////////////////////////////////
    // 変数宣言
    ////////////////////////////////////////
    #region usable Variables
    public string hashMetaStr;       // メタ情報ファイル名(将来的にはパス名に変更予定)
    /// <summary>
    /// Hash of hashMetaStr; it is the key into all four static meta caches, so units with the same
    /// id share one parsed meta.
    /// </summary>
    public int hashMetaId;       // メタ情報ファイル名(将来的にはパス名に変更予定)
    public GameObject model;            // モデルGameObject
    public Transform modelT;            // モデルTransform
    public int idInt;                   // MS番号
    /// <summary>
    /// Form "p&lt;number&gt;"; everything after the first character is parsed as positionInt in
    /// initObject.
    /// </summary>
    public string position;             // 照合番号
    public int param_0;                                  // 責め方
    public int now_hp;                                   // HP残量(パーセンテージ)
    public int max_hp;                                   // HP最大値(パーセンテージ)
    public string id;               // モデル＆エフェクト番号(５桁）
    public string name;                               // ユニット名（半角英数字１５文字）
    public string param_5;                    // 用途未定
    public string param_6;                              // 弾ダメージのヒット数
    public int effect_pos_x;                            // ボスエフェクト 出現座標（x軸）
    public int effect_pos_y;                            // ボスエフェクト 出現座標（y軸)
    public int arm_type;                                // アームタイプ（０：腕はずし無し、１：腕あり、２：腕なしのみボス演出あり）
    public float effect_rotate;                              // ボスエフェクト 角度
    public string isRaid;                               // レイド判定（0:レイド以外＋ボス演出なし、1:レイド以外＋ボス演出あり、2:レイド）
    public string hasPilot;                             // パイロット存在判定
    public int attack_se;                                // 攻撃時の効果音番号(2桁)
    public bool isFriend;                             // 自軍／敵軍(true：自軍, false：敵軍)
    /// <summary>
    /// Parsed once in initObject; isFriend and isFront are derived from it there and are not
    /// recomputed by ChangePosition.
    /// </summary>
    public int positionInt;                           // ポジション番号(1-9)
    public bool isFront;                              // 前衛／後衛(true：前衛, false：後衛
    public string charcterFileName;                    // パイロットスキン指定
    public enum FORM : int {                            // モーション種類
        ACT = 0,                                        // 攻撃モーション
        POSE,                                           // 移動モーション
        STANDBY,                                        // 待機モーション
    }

    /// <summary>
    /// Deserialized meta JSON; the code reads ModelAssetName, TextureAssetList, StaticAssetList,
    /// ModelOblectList, DynamicAssetDictionary, AnimationType and the animation list keys from it.
    /// On a cache hit it is the same instance other units use.
    /// </summary>
    private IDictionary metaInfo;                             // モデルメタ情報
    /// <summary>
    /// Only the key "act" is ever written, in LoadModelAsset, mapping to the model's direct child
    /// of that name.
    /// </summary>
    private Dictionary<string, GameObject> actionObjectDictionary;  // 攻撃オブジェクトディクショナリ
    /// <summary>
    /// Action name to the names of children under that action object that receive static effect
    /// instances in playAction.
    /// </summary>
    private Dictionary<string, IList> staticObjectNameListDictionary; // 実態オブジェクトネームリストディクショナリ
    /// <summary>
    /// Effect object name to the instances made in LaodStaticAsset_CallBack, one per child of "act"
    /// carrying that name.
    /// </summary>
    private Dictionary<string, List<GameObject>> staticObjectDictionary;  // 実態オブジェクトディクショナリ

    /// <summary>
    /// Effect name to the asset bundle name of its dynamic prefab; loadAction and LoadDynamicAsset
    /// look names up here.
    /// </summary>
    private IDictionary dynamicAssetDictionary;                      // 動的オブジェクトアセットディクショナリ
    /// <summary>
    /// Set to -1 when the meta has no AnimationType key.
    /// </summary>
    private int animationType;                        // アニメーションタイプ1:カメラのみ 2:アニメーション未使用

    // 追加アニメーション
    private string[] cameraAnimationList;          // カメラアニメーションリスト
    /// <summary>
    /// These five arrays are slots 0 to 4 of ParseMetaData's result, assigned in SetMetaInfo; a
    /// slot is null when its meta key was missing.
    /// </summary>
    private string[] modelAnimationList;          // モデルアニメーションリスト
    private string[] modelZoomAnimationList;      // ステータス画像カメラアニメーションリスト
    private string[] deadCameraAnimationList;          // 撃破カメラアニメーションリスト
    private string[] damageAnimationList;          // ダメージアニメーションリスト

    /// <summary>
    /// 動的ロードしたものを格納
    /// </summary>
    private Dictionary<string, UnityEngine.Object> LoadData;

    /// <summary>
    /// Inits the object.
    /// </summary>
    /// <param name="callback">Callback.</param>
    private Action init_CallBack;
    /// <summary>
    /// The callback is invoked by SetMetaInfo once meta info is in place: synchronously inside
    /// initObject on a cache hit, or later from the download callback.
    /// </summary>
    public ObjectMS( Action CallBack = null ) {
        init_CallBack = CallBack;
    }

    /// <summary>
    /// Each flag goes true when its stage ends, including the failure paths in the texture and
    /// effect callbacks; ModelDisable resets all three to false.
    /// </summary>
    public bool modelAssetLoadFlg;    // モデルアセットロードフラグ
    public bool textureAssetLoadFlg;  // テクスチャーアセットロードフラグ
    public bool effectAssetLoadFlg;  // エフェクトアセットロードフラグ

    #endregion
    #region static usable Variables

    // MTでMSを取得基本プロパティ群
    // メタ情報は再利用する
    private static Dictionary<int, IDictionary> _MetaCache = new Dictionary<int, IDictionary>();
    /// <summary>
    /// The four caches share one key and are filled together by AddMetaCache; readers check only
    /// _MetaCache and then index the others, so they must stay in step.
    /// </summary>
    private static Dictionary<int, IDictionary> _MetaDynamicCache = new Dictionary<int, IDictionary>();
    private static Dictionary<int, string[][]> _MetaDataCache = new Dictionary<int, string[][]>();
    private static Dictionary<int, int> _MetaAnimationCache = new Dictionary<int, int>();

    /// <summary>
    /// Clears all four caches, so every later load parses its meta file again.
    /// </summary>
    public static void UnInit() {
        _MetaCache.Clear();
        _MetaDynamicCache.Clear();
        _MetaDataCache.Clear();
        _MetaAnimationCache.Clear();
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a key already present, which is why each caller
    /// checks _MetaCache.ContainsKey first.
    /// </summary>
    public static void AddMetaCache(int hashMetaId, IDictionary metaInfo, IDictionary dynamicAssetDictionary, string[][] strList, int animationType) {
        _MetaCache.Add( hashMetaId, metaInfo );
        _MetaDynamicCache.Add( hashMetaId, dynamicAssetDictionary );
        _MetaDataCache.Add( hashMetaId, strList );
        _MetaAnimationCache.Add( hashMetaId, animationType );
    }
    #endregion
	/// <summary>
	/// Loads the meta TextAsset from the given bundle and then starts BackgroundLoadMSAssetTask.
	/// The hash of assetName matches a unit's hashMetaId when assetName is "meta_"+id, because
	/// equal strings hash equally within a process.
	/// </summary>
	public static IEnumerator BackgroundLoadMSTask( WWW www, int unitId, string assetName, Action<int, string> callback = null ) {
		return AssetManager.LoadAssetAsync<TextAsset>( www, assetName, (abreq) => {
			int hashId = assetName.GetHashCode();
			Evmelio.Util.CoroutineUtil.Start( BackgroundLoadMSAssetTask( hashId, unitId, abreq, callback ) );
		});
    }
	/// <summary>
	/// Same as BackgroundLoadMSTask, but the follow-up coroutine also instantiates the model and
	/// builds an object pool from it.
	/// </summary>
	public static IEnumerator BackgroundPoolMSTask( WWW www, int unitId, string assetName, Action<int, GameObject> callback = null ) {
		return AssetManager.LoadAssetAsync<TextAsset>( www, assetName, (abreq) => {
			int hashId = assetName.GetHashCode();
			Evmelio.Util.CoroutineUtil.Start( BackgroundPoolMSAssetTask( hashId, unitId, abreq, callback ) );
		});
	}

	/// <summary>
	/// On a cache hit it only reads the model name, and abreq is never touched. On a miss it parses
	/// and caches the meta, then starts background downloads for the model, textures, camera and
	/// model animations, static effects and dynamic effects, yielding one frame between each. The
	/// callback runs once every download has been started, not when they finish.
	/// </summary>
	public static IEnumerator BackgroundLoadMSAssetTask( int hashId, int unitId, AssetBundleRequest abreq, Action<int, string> callback ) {
    	string modelAssetName = string.Empty;

		if( _MetaCache.ContainsKey( hashId ) ) {
			IDictionary metaInfo = _MetaCache[hashId];
			modelAssetName = metaInfo["ModelAssetName"].ToString();
		}
		else {
			TextAsset metaData = abreq.asset as TextAsset;
			IDictionary metaInfo = MiniJSON.Json.Deserialize( metaData.text ) as IDictionary;
			IDictionary dynamicAssetDictionary = metaInfo["DynamicAssetDictionary"] as IDictionary;
			// Example: an AnimationType of "3" gives 3; a missing key gives -1.
			int animationType = metaInfo["AnimationType"] == null ? -1 : int.Parse( metaInfo["AnimationType"].ToString() );
			string[][] strList = ParseMetaData( metaInfo );
			AddMetaCache( hashId, metaInfo, dynamicAssetDictionary, strList, animationType );

			modelAssetName = metaInfo["ModelAssetName"].ToString();
			IList textureAssetList = metaInfo["TextureAssetList"] as IList;
			IList staticAssetList = metaInfo["StaticAssetList"] as IList;
			IList cameraAnimationList = metaInfo["CameraAnimationList"] as IList;
			IList modelAnimationList = metaInfo["ModelAnimationList"] as IList;

			// 事前ダウンロードは現状モデルのみ実施する
			// エフェクトやテクスチャについては管理が必要になるので今回は実施しない方向で進める
			// ２回目以降にロードする場合は今回対応するインスタンス作成処理を使えばいい
			AssetManager.DownloadOnlyInBackground( modelAssetName, AssetManager.AssetBundleNameToVersion( modelAssetName ), "Model", null );

			int count = textureAssetList.Count;
			for( int k = 0; k < count; k++ ) {
				IDictionary assetData = textureAssetList[k] as IDictionary;
				string assetName = assetData["AssetName"].ToString();
				AssetManager.DownloadOnlyInBackground( assetName, AssetManager.AssetBundleNameToVersion( assetName ), "Texture", null );
				// Yielding after each request spreads the downloads over frames, one per frame.
				yield return null;    // フレーム毎に一個無いと
			}
			if( null != cameraAnimationList ) {
				count = cameraAnimationList.Count;
				for( int k = 0; k < count; k++ ) {
					string assetName = cameraAnimationList[k].ToString();
					AssetManager.DownloadOnlyInBackground( assetName, AssetManager.AssetBundleNameToVersion( assetName ), "Animation", null );
					yield return null;    // フレーム毎に一個無いと
				}
			}
			if( null != modelAnimationList ) {
				count = modelAnimationList.Count;
				for( int k = 0; k < count; k++ ) {
					string assetName = modelAnimationList[k].ToString();
					AssetManager.DownloadOnlyInBackground( assetName, AssetManager.AssetBundleNameToVersion( assetName ), "Animation", null );
					yield return null;    // フレーム毎に一個無いと
				}
			}
			count = staticAssetList.Count;
			for( int k = 0; k < count; k++ ) {
				IDictionary assetData = staticAssetList[k] as IDictionary;
				string assetName = assetData["AssetName"].ToString();
				AssetManager.DownloadOnlyInBackground( assetName, AssetManager.AssetBundleNameToVersion( assetName ), "Effect", null );
				yield return null;    // フレーム毎に一個無いと
			}
			// The loop walks the dictionary's values, which are bundle names; the keys (effect
			// names) are not needed for downloading.
			count = dynamicAssetDictionary.Count;
			foreach( var assetData in dynamicAssetDictionary.Values ) {
				string assetName = assetData.ToString();
				AssetManager.DownloadOnlyInBackground( assetName, AssetManager.AssetBundleNameToVersion( assetName ), "Effect", null );
				yield return null;    // フレーム毎に一個無いと
			}
		}

		// modelAssetName comes from the meta on both the cache-hit and the parse path.
		if( null != callback ) {
			// モデルのアセット名を返す
			callback( unitId, modelAssetName );
		}
    }

	/// <summary>
	/// バックグラウンドで言う所のプールに入れソース
	/// </summary>
	public static IEnumerator BackgroundPoolMSAssetTask( int hashId, int unitId, AssetBundleRequest abreq, Action<int, GameObject> callback ) {
    	string modelAssetName = string.Empty;
    	GameObject go = null;
		if( _MetaCache.ContainsKey( hashId ) ) {
			IDictionary metaInfo = _MetaCache[hashId];
			modelAssetName = metaInfo["ModelAssetName"].ToString();
		}
		else {
			TextAsset metaData = abreq.asset as TextAsset;
			IDictionary metaInfo = MiniJSON.Json.Deserialize( metaData.text ) as IDictionary;
			IDictionary dynamicAssetDictionary = metaInfo["DynamicAssetDictionary"] as IDictionary;
			int animationType = metaInfo["AnimationType"] == null ? -1 : int.Parse( metaInfo["AnimationType"].ToString() );
			string[][] strList = ParseMetaData( metaInfo );
			AddMetaCache( hashId, metaInfo, dynamicAssetDictionary, strList, animationType );

			modelAssetName = metaInfo["ModelAssetName"].ToString();
			IList textureAssetList = metaInfo["TextureAssetList"] as IList;
			IList staticAssetList = metaInfo["StaticAssetList"] as IList;
			IList cameraAnimationList = metaInfo["CameraAnimationList"] as IList;
			IList modelAnimationList = metaInfo["ModelAnimationList"] as IList;

			// モデルアセットをロード
			yield return AssetManager.LoadCacheOrDownLoadObject( modelAssetName
				, AssetManager.AssetBundleNameToVersion( modelAssetName )
				, typeof(GameObject)
				, ( obj, info ) => {

					// A failed load falls back to the dummy prefab from Resources, so the pool is
					// still built.
					if( info.statusCode != ConnectResponceInfo.STATUS_CODE.OK ) {
						Debug.LogWarning( "---------- LaodModelAsset_CallBack error ----------" );
						Debug.LogWarning( "    statusCode:" + info.statusCode );
						Debug.LogWarning( "    infoText:" + info.infoText );
						obj = Resources.Load( "Dummy/Battle/ms_dummy", typeof(GameObject) );
					}
					GameObject obj_go = obj as GameObject;
					// Children are switched on for the MeshFilter lookup and then all switched off
					// again, so the pooled object carries inactive children.
					go = MonoBehaviour.Instantiate( obj_go ) as GameObject;
					NGUITools.SetActiveChildren( go, true );
					var mf = go.GetComponentInChildren<MeshFilter>();
					NGUITools.SetActiveChildren( go, false );

					// LoadModelAsset calls Spawn with a unit's idInt, so unitId here has to be
					// that same number for a unit to be spawned from this pool.
					ObjectPoolManager.InitPool( unitId, go, 5 );
				}
				, null
				, "Model"
                , "Dummy/Battle/ms_dummy" );
            {
				// Each texture's download callback starts LoadMSTextureAsset on go. assetData is
				// declared inside the loop body, so every lambda captures its own entry.
				int count = textureAssetList.Count;
				for( int k = 0; k < count; k++ ) {
					IDictionary assetData = textureAssetList[k] as IDictionary;
					string assetName = assetData["AssetName"].ToString();
					AssetManager.DownloadOnlyInBackground( assetName, AssetManager.AssetBundleNameToVersion( assetName ), "Texture", ( www, name ) => {
						Evmelio.Util.CoroutineUtil.Start( LoadMSTextureAsset<Texture>( www, name, go, assetData ) );
					});
					yield return null;    // フレーム毎に一個無いと
				}
			}
			if( null != cameraAnimationList ) {
				int count = cameraAnimationList.Count;
				for( int k = 0; k < count; k++ ) {
					string assetName = cameraAnimationList[k].ToString();
					AssetManager.DownloadOnlyInBackground( assetName, AssetManager.AssetBundleNameToVersion( assetName ), "Animation", null );
					yield return null;    // フレーム毎に一個無いと
				}
			}
			if( null != modelAnimationList ) {
				int count = modelAnimationList.Count;
				for( int k = 0; k < count; k++ ) {
					string assetName = modelAnimationList[k].ToString();
					AssetManager.DownloadOnlyInBackground( assetName, AssetManager.AssetBundleNameToVersion( assetName ), "Animation", null );
					yield return null;    // フレーム毎に一個無いと
				}
			}
			{
				int count = staticAssetList.Count;
				for( int k = 0; k < count; k++ ) {
					IDictionary assetData = staticAssetList[k] as IDictionary;
					string assetName = assetData["AssetName"].ToString();
					AssetManager.DownloadOnlyInBackground( assetName, AssetManager.AssetBundleNameToVersion( assetName ), "Effect", null );
					yield return null;    // フレーム毎に一個無いと
				}
				count = dynamicAssetDictionary.Count;
				foreach( var assetData in dynamicAssetDictionary.Values ) {
					string assetName = assetData.ToString();
					AssetManager.DownloadOnlyInBackground( assetName, AssetManager.AssetBundleNameToVersion( assetName ), "Effect", null );
					yield return null;    // フレーム毎に一個無いと
				}
			}
		}

		if( null != callback ) {
			// モデルのアセット名を返す
			callback( unitId, go );
		}
		// One more frame passes after the callback before the coroutine ends.
		yield return null;    // フレーム毎に一個無いと
    }
	/// <summary>
	/// Lodes the M s texture asset.
	/// </summary>
	/// <returns>The M s texture asset.</returns>
	/// <param name="www">Www.</param>
	/// <param name="name">Name.</param>
	/// <param name="model">Model.</param>
	/// <param name="assetData">Asset data.</param>
	private static IEnumerator LoadMSTextureAsset<T>( WWW www, string name, GameObject model, IDictionary assetData ) {
		AssetBundle bundle = www.assetBundle;
		AssetBundleRequest abr = bundle.LoadAsync( name, typeof(T) );
		yield return abr;
		Texture tex = abr.asset as Texture;
		IDictionary objectPathList = assetData["ObjectPathList"] as IDictionary;
		SetupTextureToMaterial( model, tex, objectPathList );
		bundle.Unload( false );
		www.Dispose();
	}

    /// <summary>テクスチャーをマテリアルにセットアップ</summary>
    /// <param name="model">モデルオブジェクト</param>
    /// <param name="texture">テクスチャー</param>
    /// <param name="objectPathList">オブジェクトとマテリアルのディクショナリ</param>
	private static void SetupTextureToMaterial( GameObject model, Texture texture, IDictionary objectPathList ) {
		if( texture == null ) {
			return;
		}
		
		if( objectPathList != null ) {
			ICollection keys = objectPathList.Keys;	// メタファイルにあるオブジェクトパスのリスト
			foreach( var key in keys ) {
				string objPath = key as string;		// パスのアイテムを取得

				Transform childT = model.transform.Find( objPath );
				if( childT != null ) {
					Material[] mats = childT.gameObject.renderer.sharedMaterials;
					// Example: a value of "1" selects mats[1]; non-numeric text makes int.Parse
					// throw.
					int matNo = int.Parse( objectPathList[key].ToString() );
					mats[matNo].mainTexture = texture;
					string matName = mats[matNo].name;
					for( int u = 0 ; u < mats.Length ; u ++ ){
						// Also textures any other material whose name appears inside the chosen
						// one at a position past the start. Example: if the chosen material is
						// "A_body", one named "body" gives IndexOf 2 and gets the texture, while
						// the chosen one itself gives 0 and is left to the assignment above.
						if( matName.IndexOf( mats[u].name ) >= 1 ){
							mats[u].SetTexture( 0, texture );
						}
					}
				}
			}
		}
	}

    /// <summary>
    /// Always returns five slots in a fixed order: camera, model, zoom, damage, dead-camera. A slot
    /// stays null when its key is missing or not a list; list elements must be strings to be copied
    /// into string[].
    /// </summary>
    public static string[][] ParseMetaData(IDictionary metaDic) {
    	
		string[][] strList = new string[5][];
		IList list;
		// カメラアニメーションリスト
		list = metaDic["CameraAnimationList"] as IList;
		if (list != null) {
			strList[0] = new string[list.Count];
			list.CopyTo(strList[0], 0);
		}
		// モデルアニメーションリスト
		list = metaDic["ModelAnimationList"] as IList;
		if (list != null) {
			strList[1] = new string[list.Count];
			list.CopyTo(strList[1], 0);
		}
		// ステータス画面アニメーションリスト
		list = metaDic["ModelZoomAnimation"] as IList;
		if (list != null) {
			strList[2] = new string[list.Count];
			list.CopyTo(strList[2], 0);
		}
		// ダメージアニメーションリスト
		list = metaDic["DamageAnimation"] as IList;
		if (list != null) {
			strList[3] = new string[list.Count];
			list.CopyTo(strList[3], 0);
		}
		// 撃破カメラアニメーションリスト
		list = metaDic["DeadCameraAnimationList"] as IList;
		if (list != null) {
			strList[4] = new string[list.Count];
			list.CopyTo(strList[4], 0);
		}

		return strList;
    }

	/// <summary>
	/// ZoomAnimation変換処理追加
	/// </summary>
	/// <returns></returns>
	public string getModelZoomAnimation( int id ) {
		// Returns null when the list is absent or the entry is null; an id outside the array
		// throws IndexOutOfRangeException.
		return null == modelZoomAnimationList || null == modelZoomAnimationList[id] ? null : modelZoomAnimationList[id];
	}

	/// <summary>
	/// DamageAnimation変換処理追加
	/// </summary>
	/// <returns></returns>
	public string getDamageAnimationList( int id ) {
		return null == damageAnimationList || null == damageAnimationList[id] ? null : damageAnimationList[id];
	}

	/// <summary>
	/// DeadCameraAnimation変換処理追加
	/// </summary>
	/// <returns></returns>
	public string getDeadCameraAnimationList( int id ) {
		return null == deadCameraAnimationList || null == deadCameraAnimationList[id] ? null : deadCameraAnimationList[id];
	}

	/// <summary>
	/// セーブロード時にstatusファイルの名前を渡す
	/// </summary>
	/// <returns>The status file name.</returns>
	public IDictionary getStatusFileName() {
		// Returns the effect-name to bundle-name dictionary itself, the same instance held in the
		// static cache and shared by units with the same meta.
		return dynamicAssetDictionary;
	}


    /// <summary>
    /// Clears and releases the three object dictionaries and LoadData when the object is collected.
    /// </summary>
    ~ObjectMS() {
		LoadData.Clear();
		LoadData = null;

        actionObjectDictionary.Clear();
        actionObjectDictionary = null;
        staticObjectNameListDictionary.Clear();
        staticObjectNameListDictionary = null;
        staticObjectDictionary.Clear();
        staticObjectDictionary = null;
    }

    /// <summary>
    /// Example: "p8:1,100,200,12345,Name,x,3,0,0,1,0.0,0,1,5" gives position "p8", positionInt 8,
    /// isFriend false (8 &gt; 6), isFront true (7..9). objectCallback runs before the object
    /// dictionaries are created and before meta info is loaded, so it must not use them.
    /// </summary>
    public void initObject( string param, Action callback, Action<ObjectMS> objectCallback ) {

        // webparam
        // MSPOSITION1:照合番号,現在HP　,最大HP　,MSID　　　　,MS機体名　　　,AIー　　,AI二　　,演出座標　　,演出座標,arm_type,演出角度　　,Raid,パイロット存在,攻撃SE番号
        // p1,10000,1000,74145115315,ＲＸ−７８−２,MGガンダム,1,10,0,0,1,0.0,0,1,1

		string[] webData = param.Split(new string[]{ ":" }, 2, StringSplitOptions.None );
		// The split on ":" is limited to two parts, so any later colons stay in the CSV. The CSV
		// needs at least 14 fields; fewer throws IndexOutOfRangeException, and non-numeric integer
		// fields throw FormatException.
		string[] mssparam = webData[1].Split(new string[]{ "," }, StringSplitOptions.None );

        LoadData = new Dictionary<string, UnityEngine.Object>();

        position = webData[0];            // 照合番号：p1           
        param_0 = int.Parse( mssparam[0] );            // param_0:責め方
        now_hp = int.Parse( mssparam[1] );            // now_hp :現在体力
        max_hp = int.Parse( mssparam[2] );            // max_hp :最大体力
        id = mssparam[3];            // id     :ＭＳＩＤ
        // An id beyond the int range makes int.Parse throw OverflowException.
        idInt = int.Parse( id );         // idInt     :ＭＳＩＤ
        name = mssparam[4];            // name   :機体名
        param_5 = mssparam[5];            // param_5:未定
        param_6 = mssparam[6];            // param_6:弾ダメージのヒット数
        effect_pos_x = int.Parse( mssparam[7] );  // effect_pos_x:ボスエフェクト 出現座標（x軸）
        effect_pos_y = int.Parse( mssparam[8] );  // effect_pos_y:ボスエフェクト 出現座標（y軸）
        arm_type = int.Parse( mssparam[9] );  // arm_type    :アームタイプ（０：腕はずし無し、１：腕あり、２：腕なしのみボス演出あり）
        // Invariant culture makes "0.5" parse the same whatever the device locale is.
        effect_rotate = float.Parse( mssparam[10], System.Globalization.CultureInfo.InvariantCulture ); // effect_rotate    :ボスエフェクト 角度
        isRaid = mssparam[11];           // isRaid : レイド判定（0:レイド以外＋ボス演出なし、1:レイド以外＋ボス演出あり、2:レイド）
        hasPilot = mssparam[12];           // hasPilot : パイロット存在判定
        attack_se = int.Parse( mssparam[13] );  // 攻撃時の効果音番号(2桁)

		// Positions 1 to 6 count as own side; for example "p3" gives true and "p7" false.
		isFriend = ( int.Parse( position.Substring(1) ) <= 6 );
       
        positionInt = int.Parse( position.Substring(1) );      // 照合番号:p1
        isFront = ( 1 <= positionInt && positionInt <= 3 )
              || ( 7 <= positionInt && positionInt <= 9 ) ? true : false;

		// ファイル名生成
        hashMetaStr = "meta_" + id; // MSの詳細情報ファイル名
        // string.GetHashCode is only stable within one process, which is all the in-memory caches
        // need.
        hashMetaId = hashMetaStr.GetHashCode();

        // charcterFileName is set only when a BattleRoot object exists and the pilot list is
        // non-null; otherwise it keeps its previous value.
        if( GameObject.Find( "BattleRoot" ) && BattleSceneScript.instance._listPilots != null ) {
			// pilotの顔差し替え用ファイル名格納
            charcterFileName = BattleSceneScript.instance._listPilots.Contains( position ) ? (string)BattleSceneScript.instance._listPilots[position] : string.Empty;
        }

        if( objectCallback != null ) {
            objectCallback(this);
        }

        actionObjectDictionary = new Dictionary<string, GameObject>();
        staticObjectNameListDictionary = new Dictionary<string, IList>();
        staticObjectDictionary = new Dictionary<string, List<GameObject>>();

        // Must come after the dictionaries are created, since on a cache hit init_CallBack runs
        // inside this call.
        LoadMetaData( hashMetaStr );
	}


    // 初期化
    /// <summary>
    /// Inits the object.
    /// </summary>
    /// <param name="metaDataName">Meta data name.</param>
    private void LoadMetaData( string metaDataName ) {
		// On a cache hit everything comes from the shared caches with no load, and the callback
		// fires at once.
		if( _MetaCache.ContainsKey( hashMetaId ) ) {
			var strList = _MetaDataCache[hashMetaId];
			metaInfo = _MetaCache[hashMetaId];
			dynamicAssetDictionary = _MetaDynamicCache[hashMetaId];
			animationType = _MetaAnimationCache[hashMetaId];
			SetMetaInfo( strList );
		} else {
            // The file name is passed as userInfo; LoadMetaData_CallBack finishes the work when
            // the load completes.
            AssetManager.LoadCacheOrDownLoadObject( metaDataName
                                              , AssetManager.AssetBundleNameToVersion( metaDataName )
                                              , typeof(TextAsset)
                                              , LoadMetaData_CallBack
                                              , metaDataName
                                              , null
                                              , "Dummy/Battle/texture_dummy" );
        }
	}

	/// <summary>
	/// Lodes the meta data callback.
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="info">Info.</param>
	private void LoadMetaData_CallBack( object obj, ConnectResponceInfo info ) {
		// A failed load is replaced by the dummy meta from Resources, so SetMetaInfo and the init
		// callback still run.
		if( info.statusCode != ConnectResponceInfo.STATUS_CODE.OK ) {
			Debug.LogWarning( "---------- LoadMetaData_CallBack error ----------" );
			Debug.LogWarning( "    statusCode:" + info.statusCode );
			Debug.LogWarning( "    infoText:" + info.infoText );
			obj = Resources.Load( "Dummy/Battle/meta_dummy", typeof(TextAsset) );
		}

		TextAsset metaData = obj as TextAsset;
		metaInfo = MiniJSON.Json.Deserialize( metaData.text ) as IDictionary;
		dynamicAssetDictionary = metaInfo["DynamicAssetDictionary"] as IDictionary;

		if( metaInfo["AnimationType"] == null ) {		
			animationType = -1;
		}
		else {
			animationType = int.Parse( metaInfo["AnimationType"].ToString() );
		}

		string[][] strList = ParseMetaData( metaInfo );
		// Another unit with the same id may have filled the cache while this download was in
		// flight; adding again would throw.
		if( !_MetaCache.ContainsKey( hashMetaId ) ) {
			AddMetaCache( hashMetaId, metaInfo, dynamicAssetDictionary, strList, animationType );
		}
		SetMetaInfo( strList );
	}

	/// <summary>
	/// The list must have five slots, as ParseMetaData produces, and a null slot leaves its getter
	/// returning null.
	/// </summary>
	private void SetMetaInfo( string[][] list ) {
		// アニメーションリストの作成
		cameraAnimationList = list[0];
		modelAnimationList = list[1];
		modelZoomAnimationList = list[2];
		damageAnimationList = list[3];
		deadCameraAnimationList = list[4];

		if( null != init_CallBack ) {
			init_CallBack();
		}
	}


	/// <summary>
	/// Loads the model asset.
	/// </summary>
	/// <returns>The model asset.</returns>
	// モデルをロードする
	public IEnumerator LoadModelAsset() {

		// A unit already pooled is spawned from the pool and the model and texture flags are set at
		// once, since its textures are on the shared materials; the pooled clones were made before
		// any effect was added, so the effects are loaded for it anew.
		if( ObjectPoolManager.TransformCache.ContainsKey( idInt ) ) {
			// Needs metaInfo, so meta loading must have finished. The spawned transform is
			// parented under the player or enemy root by isFriend, and its local transform is
			// reset.
			modelT = ObjectPoolManager.Spawn( idInt );
			model = modelT.gameObject;

			//親ディレクトリ設定
			if( isFriend ) {
				modelT.parent = ObjectMS_Manager.instance._playerModelObject.transform;
			} else {
				modelT.parent = ObjectMS_Manager.instance._enemyModelObject.transform;
			}
			modelT.localPosition = Vector3.zero;
			modelT.localRotation = Quaternion.Euler( 0.0f, 0.0f, 0.0f );
			modelT.localScale = Vector3.one;
			
			// actionオブジェスト（本体・攻撃オブジェクトなど）のリストを生成する
			IList modelOblectList = metaInfo["ModelOblectList"] as IList;
			IList textureAssetList = metaInfo["TextureAssetList"] as IList;
			IList staticAssetList = metaInfo["StaticAssetList"] as IList;

			// テクスチャーの設定
			foreach( IDictionary modelOblect in modelOblectList ) {
				// Only "act" and "standby" are handled; the model must have a direct child "act",
				// or Find returns null and .gameObject throws.
				string actionName = modelOblect["ActionName"] as string;
				//StandByは既存処理があるので現在は使わない
				if( actionName == "act" ) {
					// 実態オブジェクト作成
					actionObjectDictionary[actionName] = model.transform.Find( actionName ).gameObject;
					IList staticObjectNameList = modelOblect["StaticObjectNameList"] as IList;
					// 実態オブジェクト名称リストを追加
					staticObjectNameListDictionary[actionName] = staticObjectNameList;
				}else if(actionName == "standby"){
					// The standby child, if present, is destroyed rather than kept as an action.
					Transform standbyModel = model.transform.Find( "standby" );
					if( standbyModel != null ) {
						UnityEngine.Object.Destroy( standbyModel.gameObject );
					}
				}
			}
			// モデルロードフラグ
			modelAssetLoadFlg = true;
			// テクスチャフラグ
			textureAssetLoadFlg = true;
			// エフェクトロードフラグ
			Queue<Queue> staQueue = new Queue<Queue>();
			// A single inner queue (possibly null) is enough because only the effect stage runs
			// here; a null or empty queue just sets effectAssetLoadFlg.
			staQueue.Enqueue( staticAssetList != null ? new Queue( staticAssetList ) : null );
			LaodStaticAsset( staQueue );
		} else {

			// モデルアセットCallBack
			Action<object, ConnectResponceInfo> LaodModelAsset_CallBack = ( obj, info ) => {
				if( info.statusCode != ConnectResponceInfo.STATUS_CODE.OK ) {
					Debug.LogWarning( "---------- LaodModelAsset_CallBack error ----------" );
					Debug.LogWarning( "    statusCode:" + info.statusCode );
					Debug.LogWarning( "    infoText:" + info.infoText );
					obj = Resources.Load( "Dummy/Battle/ms_dummy", typeof(GameObject) );
				}
				GameObject obj_go = obj as GameObject;
				// Any earlier model is destroyed before the new instance replaces it.
				UnityEngine.Object.Destroy( model ); // モデルをクリア
				model = MonoBehaviour.Instantiate( obj_go ) as GameObject;
				modelT = model.transform;
				
				NGUITools.SetActiveChildren( model, true );
                var mf = model.GetComponentInChildren<MeshFilter>();
				NGUITools.SetActiveChildren( model, false );

				// The pool is built from this instance, so later units with the same idInt take
				// the spawn branch.
				ObjectPoolManager.InitPool( idInt, model, 5 );

				if( isFriend ) {
					modelT.parent = ObjectMS_Manager.instance._playerModelObject.transform;
				} else {
					modelT.parent = ObjectMS_Manager.instance._enemyModelObject.transform;
				}

				modelT.localPosition = Vector3.zero;
				modelT.localRotation = Quaternion.Euler( 0.0f, 0.0f, 0.0f );
				modelT.localScale = Vector3.one;

				// actionオブジェスト（本体・攻撃オブジェクトなど）のリストを生成する			
				IList modelOblectList = metaInfo["ModelOblectList"] as IList;
				IList textureAssetList = metaInfo["TextureAssetList"] as IList;
				IList staticAssetList = metaInfo["StaticAssetList"] as IList;

				// テクスチャーの設定

				foreach( IDictionary modelOblect in modelOblectList ) {
					string actionName = modelOblect["ActionName"] as string;
					//StandByは既存処理があるので現在は使わない
					if( actionName == "act" ) {
						// 実態オブジェクトを作成
						actionObjectDictionary[actionName] = model.transform.Find( actionName ).gameObject;
						IList staticObjectNameList = modelOblect["StaticObjectNameList"] as IList;
						// 実態オブジェクト名称リストを追加
						staticObjectNameListDictionary[actionName] = staticObjectNameList;
					}else if(actionName == "standby"){
						//StdByモーション削除
						Transform standbyModel = model.transform.Find( "standby" );
						if( standbyModel != null ) {
							UnityEngine.Object.Destroy( standbyModel.gameObject );
						}
					}
				}

				#region Textureアセットロード
				// With no texture list an empty queue is used, and LoadTextureAsset moves straight
				// on to the effects.
				Queue texQueue;
				if( textureAssetList == null ) {
					texQueue = new Queue();
				} else {
					texQueue = new Queue( textureAssetList );
				}
				Queue staQueue = null;
				if( staticAssetList != null ) {
					staQueue = new Queue( staticAssetList );
				} else {
					staQueue = null;
				}

				// StaticとTextureのQueueをQueueに入れて2重管理
				Queue<Queue> texOFstaQueue = new Queue<Queue>();
				texOFstaQueue.Enqueue( texQueue );
				texOFstaQueue.Enqueue( staQueue );
				LoadTextureAsset( texOFstaQueue );
				#endregion

				// モデルロード完了
				modelAssetLoadFlg = true;
			};

			// The cast gives null if ModelAssetName is missing or not a string.
			string modelAssetName = metaInfo["ModelAssetName"] as string;

			// バンドル取得してCallback実行
			AssetManager.LoadCacheOrDownLoadObject( modelAssetName, AssetManager.AssetBundleNameToVersion( modelAssetName ), typeof(GameObject),
			                                        LaodModelAsset_CallBack.Invoke, null, "Model", "Dummy/Battle/ms_dummy"  );
		}
		// The coroutine ends after one frame; the texture and effect chains carry on in load
		// callbacks and report only through the three flags.
		yield return null;
	}




#region テクスチャーアセットロード

    /// <summary>
    ///  texture load対象のQueueが　StaticAssetList を含んでいるので引数を修正
    /// </summary>
    /// 
    /// <param name="queue">Texture と StaticのQueueをQueue的に2重で扱う</param>
    /// 
	private void LoadTextureAsset( Queue<Queue> queue ) {
		// The current entry is only peeked here; the callback dequeues it after a successful load,
		// so a queue entry is removed once per load.
		Debug.Log( "LoadTextureAsset" );
		Queue innerTexQueue = queue.Peek();
		// A null or empty texture queue drops that stage and starts the effect stage with what
		// remains.
		if( innerTexQueue == null || innerTexQueue.Count <= 0 ) {
			// Queue 自体が消え去らないにしても Queue が空ならStaticのロードへ
			queue.Dequeue();
			LaodStaticAsset( queue );
			textureAssetLoadFlg = true;
			return;
		}

		IDictionary assetData = innerTexQueue.Peek() as IDictionary;
		string assetName = assetData["AssetName"] as string;

		// テクスチャアセットロード CallBack
		AssetManager.LoadCacheOrDownLoadObject( assetName, AssetManager.AssetBundleNameToVersion( assetName ), typeof(Texture), LoadTextureAsset_CallBack, queue, null, "Dummy/Battle/texture_dummy" );
	}



    /// <summary>
    /// LoadTextureAsset（テクスチャーアセットロード）の CallBack 
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="info">Info.可変の変数　Objに入る。</param>
	private void LoadTextureAsset_CallBack( object obj, ConnectResponceInfo info ) {
		Queue<Queue> texOFstaQueue = info.userInfo as Queue<Queue>;
		// On failure only the texture flag is set and the chain stops: the entry stays queued and
		// the effect stage is not started, so effectAssetLoadFlg is not set on this path.
		if( info.statusCode != ConnectResponceInfo.STATUS_CODE.OK ) {
			Debug.LogWarning( "---------- LoadTextureAsset_CallBack error ----------" );
			Debug.LogWarning( "    statusCode:" + info.statusCode );
			Debug.LogWarning( "    infoText:" + info.infoText );
			textureAssetLoadFlg = true;
			return;
		}

		// オブジェクト確保
		Texture tex = obj as Texture;

		// Pairs with the Peek in LoadTextureAsset, removing the entry just loaded.
		Queue texQueue = texOFstaQueue.Peek();
		IDictionary assetData = texQueue.Dequeue() as IDictionary;
		
		// メタ情報からのオブジェクトリストの取得
		IDictionary objectPathList = assetData["ObjectPathList"] as IDictionary;
		// テクスチャーをモデルにセットアップする
		SetupTextureToMaterial( model, tex, objectPathList );

		// Recurses through LoadTextureAsset until the texture queue is empty, then pops it so the
		// static queue is at the head.
		if( texQueue.Count > 0 ) {
			// 残っている分をセットアップ
			LoadTextureAsset( texOFstaQueue );
		} else {
			texOFstaQueue.Dequeue();
			// 完了
			textureAssetLoadFlg = true;
			// もし、Static（パーティクル系）につながっていたら処理を流す
			LaodStaticAsset( texOFstaQueue );
		}
		tex = null;
	}

#endregion

#region セットアップ処理

	/// <summary>
	/// A null or empty static queue ends the effect stage straight away.
	/// </summary>
	private void LaodStaticAsset( Queue<Queue> queue ) {
		Queue staQueue = queue.Peek();
		if( staQueue == null || staQueue.Count <= 0 ) {
			effectAssetLoadFlg = true;
			return;
		}

		IDictionary assetData = staQueue.Peek() as IDictionary;
		string assetName = assetData["AssetName"] as string;
		// エフェクトアセットロード
		AssetManager.LoadCacheOrDownLoadObject( assetName, AssetManager.AssetBundleNameToVersion( assetName ), typeof(GameObject), LaodStaticAsset_CallBack, queue, null, "Dummy/Battle/effect_dummy" );
	}

	/// <summary>
	/// エフェクトロードCallBack
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="info">Info.</param>
	private void LaodStaticAsset_CallBack( object obj, ConnectResponceInfo info ) {
		// On failure the flag is set and the remaining effect entries are not loaded.
		Queue<Queue> texOFstaQueue = info.userInfo as Queue<Queue>;
		if( info.statusCode != ConnectResponceInfo.STATUS_CODE.OK ) {
			Debug.LogWarning( "---------- LaodStaticAsset_CallBack error ----------" );
			Debug.LogWarning( "    statusCode:" + info.statusCode );
			Debug.LogWarning( "    infoText:" + info.infoText );
			effectAssetLoadFlg = true;
			return;
		}

		// オブジェクト確保
		GameObject static_go = obj as GameObject;

		Queue staQueue = texOFstaQueue.Peek();
		IDictionary assetData = staQueue.Dequeue() as IDictionary;
		// For each object name, counts the children of "act" with that name and makes that many
		// instances under the model's "objects" child. Example: three children named "beam" give
		// three instances. A name already in staticObjectDictionary is skipped, so the first asset
		// to list it wins.
		IList objectNameList = assetData["ObjectNameList"] as IList;

		if( null != static_go && null != objectNameList ) {
			foreach( string objectName in objectNameList ) {

                int _tmpCount = 0;
                // Relies on LoadModelAsset having stored "act"; otherwise the indexer throws
                // KeyNotFoundException.
                foreach (Transform child in actionObjectDictionary["act"].transform)
                {                          
                    if (objectName == child.name)
                    {    
                        _tmpCount++;
                    }
                }

                // エフェクト数分だけGameObjectを生成する
				int count = _tmpCount;

				if( !staticObjectDictionary.ContainsKey( objectName ) ) {

					List<GameObject> goList = new List<GameObject>();

					for( int i = 0; i < count; i++ ) {
						GameObject instance = null;
						instance = MonoBehaviour.Instantiate( static_go ) as GameObject;
						if( null == instance ) Debug.LogError( "instance is NULL" );
						if( null == model.transform.Find( "objects" ) ) Debug.LogError( "objects is NULL" );
						// The model must have a direct child named "objects"; the logs above
						// report a missing one, but the assignment then throws.
						instance.transform.parent = model.transform.Find( "objects" ).gameObject.transform;
						goList.Add( instance );
					}
					staticObjectDictionary.Add( objectName, goList );
				}
			}
		}

		// Either continues with the next static entry or removes the finished queue and marks the
		// effect stage done.
		if( staQueue.Count > 0 ) {
			LaodStaticAsset( texOFstaQueue );
		} else {
			texOFstaQueue.Dequeue();
			effectAssetLoadFlg = true;
		}
	}
#endregion




    /// <summary>
    /// エフェクト生成メインフレーム
    /// </summary>
    /// <param name="effectName">エフェクト名</param>
    public void loadAction( string effectName ) {
        // Wraps one effect name in a queue for the queue-based overload.
        Queue<string> effectNameQue = new Queue<string>();
        effectNameQue.Enqueue( effectName );
        loadAction( effectNameQue );
    }

    /// <summary>
    /// エフェクト生成メインフレーム
    /// </summary>
    /// <param name="actionNameQueue">アクション名Queue</param>
    public void loadAction( Queue<string> actionNameQueue = null ) {

        // アクション開始
        if( actionNameQueue != null && actionNameQueue.Count >= 1 ) {
			// A fresh queue holds only names with a non-empty bundle name in
			// dynamicAssetDictionary that are not already in LoadData, so the caller's queue is
			// never consumed.
			Queue<string> loadTargetQue = new Queue<string>();
            foreach( string effectName in actionNameQueue ) {
				UnityEngine.Debug.Log( "エフェクトを事前ロード : [" + position + " : " + effectName + "]" );

                // ポジション、動的ファイルの存在チェック
				string dynamicAssetData = dynamicAssetDictionary[effectName] as string;
				if( !string.IsNullOrEmpty( dynamicAssetData ) && !LoadData.ContainsKey( effectName ) ) {
					UnityEngine.Debug.Log( string.Format( "メタに存在(NULL以外)しているのでロード対象に追加 : [{0} : {1}]", effectName, dynamicAssetData ) );
					loadTargetQue.Enqueue( effectName );
				}
            }
			if( 1 <= loadTargetQue.Count ) {
				// Starts a one-at-a-time chain; each next load is started from
				// LoadDynamicAsset_CallBack.
				LoadDynamicAsset( loadTargetQue );
			}
        }
    }
    
    /// <summary>
    /// 動的アセットロード
    /// </summary>
    /// <param name="actionNameQueue"></param>
	private void LoadDynamicAsset( Queue <string> actionNameQueue ) {
		// 無かったら無視
		if( actionNameQueue.Count <= 0 ) return;
		// The name stays at the head until its load succeeds and the callback dequeues it.
		string actionName = actionNameQueue.Peek();
		string asset_fileName = dynamicAssetDictionary[actionName] as string;	// 中身は動的オブジェクトのバンドル名
		Debug.Log( string.Format( "ロードしたいファイルを決定 : [{0} : {1}]", actionName, asset_fileName ) );
		// An already-loaded name is dropped and the next one is tried at once.
		if( LoadData.ContainsKey(actionName) ) {
			if( 1 <= actionNameQueue.Count ) {
				actionNameQueue.Dequeue();
				LoadDynamicAsset( actionNameQueue );
			}
		}else{
			// The queue is passed as userInfo so the callback can continue the chain.
			AssetManager.LoadCacheOrDownLoadObject( asset_fileName, AssetManager.AssetBundleNameToVersion( asset_fileName ), typeof(GameObject), LoadDynamicAsset_CallBack, actionNameQueue, null, "Dummy/Battle/effect_dummy" );
		}
    }

    /// <summary>
    /// LoadDynamicAsset（動的アセットロード）の CallBack 
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="info">Info.</param>
	private void LoadDynamicAsset_CallBack( object obj, ConnectResponceInfo info ) {
		Queue <string> actionNameQueue = info.userInfo as Queue<string>;
		// On failure the chain stops; the failed name stays queued and the rest are not loaded.
		if( info.statusCode != ConnectResponceInfo.STATUS_CODE.OK ) {
			UnityEngine.Debug.LogWarning( "---------- LoadDynamicAsset_CallBack error ----------" );
			UnityEngine.Debug.LogWarning( "    statusCode:" + info.statusCode );
			UnityEngine.Debug.LogWarning( "    infoText:" + info.infoText );
			return;
		}else{
			string actionName = actionNameQueue.Dequeue();
			// A null object on success still dequeues the name but stores nothing, so a later
			// loadAction will try it again.
			if( obj != null ) {
				if( !LoadData.ContainsKey( actionName ) ) {
					Debug.Log( string.Format( "[{0}]が[{1}]エフェクトを追加", position, actionName ) );
					// オブジェクト確保
					UnityEngine.Object endProduct = obj as UnityEngine.Object;
					LoadData.Add( actionName, endProduct );
				}
			}

			// Loads the next name only if the queue still has entries.
			if( 1 <= actionNameQueue.Count ) {
				// 次のがあったら続行
				LoadDynamicAsset( actionNameQueue );
			}
		}

    }


   /// <summary>
    /// エフェクト再生メインフレーム
    /// </summary>
    /// <param name="actionName">アクション名</param>
    /// <param name="actionNameQueue">アクション名Queue</param>
    public void playAction(string actionName, Queue<string> actionNameQueue = null) {

		// Asks Unity to release unreferenced assets; the call returns before the release finishes.
		UnityEngine.Resources.UnloadUnusedAssets();

		// モデルを切り替える
		ModelEnable();

		// アクションがない場合は何もしない
		if(!actionObjectDictionary.ContainsKey(actionName)){return;}

        //活性
        GameObject actionObject = actionObjectDictionary[actionName];
        // ModelEnable has just switched every action object off, so only this one ends up active.
        actionObject.SetActive(true);

		// actionの子に対して親設定を施す
        IList staticObjectNameList = staticObjectNameListDictionary[actionName];
        // Each child of the action object whose name matches a static effect name takes at most
        // one instance: the first one whose grandparent is not named actionName. Example: two
        // "beam" children and two instances under "objects" give one instance each; on a later
        // call both already sit under "act" and none move.
        if (staticObjectNameList != null)
        {
            foreach (string staticObjectName in staticObjectNameList)
            {
                if (actionObject.transform.Find(staticObjectName) != null)
                {
                    foreach (Transform child in actionObject.transform)
                    {
                        if (child.name == staticObjectName)
                        {
                            // A name with no created instances is skipped.
                            if (!staticObjectDictionary.ContainsKey(staticObjectName))
                            {
                                continue;
                            }
                            List<GameObject> goList = staticObjectDictionary[staticObjectName];
                            foreach (GameObject go in goList)
                            {
                                if (go.transform.parent.parent.name != actionName)
                                {
                                    go.transform.parent = child;
                                    go.transform.localPosition = UnityEngine.Vector3.zero;
                                    go.transform.localRotation = Quaternion.Euler(UnityEngine.Vector3.zero);
                                    go.transform.localScale = UnityEngine.Vector3.one;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
		}

		// 動的オブジェクトを登録する
		if( actionNameQueue != null ) {
			// Instantiates a new copy of the preloaded prefab under every active descendant named
			// key, so each call adds more copies. Find checks only direct children, but the
			// placement covers deeper matches too.
			foreach( string key in actionNameQueue ) {
				Debug.Log( string.Format( "動的オブジェクト生成フェーズ[{0}]", key ) );
				if( LoadData.ContainsKey( key ) ) {
					if( actionObject.transform.Find( key ) != null ) {
						Transform[] parents = actionObject.transform.GetComponentsInChildren<Transform>();
						foreach( Transform traItem_01 in parents ) {
							if( traItem_01.gameObject.name == key ) {
								if(LoadData == null){
									Debug.Log( "LoadData is NULL" );
									continue;
								}else if(!LoadData.ContainsKey(key)){
									Debug.Log( "LoadData.ContainsKey[" + key + "] is NULL" );
									continue;
								}else{
									// オブジェクト確保
									UnityEngine.Object endProduct = LoadData[key] as UnityEngine.Object;
									
									if(endProduct != null){
										// オブジェクト出す前に対象確保して
										GameObject objDynamic = MonoBehaviour.Instantiate( (UnityEngine.Object)endProduct ) as GameObject;
										objDynamic.transform.parent = traItem_01;
										objDynamic.transform.localPosition = Vector3.zero;
										objDynamic.transform.localRotation = Quaternion.identity;
										objDynamic.transform.localScale = Vector3.one;
									}
								}
							}
						}
					}
				}else{
					// Names not preloaded by loadAction are logged and skipped.
					Debug.Log( string.Format("動的オブジェクト事前ロードされていません。[{0}:{1}]",position,key) );
				}
			}
		}

		// 活性化
        actionObject.SetActive(true);
    }

    /// <summary>
    /// エフェクト停止メインフレーム
    /// </summary>
    /// <param name="actionNameQueue">アクション名Queue</param>
    public void stopAction( Queue<string> actionNameQueue = null ) {
		// With a non-empty queue it needs "act" in actionObjectDictionary and looks only at the
		// first name, returning when "act" has no direct child of that name.
		UnityEngine.Resources.UnloadUnusedAssets();

		if( actionNameQueue != null && 1 <= actionNameQueue.Count ) {
			GameObject targetObject = null;
			GameObject targetObject2 = actionObjectDictionary["act"];

			// 最初のエフェクトはactの確認、実行中であるかどうか
			if( targetObject2.transform.FindChild( actionNameQueue.Peek() ) != null ) {
				targetObject = targetObject2;
			} else {
				return;
			}
		}
    }

    /// <summary>
    /// モデル表示
    /// </summary>
    public void ModelEnable()
    {
		// Deactivates every action object; the model root itself stays active.
		UnityEngine.Resources.UnloadUnusedAssets();

		foreach (GameObject objectAction in actionObjectDictionary.Values)
        {
            objectAction.SetActive(false);
        }
    }

    /// <summary>
    /// モデルの表示を停止する
    /// </summary>
    public void ModelDisable()
    {
        // Only the three load flags are reset; no object is deactivated here.
        modelAssetLoadFlg = textureAssetLoadFlg = effectAssetLoadFlg = false;
    }

	public void ChangeModelLocalPosition( Vector3 position ){
		// Does nothing until a model exists.
		if( null == model ) return;
		model.transform.localPosition = position;
	}

    /// <summary>
    /// Only position and positionInt change; isFriend and isFront keep the values computed in
    /// initObject.
    /// </summary>
    public void ChangePosition( int replacePosition )
    {
        position = "p" + replacePosition;
        positionInt = replacePosition;
    }

	/// <summary>
	/// Returns -1 when the meta had no AnimationType.
	/// </summary>
	public long getAnimationType() {
		return animationType;
	}

	/// <summary>
	/// Returns null when the list is absent or the entry is null; an id outside the array throws.
	/// </summary>
	public string getCameraAnimationList( int id ) {
		return null == cameraAnimationList || null == cameraAnimationList[id] ? null : cameraAnimationList[id];
	}
	public string getModelAnimationList( int id ) {
		return null == modelAnimationList || null == modelAnimationList[id] ? null : modelAnimationList[id];
	}
}
