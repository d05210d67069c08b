/*
 * Runs the startup download screen: it fetches asset bundles through the scene's LoadingProgresBar
 * and, once the bar reports completion, fades out the BGM and loads NextScene. Outside debug
 * builds Start launches DownloadAssetBundle, which downloads at once when TopInitializer is loaded
 * and otherwise sends the version check first. OnComplete sets isDownloadCompleted, which
 * CoCheckDone polls every frame. Screen sleep is held off during the download and set back to the
 * system setting on completion or queue failure, and both retry methods restart the download.
 */
using System.Collections;
using UnityEngine;
using FenvaTo.Util;
using FenvaTo.ServerRequest;

public class TopInitializingChecker : SingletonBehaviour<TopInitializingChecker>
{
    public static string NextScene { get; set; }

    public GameObject wwwErrorObject;
    public UIButton wwwErrorObjectButton;
    public GameObject blackOutPanel;

    LoadingProgresBar progressBar;
    NativePreferences preferences = null;
    bool isDownloadCompleted = false;
    
    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        preferences = Evmelio.Common.SingletonMonoBehaviour<NativePreferences>.Instance;
        // Awake needs a LoadingProgresBar in the scene, since its events are subscribed right
        // away.
        progressBar = (LoadingProgresBar)GameObject.FindObjectOfType(typeof(LoadingProgresBar));

        progressBar.QueueingCompleteEvent += OnComplete;

        // On a queue failure the retry button restarts the download.
        progressBar.QueueingFailEvent += ((ServerRequestPool pool) =>
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            wwwErrorObject.SetActive(true);
            wwwErrorObjectButton.onClick.Add(new EventDelegate(RetryAssetBundleReload));
        });
    }

    IEnumerator CoCheckDone()
    {

        // Polls once per frame because completion arrives from a progress bar event at any time,
        // including after a retry.
        while (!isDownloadCompleted)
        {
            yield return null;
        }
        isDownloadCompleted = false;
        SoundManager.Instance.FadeOutBGM(1f, null);
        LoadTargetControl.LoadTarget(NextScene, false, true, true);
    }

    IEnumerator Start()
    {
        if (!Debug.isDebugBuild) {
            progressBar.StartCoroutine(progressBar.PlayDotAnimation(0));
            base.StartCoroutine("DownloadAssetBundle");
        }
        
        LoadingManager.Instance.ForceDismiss();

        base.StartCoroutine(CoCheckDone());

        yield return null;
    }

    void RetryDownloadAssetBundle() {
        // Clearing first stops each failure from stacking another delegate, which would start one
        // download per stored handler on a single tap.
        wwwErrorObjectButton.onClick.Clear();
        wwwErrorObject.SetActive(false);
        StartCoroutine("DownloadAssetBundle");
    }

    void RetryAssetBundleReload() {
        wwwErrorObjectButton.onClick.Clear();
        wwwErrorObject.SetActive(false);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        StartCoroutine("DownloadAssetBundle");
    }

    IEnumerator DownloadAssetBundle()
    {
        // With TopInitializer already loaded the version check is skipped; otherwise the download
        // starts only from the check's success handler, and a timeout shows the retry button
        // instead.
        if (TopInitializer.IsLoaded) {
            StartCoroutine(progressBar.Download(TopInitializer.GetBundleFileInfo()));
        } else {
            ServerRequestJson req = TopInitializer.CreateVersionCheckRequest();

            req.TimeoutEvent += ((IServerRequest request) => {
                Debug.LogWarning("VersionCheckRequest Failed Reason");
                wwwErrorObject.SetActive(true);
                wwwErrorObjectButton.onClick.Add(new EventDelegate(RetryDownloadAssetBundle));
            });
            req.SuccessRequestEvent += ((ServerRequestJson request, IDictionary response) => {
                StartCoroutine(progressBar.Download(TopInitializer.GetBundleFileInfo()));
            });

            IEnumerator all = req.Request();
            yield return StartCoroutine(all);
        }
    }

    void OnComplete(ServerRequestPool pool_ = null)
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        progressBar.StopCoroutine("PlayDotAnimation");
        blackOutPanel.SetActive(true);
        isDownloadCompleted = true;
    }

    IEnumerator DownloadReStartAssetBundle()
    {
        StartCoroutine(progressBar.DownloadRestart());
        yield return null;
    }
}
