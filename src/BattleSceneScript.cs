/*
 * Builds a battle scene from a JSON payload held in BattleTransitionManager._json. Start strips an
 * optional command prefix, parses the payload and hands it to Init. It then loads the map model,
 * 2D map texture, skybox and lighting text through LoadMap, and preloads unit face and pilot
 * images. Next it registers the object list with ObjectMS_Manager one entry at a time, with
 * MSManagerAddCallback chaining itself until the list is used up. BattleStartCheck then waits on
 * the loaded flags and the asset loading count before it starts BGM and the opening animation.
 * Static fields keep loaded assets across scene loads until UnInit clears them.
 */
using System.Diagnostics;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Common;
using MiniJSON;
using Debug = UnityEngine.Debug;

public class BattleSceneScript : MonoBehaviour
{
    //---------------------------------------
    // Static
    //---------------------------------------
    public static GameObject _BackgroundGameObject;
    /// <summary>
    /// Cached 2D map texture, reused by LoadMap instead of downloading again.
    /// </summary>
    public static Texture _MainTexture;
    public static Material _SkyBoxMat;
    /// <summary>
    /// Raw lighting text passed to RenderSettingManager.Init; LoadMap treats an empty string the
    /// same as null and downloads again.
    /// </summary>
    public static string _RenderSetting;
    /// <summary>
    /// Holds GetHashCode values of asset names already preloaded, so
    /// LoadMSAndPilotImagesForCutScene skips them on later battles.
    /// </summary>
    public static List<int> _PreloadList = new List<int>();

    /// <summary>
    /// Drops every cached reference so the next battle downloads its assets again; the background
    /// GameObject itself is not destroyed here.
    /// </summary>
    public static void UnInit()
    {
        _BackgroundGameObject = null;
        _MainTexture = null;
        _SkyBoxMat = null;
        _RenderSetting = null;
        _PreloadList.Clear();
    }

    //---------------------------------------
    // NonStatic
    //---------------------------------------
    private bool _inited;
    /// <summary>
    /// Field name read from the payload; LoadMap appends it to the "3d_map_", "2d_map_", "skybox_"
    /// and "rendersetting_" prefixes to build asset names.
    /// </summary>
    private string _nameField;
    public string _fieldType;
    private string _nameBgm;
    private IList _listUnits;
    /// <summary>
    /// Pilot map whose values are used directly as asset names when pilot images are preloaded.
    /// </summary>
    public IDictionary _listPilots;
    private IList _listObjects;
    private IList _listSequence;
    /// <summary>
    /// Argument block from the payload; turn and skip are read from it without a check, and url is
    /// optional.
    /// </summary>
    private IDictionary _listArgments;
    private string _turn;
    public string _url;
    public int _skip;
    /// <summary>
    /// Index of the next _listObjects entry to register; the post-increment at each AddObject call
    /// advances it.
    /// </summary>
    private int _msIndex;

    public static BattleSceneScript instance;

    public GameObject gameObjectsWillBeActiveAfterLoading;
    public GameObject MotionRoot;
    public UITexture MapTexture;
    public BattleStartSctiptView _battleStartScriptView;
    public NowLoadingAction _nowLoadingActionScript;

    /// <summary>
    /// Set by the LoadMap callbacks and by MSManagerAddCallback, and polled every frame by
    /// BattleStartCheck.
    /// </summary>
    bool mapData2DLoadedFlg = false;
    bool mapData3DLoadedFlg = false;
    bool msMetaDataLoadedFlg = false;

    /// <summary>
    /// AssetManager.LoadingCount taken in Awake, before Start begins any loads; BattleStartCheck
    /// waits until the count falls back to this value.
    /// </summary>
    private int initLoadingCount;


    void Awake()
    {
        this.initLoadingCount = AssetManager.LoadingCount;
    }

