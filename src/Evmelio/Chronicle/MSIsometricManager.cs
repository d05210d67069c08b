/*
 * Renders 3D MS models into isometric sprite sheets. For each id, LoadMSIsometric loads a render
 * setting, a background map and the model. It then aims RenderCamera at the model's largest mesh,
 * fits the field of view to the model's bounds, and orbits the camera around MSRoot for a set
 * number of shots. Each 256x256 capture is cropped to its non-background pixels and re-placed in a
 * cleared frame, and the frames are packed into an atlas handed to a new IsometricSprite. Finished
 * sprites are cached by id until ClearSpriteSheets, while loaded models and the background live
 * only until ClearRenderObjects.
 */
using CielaSpike;
using Evmelio.Controller.Battle;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

namespace Evmelio.Chronicle
{
    /// <summary>
    /// All render state (cameras, roots, render textures, caches) sits on this one scene instance.
    /// Only one LoadMSIsometric pass should run at a time, because each pass moves the shared
    /// camera and reads the shared render texture.
    /// </summary>
    public class MSIsometricManager : Evmelio.Common.SingletonMonoBehaviour<MSIsometricManager>
    {
        // Passed as the shot count: a mission figure turns through six facings (SpriteForce wraps at 6).
        public enum FromKind { Mission = 6 }

        /// <summary>
        /// Render texture read back after each RenderCamera shot. LoadMSIsometric reads a fixed
        /// 256x256 region from it, so it needs at least that size.
        /// </summary>
        [SerializeField]
        RenderTexture MSRenderToTexture;

        /// <summary>
        /// Read back after each RenderTest shot in LoopTestTexture, which copies its full size into
        /// a 256x256 texture.
        /// </summary>
        [SerializeField]
        RenderTexture MSRenderToTextureTest;


        /// <summary>
        /// Parent for the downloaded background map.
        /// </summary>
        [SerializeField]
        GameObject MotionRoot;

        /// <summary>
        /// Parent the model is enabled under; its position is also the pivot the camera orbits.
        /// </summary>
        [SerializeField]
        GameObject MSRoot;

        /// <summary>
        /// Camera that takes the orbit shots; it is enabled only during a capture loop, and its
        /// pose is restored before every shot.
        /// </summary>
        [SerializeField]
        Camera RenderCamera;

        [SerializeField]
        Camera RenderTest;

        /// <summary>
        /// Models loaded in the current pass, keyed by id. ClearRenderObjects empties it, so
        /// Load3dMS can add the same id again after a clear.
        /// </summary>
        Dictionary<int, MSObject> _msObjs = new Dictionary<int, MSObject>();
        /// <summary>
        /// Finished sprites keyed by id; a hit in LoadMSIsometric skips all loading and rendering.
        /// Only ClearSpriteSheets empties it.
        /// </summary>
        Dictionary<int, IsometricSprite> _msSpriteSheets = new Dictionary<int, IsometricSprite>();

        [SerializeField]
        UITexture TestTexture;

        /// <summary>
        /// Prefab cloned for each new sprite sheet; it must carry an IsometricSprite component.
        /// </summary>
        [SerializeField]
        IsometricSprite PrefabIsometricSprite;

        /// <summary>
        /// Text of the downloaded render setting; blanked by ClearRenderObjects.
        /// </summary>
        private string _RenderSetting;
        /// <summary>
        /// Background instance kept between calls to Load3dMap until ClearRenderObjects destroys
        /// it.
        /// </summary>
        private GameObject _BackgroundGameObject;
        /// <summary>
        /// Model root set by Load3dMS and read by LoadMSIsometric for the animator check, aiming
        /// and bounds.
        /// </summary>
        private GameObject CurrentMS;

        /// <summary>
        /// Ids rendered in order by TestStart when the scene starts.
        /// </summary>
        public int[] TEST_MSID;
        /// <summary>
        /// Ids filled by TempParse and rendered by TestStart2.
        /// </summary>
        public List<int> PARSED_MSID;

        private Color[] debugColor = new Color[] { Color.red, Color.blue, Color.green, Color.cyan };

        /// <summary>
        /// Starts the TEST_MSID batch; with an empty array the coroutine does nothing.
        /// </summary>
        private void Start()
        {
            if (Application.isPlaying)
            {
            }
            StartCoroutine(TestStart());
        }

