/*
 * Loads a 3D model viewer in stages: a logo texture, the model, a field map, its skybox and its
 * render settings. Each is fetched through AssetManager or reused from this component's own cache.
 * InitMSViewData runs all four asset loaders and ChangeMSViewMapData runs only the three field
 * loaders. Both retry, for a few passes, any loader whose flag is still false, then record the
 * field through SaveBgData and report success to an EndDownloadDelegate. The loaders set the
 * shared flags, mostly from download callbacks, and reuse the cached map, skybox and render text
 * only when the requested field equals SaveBgData's last field.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using CielaSpike;
using Evmelio.Controller.Battle;
using Evmelio.Common;
using System.Diagnostics;

namespace Evmelio.Controller.Common
{
    public class MSViewLoadingController : MonoBehaviour
    {
        //ブーリアン
        bool _isDownloadMS = false; //MSのダウンロード
        /// <summary>
        /// The four flags are set true by the loaders on success and read by getLoadingState,
        /// CheckEndInit and CheckEndChange; each entry coroutine resets the flags of the assets it
        /// loads before its loop.
        /// </summary>
        bool _isDownload3DMap = false; //3Dマップのダウンロードのダウンロード
        bool _isDownloadSkybox = false; //skyboxのダウンロード
        bool _isDownloadRenderSetteings = false; //レンダリング設定のダウンロード

        //  ローディング画面
        [SerializeField]
        private GameObject viewerObj;

        [SerializeField]
        private GameObject mapRoot;

        /// <summary>
        /// Render setting text from the last download, reused by LoadRenderSetting when the same
        /// field is requested again.
        /// </summary>
        string _renderSetting;

        /// <summary>
        /// The skybox material and the instantiated map are kept the same way for reuse; the map
        /// stays parented under mapRoot.
        /// </summary>
        Material _skyBoxMat = null;
        GameObject _backgroundGameObject = null;
        /// <summary>
        /// Created once by LoadMS and reused on later calls until Close3dViewer clears it.
        /// </summary>
        private MSObject _msObj; 

        /// <summary>
        /// Used only by LoadGAWLogo: the texture downloaded from targetURL goes onto
        /// targetMaterial, and targetSprite gets its sprite name afterwards.
        /// </summary>
        [SerializeField]
        private UISprite targetSprite = null;
        [SerializeField]
        private Material targetMaterial = null;
        [SerializeField]
        private string targetURL;
        [SerializeField]
        private string defaultTexturePath;
        /// <summary>
        /// Given the model id at the start of each LoadMS.
        /// </summary>
        [SerializeField]
        private MSViewCameraController cameraController = null;

        /// <summary>
        /// Rebuilt by each entry coroutine; ChangeMSViewMapData sets it to null when done, and
        /// CheckLoadingData reads it.
        /// </summary>
        EndDownloadDelegate endDownloadDelegate;

        public delegate void EndDownloadDelegate(bool success);

        /// <summary>
        /// Null until the first LoadMS, and null again after Close3dViewer.
        /// </summary>
        public MSObject getMSObj
        {
            get { return _msObj; }
        }

        private IEnumerator LoadGAWLogo()
        {
            Stopwatch sw = new Stopwatch();
            sw.Reset();
            sw.Start();

            // The download result arrives through OnAssetBundleLoad, not through this handle.
            Coroutine coroutine = AssetManager.LoadCacheOrDownLoadObject(targetURL, AssetManager.AssetBundleNameToVersion(targetURL), null,
                new UnityEngine.Events.UnityAction<object, ConnectResponceInfo>(OnAssetBundleLoad));

            // The handle is never changed inside the loop, so when one is returned this waits
            // until 5000 ms have passed and then stops it; a null handle skips the wait.
            while (coroutine != null && sw.ElapsedMilliseconds < 5000f)
            {
                yield return null;
            }

            if (coroutine != null)
            {
                AssetManager.Instance.StopCoroutine(coroutine);
            }
            // unityRemote実行用
	        targetSprite.spriteName = "op_logo";
        }

        /// <summary>
        /// Puts the downloaded object on targetMaterial only when it is a Texture; a null result or
        /// any other type is ignored.
        /// </summary>
        private void OnAssetBundleLoad(object obj, ConnectResponceInfo info)
        {
            if (obj == null)
            {
                return;
            }
            Texture texture = obj as Texture;
            if (texture != null)
            {
                targetMaterial.mainTexture = texture;
            }
        }

        /// <summary>
        /// Passed to LoadingManager.Show. Destroys the viewer object and dismisses the loading
        /// screen, and does nothing once viewerObj is gone.
        /// </summary>
        private void Delete3DViewer()
        {
            if (viewerObj != null)
            {
                Destroy(viewerObj);
                LoadingManager.Instance.Dismiss();
            }
        }

        /// <summary> 3dモデルビューアで横画面の時の処理 </summary>
        public IEnumerator InitMSViewData(int msId, string useFieldName, EndDownloadDelegate method = null)
        {
            yield return null;

            // Buttons stay disabled until after the load loop, when they are enabled again and the
            // loading screen is dismissed.
            LoadingManager.Instance.Show(null, Delete3DViewer, "Prefabs/Common/HaroNowLoadingPrefab", true, true, 60);
            LoadingManager.Instance.SetAllButtonDisabled(true);

            // Starting from an empty lambda keeps the delegate non-null, so the success call at
            // the end cannot hit null; the caller's method is appended to it.
            endDownloadDelegate = (success) => { };
            if (method != null)
            {
                endDownloadDelegate += method;
            }

            // The logo step, at most about five seconds, finishes before any asset flag is reset.
            yield return StartCoroutine(LoadGAWLogo());

            // 変数の初期化
            _isDownloadMS = false;
            _isDownload3DMap = false;
            _isDownloadSkybox = false;
            _isDownloadRenderSetteings = false;

            int counter = 0;

            // At most three passes, and each pass retries only loaders whose flag is still false.
            // CheckEndChange ignores the model flag, so the loop stops as soon as map, skybox and
            // render settings are in. Example: the map fails on pass one and succeeds on pass two,
            // so the loop ends with counter 2.
            while ( !CheckEndChange() && counter < 3)
            {
                //1. ガンダム読み込み
                if (!_isDownloadMS)
                {
                    yield return StartCoroutine(LoadMS(msId));
                }
                // Progress rises by 0.25 per finished asset, so after the model alone the bar
                // shows 0.25.
                LoadingManager.Instance.UpdateLoadingBar(getLoadingState());

                // 2. マップ読み込み
                if (!_isDownload3DMap)
                {
                    yield return StartCoroutine(Load3dMap(useFieldName));
                }
                LoadingManager.Instance.UpdateLoadingBar(getLoadingState());

                //3. Skybox読み込み
                if (!_isDownloadSkybox)
                {
                    yield return StartCoroutine(LoadSkyBox(useFieldName));
                }
                LoadingManager.Instance.UpdateLoadingBar(getLoadingState());

                //4. RenderSetting読み込み
                if (!_isDownloadRenderSetteings)
                {
                    yield return StartCoroutine(LoadRenderSetting(useFieldName));
                }
                LoadingManager.Instance.UpdateLoadingBar(getLoadingState());
                counter++;
            }

            // 必要なアニメーターコンポーネント(Animator Animation)を無効化する
            Animator[] animatorComponents = _msObj.goModel.GetComponentsInChildren<Animator>(true);
            // Animators and Animations under the model are switched off again and particle objects
            // are hidden, undoing LoadMS's one-frame play; this reads _msObj.goModel, so it needs
            // the model LoadMS created.
            foreach (Animator animator in animatorComponents)
            {
                animator.enabled = false;
            }
            Animation[] animationComponents = _msObj.goModel.GetComponentsInChildren<Animation>(true);
            foreach (Animation animation in animationComponents)
            {
                animation.enabled = false;
            }
            //Strip & RGB Splitの無効化
            ParticleSystem[] particles = _msObj.goModel.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem particle in particles)
            {
                particle.gameObject.SetActive(false);
            }

            // Recording this field as the last one lets the loaders reuse their cached assets when
            // the same field is requested next.
            SaveBgData.SetLastField(useFieldName);
            SaveBgData.AddUsedField(useFieldName);

            LoadingManager.Instance.SetAllButtonDisabled(false);
            LoadingManager.Instance.Dismiss();

            // Failed when the passes were used up before the assets were all there.
            if (!CheckEndChange())
            {
                // Success is reported only when map, skybox and render settings are all loaded;
                // the model flag does not count.
                if (endDownloadDelegate != null)
                {
                    endDownloadDelegate(false);
                }
            }
            else
            {
                endDownloadDelegate(true);
            }
        }

        /// <summary>
        /// Each of the four flags adds 0.25, so the result is 0, 0.25, 0.5, 0.75 or 1.
        /// </summary>
        private float getLoadingState()
        {
            float state = 0;
            if (_isDownloadMS)
            {
                state += 0.25f;
            }

            if (_isDownload3DMap)
            {
                state += 0.25f;
            }

            if (_isDownloadSkybox)
            {
                state += 0.25f;
            }

            if (_isDownloadRenderSetteings)
            {
                state += 0.25f;
            }

            return state;
        }

        /// <summary>
        /// Swaps only the field and leaves the model flag as it is. Counter runs 0 through 3, so up
        /// to four passes are allowed. The loading screen is shown with a different option than in
        /// InitMSViewData, and buttons are not disabled.
        /// </summary>
        public IEnumerator ChangeMSViewMapData(string useFieldName, EndDownloadDelegate method = null)
        {
            LoadingManager.Instance.Show(null, Delete3DViewer, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
            endDownloadDelegate = (success) => { };
            if (method != null)
            {
                endDownloadDelegate += method;
            }

            _isDownload3DMap = false;
            _isDownloadSkybox = false;
            _isDownloadRenderSetteings = false;

            int counter = 0;

            while (!CheckEndChange() && counter <= 3)
            {
                // 1. マップ読み込み
                if (!_isDownload3DMap)
                {
                    // 前に読んだものは消す
                    // (not the map shown now, when Load3dMap takes it from its cache again)
                    if (useFieldName != SaveBgData.GetLastField() || this._backgroundGameObject == null)
                    {
                        // Old map children are destroyed unless Load3dMap is about to reattach the
                        // cached map for this same field.
                        foreach (Transform child in mapRoot.transform)
                        {
                            Destroy(child.gameObject);
                        }
                    }
                    // The loaders are yielded as IEnumerators rather than through StartCoroutine,
                    // so Unity runs each one as a nested coroutine.
                    yield return Load3dMap(useFieldName);
                }

                // 2. Skybox読み込み
                if (!_isDownloadSkybox)
                {
                    yield return LoadSkyBox(useFieldName);
                }

                //3. RenderSetting読み込み
                if (!_isDownloadRenderSetteings)
                {
                    yield return LoadRenderSetting(useFieldName);
                }

                counter++;
            }

            SaveBgData.SetLastField(useFieldName);
            SaveBgData.AddUsedField(useFieldName);

            // The delegate was built above, so it is non-null here; it is cleared afterwards,
            // which makes CheckLoadingData return false.
            if (endDownloadDelegate != null)
            {
                if(!CheckEndChange())
                {
                    endDownloadDelegate(false);
                }
                else
                {
                    endDownloadDelegate(true);
                }
            }
            endDownloadDelegate = null;

            LoadingManager.Instance.Dismiss();
        }

        /// <summary>
        /// Delegate.Method reports the last method in the invocation list: the caller's handler
        /// when one was given, otherwise the empty placeholder. Returns true while a delegate is
        /// set whose method is not named EndDownloadData. InitMSViewData never clears the delegate,
        /// so it stays set after that coroutine ends.
        /// </summary>
        public bool CheckLoadingData()
        {
            if (this.endDownloadDelegate != null)
            {
                string methodName = this.endDownloadDelegate.Method.Name;

                if (methodName != "EndDownloadData")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Requires all four assets, including the model.
        /// </summary>
        private bool CheckEndInit()
        {
            bool allDataDownLoaded = false;

            if (_isDownloadMS && _isDownload3DMap && _isDownloadSkybox && _isDownloadRenderSetteings)
            {
                allDataDownLoaded = true;
            }

            return allDataDownLoaded;
        }

        /// <summary>
        /// Requires only the three field assets; both entry coroutines use this to end their loops
        /// and to decide success.
        /// </summary>
        private bool CheckEndChange()
        {
            bool allDataDownLoaded = false;

            if (_isDownload3DMap && _isDownloadSkybox && _isDownloadRenderSetteings)
            {
                allDataDownLoaded = true;
            }

            return allDataDownLoaded;
        }

        /// <summary>
        /// Walks all descendants depth-first; the transform passed in keeps its own layer.
        /// </summary>
        private void ChangeLayersRecursively(Transform trans, int layer)
        {
            foreach (Transform child in trans)
            {
                child.gameObject.layer = layer;
                this.ChangeLayersRecursively(child, layer);
            }
        }

        private IEnumerator LoadMS(int msId)
        {
            cameraController.InitGetServerData(msId);
            // One MSObject is kept; on later calls its current model is disabled before Init loads
            // again.
            if (_msObj == null)
            {
                _msObj = new MSObject(msId);
            }
            else if (_msObj != null)
            {
                _msObj.ModelDisable();
            }
            yield return StartCoroutine(_msObj.Init(null, MSObject.LOAD_TYPE.ALL, true));

            _msObj.ModelEnable(transform);
            // Placed at the origin with zero scale, so the model is collapsed at this point; every
            // descendant takes this object's layer.
            _msObj.goModel.transform.position = Vector3.zero;
            _msObj.goModel.transform.localScale = Vector3.zero;
            this.ChangeLayersRecursively(_msObj.goModel.transform, gameObject.layer);

            // 必要なアニメーターコンポーネント(Animator Animation)を無効化する
            Animator[] animatorComponents = _msObj.goModel.GetComponentsInChildren<Animator>(true);
            foreach (Animator animator in animatorComponents)
            {
                animator.enabled = false;
            }
            Animation[] animationComponents = _msObj.goModel.GetComponentsInChildren<Animation>(true);
            // Each Animation is enabled, played and rewound to time 0 on every state, held for one
            // frame and then stopped, so one frame is evaluated at the start of each clip.
            foreach (Animation animation in animationComponents)
            {
                animation.enabled = true;
                animation.Play();

                // ヒエラルキー上にある再生できるAnimation全てをチェックする
                foreach (AnimationState animationState in animation)
                {
                    // 名前1つ毎をチェックする
                    animation[animationState.name].normalizedTime = 0f;
                }
                yield return null;
                animation.Stop();
            }
            //Strip & RGB Splitの無効化
            ParticleSystem[] particles = _msObj.goModel.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem particle in particles)
            {
                particle.gameObject.SetActive(false);
            }
            // Set only after the whole sequence has run; this method has no path that leaves the
            // flag false.
            _isDownloadMS = true;
        }

        /// <summary>
        /// With the same field as last time and stored text, the text is run again through
        /// RenderSettingManager.InitAsync via StartCoroutineAsync, and the flag is set directly.
        /// </summary>
        private IEnumerator LoadRenderSetting(string nameField)
        {
            // キャッシュが使えたらキャッシュのやつを使う
            if (nameField == SaveBgData.GetLastField() && !String.IsNullOrEmpty(_renderSetting))
            {
                yield return this.StartCoroutineAsync(RenderSettingManager.InitAsync(_renderSetting, false, null));
                _isDownloadRenderSetteings = true;
            }
            else
            {
                // ダウンロード部分
                Coroutine renderSettingInit = null;
                // On a non-OK status the error is logged and the flag stays false, so a later pass
                // retries. On success the text is stored for reuse and InitAsync starts, with its
                // completion callback setting the flag.
                var renderSettingsDownloadCallBack = new UnityEngine.Events.UnityAction<object, ConnectResponceInfo>(
                       (object obj, ConnectResponceInfo info) =>
                       {
                           if (info.statusCode != ConnectResponceInfo.STATUS_CODE.OK)
                           {
                               UnityEngine.Debug.LogError("---------- renderSettingsDownload_CallBack error ---------- ");
                               UnityEngine.Debug.LogError("    statusCode:" + info.statusCode);
                               UnityEngine.Debug.LogError("    infoText:" + info.infoText);

                               _isDownloadRenderSetteings = false;
                               return;
                           }

                           TextAsset asset = obj as TextAsset;
                           _renderSetting = asset.text;

                           // The flag is set in the completion callback of the async init, which
                           // this loader coroutine waits for after the download.
                           renderSettingInit = this.StartCoroutineAsync(RenderSettingManager.InitAsync(_renderSetting, true,
                                () =>
                                {
                                    _isDownloadRenderSetteings = true;
                                }));
                       });

                string renderSettingName = "rendersetting_" + nameField;

                // Waits for the download, then for the init started in the callback; if the
                // callback failed, renderSettingInit is still null and the second yield only waits
                // a frame.
                yield return AssetManager.LoadCacheOrDownLoadObject(renderSettingName, AssetManager.AssetBundleNameToVersion(renderSettingName),
                    typeof(Material), renderSettingsDownloadCallBack, null, "Meta");
                yield return renderSettingInit;
            }
        }

        /// <summary>
        /// With the same field and a stored map, the cached object is only reparented under mapRoot
        /// and counted as loaded.
        /// </summary>
        private IEnumerator Load3dMap(string nameField)
        {
            // キャッシュが使えたらキャッシュのやつを使う
            if (nameField == SaveBgData.GetLastField() && this._backgroundGameObject != null)
            {
                this._backgroundGameObject.transform.parent = mapRoot.transform;
                _isDownload3DMap = true;
            }
            else
            {   
                // ダウンロード部分
                var mapDownloadCallBack = new UnityEngine.Events.UnityAction<object, ConnectResponceInfo>(
                 (object obj, ConnectResponceInfo info) =>
                 {
                     // Only a successful download destroys the current map children, so a failure
                     // keeps what is shown; the new instance is placed at the origin and stored
                     // for reuse.
                     if (info.statusCode == ConnectResponceInfo.STATUS_CODE.OK)
                     {
                         // 前に読んだものは消す
                         foreach (Transform child in mapRoot.transform)
                         {
                             Destroy(child.gameObject);
                         }

                         this._backgroundGameObject = UnityEngine.Object.Instantiate((obj as UnityEngine.Object), Vector3.zero, Quaternion.identity) as UnityEngine.GameObject;
                         this._backgroundGameObject.transform.parent = mapRoot.transform;
                         _isDownload3DMap = true;
                     }
                     else
                     {
                         _isDownload3DMap = false;
                     }
                 });

                string fileName = "3d_map_" + nameField;
                yield return AssetManager.LoadCacheOrDownLoadObject(
                    fileName, AssetManager.AssetBundleNameToVersion(fileName),
                    typeof(GameObject),
                    mapDownloadCallBack,
                    null,
                    "Model",
                    "Dummy/Battle/ms_dummy"
                    );
                // Shadow settings are applied after every download attempt, failed ones too, to
                // whatever is under mapRoot.
                this.MeshSettings();
            }
        }

       /// <summary>
        /// 背景用メッシュの設定を行う。
        /// </summary>
        private void MeshSettings()
        {
            // GetComponentsInChildren without includeInactive finds only active objects, so
            // inactive renderers and lights keep their settings.
            Component[] renderers = this.mapRoot.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer renderer in renderers)
            {
                renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }

            Component[] lights = this.mapRoot.GetComponentsInChildren<Light>();
            foreach (Light light in lights)
            {
                light.shadows = LightShadows.None;
                // A zero bias becomes 0.1; any other value is kept.
                if (light.shadowBias == 0.0f)
                {
                    light.shadowBias = 0.10f;
                }
            }

        }

        /// <summary>
        /// Reuses the material for the last field; otherwise it downloads and sets
        /// RenderSettings.skybox in the callback, leaving the flag false on error.
        /// </summary>
        private IEnumerator LoadSkyBox(string fieldName)
        {
            if (fieldName == SaveBgData.GetLastField() && this._skyBoxMat != null)
            {
                RenderSettings.skybox = this._skyBoxMat;
                _isDownloadSkybox = true;
            }
            else
            {
                var skyboxMaterialDownloadCallBack = new UnityEngine.Events.UnityAction<object, ConnectResponceInfo>(
                             (object obj, ConnectResponceInfo info) =>
                             {
                                 if (info.statusCode != ConnectResponceInfo.STATUS_CODE.OK)
                                 {
                                     UnityEngine.Debug.LogError("---------- skyboxMaterialDownload_CallBack error ---------- ");
                                     UnityEngine.Debug.LogError("    statusCode:" + info.statusCode);
                                     UnityEngine.Debug.LogError("    infoText:" + info.infoText);

                                     _isDownloadSkybox = false;
                                     return;
                                 }

                                 this._skyBoxMat = obj as Material;
                                 RenderSettings.skybox = this._skyBoxMat;
                                 _isDownloadSkybox = true;
                             });

                string skyboxMaterialName = "skybox_" + fieldName;
                yield return AssetManager.LoadCacheOrDownLoadObject(skyboxMaterialName, AssetManager.AssetBundleNameToVersion(skyboxMaterialName), typeof(Material), skyboxMaterialDownloadCallBack, null, "Texture");
            }
        }

        /// <summary>
        /// Disables the current model and drops the reference, so the next LoadMS builds a new
        /// MSObject.
        /// </summary>
        public void Close3dViewer()
        {
            if (_msObj != null)
            {
                _msObj.ModelDisable();
            }
            _msObj = null;
        }
    }
}