    /// <summary>
    /// Runs as a coroutine, so each yielded StartCoroutine finishes before the next step begins:
    /// parse, then maps, then images, then object registration.
    /// </summary>
    IEnumerator Start()
    {
        if (!_inited)
        {
            // A limit of 0 makes Unity use full-resolution mipmaps for every texture in this
            // scene.
            QualitySettings.masterTextureLimit = 0;
            instance = this;

            //引継BGMの停止
            SingletonMonoBehaviour<SoundManagerScript>.Instance.StopBGM();

            //戦闘シーンのステータスを受け取って格納
            if (BattleTransitionManager._json != null)
            {
                //コマンド識別時に一行受け取ったため、最初にコマンド名を削除
                if (BattleTransitionManager._json.IndexOf("unity:battle_scene") != -1)
                {
                    // The cut starts at the prefix length, 18 characters, not at the index found,
                    // so the prefix must sit at the very start, e.g. "unity:battle_scene{...}"
                    // leaves "{...}".
                    int index = "unity:battle_scene".Length;
                    string jsonString = BattleTransitionManager._json.Substring(
                        index,
                        BattleTransitionManager._json.Length - index);

                    IDictionary rootData = Json.Deserialize(jsonString) as IDictionary;

                    yield return StartCoroutine(Init(rootData));
                }
                else
                {
                    string jsonString = BattleTransitionManager._json;
                    IDictionary rootData = Json.Deserialize(jsonString) as IDictionary;
                    yield return StartCoroutine(Init(rootData));
                }
            }
        }
        // Runs even when no payload was parsed; _nameField is then null, and the asset names
        // become just the prefixes, e.g. "3d_map_".
        yield return StartCoroutine(LoadMap());

        yield return StartCoroutine(LoadMSAndPilotImagesForCutScene());

        // Registration starts at entry 0; the post-increment below leaves _msIndex at 1 for the
        // callback.
        _msIndex = 0;
        if (_listObjects != null && _msIndex < _listObjects.Count)
        {
            ObjectMS_Manager.AddObject((string)_listObjects[this._msIndex++], MSManagerAddCallback);
        }
        else if (_listObjects != null)
        {
            // For an empty list the callback is called directly, so sequence setup and
            // BattleStartCheck still run; when the list is null, neither branch runs and
            // BattleStartCheck is not started.
            MSManagerAddCallback();
        }

        yield return null;

    }

    /// <summary>
    /// Copies the payload's keys into fields and sets _inited so a later Start skips parsing.
    /// </summary>
    IEnumerator Init(IDictionary dic)
    {
        this._nameField = dic["field_name"] as string;
        this._fieldType = dic["fieldType"] as string;
        this._nameBgm = dic["bgm_name"] as string;
        this._listUnits = dic["unit_list"] as IList;
        this._listPilots = dic["pilot_list"] as IDictionary;
        this._listObjects = dic["object_list"] as IList;
        this._listSequence = dic["sequence_list"] as IList;
        this._listArgments = dic["argment_list"] as IDictionary;
        this._turn = this._listArgments["turn"] as string;
        // Convert.ToInt32 accepts the integer type produced by the JSON parser and gives 0 for
        // null.
        this._skip = System.Convert.ToInt32(this._listArgments["skip"]);

        if (this._listArgments.Contains("url"))
        {
            this._url = this._listArgments["url"] as string;
        }

        this._inited = true;

        yield return null;
    }

    void OnDestroy()
    {
    }



    /// <summary>
    /// Moves the cached background under the pool transform, out of this scene's MotionRoot;
    /// LoadMap attaches it to MotionRoot again on the next battle.
    /// </summary>
    public static void AllModelDisable()
    {
        if (BattleSceneScript._BackgroundGameObject != null)
        {
            BattleSceneScript._BackgroundGameObject.transform.parent = ObjectPoolManager.PoolT;
        }
    }

    /// <summary>
    /// Serves as its own completion callback: each AddObject is given this method, so objects are
    /// registered one after another until _msIndex reaches the list count.
    /// </summary>
    public void MSManagerAddCallback()
    {
        if (this._listObjects != null && this._msIndex < this._listObjects.Count)
        {
            ObjectMS_Manager.AddObject((string)this._listObjects[this._msIndex++], MSManagerAddCallback);
        }
        else
        {
            // Marks object data as ready only after the last entry is registered; BattleStartCheck
            // waits on this flag.
            msMetaDataLoadedFlg = true;
            //戦闘シーケンスの初期化
            if (this._listSequence != null)
            {
                BattleSequenceManager._instance.init(this._listSequence);
                ObjectPreLoadManager.InitSequence(this._listSequence);
            }

            // Unit containers are set up from ObjectMS_Manager's object list, so this call must
            // follow registration of all entries.
            Camera2D_Manager.Formation2DInit(ObjectMS_Manager.GetObjectList());
            StartCoroutine(BattleStartCheck());
        }
    }