        /// <summary>
        /// Reads MSList.txt from the working directory and collects the leading number of each
        /// entry. Braces and quotes are stripped and the text is split on commas, so an entry such
        /// as 1234_a.png yields 1234. Surrounding spaces are accepted by int.TryParse. Entries
        /// whose part before the first underscore is not an integer are logged and skipped.
        /// </summary>
        private void TempParse()
        {
            string[] skuList = new string[0];

            PARSED_MSID = new List<int>();
            // parse MSLIST.txt
            StreamReader theReader = new StreamReader("MSList.txt", System.Text.Encoding.Default);
            using (theReader)
            {
                string s = theReader.ReadToEnd();
                s = s.Replace("{", string.Empty).Replace("}", string.Empty).Replace("\"", string.Empty);
                string[] list = s.Split(',');
                for (int i = 0; i < list.Length; i++)
                { 
                    string[] divide = list[i].Split('_');
                    string msidString = divide[0];
                    int msIndex = 0;
                    bool parsed = int.TryParse(msidString, out msIndex);
                    if (parsed == true)
                    {
                        // The .meta test runs only after a successful parse, so a .meta entry with
                        // a numeric prefix is dropped silently rather than logged.
                        if(list[i].Contains(".meta") == false)
                            PARSED_MSID.Add(msIndex);
                    } else
                    {
                        Debug.LogError("Skipped: " + msidString + " Cant Process name");
                    }
                }
                theReader.Close();
            }

            // The batch starts only after the whole file is parsed, so PARSED_MSID is complete
            // before TestStart2 reads it.
            StartCoroutine(TestStart2());
        }

        /// <summary>
        /// Config and the asset bundle manifest are initialised once before any model loads. Each
        /// id is then rendered to completion and its render objects cleared before the next id
        /// begins.
        /// </summary>
        private IEnumerator TestStart2()
        {
            if(PARSED_MSID.Count > 0)
            {
                FenvaTo.GameConfig.Init();
                yield return AssetManager.LoadAssetBundleManifest();
            }
            
            for (int i = 0; i < PARSED_MSID.Count; i++)
            { 
                if(PARSED_MSID.Count > 0)
                {
                    // Waiting on the nested coroutine keeps ids from sharing the camera.
                    // ClearRenderObjects afterwards destroys the background, so Load3dMap fetches
                    // it again for the next id.
                    yield return StartCoroutine(LoadMSIsometric(PARSED_MSID[i], TestTexture, SampleCallback));
                    ClearRenderObjects();
                }
                
            }
            
        }
       
        /// <summary>
        /// Same per-id sequence as TestStart2, driven by the serialized TEST_MSID array.
        /// </summary>
        private IEnumerator TestStart()
        {
            if(TEST_MSID.Length > 0)
            {
                FenvaTo.GameConfig.Init();
                yield return AssetManager.LoadAssetBundleManifest();
            }
            
            for (int i = 0; i < TEST_MSID.Length; i++)
            {
                if(TEST_MSID.Length > 0)
                {
                    yield return StartCoroutine(LoadMSIsometric(TEST_MSID[i], TestTexture, SampleCallback));
                    ClearRenderObjects();
                }
            }
        }

        /// <summary>
        /// Completion callback for the batches; the preview loop runs only when a TestTexture is
        /// assigned.
        /// </summary>
        private void SampleCallback(IsometricSprite sprite)
        {
            if(TestTexture != null)
                StartCoroutine(LoopTestTexture(sprite));
        }

        /// <summary>
        /// Cycles the sprite through each direction on TestTexture. It waits for the frame to end
        /// so the change is drawn before RenderTest captures it, and reads each capture back into a
        /// 256x256 texture. The captures are packed into a local atlas, and the sprite's GameObject
        /// is destroyed at the end.
        /// </summary>
        private IEnumerator LoopTestTexture(IsometricSprite iso)
        {
            Texture2D _atlas = new Texture2D(TestTexture.width * iso.GetNumberOfDirections() / 2, TestTexture.height/ 2);
            List<Texture2D> images = new List<Texture2D>();
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < iso.GetNumberOfDirections(); i++)
            {
                iso.SetSprite(TestTexture, i);
                yield return new WaitForEndOfFrame();
                RenderTest.Render();
                RenderTexture.active = MSRenderToTextureTest;
                Texture2D image = null;
                image = new Texture2D(256, 256, TextureFormat.ARGB32, false);
                image.ReadPixels(new Rect(0, 0, MSRenderToTextureTest.width, MSRenderToTextureTest.height), 0, 0);
                image.Apply();
                images.Add(image);

                MSRenderToTextureTest.DiscardContents();
            }

