/*
 * Plays the rebuild result animation. It loads the model texture, flies the camera into a row of
 * boxes, opens the shutter of the chosen box and hands off to the Animator on animationRoot.
 * SetAnimation runs the full camera chain of MoveStart, MoveToContainer, sometimes MotionJudge,
 * ShutterOpen and NextAnimationScene, each step started from the previous tween's OnComplete;
 * SetChronicleAnimation skips straight to NextAnimationScene. The chain shares cameraPosition,
 * cameraRotation, targetContainer and targetPositionZ, which init and RecieveData must set first.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using System.Collections;
using UnityEngine;

public class RebuildAnimationController : MonoBehaviour
{
    /// <summary>
    /// モデルデータのJSONパス
    /// </summary>
    const string JsonPath = "Text/Rebuild/rebuild_data";

    /// <summary>
    /// Animatorのパラメータ名
    /// </summary>
    const string IsGreateSuccess = "IsGreatSuccess";
    const string TrigerMotionStart = "TrigerMotionStart";

    /// <summary>
    /// 暗転用フェード板
    /// </summary>
    [SerializeField]
    private SpriteRenderer blackEffect;

    /// <summary>
    /// カメラの座標操作用
    /// </summary>
    [SerializeField]
    private Transform cameraTransform;

    /// <summary>
    /// シャッター含む箱
    /// </summary>
    [SerializeField]
    private RebuildAnimationContainer containerFront;
    [SerializeField]
    private RebuildAnimationContainer containerMiddle;

    /// <summary>
    /// アニメーションView
    /// </summary>
    [SerializeField]
    private GameObject motionView1;
    [SerializeField]
    private GameObject motionView2;
    [SerializeField]
    private RebuildAnimationView animationRoot;

    /// <summary>
    /// カメラの初期位置退避用
    /// </summary>
    private Vector3 cameraPosition;
    /// <summary>
    /// カメラの回転退避用
    /// </summary>
    private Vector3 cameraRotation;
    /// <summary>
    /// 対象の箱に飛ばす用のZ座標
    /// </summary>
    private RebuildAnimationContainer targetContainer;
    private float targetPositionZ;

    /// <summary>
    /// Copied from the data in RecieveData; it picks the middle box, the last camera swing and the
    /// Animator branch.
    /// </summary>
    private bool is_great_success;

    /// <summary>
    /// Set only by AnimationFix; until then taps are ignored.
    /// </summary>
    private bool isAnimationFix;

    /// <summary>
    /// Invoked on a tap once the animation is fixed, or at once if the texture download fails.
    /// </summary>
    private Action CallbackAnimationEnded;

    private RebuildAnimationEntity.RebuildAnimationData _MSData;
    public RebuildAnimationEntity.RebuildAnimationData MSData
    {
        get { return _MSData; }
        set { _MSData = value; }
    }

    #region Test機能

    public void TestChronicleAnimation()
    {
        // Builds sample data by hand; ToString("D4") pads the id to four digits, so 3126 stays
        // 3126 and 45 would become 0045.
        Evmelio.Api.Common.Unit unit = new Evmelio.Api.Common.Unit();
        unit.ms_name = "ニムバス専用ブルーディスティニー２号機";
        unit.unit_id = 3126;
        unit.rarity = 1;

        RebuildAnimationEntity.RebuildAnimationData data
            = new RebuildAnimationEntity.RebuildAnimationData();
        data.unit_id = unit.unit_id.ToString("D4");
        data.rarity = unit.rarity;
        data.is_great_success = false;
        data.unit_name = unit.ms_name;

        SetChronicleAnimation(() =>
        {
            // Hides the parent object when the animation ends.
            transform.parent.gameObject.SetActive(false);
        }, data);
    }
    #endregion

    /// <summary>
    /// モデル入手アニメーションをする
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="data"></param>
    public void SetAnimation(Action callback, RebuildAnimationEntity.RebuildAnimationData data)
    {
        CallbackAnimationEnded = callback;
        MSData = data;

        // The loading overlay is dismissed inside the success callback, or when the image load
        // fails.
        Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab");
        StartCoroutine(LoadMSTexture(() =>
        {
            Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
            init();

            // Fading to alpha 0 clears the black board before the camera moves.
            FadeBlack(0, null);
            // RecieveData must run before MoveStart, because the camera chain reads
            // targetContainer and targetPositionZ that it sets.
            RecieveData(MSData);

            MoveStart();
        }));
    }

    /// <summary>
    /// クロニクルアニメーションをセットします
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="data"></param>
    public void SetChronicleAnimation(Action callback, RebuildAnimationEntity.RebuildAnimationData data)
    {
        CallbackAnimationEnded = callback;
        MSData = data;

        Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab");
        StartCoroutine(LoadMSTexture(() =>
        {
            Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
            init();

            FadeBlack(0, null);
            RecieveData(MSData);

            // There is no camera travel here; the Animator starts as soon as the data is applied.
            NextAnimationScene();
        }));
    }

    /// <summary>
    /// モデルテクスチャを取得する
    /// </summary>
    /// <param name="Callback"></param>
    /// <returns></returns>
    private IEnumerator LoadMSTexture(Action Callback)
    {
        // Steps the inner enumerator by hand and forwards each yielded value, so LoadTexture runs
        // as part of this coroutine.
        var ie = LoadTexture(MSTextureURL(MSData.unit_id), Callback);
        while (ie.MoveNext())
        {
            yield return ie.Current;
        }
    }

    // Begin:LoadTexture save file from bundle
    private IEnumerator LoadTexture(string url, Action Callback)
    {
        while (!Caching.ready)
        {
            yield return null;
        }
        FenvaTo.ServerRequest.BundleFileRequest req = new FenvaTo.ServerRequest.BundleFileRequest(FenvaTo.GameConfig.AssetHome, new FenvaTo.BundleFileInfo(FenvaTo.BundleFileInfo.BundleType.Image, url, 1));
        req.SuccessRequestEvent += (FenvaTo.ServerRequest.IServerRequest request, object response) =>
        {
            AssetBundle bundle = response as AssetBundle;
            if (bundle != null)
            {
                var assets = bundle.LoadAllAssets();

                // Building textures
                var newTexture = assets[0] as Texture2D;
                // The texture is stored in MSData before Callback runs, so RecieveData passes it
                // on to the view.
                MSData.unit_texture = newTexture;
                Callback.Invoke();

                // Unload(false) releases the bundle but keeps the texture already loaded from it.
                bundle.Unload(false);
            }

        };
        req.FailRequestEvent += (FenvaTo.ServerRequest.IServerRequest request, string reason) =>
        {
            Debug.Log("Error " + reason);
            // On failure the overlay is removed and the end callback fires directly, so no
            // animation plays.
            Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
            if (CallbackAnimationEnded != null)
            {
                CallbackAnimationEnded();
            }
        };
        StartCoroutine(req.Request());
    }

    public static string MSTextureURL(string unitId)
    {
        // Example: unit id 3126 gives card/home/home_3126.png.
        return "card/home/home_" + unitId + ".png";
    }
    // End:LoadTexture save file from bundle

    private void Start()
    {
    }

    private void init()
    {
        motionView2.SetActive(false);
        // Records the camera's resting position, then starts the camera 15 units further back on
        // z, tilted to (10, -20, 0), so MoveStart can glide it into place; cameraRotation (0, -33,
        // 0) is the rotation it settles at.
        cameraPosition = cameraTransform.transform.position;
        cameraTransform.localPosition = new Vector3(cameraPosition.x, cameraPosition.y, cameraPosition.z - 15f);
        cameraRotation = new Vector3(0f, -33f, 0f);
        cameraTransform.localRotation = Quaternion.Euler(10f, -20f, 0f);

    }
    /// <summary>
    /// フェード板の透明度を変える
    /// </summary>
    private void FadeBlack(float alpha, TweenDelegate.TweenCallback callBack = null)
    {
        float duration = 0.4f;
        float delay = 0.1f;
        // Only the alpha changes, toward the given value, over 0.4 s after a 0.1 s delay; the
        // colour stays black.
        HOTween.To(blackEffect, duration, new TweenParms()
                            .Ease(EaseType.EaseOutQuad)
                            .Prop("color", new Color(0, 0, 0, alpha))
                            .Delay(delay)
                            .OnComplete(callBack)
                            );
    }

    /// <summary>
    /// jsonの取得
    /// </summary>
    private RebuildAnimationEntity.RebuildAnimationData GetData(string filePath)
    {
        RebuildAnimationEntity entity = null;
        try
        {
            // A missing resource or bad JSON is caught and logged, and null is returned.
            entity = JsonUtility.FromJson<RebuildAnimationEntity>(Resources.Load<TextAsset>(filePath).text);
        }
        catch (Exception e)
        {
            Debug.LogFormat("Error Json convert : {0}", e.Message);
        }

        return entity != null ? entity.unit_data : null;
    }

    /// <summary>
    /// 受け取ったデータで演出対象の箱と色を決める
    /// </summary>
    /// <param name="data"></param>
    private void RecieveData(RebuildAnimationEntity.RebuildAnimationData data)
    {
        // AnimationFix is handed to the view as its callback; it is the only method here that
        // enables tap-to-continue.
        animationRoot.SetData(data, AnimationFix);

        is_great_success = data.is_great_success;
        // A great success targets the middle box, otherwise the front one; the z saved here is
        // where the camera finally lands.
        if (is_great_success)
        {
            targetContainer = containerMiddle;
            targetPositionZ = containerMiddle.transform.localPosition.z;
        }
        else
        {
            targetContainer = containerFront;
            targetPositionZ = containerFront.transform.localPosition.z;
        }
        SetContainerColor(data.rarity);
    }

    Texture2D GetTexture(string unit_name)
    {
        return new Texture2D(100,100);
    }

    /// <summary>
    /// モデルレアリティ色セット
    /// </summary>
    /// <param name="rarity"></param>
    private void SetContainerColor(int rarity)
    {
        // color[0] tints the front box and color[1] the middle one.
        Color[] color = RebuildAnimationEntity.GetColorForMsContainer(rarity, is_great_success);
        containerFront.SetColor(color[0]);
        containerMiddle.SetColor(color[1]);
    }

    /// <summary>
    /// カメラを初期位置へ動かし、その後箱へ移動する
    /// </summary>
    public void MoveStart()
    {
        float duration = 0.5f;
        // Undoes init's offset by returning to the saved position and yaw -33 over 0.5 s, then
        // continues with MoveToContainer.
        HOTween.To(cameraTransform, duration, new TweenParms()
                            .Ease(EaseType.EaseOutQuad)
                            .Prop("localPosition", cameraPosition)
                            .Prop("localRotation", cameraRotation)
                            .OnComplete(MoveToContainer)
                            );
    }

    /// <summary>
    /// 暗転後カメラ移動
    /// </summary>
    private void MoveToContainer()
    {
        TweenDelegate.TweenCallback callback = null;
        // Half the time the camera stops midway between the boxes and swings before choosing;
        // otherwise it flies straight to the target. Example: a front box at z 10 and a middle box
        // at z 30 stop the camera at z 20.
        if (UnityEngine.Random.value > 0.5)
        {
            float containerMiddlePositionZ = containerMiddle.transform.localPosition.z;
            float ContainerPositionZ = containerFront.transform.localPosition.z;
            cameraPosition.z = (ContainerPositionZ + containerMiddlePositionZ) * 0.5f;
            callback = MotionJudge;
        }
        else
        {
            cameraPosition.z = targetPositionZ;
            callback = ShutterOpen;
        }
        // The position tween runs from 0.3 s to 1.8 s and the rotation tween from 0.6 s to 1.8 s,
        // so both finish together with the camera at yaw -90.
        cameraRotation.y = -90f;
        float duration = 1.5f;
        float delay = 0.3f;

        HOTween.To(cameraTransform,
                   duration,
                   new TweenParms()
                        .Ease(EaseType.EaseInOutQuad)
                        .Delay(delay)
                        .Prop("localPosition", cameraPosition)
                        .OnComplete(callback)
                        );

        HOTween.To(cameraTransform,
                    duration - delay,
                    new TweenParms()
                         .Ease(EaseType.EaseInOutSine)
                         .Delay(delay * 2)
                         .Prop("localRotation", cameraRotation)
                         );
    }

    /// <summary>
    /// 左右に振ってから対象の箱へ向ける
    /// </summary>
    private void MotionJudge()
    {
        float duration = 0.5f;
        float delay = 0.5f;
        float rotationY = cameraRotation.y;
        // Only the stored z changes here; ShutterOpen later moves the camera to it.
        cameraPosition.z = targetPositionZ;

        // Starting at yaw -90 with direction 1, the camera turns to -72 (0.5 to 1.0 s), then to
        // -108 (1.5 to 2.0 s). After a pause it turns to -72 for a great success or -108 otherwise
        // (3.5 to 4.0 s), which starts ShutterOpen. Each delay adds the previous duration and
        // delay, giving 0.5, 1.5 and 3.5.
        int number = 18;
        int direction = 1;
        if (UnityEngine.Random.value > 0.5)
        {
            direction *= -1;
        }

        cameraRotation.y = rotationY + number * direction;
        // Prop receives a boxed copy of cameraRotation, so changing the field afterwards only
        // shapes the next tween.
        HOTween.To(cameraTransform,
                   duration,
                   new TweenParms()
                        .Ease(EaseType.EaseInOutQuad)
                        .Prop("localRotation", cameraRotation)
                        .Delay(delay)
                        );

        cameraRotation.y -= (number * 2) * direction;
        delay += (duration + delay);
        HOTween.To(cameraTransform,
                   duration,
                   new TweenParms()
                        .Ease(EaseType.EaseInOutQuad)
                        .Delay(delay)
                        .Prop("localRotation", cameraRotation)
                        );

        // The last yaw depends only on is_great_success, not on the random direction.
        if (is_great_success)
        {
            cameraRotation.y = rotationY + number;
        }
        else
        {
            cameraRotation.y = rotationY - number;
        }
        // 最後の移動
        delay += (duration + delay);
        HOTween.To(cameraTransform,
                   duration,
                   new TweenParms()
                        .Ease(EaseType.EaseInOutQuad)
                        .Delay(delay)
                        .Prop("localRotation", cameraRotation)
                        .OnComplete(ShutterOpen)
                        );
    }

    /// <summary>
    /// シャッターを開ける演出
    /// </summary>
    private void ShutterOpen()
    {
        // The shutter tween starts 0.3 s in. The camera starts at 0.2 s, moves to x -11 at the
        // target box's z and arrives at 1.6 s, when NextAnimationScene follows.
        targetContainer.OpenShutter();

        cameraPosition.x = -11f;
        cameraPosition.z = targetPositionZ;
        cameraRotation.y = -90f;

        float duration = 1.4f;
        float delay = 0.2f;

        HOTween.To(cameraTransform,
                   duration,
                   new TweenParms()
                        .Ease(EaseType.EaseInSine)
                        .Delay(delay)
                        .Prop("localPosition", cameraPosition)
                        .Prop("localRotation", cameraRotation)
                        .OnComplete(NextAnimationScene)
                        );
    }

    private void NextAnimationScene()
    {
        // Swaps the first motion view for the second, then starts the Animator branch chosen by
        // IsGreatSuccess.
        motionView1.SetActive(false);
        motionView2.SetActive(true);
        Animator animator = animationRoot.GetComponent<Animator>();
        animator.SetBool(IsGreateSuccess, is_great_success);
        animator.SetTrigger(TrigerMotionStart);
    }

    private void AnimationFix()
    {
        isAnimationFix = true;
    }

    void Update()
    {
        // Mouse button 0 does nothing until AnimationFix has run.
        if (Input.GetMouseButtonDown(0) && isAnimationFix)
        {
            MoveToNextScene();
        }
    }

    private void MoveToNextScene()
    {
        if (CallbackAnimationEnded != null)
        {
            CallbackAnimationEnded();
        }

        Debug.Log("MoveToNextScene");
    }


}