    public void SkipAll()
    {
        if (DisplayControlManager.isAllSkippingEnable)
        {
            DisplayControlManager.GetInstance().StartCoroutine(
                DisplayControlManager.SkipAllSeachAndCalcSequence()
            );
        }
    }


    public void SkipSequence()
    {
        if (DisplayControlManager.isSkippingEnable)
        {
            DisplayControlManager.GetInstance().StartCoroutine(
                DisplayControlManager.NextAttackSkillSeachAndCalcSequence()
            );
        }
    }


    public void StartBattleSequence()
    {
        DisplayControlManager.GetInstance().StartCoroutine(DisplayControlManager.StartSequence());
    }


    /// <summary>
    /// Polls once per frame until both maps, the object data and the unit containers are ready and
    /// no new asset loads are pending, then ends the loading screen.
    /// </summary>
    IEnumerator BattleStartCheck()
    {
        while(!mapData2DLoadedFlg){ yield return null; }
        while(!mapData3DLoadedFlg){ yield return null; }
        while(!msMetaDataLoadedFlg){ yield return null; }
        while(!UnitContainerController.isInitAllComplete){ yield return null; }
        // Waits until loads started after Awake have left the count, so no queued preload is still
        // running when the battle becomes visible.
        while(AssetManager.LoadingCount > this.initLoadingCount){ yield return null; }

        SoundManager.setBGMtoPlay(_nameBgm, AssetManager.AssetBundleNameToVersion(_nameBgm), true);
        
        this._nowLoadingActionScript.StopLoading();
        this.gameObjectsWillBeActiveAfterLoading.SetActive(true);

        DisplayControlManager.GetInstance().PlayBattleStartAnimation();
    }
    

    /// <summary>
    /// Each of the four assets is taken from its static cache when present, otherwise loaded and
    /// cached by its callback. Only the 3D and 2D map loads set flags, so BattleStartCheck does not
    /// wait for the skybox or the lighting data.
    /// </summary>
    IEnumerator LoadMap()
    {
        //3Dマップの読み込み
        if (BattleSceneScript._BackgroundGameObject != null)
        {
            // A background cached by an earlier battle is parented under this scene's MotionRoot
            // again.
            BattleSceneScript._BackgroundGameObject.transform.parent = this.MotionRoot.transform;
            mapData3DLoadedFlg = true;
        }
        else
        {
            System.Action<object, ConnectResponceInfo> mapDownloadCallBack =
                delegate(object obj, ConnectResponceInfo info)
                {
                    // On any status other than OK the flag stays false, so BattleStartCheck keeps
                    // waiting.
                    if (info.statusCode == ConnectResponceInfo.STATUS_CODE.OK)
                    {
                        BattleSceneScript._BackgroundGameObject
                            = Instantiate((Object)obj, Vector3.zero, Quaternion.identity) as GameObject;
                        BattleSceneScript._BackgroundGameObject.transform.parent = this.MotionRoot.transform;
                        mapData3DLoadedFlg = true;
                    }
                };

            string fileName = "3d_map_" + _nameField;

            yield return AssetManager.LoadCacheOrDownLoadObject(
                fileName,
                AssetManager.AssetBundleNameToVersion(fileName),
                typeof(GameObject),
                mapDownloadCallBack,
                null,
                "Model",
                "Dummy/Battle/ms_dummy"
            );
        }


        //2Dマップの読み込み
        if (BattleSceneScript._MainTexture != null)
        {
            this.MapTexture.mainTexture = BattleSceneScript._MainTexture;
            mapData2DLoadedFlg = true;
        }
        else
        {
            System.Action<object, ConnectResponceInfo> mapTextureDownloadCallBack =
                delegate(object obj, ConnectResponceInfo info)
                {
                    if (info.statusCode == ConnectResponceInfo.STATUS_CODE.OK)
                    {
                        BattleSceneScript._MainTexture = obj as Texture;
                        this.MapTexture.mainTexture = BattleSceneScript._MainTexture;
                        mapData2DLoadedFlg = true;

                    }
                };

            string textureFileName = "2d_map_" + _nameField;
            yield return AssetManager.LoadCacheOrDownLoadObject(
                textureFileName,
                AssetManager.AssetBundleNameToVersion(textureFileName),
                typeof(Texture),
                mapTextureDownloadCallBack,
                null,
                null,
                "Dummy/Battle/texture_dummy"
            );
        }

        //スカイボックスの読み込み
        if (BattleSceneScript._SkyBoxMat != null)
        {
            RenderSettings.skybox = BattleSceneScript._SkyBoxMat;
        }
        else
        {
            System.Action<object, ConnectResponceInfo> skyboxMaterialDownloadCallBack =
                delegate(object obj, ConnectResponceInfo info)
                {
                    // On failure the details are logged and nothing is cached, so the next battle
                    // requests the skybox again.
                    if (info.statusCode != ConnectResponceInfo.STATUS_CODE.OK)
                    {
                        Debug.LogError("---------- skyboxMaterialDownload_CallBack error ---------- ");
                        Debug.LogError("    statusCode:" + info.statusCode);
                        Debug.LogError("    infoText:" + info.infoText);
                        return;
                    }
                    BattleSceneScript._SkyBoxMat = obj as Material;
                    RenderSettings.skybox = BattleSceneScript._SkyBoxMat;
                };
            string skyboxMaterialName = "skybox_" + _nameField;
            yield return AssetManager.LoadCacheOrDownLoadObject(
                skyboxMaterialName,
                AssetManager.AssetBundleNameToVersion(skyboxMaterialName),
                typeof(Material),
                skyboxMaterialDownloadCallBack,
                null,
                "Texture",
                null
            );
        }

        //ライティング設定の読み込み
        if (!string.IsNullOrEmpty(BattleSceneScript._RenderSetting))
        {
            RenderSettingManager.Init(BattleSceneScript._RenderSetting);
        }
        else
        {
            System.Action<object, ConnectResponceInfo> renderSettingsDownloadCallBack =
                delegate(object obj, ConnectResponceInfo info)
                {
                    if (info.statusCode != ConnectResponceInfo.STATUS_CODE.OK)
                    {
                        Debug.LogError("---------- renderSettingsDownload_CallBack error ---------- ");
                        Debug.LogError("    statusCode:" + info.statusCode);
                        Debug.LogError("    infoText:" + info.infoText);
                        return;
                    }

                    // The downloaded object is read as text and cached, so later battles skip the
                    // download.
                    TextAsset ta = obj as TextAsset;
                    BattleSceneScript._RenderSetting = ta.text;

                    RenderSettingManager.Init(BattleSceneScript._RenderSetting);
                };
            string renderSettingName = "rendersetting_" + _nameField;
            yield return AssetManager.LoadCacheOrDownLoadObject(
                renderSettingName,
                AssetManager.AssetBundleNameToVersion(renderSettingName),
                typeof(Material),
                renderSettingsDownloadCallBack,
                null,
                "Meta",
                null
            );
        }

        yield return null;

    }