            _atlas.PackTextures(images.ToArray(), 0);

            Destroy(iso.gameObject);
        }

        /// <summary>
        /// Produces the sprite sheet for one id and passes it to callback. The render setting, map
        /// and model must load before the camera is aimed, because the aim and field of view come
        /// from CurrentMS. textureCount sets both the number of orbit shots and the starting atlas
        /// width. The callback is skipped on every early exit except a cache hit.
        /// </summary>
        public IEnumerator LoadMSIsometric(int _msId, UITexture _targetTexture, UnityAction<IsometricSprite> callback, int textureCount = 6)
        {

            // An existing PNG for this id under IsometricTextures, one level above the data
            // folder, counts as done. The id is logged and skipped, and this check runs even
            // before the sprite cache is consulted.
            if (System.IO.File.Exists(Application.dataPath + string.Format("/../IsometricTextures/{0}.png", string.Empty + _msId)))
            {
                Debug.LogWarning("Skipped: " + _msId + " file already exists");
                File.AppendAllText(Application.dataPath + "/../IsometricTextures/log.txt", "Skipped: " + _msId + " file already exists\n");
                yield break;
            }
            
            if (_msSpriteSheets.ContainsKey(_msId))
            {
                if (callback != null)
                    callback(_msSpriteSheets[_msId]);
                else
                    Debug.LogError("LoadMSIsometric no callback!");
                yield break;
            }

            yield return LoadRenderSetting();
            yield return Load3dMap();
            yield return Load3dMS(_msId);

            // FindMSAnimator returns null only when no Animator or Animation exists under the
            // model's parent. GetMSPosition and GetMSBounds dereference its result, so this check
            // has to stay ahead of them.
            if(FindMSAnimator(CurrentMS.transform) == null)
            {
                Debug.LogError("Skipped: " + _msId + " cant find root animator/animation");
                File.AppendAllText(Application.dataPath + "/../IsometricTextures/log.txt", "Error: " + _msId + " cant find root animator/animation\n");
                yield break;
            }

            List<Texture2D> images = new List<Texture2D>();
            // Starting atlas size is half the target height by half its width times textureCount;
            // a 512x512 target with 6 shots starts at 1536x256.
            Texture2D _atlas = new Texture2D(_targetTexture.width * textureCount / 2, _targetTexture.height / 2);
            _atlas.name = string.Empty + _msId;

            RenderCamera.enabled = true;
            // The aim point is the position of the model's largest mesh, and the framing size is
            // the largest axis of the combined renderer bounds.
            Vector3 MSPosition = GetMSPosition(CurrentMS.transform);
            var bounds = GetMSBounds(CurrentMS.transform);

            RenderCamera.transform.LookAt(MSPosition);

            // Picks the largest of the three bound sizes; for example, size (1.2, 3.0, 0.8) gives
            // 3.0.
            var xOrY = (bounds.size.x >= bounds.size.y) ? bounds.size.x : bounds.size.y;
            var xOrYOrZ = (bounds.size.z >= xOrY) ? bounds.size.z : xOrY;

            RenderCamera.fieldOfView = GetFieldOfView(MSPosition, xOrYOrZ);
            Debug.Log("!!!! msid: " + _msId + " BOUNDS: " + bounds);

            // Each shot restores this pose and then applies a single absolute rotation, so angles
            // do not accumulate from shot to shot.
            var originalPosition = RenderCamera.transform.position;
            var originalRotation = RenderCamera.transform.rotation;

            for (int i = 0; i < textureCount; i++)
            {
                // With textureCount 6 this is 60, giving shots at 0, 60, 120, 180, 240 and 300
                // degrees around MSRoot's vertical axis.
                float ySpin = 360f / textureCount;

                RenderCamera.transform.position = originalPosition;
                RenderCamera.transform.rotation = originalRotation;

                RenderCamera.transform.RotateAround(MSRoot.transform.position, Vector3.up, ySpin * i);
                RenderCamera.Render();
                // ReadPixels copies from the active render texture, so it must be set after Render
                // and before the read. The region is a fixed 256x256 from the bottom-left.
                RenderTexture.active = MSRenderToTexture;
                Texture2D image = null;
                image = new Texture2D(256, 256, TextureFormat.ARGB32, false);
                image.ReadPixels(new Rect(0, 0, 256, 256), 0, 0);
                // Bounding box of the pixels that differ from the camera background. When nothing
                // differs the box is zero-sized, and the id is abandoned below.
                Rect crop = GetCroppedImage(image);
                Texture2D croppedImage = new Texture2D((int)crop.width, (int)crop.height);
                Color[] pixels = image.GetPixels((int)crop.min.x, (int)crop.min.y, (int)crop.size.x, (int)crop.size.y);

                if(crop.size == Vector2.zero)
                {
                    Debug.LogError("Skipped: " + _msId + " cant determine image size, most probably no MS mesh at all.");
                    File.AppendAllText(Application.dataPath + "/../IsometricTextures/log.txt", "Error: " + _msId + " cant determine image size\n");
                    yield break;
                }
                croppedImage.SetPixels(pixels);

                // Each shot is placed in a cleared 256x256 frame at a fixed anchor, so all
                // directions share one alignment.
                Texture2D outputedImage = new Texture2D(256,256);
                // The colours from the capture are used only for their count; every entry is
                // overwritten with clear.
                var imageColors = image.GetPixels();
                for (int j = 0; j < imageColors.Length; j++)
                {
                    imageColors[j] = Color.clear;
                }
                outputedImage.SetPixels(imageColors);
                // The crop is centred horizontally and placed at y = 128 - height, so its top sits
                // on the middle line. For example, a 50x100 crop lands at (103, 28). A crop taller
                // than 128 is clamped to y = 0, and its top then rises above the middle.
                outputedImage.SetPixels(
                    (int)(((float)128 - ((float)croppedImage.width / 2.0f))),
                    (int)Mathf.Max((128) - croppedImage.height, 0),
                        croppedImage.width,
                        croppedImage.height,
                        croppedImage.GetPixels()
                    );
                outputedImage.Apply();

                images.Add(outputedImage);
                MSRenderToTexture.DiscardContents();
            }

            // Releases the active render texture and disables the camera once all shots are taken.
            RenderTexture.active = null;
            RenderCamera.enabled = false;

            // Packs the frames with no padding. PackTextures returns one normalised UV rectangle
            // per image, in image order, and these are passed to Init with the atlas.
            var rects = _atlas.PackTextures(images.ToArray(), 0);

            IsometricSprite spr = Instantiate(PrefabIsometricSprite).GetComponent<IsometricSprite>();
            spr.name = string.Empty + _msId;
            spr.Init(_atlas, rects, RenderCamera.fieldOfView);
            spr.transform.parent = this.transform;
            // Dictionary.Add throws on a duplicate key; the cache check near the start returns
            // early for an id already present.
            _msSpriteSheets.Add(_msId, spr);


            // Size class comes from the fitted FOV: up to 7 is small, above 15 is big, anything
            // else is medium. For example, 11.4 gives medium.
            string extraFolder = ((spr.GetFOV() <= 7) ? "small/" : "medium/");
            extraFolder = ((spr.GetFOV() > 15) ? "big/" : extraFolder);
            string folderName = "/../IsometricTextures/"+extraFolder;
            // An FOV of exactly 0 is logged as its own case, separate from values above 0 and at
            // or below 7.
            if (spr.GetFOV() <= 7 && spr.GetFOV() != 0)
                File.AppendAllText(Application.dataPath + "/../IsometricTextures/log.txt", "Error: " + string.Format("{0}_{1}.png", _msId, spr.GetFOV()) + " fov less than minimum 7\n");
            else if (spr.GetFOV() == 0)
                File.AppendAllText(Application.dataPath + "/../IsometricTextures/log.txt", "Error: " + string.Format("{0}_{1}.png", _msId, spr.GetFOV()) + " fov is 0. probably no mesh found.\n");

            if (callback != null)
                callback(_msSpriteSheets[_msId]);
            else
                Debug.LogError("LoadMSIsometric no callback!");
        }

