/*
 * Registers the device with the game server, logs in, and then moves on to the next scene. Awake
 * sets the frame rate, the quality level and the loading display, and Start calls SetRegister. The
 * register reply may switch the server domain and register again; otherwise it calls LoginAPI with
 * the nonce it received. The login reply is turned into a user index and kept in fields. Then a
 * token post and a device info post run, followed by SendNotificationTokenDoneAsync, which reads
 * those fields to set nextScene or show an error. Tapping the top button runs a version check and
 * a config check, then CoCheckCached chooses between the asset download scene and nextScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using UI = UnityEngine.UI;
using Evmelio.Api.Common;
using Evmelio.Api.User;
using Evmelio.Common;
using FenvaTo;
using Evmelio.Common.Util;
using Evmelio.Manager;
using UnityEngine.Events;

public class MainLoginScript : AbstractSceneController
{
	/// <summary>
	/// Filled from the login reply's next_scene. CoCheckCached loads it directly, or stores it in
	/// TopInitializingChecker when assets must be downloaded first.
	/// </summary>
	public string nextScene = string.Empty; //次の移動先シーン名

	/// <summary>
	/// Key for the login signature. HMac uses it over imsi, iccid and the nonce, in that order.
	/// </summary>
	private string password = "YOUR_SIGNATURE_KEY";
	
	[SerializeField]
	protected GameObject _goLogo30th;

	[SerializeField]
	private Evmelio.Migration.InheritanceManager inheritanceManager;

	[SerializeField]
	private TermsOfServiceManager termsOfServiceManager;

	public	string		debugUserId;	//! この設定が存在すれば、ウェブビューを使わない。

	public 	string		termTitle;
	
	public	string		accountTransferTitle;

	public  GameObject  errorPopupPrefab;
    public  GameObject  nowLoadingPopupPrefab;

	public GameObject webviewPopupPrefab;

	protected string notificationEndPoint;
	
    public UIButton termButton;
    public UIButton accountTransButton;
	public BoxCollider boxcolider;

	private ErrorPopup errorPopup;
	private NowLoadingPopup nowLoadingPopup;

	private string gamecenterId = string.Empty;

	#region Login API
	const int appID = 0;
	const string appKey = "YOUR_APP_KEY";
	/// <summary>
	/// Both domain fields start at the configured domain in Awake. changedDomain records the last
	/// domain registered against; originDomain only feeds the debug overlay.
	/// </summary>
	private string	originDomain				= string.Empty;
	private string	changedDomain				= string.Empty;
	private string LOGIN_PATH = string.Empty;
	private string REGISTER_PATH = string.Empty;
	private const string INVALID_DATE_AFTER = "20170400000000";
	private WWWForm loginForm;
	private static bool isResetAccount    = false;
	#endregion

	/// <summary>
	/// 起動時処理
	/// 	グローバルな情報
	/// 	FPSの設定(30設定)
	/// 	保存された　グラフィック設定を読み込む
	///  
	/// </summary>
	protected override void Awake() {
	
		base.Awake();

 
		Application.targetFrameRate = 30;	//Dの映し出す速さを指定する　それを1秒間にせっていする

		// セーブされた品質を読み込む
		string q = PlayerPrefs.GetString("QualitySettings", "GAW High");
		string[] names = QualitySettings.names; 
		// Picks the quality level whose name equals the saved one, defaulting to "GAW High". If no
		// name matches, the current level stays as it is.
		for( int i = 0;  i < names.Length; i++ ) {
			if( names[i] == q ) {
				QualitySettings.SetQualityLevel( i );
				break;
			}
		}
		


		// ネットワークアクセス開始のローディングを開始.
		LoadingManager.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);

		// バックボタンコントローラのクリア.
		BackButtonController.Instance.Clear ();

		// 計測用
		if(UnityEngine.Debug.isDebugBuild) {
			DevelopSettingsController.Init(PlayerPrefs.GetString("debServerDomain"));
			// In debug builds the top-button collider is centred and resized to 600 by 700.
			boxcolider.center = Vector3.zero;
            boxcolider.size = new Vector3(600, 700, 1);
		}

		// Read after DevelopSettingsController.Init, so both fields hold whatever domain that call
		// left in GameConfig.
		originDomain = GameConfig.ServerDomain;
		changedDomain = GameConfig.ServerDomain;
		notificationEndPoint = "/platform/android/gcm/post";
	}

	void Start()
	{
		SetRegister();
		// The fixed-width, most-significant-first format makes numeric order equal time order. The
		// logo stays active only while the current local time, read as a 14-digit number, is not
		// later than the constant.
		_goLogo30th.SetActive (long.Parse(INVALID_DATE_AFTER) >= long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmss")));


	}


	void OnGUI() {

		// The debug overlay is drawn only while neither popup field is set.
		if( errorPopup != null || nowLoadingPopup != null )
			return;

		if (UnityEngine.Debug.isDebugBuild) {
            // URL関連

            GUILayout.BeginVertical();
            
			// Shows the current domain only when it differs from the one captured in Awake, for
			// example after a review-domain switch during registration.
			string reviewMode = (originDomain.Equals(GameConfig.ServerDomain)) ? "Not changed." : GameConfig.ServerDomain;
			GUILayout.TextField("Register Path Origin : " + originDomain +
                "\nRegister Path New : " + reviewMode,
                GUILayout.Height(100),
                GUILayout.ExpandWidth(false)
				);

			// The area is nested inside the outer vertical group, so the End calls must close in
			// reverse order: EndVertical, then EndArea, then the outer EndVertical.
			GUILayout.BeginArea( new Rect( 0, 100, 200, 500 ) );
			GUILayout.BeginVertical ();

            if (GUILayout.Button("Develop Settings >> ", GUILayout.Height(80)))
            {
                Application.LoadLevel("DevelopSettingsScene");
            }

			if( GUILayout.Button( "Clean Cache", GUILayout.Height(80) ) ) {
				Caching.CleanCache();

			}
			GUILayout.EndVertical ();

			GUILayout.EndArea();
			GUILayout.EndVertical();

        }

	}

	/**
	 * @brief レジストしてレジスト後 GetNextScene
	 */
	private void SetRegister()
	{
		// LOGIN_PATH is assigned only here, so LoginAPI works only after at least one registration
		// has run.
		LOGIN_PATH = "/api/login/android";
		REGISTER_PATH = "/platform/android/register";

		string timestamp = System.DateTime.Now.ToString();

		Debug.Log("HG - inside SetRegister()");

		if(Debug.isDebugBuild){
			Debug.Log (":Send version will  " + BundleVersion.GetAppVersionName());
		}

		if(Debug.isDebugBuild) {
			Debug.Log( "okkashiitokoro");
			AndroidSystem.SetWebContentsDebuggingEnabled(true);
		}

		Debug.Log ("SetCookie");
		// Passes the cookie header the request library holds for the current domain to
		// AndroidSystem. This is repeated after login and before each re-registration.
		AndroidSystem.SetCookie(GameConfig.ServerDomain, FenvaTo.ServerRequest.ServerRequest.GetCookieHeader(GameConfig.ServerDomain));

		WWWForm form = new WWWForm();

		Debug.Log ("imsi");
		form.AddField("imsi", AndroidSystem.GetImsi());
		Debug.Log ("iccid");
		form.AddField("iccid", AndroidSystem.GetIccid());
		Debug.Log ("ap_ver");
		form.AddField("AP_VER", BundleVersion.GetAppVersionName());

		Debug.Log("HG - inside SetRegister() 3");

		var req = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest( GameConfig.ServerDomain + REGISTER_PATH,
			FenvaTo.ServerRequest.ResponseType.Text,
			0, 30f );
		// All three handlers are attached before the request coroutine starts, so each outcome
		// reaches one of them.
		req.SuccessRequestEvent += OnRegisterRequestSucceeded;
		req.FailRequestEvent += OnRequestFailed;
		req.TimeoutEvent += OnRequestTimeout;

		StartCoroutine(req.Request(form));
	}

	private void SetRegisterWithGameCenterAccount()
	{
	}
	
	/// <summary>
	/// Posts versions, device identifiers, the android id and the nonce, with a hex HMAC signature
	/// over imsi + iccid + nonce. The server must join them the same way for the signature to
	/// match. The optional action is subscribed after OnLoginRequestSucceeded, so it runs after
	/// that handler.
	/// </summary>
	private void LoginAPI(UnityAction action_ = null)
	{
  	/// login
		var req = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest( GameConfig.ServerDomain + LOGIN_PATH,
			FenvaTo.ServerRequest.ResponseType.Text,
			0, 30f );
		req.SuccessRequestEvent += OnLoginRequestSucceeded;
		if(action_ != null) req.SuccessRequestEvent += (r, d) => action_();
		req.FailRequestEvent += OnRequestFailed;
		req.TimeoutEvent += OnRequestTimeout;
		loginForm = new WWWForm();
		loginForm.AddField("login_nonce", login_nonce);
		loginForm.AddField("version", BundleVersion.GetAppVersionName());
		loginForm.AddField("os_version", AndroidSystem.GetOSVersion());
		loginForm.AddField("imsi", AndroidSystem.GetImsi());
		loginForm.AddField("iccid", AndroidSystem.GetIccid());
		loginForm.AddField("signature", HMac(password, AndroidSystem.GetImsi() + AndroidSystem.GetIccid() + login_nonce));
		loginForm.AddField("android_id", AndroidSystem.GetAndroidID());

		// An error_code of 408 in the login body is handled in OnLoginRequestSucceeded by
		// refreshing the cookie and registering again.
		req.SuppressError(408);

		StartCoroutine(req.Request(loginForm));
	}

  /// <summary>
  /// Set from the register reply and read by LoginAPI. If a later register reply omits it, the
  /// earlier value is kept.
  /// </summary>
  string login_nonce = string.Empty;
	/// <summary>
	/// Handles the register reply in order. Codes 310 and 320 switch GameConfig's domain through
	/// DevelopSettingsController and, when that gives a new domain, register there and stop. Code
	/// 43, or login_status 41, shows an error whose callback dismisses loading and reloads the
	/// login target. Otherwise the nonce is kept and login starts.
	/// </summary>
	internal void OnRegisterRequestSucceeded(FenvaTo.ServerRequest.ServerRequestJson registerRequest, IDictionary responseDict)
	{
		var data = registerRequest.RawResponse;
		if( responseDict != null ) 
		{
			if(responseDict.Contains("error")) {
				var dic = responseDict["error"] as IDictionary;
				if(dic.Contains("error_code")) {
					// JSON numbers arrive boxed as long, so they are unboxed to long before
					// narrowing. Casting the boxed value straight to int would throw
					// InvalidCastException.
					var code = (int)((long)dic["error_code"]);
					if(code == 310) {
						Evmelio.Common.Util.DevelopSettingsController.SetReviewDomain();
						// Re-register only when the switch produced a domain different from
						// changedDomain. If the domain is unchanged, the code falls through to the
						// nonce and login steps instead of looping.
						if(!this.changedDomain.Equals(GameConfig.ServerDomain)) {
							this.changedDomain = GameConfig.ServerDomain;
							SetRegister();
							return;
						}
					} else if (code == 43) {
						Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(
							43,
							"システム",
							"ログインパラメーター不正です。",
		                    () => {
								Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
								LoadTargetControl.LoadTarget("unity:Login", false, true, true);
		    				}
		            	);
						return;
					} else if(code == 320) {
						Evmelio.Common.Util.DevelopSettingsController.SetHttpsDomain();
						if(!this.changedDomain.Equals(GameConfig.ServerDomain)) {
							this.changedDomain = GameConfig.ServerDomain;
							SetRegister();
							return;
						}
					}
				}
			}

			if(responseDict.Contains("login_nonce")) {
				login_nonce = responseDict["login_nonce"].ToString();
			}

			if(responseDict.Contains("login_status")) {
				// Parsing the text form accepts the status whether it arrives as a number or as a
				// string.
				var login_status = int.Parse(responseDict["login_status"].ToString());
				if(login_status == 41) {
					Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(
						41,
						"システム",
						"ログインパラメーター不正です。",
						() => {
							Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
							LoadTargetControl.LoadTarget("unity:Login", false, true, true);
						}
					);
					return;
				}
			}
		}

		// Login starts only while changedDomain matches the active domain, including when the
		// reply was null.
		if(changedDomain.Equals(GameConfig.ServerDomain)) {
			LoginAPI();
		}
	}

	/// <summary>
	/// Kept so that SendNotificationTokenDoneAsync, which runs after two more network steps, can
	/// read the login reply and its URL.
	/// </summary>
	private FenvaTo.ServerRequest.ServerRequestJson _registerReq;
	private IDictionary _loginIDict;

	/// <summary>
	/// Stores the reply and builds the user index before any error check; BuildUserIndex only skips
	/// a null reply. On error_code 408 it refreshes the cookie and restarts registration. Otherwise
	/// it starts the token and device info chain.
	/// </summary>
	private void OnLoginRequestSucceeded(FenvaTo.ServerRequest.ServerRequestJson registerRequest, IDictionary dict)
	{
		_registerReq = registerRequest;
		_loginIDict = dict;

		BuildUserIndex(dict);

		// ログイン情報が無いといき場所が無い
		if(dict.Contains("error")) {
			var error = dict["error"] as IDictionary;
			// Same long-then-int unboxing as for the register reply; error_code must be present
			// whenever "error" is.
			var ec = (int)((long)error["error_code"]);
			if(ec == 408) {
				AndroidSystem.SetCookie(GameConfig.ServerDomain, FenvaTo.ServerRequest.ServerRequest.GetCookieHeader(GameConfig.ServerDomain));
				SetRegister();
				return;
			}
		}
		
		if(Debug.isDebugBuild) {
			AndroidSystem.SetWebContentsDebuggingEnabled(true);
		}

		AndroidSystem.SetCookie(GameConfig.ServerDomain, FenvaTo.ServerRequest.ServerRequest.GetCookieHeader(GameConfig.ServerDomain));
		
		// GoogleCloudMessaging.Register is called first, and its result becomes the token
		// argument.
		Evmelio.Util.CoroutineUtil.Start(SendNotificationToken(GoogleCloudMessaging.Register("YOUR_GCM_SENDER_ID")));
	}

	internal void OnRequestFailed(FenvaTo.ServerRequest.IServerRequest request, string reason)
	{
		// ロード表示を削除
		Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
		
		Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
	}
	
	internal void OnRequestTimeout(FenvaTo.ServerRequest.IServerRequest request)
	{
		// ロード表示を削除
		Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
		
		// Timeouts are reported with code 408, the same value the login body uses to trigger
		// re-registration.
		Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(408, "Time out", null, string.Empty);
	}
	/// <summary>
	/// Unsubscribes itself first, so each ResetTutorial call is answered once. The log is skipped
	/// only when the code is non-zero and the message is non-empty.
	/// </summary>
	private void TutorialResetlReponse(ResponseBase response_)
	{
		Evmelio.Manager.ApiManager.RemoveResponseListener<Evmelio.Api.Debug.TutorialReset>(TutorialResetlReponse);
		var data = response_ as Evmelio.Api.Debug.TutorialReset;
		//通信エラー、レスポンスエラーチェック
		if (response_.error.error_code != 0 && !string.IsNullOrEmpty(response_.error.error_message))
		{
            return;
		}
		Debug.Log("チュートリアルを初期化しました");
	}
	/// <summary>
	/// Same pattern as the tutorial reset. A non-zero code with an empty message still counts as
	/// success.
	/// </summary>
	private void UserResetReponse(ResponseBase response_)
	{
		Evmelio.Manager.ApiManager.RemoveResponseListener<Evmelio.Api.Debug.UserReset>(UserResetReponse);
		var data = response_ as Evmelio.Api.Debug.UserReset;
		//通信エラー、レスポンスエラーチェック
		if (response_.error.error_code != 0 && !string.IsNullOrEmpty(response_.error.error_message))
		{
            return;
		}
		Debug.Log("ユーザーを初期化しました");
	}
	private void ResetTutorial()
	{
		// The listener is added before StartRequest so the reply cannot arrive unheard.
		Evmelio.Manager.ApiManager.AddResponseListener<Evmelio.Api.Debug.TutorialReset>(TutorialResetlReponse);
		Evmelio.Manager.ApiManager.StartRequest<Evmelio.Api.Debug.TutorialReset>();
	}
	private void ResetUser()
	{
		Evmelio.Manager.ApiManager.AddResponseListener<Evmelio.Api.Debug.UserReset>(UserResetReponse);
		Evmelio.Manager.ApiManager.StartRequest<Evmelio.Api.Debug.UserReset>();
	}

	/// <summary>
	/// TOPボタン押下時のイベント処理を行います。
	/// </summary>
	public void StartScene()
	{
		/// 終了ボタンを押してからタップが出来ないようにも対応
		boxcolider.enabled = false;
        // Nothing in this class turns the collider or the buttons back on.
        termButton.isEnabled = false;
        accountTransButton.isEnabled = false;

		// SE再生
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_TOP_BUTTON.GetSoundName(), AudioClipLoader.Instance);

		// ロード表示
		Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);

		// サーバーバージョンチェック
		var checker = TopInitializer.CreateVersionCheckRequest();
		// Only success continues the flow; no failure handler is attached to the version check
		// here.
		checker.SuccessRequestEvent += (request, response) => {
			// 遷移チェックへ
			CheckConfig();
		};
		StartCoroutine(checker.Request());
	}

	private void CheckConfig()
	{
		var req = FenvaTo.ServerRequest.ServerRequest.NewJsonRequest(GameConfig.ServerDomain + "/api/analytics/error_report/check_config", FenvaTo.ServerRequest.ResponseType.Text, 0, 30f);
		req.SuccessRequestEvent += (rq, jsonResponse) => {
			GAWDebugGUI.Instance.errorConfig = (GAWDebugGUI.EErrorReport)GAWUtils.GetInt(jsonResponse, "error_control", 0);

			// A non-zero error_code sends it through LoginAPI and then OnCheckConfigDone once
			// login succeeds; "0" continues at once. Both paths call GameConfig.Init before
			// CoCheckCached.
			if(rq.Error["error_code"].ToString() != "0") {
				LoginAPI(OnCheckConfigDone);
			} else {
				// Gamecenterログインチェック
				GameConfig.Init();
				StartCoroutine(CoCheckCached());
			}
		};
		StartCoroutine(req.Request());
	}
	
	private void OnCheckConfigDone()
	{
		// Gamecenterログインチェック
		GameConfig.Init();
		StartCoroutine(CoCheckCached());
	}

	/// <summary>
	/// Waits for the manifest so hashes can be looked up, then stops at the first bundle missing
	/// from the cache. When the lookup returns the default Hash128, the request's own version is
	/// checked instead. Any miss stores nextScene and loads LoadObjects; otherwise nextScene loads
	/// directly and the BGM fades out.
	/// </summary>
	private IEnumerator CoCheckCached()
	{
		var bundleList = TopInitializer.GetBundleFileInfo();

		bool needUpdate = false;
		var defaultHash128 = new Hash128();
		// to load AssetBundleManifest first
		yield return AssetManager.LoadAssetBundleManifest();
		foreach (var item in bundleList) {
			var bundleFileRequest = new FenvaTo.ServerRequest.BundleFileRequest(GameConfig.AssetHome, item);
			// The manifest key is the URL without AssetHome, without leading slashes, and
			// lowercased. For example, AssetHome + "/Bundles/Foo" becomes "bundles/foo".
			var hash128 = AssetManager.GetAssetBundleHash(bundleFileRequest.url
				.Replace(GameConfig.AssetHome, string.Empty)
				.TrimStart('/')
				.ToLower());
	
			// hash is valid
			if (hash128 != defaultHash128) {
				// check if the cache is exist
				if (!Caching.IsVersionCached(bundleFileRequest.url, hash128)) {
					// need to download at least one
					needUpdate = true;
					break;
				}
			} else if (!Caching.IsVersionCached(bundleFileRequest.url, bundleFileRequest.version)) {
				// old verification
				// check if the cache is exist
				needUpdate = true;
				break;
			}
		}

		if(needUpdate) {
			TopInitializingChecker.NextScene = nextScene;
			LoadTargetControl.LoadTarget("unity:LoadObjects");
		} else {
			LoadTargetControl.LoadTarget(nextScene);
			SoundManager.Instance.FadeOutBGM(1.0f);
		}

		yield return null;
	}

    /// <summary>
    /// BG ACCOUNT TRANSFERボタン押下時のイベント.
    /// </summary>
    public void ShowAccountTransfer()
    {
		// SE再生
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_TOP_BUTTON.GetSoundName(), AudioClipLoader.Instance);

		// Creates a copy of the serialized transfer manager and places it at the local origin.
		var transfer = Instantiate(inheritanceManager) as Evmelio.Migration.InheritanceManager;
		transfer.transform.localPosition = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// BG TERMボタン押下時のイベント.
    /// </summary>
    public void ShowTermAndCond()
    {
		// SE再生
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_TOP_BUTTON.GetSoundName(), AudioClipLoader.Instance);

		WebViewController.IsPopUp = true;
        // The target string joins the overlay kind, termTitle and the page address with colons.
        LoadTargetControl.LoadTarget("overlaywebview:" + termTitle + ":https://legal.example/terms/nejp", false, true, true);
    }

    public void ResetAccount()
    {
    }

	/// <summary>
	/// Returns HMAC-SHA256 over the UTF-8 bytes as lowercase hex, two digits per byte. The 32-byte
	/// digest becomes 64 characters; for example, byte 0x0A becomes "0a".
	/// </summary>
	protected string HMac(string key, string text){
		byte[] secret = System.Text.Encoding.UTF8.GetBytes(key);
		byte[] message = System.Text.Encoding.UTF8.GetBytes(text);

		HMACSHA256 sha256 = new HMACSHA256(secret);
		byte[] hmac = sha256.ComputeHash(message);

		StringBuilder sb = new StringBuilder ();
		foreach (byte b in hmac)
		{
			sb.AppendFormat("{0:x2}", b);
		}

		return sb.ToString();
	}

	private static bool isGamecenterInitialized = false;

	/// <summary>
	/// Posts the token to WebViewController.Host plus the path set in Awake. The reply is not read,
	/// so the chain continues whatever the server answers.
	/// </summary>
	protected IEnumerator SendNotificationToken(string token = "") {

		WWWForm form = new WWWForm();
		form.AddField("imsi", AndroidSystem.GetImsi());
		form.AddField("iccid", AndroidSystem.GetIccid());
		form.AddField("token", token);

		// Joins GameConfig.UserUnityVersion with the saved unity_version, which is empty if none
		// was saved.
		form.AddField("unity_version", GameConfig.UserUnityVersion + PlayerPrefs.GetString("unity_version", string.Empty));

		using (var www = new WWW(WebViewController.Host + notificationEndPoint, form)) {
			yield return www;
		}

		StartCoroutine(SendNotificationTokenDoneAsync());
	}
	/// <summary>
	/// Waits for the device info post, then acts on the stored login reply. Code 0 sets nextScene
	/// and copies each listed section into OverallData; sections absent from the reply keep their
	/// old values. Code 410 with a non-empty update link shows that link. Other codes show a plain
	/// error, and a missing reply shows the request-failed error. BGM and ForceDismiss run in every
	/// case.
	/// </summary>
	protected IEnumerator SendNotificationTokenDoneAsync() {
		// 端末情報出力
		yield return StartCoroutine (SendDeviceInfo ());

		// Appends the register request's URL to the develop settings message.
		Evmelio.Common.Util.DevelopSettingsController.message += "\n" + _registerReq.url;
		
		if(_loginIDict != null) {
			var dict = _loginIDict["error"] as IDictionary;
			var ec = (int)((long)dict["error_code"]);
			var em = (string)dict["error_message"];

			if(ec == 0) {
				// なにもない場合は取得データを取得
				var ns = (string)_loginIDict["next_scene"];
				nextScene = ns;

				var overallDataDict = Evmelio.Common.SingletonMonoBehaviour<OverallData>.Instance.GetData();
				if(_loginIDict.Contains("user")) {
					overallDataDict["user"] = _loginIDict["user"];
				}
				if(_loginIDict.Contains("gacha_info")) {
					overallDataDict["gacha_info"] = _loginIDict["gacha_info"];
				}
				if(_loginIDict.Contains("notices")) {
					overallDataDict["notices"] = _loginIDict["notices"];
				}
				if(_loginIDict.Contains("menu")) {
					overallDataDict["menu"] = _loginIDict["menu"];
				}
				if(_loginIDict.Contains("footer_status")) {
					overallDataDict["footer_status"] = _loginIDict["footer_status"];
				}
			} else {
				bool shouldRedirect = false;
				if(ec == 410 && _loginIDict.Contains("extra_data")) {
					var extra = _loginIDict["extra_data"] as IDictionary;
					if(extra != null && extra.Contains("update_version_link")) {
						var url = extra["update_version_link"] as string;
						if(!string.IsNullOrEmpty(url)) {
							shouldRedirect = true;
							Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ec, em, url, string.Empty);
						}
					}
				}
				
				if(!shouldRedirect) {
		        	Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ec, em, null, string.Empty);
				}
			}
		} else {
           	Evmelio.Common.SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, "No Login Response!", null, string.Empty);
		}

		// トップBGM再生
		SoundManager.Instance.LoadAndPlayBGM(SoundDiv.BGM_TOP.GetSoundName(), AudioClipLoader.Instance, 1.0f);
		// ロード表示を削除
		Evmelio.Common.SingletonMonoBehaviour<LoadingManager>.Instance.ForceDismiss();
	}
	
	protected IEnumerator SendDeviceInfo() {	// 端末情報出力
		WWWForm deviceInfo = new WWWForm();
		string json = DeviceInfo.GetDeviceInfo();
		Debug.Log (json);
		deviceInfo.AddField("imsi", AndroidSystem.GetImsi());
		deviceInfo.AddField("iccid", AndroidSystem.GetIccid());
		deviceInfo.AddField("json", json);
		// The reply is only awaited, never read.
		using (WWW www = new WWW( GameConfig.ServerDomain + "/server/api/device_information/device/" , deviceInfo.data))
		{
			yield return www;
		}
	}
	
	/// <summary>
	/// ログインAPIのレスポンスをUserIndex型に加工
	/// </summary>
	private void BuildUserIndex(IDictionary dic_ = null)
	{
		if(dic_ == null) return;

		var userIndex = new Evmelio.Api.User.Index();
		
		if(dic_.Contains("user")) {
			//userからGameUser型を生成
			var user 					= dic_["user"] as IDictionary;
			var gameUser				= new GameUser();
			gameUser.user_id			= int.Parse(user["user_id"].ToString());
			gameUser.name				= user["name"].ToString();
			gameUser.level				= int.Parse(user["level"].ToString());
			gameUser.energy				= int.Parse(user["energy"].ToString());
			gameUser.energy_max			= int.Parse(user["energy_max"].ToString());
			gameUser.attack_energy		= int.Parse(user["attack_energy"].ToString());
			gameUser.attack_energy_max	= int.Parse(user["attack_energy_max"].ToString());
			gameUser.defense_energy		= int.Parse(user["defense_energy"].ToString());
			gameUser.defense_energy_max	= int.Parse(user["defense_energy_max"].ToString());
			gameUser.exp 				= int.Parse(user["exp"].ToString());
			gameUser.next_level_exp 	= int.Parse(user["next_level_exp"].ToString());
			gameUser.friend 			= int.Parse(user["friend"].ToString());
			gameUser.friend_max 		= int.Parse(user["friend_max"].ToString());
			// yeen is parsed as long, unlike the other counters.
			gameUser.yeen 				= long.Parse(user["yeen"].ToString());
			gameUser.param_point 		= int.Parse(user["param_point"].ToString());
			// Degree fields are not in this reply and are fixed to 0 and empty.
			gameUser.degree_icon_img_id = 0;
			gameUser.degree_display_name= string.Empty;

			userIndex.user				= gameUser;
		}
		
		if(dic_.Contains("gacha_info")) {
			//gacha_infoからGachaInfo型を生成
			var gacha_info				= dic_["gacha_info"] as IDictionary;
			var gachas_tmp				= gacha_info["gachas"] as IList;
			var gachaInfo				= new GachaInfo();
			var gachas					= new Gacha[gachas_tmp.Count];
			for(int i = 0; i < gachas_tmp.Count; ++i) {
				var g					= gachas_tmp[i] as IDictionary;
				var datas				= g["datas"] as IDictionary;
				
				var gacha				= new Gacha();
				var data				= new Data();
					
				// Medals, text and period are optional within each gacha, while id is always read.
				if(datas.Contains("medals")) {
					var medals_tmp		= datas["medals"] as IList;
					var medalses		= new Medals[medals_tmp.Count];
					for(int j = 0; j < medals_tmp.Count; ++j) {
						var m			= medals_tmp[j] as IDictionary;
						var medals		= new Medals();
						medals.type		= m["type"].ToString();
						medals.count	= int.Parse(m["count"].ToString());
						medalses[j] 	= medals;
					}
					data.medals 		= medalses;
				}
				
				if(datas.Contains("text")) {
					var text			= datas["text"] as IDictionary;
					var textSet			= new TextSet();
					textSet.top			= text["top"].ToString();
					textSet.bottom		= text["bottom"].ToString();

					data.text			= textSet;
				}
				
				if(datas.Contains("period")) {
					var period			= datas["period"] as IDictionary;
					var termPeriod		= new Period();
					termPeriod.from		= period["from"].ToString();
					termPeriod.to		= period["to"].ToString();

					data.period			= termPeriod;
				}

				gacha.id				= int.Parse(g["id"].ToString());
				if(g.Contains("link")) {
					gacha.link			= g["link"].ToString();
				}
				if(g.Contains("banner")) {
					gacha.banner		= g["banner"].ToString();
				}
				gacha.datas				= data;
				
				gachas[i]				= gacha;
			}
			gachaInfo.gachas			= gachas;

			userIndex.gacha_info 		= gachaInfo;
		}
		
		if(dic_.Contains("menu")) {
			var menu					= dic_["menu"] as IList;
			var menues					= new Menu[menu.Count];
			for(int i = 0; i < menu.Count; ++i) {
				var m					= menu[i] as IDictionary;
				var men					= new Menu();
				men.label				= m["label"].ToString();
				men.link				= m["link"].ToString();
				// bool.Parse accepts "True" or "true", so both a boxed bool and its text form
				// work.
				men.enable				= bool.Parse(m["enable"].ToString());
				menues[i]				= men;
			}
			userIndex.menu				= menues;
		}

		if(dic_.Contains("notices")) {
			var notices 				= dic_["notices"] as IList;
			var noticeses				= new Notice[notices.Count];
			for(int i = 0; i < notices.Count; ++i) {
				var n					= notices[i] as IDictionary;
				var notice				= new Notice();
				notice.text				= n["text"].ToString();
				notice.link				= n["link"].ToString();
				noticeses[i]			= notice;
			}
			userIndex.notices			= noticeses;
		}

		if(dic_.Contains("footer_status")) {
			var footer_status			= dic_["footer_status"] as IDictionary;
			var fs 						= new Evmelio.Api.Common.FooterStatus();
			// Convert.ToInt32 accepts a boxed long directly, unlike the unboxing casts used for
			// error codes.
			fs.gacha					= System.Convert.ToInt32(footer_status["gacha"]);
			fs.dock						= System.Convert.ToInt32(footer_status["dock"]);
			userIndex.footer_status 	= fs;
		}

		ApiManager.SetResponse(userIndex);
	}
}
