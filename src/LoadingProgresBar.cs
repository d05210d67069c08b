/*
 * Downloads asset bundles through the inherited request queue and shows the progress on screen.
 * Download waits for Unity's cache to be ready, clears queued requests, queues only bundles not
 * already cached, and starts the queue. DownloadRestart starts the queue again without rebuilding
 * the list. FixedUpdate refreshes whichever of the bar, percentage label and state label are
 * assigned, using totalProgress and queueingState. PlayDotAnimation supplies the trailing dots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using FenvaTo;
using FenvaTo.ServerRequest;
public class LoadingProgresBar : ServerRequestPool
{
  /// <summary>
  /// プログレスバー
  /// </summary>
  [SerializeField]
  private UIProgressBar progressBar;
  /// <summary>
  /// プログレスラベル
  /// </summary>
  [SerializeField]
  private UILabel progressLabel;
  /// <summary>
  /// ステートラベル
  /// </summary>
  [SerializeField]
  private UILabel stateLabel;
  
  /// <summary>
  /// Set by PlayDotAnimation and appended to the state label text.
  /// </summary>
  private string dotString = "";
  #region -------------------------------------------------- 失敗リクエストキュー
  /// <summary>
  /// ログ保存サイズ
  /// </summary>
  private int failerLogSize = 10;
  private Queue<KeyValuePair<IServerRequest, string>> failerQueue
  = new Queue<KeyValuePair<IServerRequest, string>>();
  #endregion
  
  /// <summary>
  /// ダウンロード
  /// </summary>
  /// <param name="bundleList">Bundle list.</param>
  public IEnumerator Download(IEnumerable<BundleFileInfo> bundleList)
  {
	  yield return StartCoroutine(WaitForPreparingCache());

	  ClearRequest();

	  List<IServerRequest> requestList = new List<IServerRequest>();
	  foreach(var bundle in bundleList) {
		  BundleFileRequest request = new BundleFileRequest(GameConfig.AssetHome, bundle);
		  request.FailRequestEvent += (IServerRequest req, string reason) => {
			  Debug.LogError("BundleFileRequest URL :" + req.url + " failed reason : " + reason);
			  // Failures whose status is Skip are logged but not passed to FailQueing.
			  if (req.requestStatus != RequestStatus.Skip) {
			    FailQueing ();
			  }
		  };

		  request.SuccessRequestEvent += (IServerRequest req, object response) => {
			  Debug.Log("BundleFileRequest URL :" + req.url + " success Response : " + response );
		  };
		  // A bundle whose url and version are already cached gets no request, so a fully cached
		  // list queues nothing.
		  if(!Caching.IsVersionCached(request.url, request.version)) {
			  requestList.Add(request);
		  }    
	  }

	  AddRequest(requestList);  
	  BeginQueing();
  }

  public IEnumerator DownloadRestart() {
    BeginQueing();
    yield return null;
  }
  
  public IEnumerator PlayDotAnimation(int dotIndex)
  {
    var dotArray = new []
    {
      string.Empty,
      ".",
      "..",
      "..."
    };
    
    // 要素数を超えたらインデックスをリセット
    if(dotIndex >= dotArray.Length) {
      dotIndex = 0;
    }

    dotString = dotArray[dotIndex];

    yield return new WaitForSeconds(0.4f);
    // Restarts itself by name with the next index, so the dots cycle "", ".", "..", "..." every
    // 0.4 s; index 4 wraps back to 0.
    StartCoroutine("PlayDotAnimation", dotIndex + 1);
  }
  
  private void FixedUpdate()
  {
    if(progressBar) {
      // プログレスバー更新
      UpdateProgressValue();
    }
    if(progressLabel) {
      // プログレスラベル更新
      UpdateProgressLabel();
    }
    if(stateLabel) {
      // ステートラベル更新
      UpdateStateLabel();
    }
  }
  
  private void UpdateProgressValue()
  {
    progressBar.value = totalProgress;
  }

  private void UpdateProgressLabel()
  {
    // WaitForCache has no case here, so the label keeps its last text during that state. Progress
    // uses two decimals in the invariant culture: 0.4567 shows "45.67 / 100%".
    switch(queueingState) {
    case QueueingState.Prepare:
      progressLabel.text = string.Format( "{0} / 100%", (totalProgress * 100f).ToString("F2", CultureInfo.InvariantCulture));
      break;
    case QueueingState.Begin:
      progressLabel.text = string.Format( "{0} / 100%", (totalProgress * 100f).ToString("F2", CultureInfo.InvariantCulture));
      break;
    case QueueingState.Complete:
      progressLabel.text = string.Format( "{0} / 100%", (totalProgress * 100f).ToString("F2", CultureInfo.InvariantCulture));
      break;
    }
  }
  
  private void UpdateStateLabel()
  {
    switch(queueingState) {
    case QueueingState.Prepare:
      stateLabel.text = "更新データ確認中" + dotString;
      break;
    case QueueingState.WaitForCache:
      stateLabel.text = "更新データ確認中" + dotString;
      break;
    case QueueingState.Begin:
      stateLabel.text = "Downloading" + dotString;
      break;
    case QueueingState.Complete:
      stateLabel.text = "Complete";
      break;
    }
  }
  
  private IEnumerator WaitForPreparingCache()
  {
    // The state is WaitForCache while Caching.ready is false, polled once per frame, and then
    // becomes Prepare.
    queueingState = QueueingState.WaitForCache;
    while (!Caching.ready)
    {
      yield return null;
    }
    queueingState = QueueingState.Prepare;
  }
}