        /// <summary>
        /// Scans every pixel for ones that differ from RenderCamera's background colour and returns
        /// their box as (minX, minY, maxX - minX, maxY - minY). Model pixels spanning x 100 to 150
        /// and y 20 to 200 give (100, 20, 50, 180). With no model pixels all four stay -1, and the
        /// result is (0, 0, 0, 0). padding is zero, so it adds nothing.
        /// </summary>
        private Rect GetCroppedImage(Texture2D source)
        {
            Vector4 padding = Vector4.zero;

            Color[] pix = source.GetPixels();
            int width = source.width;
            int height = source.height;

            int minx = -1;
            int miny = -1;
            int maxx = -1;
            int maxy = -1;
            for (int i = 0; i < pix.Length; i++)
            {
                int x = i % source.width;
                // The row index uses height as the divisor, which equals the width for the square
                // 256x256 captures passed in.
                int y = i / source.height;
                bool isModelPixel = pix[i] != RenderCamera.backgroundColor;
                if (isModelPixel == true)
                {
                    minx = (minx == -1 || minx > x) ? x : minx;
                    miny = (miny == -1 || miny > y) ? y : miny;
                    maxx = (maxx == -1 || maxx < x) ? x : maxx;
                    maxy = (maxy == -1 || maxy < y) ? y : maxy;
                }
            }

            return new Rect(
                Mathf.Max(minx - padding.x, 0),
                Mathf.Max(miny - padding.y, 0),
                Mathf.Min(maxx - minx + padding.x, width),
                Mathf.Min(maxy - miny + padding.y, height)
                );
        }