    /// <summary>
    /// Preloads "&lt;unit&gt;_face" for each unit and the pilot name for each pilot, one preload at
    /// a time, skipping any name whose hash is already in _PreloadList.
    /// </summary>
    IEnumerator LoadMSAndPilotImagesForCutScene()
    {

        // Without a unit list, neither the face nor the pilot images are preloaded; the coroutine
        // just ends and Start carries on.
        if (_listUnits == null)
        {
            Debug.LogError("MS Data isn't exist! Please check if JSON data is vaild");
            yield break;
        }

        foreach (string mobileSuitIDString in _listUnits)
        {
            string mobilesute = mobileSuitIDString + "_face";

            // The name's hash is the skip key, e.g. a unit "12" becomes "12_face" and that
            // string's hash is recorded.
            int hash = mobilesute.GetHashCode();
            if (_PreloadList.IndexOf(hash) != -1)
            {
                continue;
            }
            else
            {
                BattleSceneScript._PreloadList.Add(hash);
            }

            yield return AssetManager.AssetBundlePreLoadObject(
                mobilesute,
                AssetManager.AssetBundleNameToVersion(mobilesute),
                "Mspilot",
                "Dummy/Battle/texture_dummy"
            );
        }

        if (_listPilots != null)
        {
            foreach (string pilotIDString in _listPilots.Values)
            {
                // Pilot names are hashed without a suffix, unlike unit faces.
                int hash = pilotIDString.GetHashCode();
                if (_PreloadList.IndexOf(hash) != -1)
                {
                    continue;
                }
                else
                {
                    BattleSceneScript._PreloadList.Add(hash);
                }

                yield return AssetManager.AssetBundlePreLoadObject(
                    pilotIDString,
                    AssetManager.AssetBundleNameToVersion(pilotIDString),
                    "Mspilot",
                    "Dummy/Battle/texture_dummy"
                );
            }
        }

        yield return null;
    }
}
