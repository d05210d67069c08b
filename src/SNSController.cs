/*
 * Drives the SNS sharing flows. Each public entry point stores a completion callback in
 * endSNSDelegate, then either opens a popup or hands off straight to the Twitter controller. The
 * photo path runs through the shutter popup, the screenshot coroutine, a file wait and a
 * tweet-phrase API request. It ends at a chooser between contest, contest plus Twitter, and
 * Twitter-only posting. Popups are built from serialized prefabs under snsControllerPopupRoot and
 * torn down through EndSNSPopup, which clears the callback and the mode flags, so close handlers
 * must call endSNSDelegate before it.
 */
using Evmelio.Api.Common;
using Evmelio.Api.ViewerContest;
using Evmelio.Manager;
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class SNSController : Evmelio.Common.SingletonMonoBehaviour<SNSController>
{
	/// <summary>
	/// Completion callback; the string names the popup or outcome that ended the flow, such as
	/// "SelectPostSNSPopup" or "Error".
	/// </summary>
	public delegate void EndSNSDelegate(string name);

	//投稿確認ポップアップ
	[SerializeField]
	private IsPhotographyPopup isPhotographyPopupPrefab;
	private IsPhotographyPopup isPhotographyPopup;

	//投稿確認ポップアップ
	[SerializeField]
	private IsPhotoPostPopup isPhotoPostPopupPrefab;
	private IsPhotoPostPopup isPhotoPostPopup;

	//投稿SNS選択ポップアップ
	[SerializeField]
	private SelectSNSPopup selectSNSPopupPrefab;
	private SelectSNSPopup selectSNSPopup;

	//汎用ダイアログ
	[SerializeField]
	private ControllerDialog controllerDialogPrefab;
	private ControllerDialog controllerDialog;

	//コンテストへ投稿する
	[SerializeField]
	private ViewerContestPostPopup viewerContestPostPopupPrefab;
	private ViewerContestPostPopup viewerContestPostPopup;

	//コンテストカテゴリー選択・投稿
	[SerializeField]
	private ContestCategorySelectPostPopup contestCategorySelectPostPopupPrefab;
    /// <summary>
    /// Read access to the live title-entry popup; null until ContestCategorySelectPostPopup creates
    /// it.
    /// </summary>
    public  ContestCategorySelectPostPopup  _contestCategorySelectPostPopup
    {
        get
        {
            return contestCategorySelectPostPopup;
        }
    }
	private ContestCategorySelectPostPopup contestCategorySelectPostPopup;

	//コンテストへ投稿する
	[SerializeField]
	private ContestTextureSelectPostPopup contestTextureSelectPostPopupPrefab;
	private ContestTextureSelectPostPopup contestTextureSelectPostPopup;

	//SNS独自ダイアログ(エラーなど）
	[SerializeField]
	private TwitterControllerDialog twitterControllerDialogPrefab;
	private TwitterControllerDialog twitterControllerDiarog;

	//ルートオブジェクト
	[SerializeField]
	private GameObject snsControllerPopupRoot;
	[SerializeField]
	private GameObject snsPopupRoot;

	/// <summary>
	/// Receives the completion callback for tweet and link flows, plus the contestMode and postMode
	/// chosen in the contest chooser.
	/// </summary>
	[SerializeField]
	private SNSTwitterController _snsTwitterController;

	public string contestTitle
	{
		get
		{
			return _contestTitle; 
		}
		set
		{
			_contestTitle = value;
		}
	}
	/// <summary>
	/// Starts empty and is replaced only when the tweet-phrase response carries a contest object;
	/// it is spliced into the chooser and title-popup texts.
	/// </summary>
	string _contestTitle = string.Empty; 

	/// <summary>
	/// Every entry point assigns rather than adds to this, so starting a new flow drops the
	/// callbacks of an unfinished one; EndSNSPopup and ERROREnd set it to null.
	/// </summary>
	public EndSNSDelegate endSNSDelegate;

	/// <summary>
	/// Set by setMode and reset by every completion callback and end path, so at most one of them
	/// is true.
	/// </summary>
	bool _twitterMode;
	bool _facebookMode;
	bool _hideWebvViewFlag;

	private bool isViewerContestSession;		// コンテスト会員専用iOSセションフラグ.
	private PopUPManager popUPManager; 

	private Evmelio.SNS.Contest contestData;

	private static EndSNSDelegate bef;


	void Start()
	{
		Init ();
	}

	void Init()
	{
		_twitterMode = false;
		_facebookMode = false;
	}

	/// <summary>
	/// Stores the manager that ChangePhotoSystem forwards to; it must be called before a photo flow
	/// for the switch to reach it.
	/// </summary>
	public void InitSet(PopUPManager _popUPManager)
	{
		popUPManager = _popUPManager;
	}

	/// <summary>
	/// popUPManager comes only from InitSet (the model viewer); the web view flows have none.
	/// </summary>
	void ChangePhotoSystem(bool isFlg)
	{
		if (popUPManager != null)
			popUPManager.ChangePhotoSystem (isFlg); 
	}

	/// <summary>
	/// 写真投稿処理（Web用）
	/// </summary>
	public void PhotoPostToSNSInWebView(WebViewObject hideObj, EndSNSDelegate method = null)
	{
		// The web view is hidden as soon as the wrapper is built, before the shutter popup
		// appears.
		PhotoPostToSNS (setWebViewEndDelegate (hideObj, method)); 
	}

	/// <summary>
	/// 投稿ボタン処理（Web）
	/// </summary>
	public void PostToSNSInWebView(WebViewObject hideObj, EndSNSDelegate method = null)
	{
		PostToSNS (setWebViewEndDelegate (hideObj, method)); 
	}

	/// <summary>
	/// 連携ボタン処理（Web）
	/// </summary>
	public void LinkToSNSInWebView(WebViewObject hideObj, EndSNSDelegate method = null)
	{
		LinkToSNS (setWebViewEndDelegate (hideObj, method)); 
	}
		
	/// <summary>
	/// twitter投稿ボタン処理（Web）
	/// </summary>
	public void PostToTwitterInWebView(WebViewObject hideObj, EndSNSDelegate method = null)
	{
		PostToTwitter (setWebViewEndDelegate (hideObj, method)); 
	}

	public void LinkToTwitterInWebView(WebViewObject hideObj, EndSNSDelegate method = null)
	{
		LinkToTwitter (setWebViewEndDelegate (hideObj, method)); 
	}

	/// <summary>
	/// Webブラウザ用に引数返送用のデリゲート設定して返却
	/// </summary>
	private EndSNSDelegate setWebViewEndDelegate(WebViewObject hideObj, EndSNSDelegate method)
	{
		// 処理終了時画面遷移チェック用デリゲートを設定する

		EndSNSDelegate d = (name) => 
		{
		};
		// Hiding happens now, when the flow starts; only the restore is deferred into the
		// callback.
		hideObj.SetVisibility(false); 
		d += (name) => {
			hideObj.SetVisibility(true); 
		};


		// Delegates run in += order, and the entry point puts its flag reset first, so completion
		// runs: reset flags, empty seed, show web view, then the caller's method.
		if (method != null) {
			d += method;
		}

		return d;
	}

	/// <summary>
	/// 写真祖院があったときに呼び出される
	/// </summary>
	public void PhotoPostToSNS( EndSNSDelegate method = null)
	{
		// 処理終了時のデリゲートを作成
		endSNSDelegate = (name) =>
		{
			_twitterMode = false;
			_facebookMode = false;
		};
		if (method != null)
			endSNSDelegate += method;

		// 投稿する写真が存在します。「投稿する」を押して下さい

		CreateIsPhotographyPopup();
		// Undone by ChangePhotoSystem(false) inside EndSNSPopup.
		ChangePhotoSystem (true); 
	}

	public void PostToSNS( EndSNSDelegate method = null)
	{
		endSNSDelegate = (name) =>
		{
			_twitterMode = false;
			_facebookMode = false;
		};
		if (method != null)
			endSNSDelegate += method;

		CreateSelectPostSNSPopup();//SNSの選択ポップアップを生成
	}

	public void LinkToSNS( EndSNSDelegate method = null)
	{
		endSNSDelegate = (name) =>
		{
			_twitterMode = false;
			_facebookMode = false;
		};
		if (method != null)
			endSNSDelegate += method;

		CreateSelectLinkSNSPopup();//SNSの選択ポップアップを生成
	}

	public void PostToTwitter( EndSNSDelegate method = null)
	{
		endSNSDelegate = (name) =>
		{
			_twitterMode = false;
			_facebookMode = false;
		};
		if (method != null)
			endSNSDelegate += method;

		setMode("twitter");
		// Skips the chooser and passes the callback directly to the Twitter controller.
		_snsTwitterController.PushTweetButton(endSNSDelegate);

	}

	public void LinkToTwitter( EndSNSDelegate method = null)
	{
		endSNSDelegate = (name) =>
		{
			_twitterMode = false;
			_facebookMode = false;
		};
		if (method != null)
			endSNSDelegate += method;

		setMode("twitter");
		_snsTwitterController.PushLinkAccountButton(endSNSDelegate);
	}

	// 各ポップアップ生成

	void CreateSelectPostSNSPopup()
	{
			selectSNSPopup = Instantiate (selectSNSPopupPrefab) as SelectSNSPopup;
			selectSNSPopup.transform.parent = snsControllerPopupRoot.transform;
			selectSNSPopup.gameObject.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			selectSNSPopup.gameObject.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);

			// CreateSelectLinkSNSPopup builds the same prefab, but binds the link handlers and a
			// different prompt.
			EventDelegate.Add (selectSNSPopup.CloseButton.onClick, new EventDelegate.Callback (PushSelectPostSNSPopupCloseButton));
			EventDelegate.Add (selectSNSPopup.TwitterButton.onClick, new EventDelegate.Callback (PushPostTwitterButton));
			EventDelegate.Add (selectSNSPopup.FacebookButton.onClick, new EventDelegate.Callback (PushPostFacebookButton));

			// 一時的にFacebookボタンを消す
			selectSNSPopup.FacebookButton.gameObject.SetActive (false);

			selectSNSPopup.DescriptionText.text = "投稿するSNSを選択してください";
	}

	void PushSelectPostSNSPopupCloseButton()
	{
		// Buttons are disabled first because Destroy only takes effect at the end of the frame, so
		// a second tap could fire again. The callback runs before EndSNSPopup because EndSNSPopup
		// nulls it.
		selectSNSPopup.CloseButton.isEnabled = false;
		selectSNSPopup.TwitterButton.isEnabled = false;
		endSNSDelegate ("SelectPostSNSPopup");
		EndSNSPopup (selectSNSPopup.gameObject);
	}

	/// <summary>
	/// <para>
	/// twitterの投稿処理までのフロー
	/// （SNS選択→twitter投稿）
	/// </para>
	/// 
	/// </summary>
	void PushPostTwitterButton()
	{
		selectSNSPopup.CloseButton.isEnabled = false;
		selectSNSPopup.TwitterButton.isEnabled = false;
		// Destroyed directly instead of through EndSNSPopup, so endSNSDelegate stays set for the
		// Twitter controller.
		Destroy (selectSNSPopup.gameObject);

		setMode("twitter");
		_snsTwitterController.PushTweetButton(endSNSDelegate);
	}

	void PushPostFacebookButton()
	{
	}

	/// <summary>
	/// 写真投稿をする
	/// </summary>
	void PushIsSelectPhotoPostSNSPopupCloseButton()
	{
		// Same teardown as the post chooser's close handler, but it reports
		// "SelectPhotoPostSNSPopup".
		selectSNSPopup.CloseButton.isEnabled = false;
		selectSNSPopup.TwitterButton.isEnabled = false;
		endSNSDelegate("SelectPhotoPostSNSPopup");
		EndSNSPopup(selectSNSPopup.gameObject);
	}


	void PushPhotoPostTwitterButton()
	{
		// Guarded because the contest chooser calls this when no SNS chooser may exist; Unity's
		// null comparison also treats a destroyed popup as null.
		if (selectSNSPopup != null) {
			Debug.LogError ("object name : " + selectSNSPopup);
			selectSNSPopup.CloseButton.isEnabled = false;
			selectSNSPopup.TwitterButton.isEnabled = false;
			Destroy (selectSNSPopup.gameObject);
		}
		setMode("twitter");
		// The photo flow uses PushPhotoTweetButton, while the plain post flow uses
		// PushTweetButton.
		_snsTwitterController.PushPhotoTweetButton(endSNSDelegate);
	}

	void CreateSelectLinkSNSPopup()
	{
		selectSNSPopup = Instantiate (selectSNSPopupPrefab) as SelectSNSPopup;
		selectSNSPopup.transform.parent = snsControllerPopupRoot.transform;
		selectSNSPopup.gameObject.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		selectSNSPopup.gameObject.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);

		EventDelegate.Add (selectSNSPopup.CloseButton.onClick, new EventDelegate.Callback (PushSelectLinkSNSPopupCloseButton));
		EventDelegate.Add (selectSNSPopup.TwitterButton.onClick, new EventDelegate.Callback (PushLinkTwitterButton));
		EventDelegate.Add (selectSNSPopup.FacebookButton.onClick, new EventDelegate.Callback (PushLinkFacebookButton));

		// 一時的にFacebookボタンを消す
		selectSNSPopup.FacebookButton.gameObject.SetActive (false); 

		selectSNSPopup.DescriptionText.text = "連携するSNSを選択してください";
	}

	void PushSelectLinkSNSPopupCloseButton()
	{
		selectSNSPopup.CloseButton.isEnabled = false;
		selectSNSPopup.TwitterButton.isEnabled = false;
		endSNSDelegate ("SelectLinkSNSPopup");
		EndSNSPopup (selectSNSPopup.gameObject);
	}

	/// <summary>
	/// <para>
	/// twitter連携までのフロー
	/// （SNS選択→twitter連携）
	/// </para>
	/// 
	/// </summary>
	void PushLinkTwitterButton()
	{
		selectSNSPopup.CloseButton.isEnabled = false;
		selectSNSPopup.TwitterButton.isEnabled = false;
		Destroy (selectSNSPopup.gameObject);

		setMode("twitter");
		// Like the post flow, it leaves endSNSDelegate set and hands it on.
		_snsTwitterController.PushLinkAccountButton(endSNSDelegate);
	}

	void PushLinkFacebookButton()
	{
	}

	void CreateIsPhotographyPopup()
	{
		// Entry popup of the photo flow; its shutter button starts the capture chain.
		isPhotographyPopup = Instantiate (isPhotographyPopupPrefab) as IsPhotographyPopup;
		isPhotographyPopup.transform.parent = snsControllerPopupRoot.transform;
		isPhotographyPopup.gameObject.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		isPhotographyPopup.gameObject.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
		EventDelegate.Add (isPhotographyPopup.CloseButton.onClick, new EventDelegate.Callback (PushIsPhotographyPopupCloseButton));
		EventDelegate.Add (isPhotographyPopup.ShutterButton.onClick, new EventDelegate.Callback (PushIsPhotographyPopupShutterButton));
	}

	void PushIsPhotographyPopupCloseButton()
	{
		isPhotographyPopup.CloseButton.isEnabled = false;
		isPhotographyPopup.ShutterButton.isEnabled = false;
		endSNSDelegate ("IsPhotographyPopup");
		EndSNSPopup (isPhotographyPopup.gameObject);
	}

	void PushIsPhotographyPopupShutterButton()
	{
		isPhotographyPopup.CloseButton.isEnabled = false;
		isPhotographyPopup.ShutterButton.isEnabled = false;
		// Destroyed before capture so it is not in the image; CaptureScreenshot yields at least
		// one frame before reading pixels.
		Destroy (isPhotographyPopup.gameObject);
		StartCoroutine (CaptureScreenshot ());
	}


	/// <summary>
	/// Set from contest_is_held in the phrase response, then overwritten by whichever chooser
	/// button is pressed.
	/// </summary>
	bool isContestMode;

	/// <summary>
	/// Builds the post-target chooser. With a contest running, all three targets show and are
	/// labelled with contestTitle. Otherwise the contest buttons are hidden, the panel is shortened
	/// to height 500 and the SNS button moves to y = 250. The SNS and cancel buttons are wired in
	/// both cases.
	/// </summary>
	void ViewerContestPostPopup(bool isContestOpen)
	{
		viewerContestPostPopup = Instantiate (viewerContestPostPopupPrefab) as ViewerContestPostPopup;
		viewerContestPostPopup.transform.parent = snsControllerPopupRoot.transform;
		viewerContestPostPopup.gameObject.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		viewerContestPostPopup.gameObject.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
		EventDelegate.Add (viewerContestPostPopup.CloseButton.onClick, new EventDelegate.Callback (ViewerContestPostCloseButton));

		// ビュワーコンテスト用コンテストに開催がある場合.
		if (isContestOpen) {
			EventDelegate.Add (viewerContestPostPopup.viewerContestButton.onClick, new EventDelegate.Callback (ContestCategorySelectPostPopup));
			EventDelegate.Add (viewerContestPostPopup.contestAndSnsButton.onClick, new EventDelegate.Callback (ContestAndSnsButtonPop));
			viewerContestPostPopup.ContestButtonText.text = contestTitle + "へ投稿";
			viewerContestPostPopup.ContestSNSButtonText.text = contestTitle + "\n+Twitterへ投稿";
			viewerContestPostPopup.ViewText.text = contestTitle + "へ画像を投稿しますか？";
		}
		// ビュワーコンテスト用コンテストに開催がない場合.
		else {
			viewerContestPostPopup.Container.height = 500;
			viewerContestPostPopup.SnsButton.transform.localPosition = new Vector3 (0, 250, 0);
			viewerContestPostPopup.viewerContestButton.gameObject.SetActive (false);
			viewerContestPostPopup.contestAndSnsButton.gameObject.SetActive (false);


			viewerContestPostPopup.ViewText.text = "画像を投稿しますか？";
		}

		EventDelegate.Add (viewerContestPostPopup.SnsButton.onClick, new EventDelegate.Callback (OnlySnsButtonPop));
		EventDelegate.Add (viewerContestPostPopup.CancelButton.onClick, new EventDelegate.Callback (ViewerContestPostCloseButton));
	}


	/// <summary>
	/// Contest plus Twitter: sets postMode to ContestSNS and goes straight to the photo tweet.
	/// </summary>
	void ContestAndSnsButtonPop()
	{
		isContestMode = true;
		_snsTwitterController.contestMode = true;
		_snsTwitterController.postMode = SNSTwitterController.PostMode.ContestSNS;
		Destroy (viewerContestPostPopup.gameObject);
		PushPhotoPostTwitterButton ();
	}

	void OnlySnsButtonPop()
	{
		// Twitter only: clears contest mode on both this class and the Twitter controller before
		// tweeting.
		isContestMode = false;
		_snsTwitterController.contestMode = false;
		_snsTwitterController.postMode = SNSTwitterController.PostMode.onlySNS;
		Destroy (viewerContestPostPopup.gameObject);
		PushPhotoPostTwitterButton ();
	}

	/// <summary>
	/// Contest-only path: instead of tweeting at once, it opens the title-entry popup, and
	/// PostAction sends the post.
	/// </summary>
	void ContestCategorySelectPostPopup()
	{
		isContestMode = true;
		//コンテストモード
		_snsTwitterController.contestMode = true;
		_snsTwitterController.postMode = SNSTwitterController.PostMode.onlyContest;
		Destroy (viewerContestPostPopup.gameObject);
		contestCategorySelectPostPopup = Instantiate (contestCategorySelectPostPopupPrefab) as ContestCategorySelectPostPopup;
		contestCategorySelectPostPopup.transform.parent = snsControllerPopupRoot.transform;
		contestCategorySelectPostPopup.gameObject.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		contestCategorySelectPostPopup.gameObject.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
		EventDelegate.Add (contestCategorySelectPostPopup.closeButton.onClick,
			new EventDelegate.Callback (ContestCategorySelectCloseButton));


		EventDelegate.Add (contestCategorySelectPostPopup.postButton.onClick,
			new EventDelegate.Callback (PostAction) );

		contestCategorySelectPostPopup.ViewText.text = contestTitle + "投稿時のタイトルを入力してください。";
	}

	public void PostAction( ){
		// An empty title does nothing and leaves the popup open for input.
		if (contestCategorySelectPostPopup.titleText.text.Length == 0) {
			return;
		}
		// Inputs are locked but the popup stays on screen while PostTweet runs;
		// PostControllerDiarogClose is what destroys it.
		contestCategorySelectPostPopup.postButton.isEnabled=false;
		contestCategorySelectPostPopup.closeButton.isEnabled=false;
		contestCategorySelectPostPopup.titleBox.enabled = false;
		_snsTwitterController.PostTweet();
	}

	/// <summary>
	/// Both names reach the callback before the first EndSNSPopup clears it; the second EndSNSPopup
	/// only destroys the dialog, since the callback is already null.
	/// </summary>
	void PostControllerDiarogClose()
	{
		endSNSDelegate ("TwitterControllerDialog");
		endSNSDelegate ("ContestCategorySelectPostPopup");
		EndSNSPopup (contestCategorySelectPostPopup.gameObject);
		EndSNSPopup (twitterControllerDiarog.gameObject);
	}

	/// <summary>
	/// Shared by the close and cancel buttons; in the no-contest layout the hidden contest buttons
	/// are disabled as well.
	/// </summary>
	void ViewerContestPostCloseButton()
	{
		viewerContestPostPopup.viewerContestButton.isEnabled = false;
		viewerContestPostPopup.contestAndSnsButton.isEnabled = false;
		viewerContestPostPopup.CloseButton.isEnabled = false;
		viewerContestPostPopup.CancelButton.isEnabled = false;
		endSNSDelegate ("ViewerContestPostPopup");
		EndSNSPopup (viewerContestPostPopup.gameObject);
	}

	void ContestCategorySelectCloseButton()
	{
		contestCategorySelectPostPopup.closeButton.isEnabled = false;
		endSNSDelegate ("ContestCategorySelectPostPopup");
		EndSNSPopup (contestCategorySelectPostPopup.gameObject);
	}

	void PushIsPhotoPostPopupCloseButton()
	{
		isPhotoPostPopup.OKButton.isEnabled = false;
		isPhotoPostPopup.CloseButton.isEnabled = false;
		isPhotoPostPopup.CancelButton.isEnabled = false;
		endSNSDelegate("IsPhotoPostPopup");
		EndSNSPopup(isPhotoPostPopup.gameObject);
	}

	/// <summary>
	/// Identical to the close handler; both report "IsPhotoPostPopup".
	/// </summary>
	void PushIsPhotoPostPopupCancelButton()
	{
		isPhotoPostPopup.OKButton.isEnabled = false;
		isPhotoPostPopup.CloseButton.isEnabled = false;
		isPhotoPostPopup.CancelButton.isEnabled = false;
		endSNSDelegate("IsPhotoPostPopup");
		EndSNSPopup(isPhotoPostPopup.gameObject);
	}


	/// <summary>
	/// Generic message dialog. Its close button destroys only the dialog and leaves endSNSDelegate
	/// and the mode flags alone, so it can outlast a flow that ERROREnd has already ended.
	/// </summary>
	void CreateControllerDialog(string dialogText = "")
	{
		controllerDialog = Instantiate (controllerDialogPrefab) as ControllerDialog;
		controllerDialog.transform.parent = snsControllerPopupRoot.transform;
		controllerDialog.gameObject.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		controllerDialog.gameObject.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);

		controllerDialog.DialogText.text = dialogText;

		EventDelegate.Add (controllerDialog.CloseButton.onClick, new EventDelegate.Callback (CloseDialog));
	}

	void CloseDialog()
	{
		if (controllerDialog != null) {
			Destroy (controllerDialog.gameObject);
		}
	}

	//終了
	public void EndSNSPopup(GameObject obj = null)
	{
		// API error paths call this with no argument just to reset state; it reverses the
		// ChangePhotoSystem(true) from PhotoPostToSNS.
		ChangePhotoSystem (false); 

		endSNSDelegate = null;
		_twitterMode = false;
		_facebookMode = false;

		if (obj != null)
			Destroy (obj);
	}

	void ERROREnd()
	{
		// Reports "Error" and then clears state, but destroys nothing and leaves ChangePhotoSystem
		// untouched; callers that need those steps also call EndSNSPopup.
		endSNSDelegate ("Error");

		endSNSDelegate = null;
		_twitterMode = false;
		_facebookMode = false;
	}


	/// <summary>
	/// 画像保存パスを返す
	/// </summary>
	/// <returns></returns>
	public string GetScreenShotPath()
	{
		// Every branch yields the same temporaryCachePath + "/screen.jpg", which CaptureScreenshot
		// also writes to literally.
		string path = string.Empty;

		switch (Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
			path = Application.temporaryCachePath + "/screen.jpg";
			break;

		case RuntimePlatform.Android:
			path = Application.temporaryCachePath + "/screen.jpg";
			break;

		default:
			path = Application.temporaryCachePath + "/screen.jpg";
			break;
		}

		

		return path;
	}

	/// <summary>
	/// Repeats the capture until the JPEG is at most 5 MB (5,242,880 bytes). Example: on a
	/// 2048×1536 screen, a file over the limit halves the texture to 1024×768, and the next pass
	/// reads the lower-left 1024×768 pixels of the screen.
	/// </summary>
	IEnumerator CaptureScreenshot()
	{
		bool captureFlag = false;
		string filePath = GetScreenShotPath ();
		Debug.Log ("filePath : " + filePath);

		// 画像テクスチャ作成
		Texture2D tex = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);

		while (!captureFlag)
		{
			if (File.Exists (filePath)) {
				File.Delete( GetScreenShotPath() );		// 削除
			}
		
			// Waits frame by frame until the old file is gone, so the size check below can only
			// see the newly written file.
			while(File.Exists( filePath ) ) {
				yield return 0;
			}

			yield return 0;
			// ReadPixels must run after the frame has finished rendering, otherwise it reads an
			// incomplete frame.
			yield return new WaitForEndOfFrame (); // 重要
			tex.ReadPixels (new Rect (0, 0, tex.width, tex.height), 0, 0);

			using (FileStream file = new FileStream (Application.temporaryCachePath + "/screen.jpg", FileMode.Create, FileAccess.Write)) {
				using (BinaryWriter writer = new BinaryWriter (file)) {
					writer.Write (tex.EncodeToJPG ());
				}
			}

            yield return 0;

			// If the file is missing after writing, captureFlag stays false and the whole pass
			// runs again.
			if (System.IO.File.Exists (filePath)) {
				FileInfo filaInfo = new FileInfo (filePath);

				// 5Mb以下であれば終了
				if (filaInfo.Length > 1024 * 1024 * 5) {
					tex.Resize (tex.width / 2, tex.height / 2);
					captureFlag = false;
				} else {
					captureFlag = true;
				}
			}
		}
		yield return 0;
		//Android対応
		if (Application.platform == RuntimePlatform.Android) {
			// On Android, the saved path and the application context are passed to the static
			// WriteImageToDCIM of the Java class com.photo.MovePhotoDCIM.
			AndroidJavaClass player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = player.GetStatic<AndroidJavaObject> ("currentActivity");
			AndroidJavaObject context = activity.Call<AndroidJavaObject> ("getApplicationContext");
			using (AndroidJavaClass movePhotoDCIM = new AndroidJavaClass ("com.photo.MovePhotoDCIM")) {
				movePhotoDCIM.CallStatic ("WriteImageToDCIM", new object[] {
					filePath,
					context
				});
			}
		}
		// Runs as a separate coroutine, so this one ends without waiting for it.
		StartCoroutine (WaitCreateFile ());
	}

	/// <summary>
	/// 画像ファイル作成待ち
	/// </summary>
	/// <returns></returns>
	IEnumerator WaitCreateFile()
	{
		int counter = 0;
		string filePath = GetScreenShotPath ();

		// Polls once per frame; a file that never appears pushes counter to 61, which the check
		// below treats as a timeout.
		while ( !File.Exists( filePath ) && counter <= 60 )  {
			counter++;
			yield return 0;
		}

		// ファイル作成のタイムアウトのエラー
		if (counter > 60) {
			CreateControllerDialog ("エラーが発生し、画像を保存できませんでした。");

			ERROREnd ();
		} else {
			isViewerContestSession = true;

            // Only a file found in time moves the flow on to the tweet-phrase request.
            GetTweetPhraseStart();
		}
	}

	void GetTweetPhraseStart()
	{
		// ビュワーコンテスト用コメント文の取得開始
		ApiManager.AddResponseListener<Evmelio.Api.ViewerContest.get_tweet_phrase>(GetTweetPhraseReponse);
		// Started only after the listener above is registered, so an immediate response is not
		// missed.
		ApiManager.StartRequest<Evmelio.Api.ViewerContest.get_tweet_phrase>();
	}

	void GetTweetPhraseReponse( ResponseBase response_){
		// Removed first so each request is handled once.
		ApiManager.RemoveResponseListener<Evmelio.Api.ViewerContest.get_tweet_phrase>(GetTweetPhraseReponse);
		var result = response_ as Evmelio.Api.ViewerContest.get_tweet_phrase;
		// エラーで無ければ
		if (response_.error.error_code != 0 && !System.String.IsNullOrEmpty (response_.error.error_message)) {
			Debug.LogError ("コンテスト開催情報取得 error");
			CreateControllerDialog ("エラーが発生しました。");
			ERROREnd ();
			EndSNSPopup ();
		} else if (!System.String.IsNullOrEmpty (result.phrase_text)) {
			commentPhrase = result.phrase_text;
			// A contest_is_held of 0 hides the contest buttons in the chooser; any other value
			// shows them.
			isContestMode = (result.contest_is_held==0)? false : true;
            if (result.contest != null)
            {
                contestTitle = result.contest.name;
            }
			this.ViewerContestPostPopup ( isContestMode );
		} else {
			CreateControllerDialog ("エラーが発生しました。");
			ERROREnd ();
			EndSNSPopup ();
		}
	}

	/// <summary>
	/// Holds phrase_text from the last successful tweet-phrase response.
	/// </summary>
	private string commentPhrase = string.Empty;
	/// <summary>
	/// 一時的にスクリーンショットが保存される待機
	/// </summary>
	private System.Collections.IEnumerator WaitUntilFinishedWriting (System.Action callback)
	{
		// 一時的にスクリーンショットを保存して、アルバムに保存する
		// iOSではアルバムに直接保存することが出来ない
		while (!File.Exists (this.GetScreenShotPath ()))
		{
			Debug.Log (">>>>> Temporary Screenshot have not been written yet.");
			yield return null;
		}
		Debug.Log (">>>> Temporary Screenshot have been Written.");
		// Unlike WaitCreateFile this has no frame limit; the callback runs only once the file
		// exists.
		callback.Invoke ();
	}


	/// <summary>
	/// 写真書き込み後のコールバック
	/// </summary>
	/// <param name="errorDescription"></param>
	private void DidImageWriteToAlbum (string errorDescription) {
		// A null or empty description counts as success; the result is only logged.
		if (string.IsNullOrEmpty (errorDescription)) {
			Debug.Log ("成功");
		} else {
			Debug.Log ("失敗：" + errorDescription);
		}
	}



	/// <summary>
	/// Clears both flags, then sets the one named; any other name leaves both false.
	/// </summary>
	void setMode( string flagName )
	{
		_twitterMode = false;
		_facebookMode = false;

		if (flagName == "twitter") {
			_twitterMode = true;
		} else if (flagName == "facebook") {
			_facebookMode = true;		// まだ未対応
		}
	}

	/// <summary>
	/// SNSの投稿が終わった時に削除される
	/// </summary>
	public void ClearSNSController()
	{
		// Destroys the whole GameObject this component sits on, not just the component.
		Destroy (this.gameObject);
	}
}