        /// <summary>
        /// Converts an object size and its depth along the camera's forward axis into a vertical
        /// field of view of 2 * atan(size / depth). Because the half-angle uses the whole size, the
        /// view at that depth spans twice the object. For example, size 2 at depth 20 gives 2 *
        /// 0.0997 rad, about 11.4 degrees, and a depth of 0 gives 180.
        /// </summary>
        private float GetFieldOfView(Vector3 objectPosition, float objectHeight)
        {
            float FOV = 0;
            Vector3 RelativeMeasurementPoint = objectPosition - RenderCamera.transform.position;
            float _distance = Vector3.Dot(RelativeMeasurementPoint, RenderCamera.transform.forward);
            float _radian = Mathf.Atan(objectHeight / _distance);
            // 57.29578 is the number of degrees per radian.
            FOV = _radian *2f * 57.29578f;
            Debug.Log("FOV: " + FOV + " distance: " + _distance + " position: " + objectPosition + " height: " + objectHeight);
            return FOV;
        }

        /// <summary>
        /// Fetches rendersetting_city from cache or by download. On success its text is stored in
        /// _RenderSetting, and RenderSettingManager.InitAsync is started but not waited on. On
        /// failure only the logs are written, and loading goes on.
        /// </summary>
        private IEnumerator LoadRenderSetting()
        {
            UnityAction<object, ConnectResponceInfo> renderSettingsDownloadCallBack = (obj, info) =>
            {
                if (info.statusCode != ConnectResponceInfo.STATUS_CODE.OK)
                {
                    Debug.LogError("---------- renderSettingsDownload_CallBack error ---------- ");
                    Debug.LogError("    statusCode:" + info.statusCode);
                    Debug.LogError("    infoText:" + info.infoText);
                    return;
                }
                TextAsset txt = obj as TextAsset;
                _RenderSetting = txt.text;
                this.StartCoroutineAsync(RenderSettingManager.InitAsync(_RenderSetting, false, null));
            };

            string renderSettingName = "rendersetting_city";

            yield return AssetManager.LoadCacheOrDownLoadObject(renderSettingName, AssetManager.AssetBundleNameToVersion(renderSettingName),
                typeof(Material), renderSettingsDownloadCallBack, null, "Meta", null);

        }

        /// <summary>
        /// If the battle object pool already holds this id, nothing is loaded and CurrentMS keeps
        /// its previous value. Otherwise the model is shown under MSRoot, and its animated root's
        /// local position is zeroed so it sits on MSRoot. CurrentMS is updated only for an id new
        /// to _msObjs.
        /// </summary>
        private IEnumerator Load3dMS(int _msId)
        {
            bool duplicate = Manager.Battle.ObjectPoolManager.ContainsKey(_msId);
            if (duplicate)
                yield break;

            MSObject msObj = new MSObject(_msId);
            yield return StartCoroutine(msObj.Init(null, global::Evmelio.Controller.Battle.MSObject.LOAD_TYPE.ALL, false));

            msObj.ModelEnable(MSRoot.transform);

            Transform AnimatorWithAvatar = FindMSAnimator(msObj.goModel.transform);

            if(AnimatorWithAvatar != null)
            {
                AnimatorWithAvatar.transform.localPosition = Vector3.zero;
            }

            if (!_msObjs.ContainsKey(msObj.idInt))
            {
                _msObjs.Add(msObj.idInt, msObj);
                CurrentMS = msObj.goModel;
            }

        }

        /// <summary>
        /// Searches from target's parent downward, so target's siblings count too. It prefers an
        /// Animator with an avatar, then an Animation with a clip, and disables whichever it
        /// chooses so it stops playing. Failing both, it returns the first Animator or Animation
        /// still enabled, or null if there are none.
        /// </summary>
        private Transform FindMSAnimator(Transform target)
        {

            Animator[] animatorObjs =  target.parent.GetComponentsInChildren<Animator>();
            Animation[] animationObjs = target.parent.GetComponentsInChildren<Animation>();
            for (int i = 0; i < animatorObjs.Length; i++)
            {
                if (animatorObjs[i] != null && animatorObjs[i].avatar != null)
                {
                    animatorObjs[i].enabled = false;
                    return animatorObjs[i].transform;
                }
            }

            for (int i = 0; i < animationObjs.Length; i++)
            {
                if (animationObjs[i] != null && animationObjs[i].clip != null)
                {
                    animationObjs[i].enabled = false;
                    return animationObjs[i].transform;
                }
            }

            if (animatorObjs.Length > 0)
                return animatorObjs[0].transform;

            if (animationObjs.Length > 0)
                return animationObjs[0].transform;

            return null;
        }

        /// <summary>
        /// Reuses the background if one exists, re-parenting it under MotionRoot. Otherwise it
        /// downloads 3d_map_space, places it at the origin under MotionRoot and turns off shadow
        /// casting on its mesh renderers. After a failed download the background stays null, so the
        /// next call tries again.
        /// </summary>
        private IEnumerator Load3dMap()
        {
            if (_BackgroundGameObject != null)
            {
                _BackgroundGameObject.transform.parent = MotionRoot.transform;
            }
            else
            {
                UnityAction<object, ConnectResponceInfo> mapDownloadCallBack = (obj, info) =>
                {
                    if (info.statusCode == ConnectResponceInfo.STATUS_CODE.OK)
                    {
                        _BackgroundGameObject = Instantiate((UnityEngine.Object)obj, Vector3.zero, Quaternion.identity) as GameObject;
                        _BackgroundGameObject.transform.parent = MotionRoot.transform;
                        Component[] meshrenderers = _BackgroundGameObject.GetComponentsInChildren<MeshRenderer>();
                        foreach(MeshRenderer renderer in meshrenderers)
                        {
                            renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                        }
                    }
                };
                string fileName = "3d_map_space";
                yield return AssetManager.LoadCacheOrDownLoadObject(fileName, AssetManager.AssetBundleNameToVersion(fileName), typeof(GameObject), mapDownloadCallBack,
                    null, "Model", "Dummy/Battle/ms_dummy");
            }
        }

        /// <summary>
        /// Hides every loaded model, drops the render setting text, destroys the background and
        /// empties _msObjs. Sprite sheets survive, so LoadMSIsometric can still return them from
        /// the cache.
        /// </summary>
        public void ClearRenderObjects()
        {
            // MS Objects
            Dictionary<int, MSObject>.Enumerator enumer = _msObjs.GetEnumerator();
            while (enumer.MoveNext())
            {
                enumer.Current.Value.ModelDisable();
            }

            // Render Setting
            _RenderSetting = string.Empty;

            // Background
            if (_BackgroundGameObject)
            {
                // Destroy takes effect at the end of the frame. The field is nulled straight away
                // so that Load3dMap fetches a new map.
                GameObject.Destroy(_BackgroundGameObject);
            }
            _BackgroundGameObject = null;
            _msObjs.Clear();

        }

        /// <summary>
        /// Destroys the GameObject of each cached sprite still alive and empties the cache. After
        /// this, the next LoadMSIsometric for any id renders again unless its PNG exists.
        /// </summary>
        public void ClearSpriteSheets()
        {
            Dictionary<int, IsometricSprite>.Enumerator enumer = _msSpriteSheets.GetEnumerator();
            while (enumer.MoveNext())
            {
                if(enumer.Current.Value != null)
                    Destroy(enumer.Current.Value.gameObject);
            }

            _msSpriteSheets.Clear();
        }

        // Update is called once per frame
        void Update()
        {
            if (Application.isEditor && Application.isPlaying)
            {
            }

        }

        /// <summary>
        /// Returns the filter whose mesh bounds have the largest diagonal, or null for an empty
        /// array. The strict comparison keeps the earliest on ties; for example, diagonals 2, 5, 5
        /// pick index 1.
        /// </summary>
        private MeshFilter GetBiggestMesh(MeshFilter[] meshes)
        {
            int meshIndex = 0;
            CombineInstance[] combine = null;

            if (meshes.Length <= 0)
                return null;

            if (meshes.Length == 1)
            {
                return meshes[0];
            }
            else if (meshes.Length > 0)
            {
                combine = new CombineInstance[meshes.Length];
                for (int i = 1; i < meshes.Length; i++)
                {
                    if (meshes[i].mesh.bounds.size.magnitude > meshes[meshIndex].mesh.bounds.size.magnitude)
                        meshIndex = i;
                }
            }

            return meshes[meshIndex];
        }

        /// <summary>
        /// Makes the same choice as the MeshFilter overload but reads sharedMesh, and logs the name
        /// each time a new largest is found.
        /// </summary>
        private SkinnedMeshRenderer GetBiggestMesh(SkinnedMeshRenderer[] skinnedMeshes)
        {
            int meshIndex = 0;
            CombineInstance[] combine = null;

            if (skinnedMeshes.Length <= 0)
                return null;

            if (skinnedMeshes.Length == 1)
            {
                return skinnedMeshes[0];
            }
            else if (skinnedMeshes.Length > 0)
            {
                combine = new CombineInstance[skinnedMeshes.Length];
                for (int i = 1; i < skinnedMeshes.Length; i++)
                {
                    if (skinnedMeshes[i].sharedMesh.bounds.size.magnitude > skinnedMeshes[meshIndex].sharedMesh.bounds.size.magnitude)
                    {
                        meshIndex = i;
                        Debug.Log("name: " + skinnedMeshes[i].name);
                    }
                }
            }

            return skinnedMeshes[meshIndex];
        }

        /// <summary>
        /// Merges the skinned mesh and the filter's mesh, in world space, into one new Mesh and
        /// assigns it to smr's sharedMesh. It returns smr itself, whose GameObject has been
        /// deactivated.
        /// </summary>
        private SkinnedMeshRenderer CombineMesh(MeshFilter mf, SkinnedMeshRenderer smr)
        {
            CombineInstance[] combine = new CombineInstance[2];

            combine[0].mesh = smr.sharedMesh;
            combine[0].transform = smr.transform.localToWorldMatrix;
            smr.gameObject.SetActive(false);

            combine[1].mesh = mf.mesh;
            combine[1].transform = mf.transform.localToWorldMatrix;

            var outputSmr = smr;

            outputSmr.sharedMesh = new Mesh();
            outputSmr.sharedMesh.CombineMeshes(combine);

            Debug.Log("name: " + outputSmr.name + " magnitude: "+ outputSmr.sharedMesh.bounds.size.magnitude);
            return outputSmr;
        }

        private Bounds GetCollectiveBounds(Transform root)
        {
            return new Bounds();
        }

        /// <summary>
        /// When both kinds of mesh exist, returns the position of whichever largest mesh has the
        /// larger bounds diagonal. With only a filter, its local position is zeroed first; with
        /// only a skinned mesh, its root bone is zeroed, which moves the model. With no mesh it
        /// logs and returns the origin.
        /// </summary>
        private Vector3 GetMSPosition(Transform ms)
        {
            var root = FindMSAnimator(ms.transform).transform;
            MeshFilter biggestMesh = GetBiggestMesh(root.GetComponentsInChildren<MeshFilter>());
            SkinnedMeshRenderer biggestSkinnedMesh =
                GetBiggestMesh(root.GetComponentsInChildren<SkinnedMeshRenderer>());

            if(biggestMesh != null && biggestSkinnedMesh != null)
            {
                return
                    (biggestMesh.mesh.bounds.size.magnitude > biggestSkinnedMesh.sharedMesh.bounds.size.magnitude) ?
                    biggestMesh.transform.position : biggestSkinnedMesh.transform.position;
            }
            else if(biggestMesh != null)
            {
                var bounds = biggestMesh.mesh.bounds;
                biggestMesh.transform.localPosition = Vector3.zero;
                return biggestMesh.transform.position;
            }
            else if (biggestSkinnedMesh != null)
            {
                biggestSkinnedMesh.rootBone.localPosition = Vector3.zero;
                var bounds = biggestSkinnedMesh.sharedMesh.bounds;
                return biggestSkinnedMesh.transform.position;
            }
            else
            {
                Debug.LogError("!!!!!!!!! MESH NOT FOUND");
                return Vector3.zero;
            }
        }

        /// <summary>
        /// Makes the same choice as GetMSPosition but returns the winning GameObject and moves
        /// nothing. It returns null when no mesh is found.
        /// </summary>
        private GameObject GetMeshRoot(Transform ms)
        {
            var root = FindMSAnimator(ms.transform).transform;
            MeshFilter biggestMesh = GetBiggestMesh(root.GetComponentsInChildren<MeshFilter>());
            SkinnedMeshRenderer biggestSkinnedMesh =
                GetBiggestMesh(root.GetComponentsInChildren<SkinnedMeshRenderer>());

            if (biggestMesh != null && biggestSkinnedMesh != null)
            {
                return
                    (biggestMesh.mesh.bounds.size.magnitude > biggestSkinnedMesh.sharedMesh.bounds.size.magnitude) ?
                    biggestMesh.gameObject : biggestSkinnedMesh.gameObject;
            }
            else if (biggestMesh != null)
            {
                return biggestMesh.gameObject;
            }
            else if (biggestSkinnedMesh != null)
            {
                return biggestSkinnedMesh.gameObject;
            }
            else
            {
                Debug.LogError("!!!!!!!!! MESH NOT FOUND");
                return null;
            }
        }

        /// <summary>
        /// Measures all renderers under root with root's rotation set to identity, then restores
        /// the rotation. The box starts at zero size on root's position, so root itself always lies
        /// inside. The centre is returned relative to root: root at (0, 1, 0) with a combined
        /// centre of (0, 2, 0) gives (0, 1, 0).
        /// </summary>
        private Bounds CalculateLocalBounds(Transform root)
        {
            Quaternion currentRotation = root.transform.rotation;
            root.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

            Bounds bounds = new Bounds(root.transform.position, Vector3.zero);
            foreach (Renderer renderer in root.GetComponentsInChildren<Renderer>())
            {
                bounds.Encapsulate(renderer.bounds);
            }

            Vector3 localCenter = bounds.center - root.transform.position;
            bounds.center = localCenter;
            Debug.Log("The local bounds of this model is " + bounds);

            root.transform.rotation = currentRotation;
            return bounds;
        }

        /// <summary>
        /// Returns the bounds of the animated root found by FindMSAnimator; LoadMSIsometric uses
        /// only their size.
        /// </summary>
        private Bounds GetMSBounds(Transform ms)
        {
            var root = FindMSAnimator(ms.transform).transform;
            return CalculateLocalBounds(root);
        }

        public void OnDrawGizmos()
        {

        }
    }

}
