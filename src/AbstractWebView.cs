/*
 * Hosts an embedded web view in Unity and turns the page's navigation events and "unity:" scheme
 * links into native actions: scene loads, sound, menu button state, margin changes, SNS calls and
 * stored status data. Awake saves the default margins in ProvisionalData and looks up the shared
 * menu and upper bar. The Start coroutine creates the WebViewObject, installs the page-start,
 * page-finish, error and link callbacks, restricts host names and reloads. Subclasses supply
 * login, URL loading, device info, conversion tracking, account reset and keyboard handling.
 * StartLoginProcess and LoginProcess chain Login, SendDeviceInfo and LoadURL, retrying failed
 * logins up to a limit.
 */
using System;
using System.Net;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;
using Evmelio.Common;
using MiniJSON;
using Evmelio.View;
using FenvaTo;
using FenvaTo.ServerRequest;

/// <summary>
/// Webのベースクラス
/// ログインを含めた基本処理を行う
/// </summary>
public abstract class AbstractWebView : MonoBehaviour
{
	/// <summary>
	/// May be unassigned in the inspector; the page-start and link callbacks fill it from
	/// BaseNGUIView.GetInstance before using it.
	/// </summary>
	[SerializeField]
	protected CommonMenuManagerForAll _commonMenuManagerForAll;

	public string secureHost = "https://secure.game.example";

	/// <summary>
	/// onPageFinished removes this prefix from each finished URL so that only the path goes onto
	/// the back-button history.
	/// </summary>
	public string host = "https://i.game.example";
	
    // Webview表示用margin
	private int webViewLeftMargin;    
	/// <summary>
	/// Margins are in units of a 640x1136 design layout, and SetMargin scales them to the real
	/// screen. A left or right value of zero means no horizontal margin at all.
	/// </summary>
	private int webViewTopMargin = 63;
	private int webViewRightMargin;
	private int webViewBottomMargin = 105;

    /// <summary>
    /// Start invokes this after the view is made visible and before host restriction and the first
    /// reload, so an owner can prepare the view before anything loads.
    /// </summary>
    public Action OnCompletedInitializingWebView;

    protected string password = "YOUR_PASSWORD";
    
    // リダイレクト回数(WebViewPopup用に初期値-1)
    private int redirects = -1;
    
	// ローディング
    protected ProgressDialog dialog = new ProgressDialog();

	protected string registerPath;    
	protected string loginPath;
	protected string notificationEndPoint;
    // 非表示であっても、URLをロードしているとデータの転送が行われるため、表示状態を記憶しておく
    protected bool visibility;
        
    //  WebView
	protected WebViewObject webView;

    // Menu
	protected CommonMenuManager commonMenuManager;
	
    // Upperbar
    protected UpperBarJSON upperbarJson;

    // PropertyList
    protected PropertyList plist;

    // Sound
    protected AssetBundle bundle;
    protected string bgmSettingKey;
    protected string seSettingKey;
    protected int eventId;

    // Login
    private const int MaxLoginCount = 10;
    /// <summary>
    /// Counts consecutive failed logins in LoginProcess and is compared against MaxLoginCount; it
    /// goes back to zero when the user submits the failure dialog.
    /// </summary>
    private int loginCount;

    // 端末移行動画再生用
    protected MoviePlayer player = null;

	/// <summary>
	/// ログイン状態かチェックを行う
	/// </summary>
    protected abstract IEnumerator Login(Action<bool> callback);

	/// <summary>
	/// ロードするURLをセットする
	/// </summary>
    protected abstract void LoadURL();
	
	/// <summary>
	/// プッシュ通知のトークンを送信する
	/// </summary>
	protected abstract IEnumerator SendNotificationToken(string token);
	
	/// <summary>
	/// デバイス情報を送信する
	/// </summary>
	protected abstract IEnumerator SendDeviceInfo();

	/// <summary>
	/// コンバージョンスキームかどうかをチェックする
	/// </summary>
	protected abstract bool IsConversionScheme(string url);

	/// <summary>
	/// コンバージョンを行う
	/// </summary>
	protected abstract void SendConversion(string url);

    /// <summary>
    /// iOSのアカウントをリセット
    /// </summary>
    protected abstract void ResetAccount();
    
	// キーボード
    protected TouchScreenKeyboard _keyboard = null;
	/// <summary>
	/// Called on every page start, on login start and on destroy, not only when a keyboard is open,
	/// so implementations must cope with there being no keyboard.
	/// </summary>
	protected abstract void CloseKeyboard();
    /// <summary>
    /// Started as a coroutine from a "unity:keyboard" link, which passes the last colon-separated
    /// segment of the link as the default text.
    /// </summary>
    protected abstract IEnumerator CheckKeyboardInput(string defaultText = "", TouchScreenKeyboardType type = TouchScreenKeyboardType.ASCIICapable);
	
	protected virtual void Awake() {
		// Saves the default margins before Start runs so that SetMargin can later restore them
		// into the fields through GetProvisionalDataFromMargin.
		this.SetProvisionalDataFromMargin(this.webViewLeftMargin, this.webViewTopMargin, this.webViewRightMargin, this.webViewBottomMargin);
		
        // The dialogs below read the keys "title", "connection_failed", "ok" and "close" from this
        // list.
        this.plist = Resources.Load( "message" ) as PropertyList;

		// コモンメニューを取得
		var commonMenu = GameObject.Find( "CommonMenu" );
		// When either scene object is absent, its field stays null, and every later use of
		// commonMenuManager checks it first.
		if (commonMenu != null) {
			this.commonMenuManager = commonMenu.GetComponent<CommonMenuManager>();
		}
		// アッパーバーを取得
		var upperbar = GameObject.Find( "UpperBarRoot" );
		if ( upperbar != null )	{
			this.upperbarJson = upperbar.GetComponent<UpperBarJSON>();
		}
	}

    /// <summary>
    /// Waits for InitAsync to finish so that the callbacks are attached to a view that is already
    /// initialised.
    /// </summary>
    protected virtual IEnumerator Start() {
		this.webView = new GameObject("WebViewObject").AddComponent<WebViewObject>();
        yield return this.StartCoroutine(this.webView.InitAsync(null));

		// 表示開始時のイベント
        this.webView.onPageStarted = (url) =>
        {
			// キーボードが表示されたままのケースがあるため、先に閉じる
			CloseKeyboard();
			
            // Shown on each page start and dismissed by onPageFinished or onReceivedError,
            // whichever fires.
            this.dialog.Show();
			
			// Coin shop paths are handed to native payment. Present and news paths go native only
			// when LoadTargetControl reports that the native screen is enabled. The web load
			// itself is not cancelled here.
			if( ( url.EndsWith( "shop/coin/iphone") || url.EndsWith( "shop/coin/android" ) ) ) {
				// ネイティブ決済へ
				LoadTargetControl.LoadTarget( "unity:Payment", false, true, true );
			} else if(  url.EndsWith( "message/present") || url.EndsWith( "message/present/" ) || url.Contains( "message/present?ah=" ) || url.Contains( "message/present/?ah=" ) )
            {
				if (LoadTargetControl.IsPresentNative()) {
					// ネイティブプレゼントボックスへ
					LoadTargetControl.LoadTarget ("unity:present", false, true, true);
				}
            }
			else if(url.EndsWith("news/") || url.EndsWith("news/index")) {
				if (LoadTargetControl.IsNewsNative()) {
					LoadTargetControl.LoadTarget( "unity:News", false, true, true );
				}
			}

			// Applies only to loads outside the popup whose target is http or https. It sets the
			// menu buttons and applies a zero bottom margin so the page reaches the bottom of the
			// screen.
			if (!WebViewController.IsPopUp && WebViewController.LoadingURL.StartsWith("http")) {	// webviewの全画面、白表示を回避
				if(this._commonMenuManagerForAll == null)
					this._commonMenuManagerForAll = BaseNGUIView.GetInstance<CommonMenuManagerForAll>();

				// 共通メニューをアクティブにする（非アクティブにしておくとがあとで崩れます・・・・）
				if (this.commonMenuManager) {
					this.commonMenuManager.SetButtonEnable(false, false, true);
				}
				if (this._commonMenuManagerForAll != null)
					this._commonMenuManagerForAll.SetButtonEnable (false, false, true);

				// SetMargin applies this zero and then, when no popup is shown, reloads the stored
				// margins into the fields. For example, bottom 105 becomes 0 on screen while the
				// field goes back to 105.
				this.webViewBottomMargin = 0;
				this.SetMargin();
			}	// webviewの全画面、白表示を回避
        };

		// 表示終了時のイベント
        this.webView.onPageFinished = (url) =>
        {
			this.dialog.Dismiss();
			// Example: host followed by "/mypage" becomes "/mypage" and is pushed as
			// "webview:/mypage". Pages under /swf/ and /shop/gacha/play/ are left out of the
			// back-button history.
			string url2 = url.Replace(this.host, string.Empty);
            if(!url2.StartsWith("/swf/") && !url2.StartsWith("/shop/gacha/play/"))
            {
                Debug.Log("HG - - WebView onPageFinished URL: " + url2);
                SingletonMonoBehaviour<BackButtonController>.Instance.Push("webview:" + url2);
            }
        };

		// ロード失敗時のイベント
        this.webView.onReceivedError = (url) =>
        {
			this.dialog.Dismiss();
			// Submitting the alert reloads the current page, so the user can retry after a
			// connection failure.
			var alertDialog = AlertDialog.GetAlertDialog(this.plist[ "title" ], this.plist[ "connection_failed" ], this.plist[ "ok" ]);
            alertDialog.onSubmit += () => {
				// リロード
                this.webView.Reload();
            };
			alertDialog.Show();
        };

        // リンク開始時のイベント
        this.webView.shouldOverrideUrlLoading = (url) =>
        {
			// リンクしたURL
			var uri = new Uri(url);
			// The Uri constructor above throws for a string that is not an absolute URI, which
			// happens before any branch below runs.
			Debug.Log("Received URL : " + url);
			
            // Every "unity:" link, matched case-insensitively, resets the frame rate to 60.
            if( url.ToLower().StartsWith( "unity:" )  )
            {
                Application.targetFrameRate = 60;
            }
            
			// キーボードを閉じる
			if (this._keyboard != null) {
				CloseKeyboard();
			}

            // A web link whose host differs from the host of WebViewController.Host dismisses the
            // WebViewHaroIcon overlay.
            if( url.StartsWith( "http" ) || url.StartsWith( "https" ) ) {
                bool domainCheck = (
                   new Uri(WebViewController.Host).Host.Equals(uri.Host)
                   );
                if (domainCheck == false)
                {
                    WebViewHaroIcon.Instance.Dismiss();
                }
            }

			if (this._commonMenuManagerForAll == null)
				this._commonMenuManagerForAll = BaseNGUIView.GetInstance<CommonMenuManagerForAll>();

			// Expects the form "unity:footerenable:false" with at least two colons. Index 2 holds
			// the flag, and any value other than "false" enables the buttons.
			if( url.StartsWith( "unity:footerenable" ) ) 
			{
				string[] temp_str = url.Split( ':');
				if( temp_str[ 2 ].Equals( "false" ) ) {
					if (this.commonMenuManager) { 
						this.commonMenuManager.SetButtonEnable(false, false, true);
					}
					if (this._commonMenuManagerForAll != null)
						this._commonMenuManagerForAll.SetButtonEnable (false, false, true);

				} else {
					if( this.commonMenuManager ) {
						this.commonMenuManager.SetButtonEnable( true, false, true );
					}
					if (this._commonMenuManagerForAll != null)
						this._commonMenuManagerForAll.SetButtonEnable (true, false, true);

				}
			}
			// webviewを全画面表示するか
			else if( url.StartsWith( "unity:fullscreen" ) ){
				string[] temp_str = url.Split( ':');
				if( temp_str[ 2 ].Equals( "true" ) ) {
					this.SetWebviewSizeToFullSize();
					if (this.commonMenuManager) {
						this.commonMenuManager.SetButtonEnable(false, true, true);
					}
					if (this._commonMenuManagerForAll != null)
						this._commonMenuManagerForAll.SetButtonEnable (false, true, true);
				} else if( temp_str[ 2 ].Equals( "alldisable" ) ){
					this.SetWebviewSizeToFullSize();
					if (this.commonMenuManager) {
						this.commonMenuManager.SetButtonEnable(false, true, false);
					}
					if (this._commonMenuManagerForAll != null)
						this._commonMenuManagerForAll.SetButtonEnable (false, true, false);
				} else {
					this.SetMargin();
					if (this.commonMenuManager) {
						this.commonMenuManager.SetButtonEnable(true, false, true);
					}
					if (this._commonMenuManagerForAll != null)
						this._commonMenuManagerForAll.SetButtonEnable (true, false, true);
				}
			}
            // ログイン処理
			else if(url.Equals("unity:relogin", StringComparison.CurrentCultureIgnoreCase)) {
				this.StartLoginProcess(true);
			}
            // BGM
            else if (url.StartsWith("unity:bgm://play/"))
            {
                // BGM commands from the page take effect only while the "WebView" scene is loaded.
                if (Application.loadedLevelName.Equals("WebView"))
                {
                    this.PlayBGM(url);
                }
            }
            else if (url.StartsWith("unity:bgm://stop"))
            {
                if (Application.loadedLevelName.Equals("WebView"))
                {
                    this.StopBGM();
                }
            }
            // SE
            else if (url.StartsWith("unity:se://") && !url.StartsWith("unity:se://stop"))
            {
                this.PlaySE(url);
            }
            else if (url.StartsWith("unity:se://stop"))
            {
                this.StopSE();
            }
            else if (url.StartsWith("mailto:"))
            {
                Application.OpenURL(url);
            }
			// アドトラッキング
			else if(this.IsConversionScheme(url))
			{
				this.SendConversion(url);
			}
			
            // WebView画面遷移
            else if (url.ToLower().StartsWith("unity:missiontitle") || url.ToLower().StartsWith("unity:titleselect0618")) {
				// The whole unescaped link, scheme included, becomes the event title. Like most
				// scene branches here, this one loads a scene asynchronously and destroys this web
				// view object.
				string title = WWW.UnEscapeURL(url);
				BattleTransitionManager._event_title = title;

                TitleSceneScript.Reset();
				Application.LoadLevelAsync("TitleSelect0618");
                Destroy(this.gameObject);
            }
            else if (url.ToLower() == "unity:missiondock" )
            {
				Application.LoadLevelAsync("MapDock");
				Destroy(this.gameObject);
			}
            else if (url.ToLower() == "unity:mslist")
            {
                Application.LoadLevelAsync("MSList");
                Destroy(this.gameObject);
            }
            else if (url.ToLower() == "unity:present")
            {
                Application.LoadLevelAsync("Present");
                Destroy(this.gameObject);
            }
            else if (url.ToLower() == "unity:news")
            {
                Application.LoadLevelAsync("News");
                Destroy(this.gameObject);
            }
            else if (url.ToLower() == "unity:tournament_scene")
            {
                Application.LoadLevelAsync("Tournament");
                Destroy(this.gameObject);
            }
            else if (url.ToLower() == "unity:rebuild")
            {
                Application.LoadLevelAsync("Rebuild");
                Destroy(this.gameObject);
            }
			else if( url.ToLower().StartsWith( "unity:chronicle" ) ) {
				LoadTargetControl.LoadTarget( url, true );
				Destroy( this.gameObject );
			}
			else if( url.ToLower().StartsWith( "unity:docktournamentpartysetting" ) ) {
				LoadTargetControl.LoadTarget( url, true );
				Destroy( this.gameObject );
			}
			// バトル
			else if( url.StartsWith( "unity:battle_scene" ) ) {
				string url2 = WWW.UnEscapeURL(url);
				BattleTransitionManager.SetBattleData(url2);
				Application.LoadLevelAsync("Battle");
				Destroy( this.gameObject );
			}
			// パーツの数の更新
			else if(url.StartsWith("unity:updatestatus:")) {
				string url2 = WWW.UnEscapeURL(url);
				// Example: "unity:updatestatus:{...}" is unescaped and its JSON is parsed. The
				// "user" and "footer_status" objects go into OverallData, and a missing key stores
				// null.
				string json = url2.Replace("unity:updatestatus:", String.Empty);

				IDictionary hash = MiniJSON.Json.Deserialize(json) as IDictionary;
				if (hash != null)
				{
                    OverallData.Instance.SetData("user", hash["user"] as IDictionary);
                    OverallData.Instance.SetData("footer_status", hash["footer_status"] as IDictionary);
				}
			}
			else if( url.StartsWith( "unity:tutorial" ) ) {
				int header_length = "unity:tutorial".Length;
				string url2 = WWW.UnEscapeURL(url);
				// The prefix length is taken from the raw string, which works because the prefix
				// contains no escapes. Example: unity:tutorial{"scene":"Foo"} loads scene Foo.
				// Invalid JSON leaves the object alive.
				string json = url2.Substring(header_length, url2.Length - header_length);
				
				IDictionary hash = MiniJSON.Json.Deserialize(json) as IDictionary;
				if (hash != null)
				{
					string scene_str = hash["scene"] as string;
					Application.LoadLevelAsync(scene_str);
					Destroy(this.gameObject);
				}
			}
			else if (url.StartsWith("unity:TutorialMSList"))
			{
				Application.LoadLevelAsync("TutorialMSList");
				Destroy(this.gameObject);
			}
			
            // キーボード表示
            else if (url.StartsWith("unity:keyboard"))
            {
                string[] arg = url.Split(':');
                // Example: "unity:keyboard:abc" opens the keyboard with "abc" as its default text.
                this.StartCoroutine(this.CheckKeyboardInput(arg[arg.Length - 1]));
            }
			// iosアカウントのリセット
			else if (url.StartsWith("unity:reset_account"))
            {
                this.ResetIOSAccount();
            }
			// ギフトコード購入時のバグ修正
			else if (url.StartsWith("unity:reflush_payment_queen")) 
            {
                // 何も処理は持たない
            }
            // 端末引き継ぎ成功後の処理
            else if (url.StartsWith("unity:UserMigrationSuccess"))
            {
                // Closes the migration popup first because it is drawn on a separate layer. The
                // message's callback then returns to the Login scene.
                this.CloseWebViewPopup();
                SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(9999, "端末引き継ぎ", "端末引き継ぎに成功しました。", () =>
                {
                    Application.LoadLevel("Login");
                });
            }
            else if (url.StartsWith("unity:UserMigrationFail"))
            {
                this.CloseWebViewPopup();
                SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(9999, "端末引き継ぎ", "端末引き継ぎに失敗しました。", () =>
				{
                    // After a failed migration the view is made visible again and reloaded, so the
                    // user can retry.
                    this.webView.SetVisibility(true);
                    this.webView.Reload();
                });
            }
			else if (url.StartsWith("unity:Login")) 
			{
				Application.LoadLevel("Login");
			}
			else if (url.StartsWith("unity:HomeScene"))
			{
				Application.LoadLevelAsync("HomeScene");
			}
			
            else if (url.ToLower() == "unity:dockmissionpartysetting" )
            {
                // Unlike most scene branches, these three load a scene without destroying this
                // object.
                Application.LoadLevelAsync("DockMissionPartySetting");
            }
            else if (url.ToLower() == "unity:dockdominatepartysetting" )
            {
                Application.LoadLevelAsync("DockDominatePartySetting");
            }
            else if (url.ToLower() == "unity:dockpvppartysetting" )
            {
                Application.LoadLevelAsync("DockPvpPartySetting");
            }
            // BGM
			else if (url.StartsWith("unity:sp_bgm:") && url.Contains("play"))
            {
                // Example: "unity:sp_bgm:theme1:play" plays "theme1". The name ends at the next
                // colon, so a colon must follow it.
                string str = url.Substring("unity:sp_bgm:".Length);
                str = str.Substring(0, str.IndexOf(":"));
                SoundManager.Instance.LoadAndPlayBGM(str, AudioClipLoader.Instance);
            }
			else if (url.StartsWith("unity:sp_bgm:") && url.Contains("stop"))
            {
				SoundManager.Instance.FadeOutBGM(1f);
            }
            // 登録系
            else if (url.StartsWith("unity:connect_twitter_account"))
            {
                // The SNS controller is created from its prefab before each use, and the web view
                // is passed in for the SNS call.
                SingletonMonoBehaviour<SNSController>.InitWithPrefab();
                SingletonMonoBehaviour<SNSController>.Instance.LinkToTwitterInWebView(this.webView, null);
            }
            else if (url.StartsWith("unity:post_tweet"))
            {
                SingletonMonoBehaviour<SNSController>.InitWithPrefab();
                SingletonMonoBehaviour<SNSController>.Instance.PostToTwitterInWebView(this.webView, null);
            }
            else if (url.StartsWith("unity:connect_sns"))
            {
                SingletonMonoBehaviour<SNSController>.InitWithPrefab();
                SingletonMonoBehaviour<SNSController>.Instance.LinkToSNSInWebView(this.webView, null);
            }
            else if (url.StartsWith("unity:post_sns"))
            {
                SingletonMonoBehaviour<SNSController>.InitWithPrefab();
                SingletonMonoBehaviour<SNSController>.Instance.PostToSNSInWebView(this.webView, null);
            }
            // PlayerPrefsのバグ取り
            else if (url.StartsWith("unity:clean_player_prefs"))
            {
                // Deletes all stored preferences, not only those that belong to the web view.
                PlayerPrefs.DeleteAll();
            }
            // WebViewを開く
            else if (url.StartsWith("unity:webview:"))
            {
                // The embedded URL is unescaped and its prefix removed. For http targets, the menu
                // is enabled and a zero bottom margin is applied for one SetMargin call.
                string str = WWW.UnEscapeURL(url);
                str = str.Replace("unity:webview:", string.Empty);
                Debug.Log(str);

                if (str.StartsWith("http"))
                {
                    // 共通メニューをアクティブにする
                    if (this.commonMenuManager) {
                        this.commonMenuManager.SetButtonEnable(true, false, true);
                    }
					if (this._commonMenuManagerForAll != null)
						this._commonMenuManagerForAll.SetButtonEnable(true, false, true);

					this.webViewBottomMargin = 0;
                    this.SetMargin();
                }

				// Pops the most recent history entry before opening the target, so the back button
				// does not return to the page that issued this link.
				SingletonMonoBehaviour<BackButtonController>.Instance.HistoryPop();

				LoadTargetControl.LoadTarget( "webview:" + str, false, true, true );
            }
			else if( url.EndsWith( "shop/coin/iphone") || url.EndsWith( "shop/coin/android" ) ) {
				// ネイティブ決済へ
				LoadTargetControl.LoadTarget( "unity:Payment", false, true);
			} else if( url.EndsWith( "message/present") || url.EndsWith( "message/present/" ) ) {
				if (LoadTargetControl.IsPresentNative()) {
					// ネイティブプレゼントボックスへ
					LoadTargetControl.LoadTarget( "unity:present", false, true);
				}
			}
            else if (url.StartsWith("unity:Help"))
            {
                LoadTargetControl.LoadTarget("unity:Help", false, true);
            }
            else if (url.StartsWith("unity:TermsOfService"))
            {
                Evmelio.TermsOfService.TermsOfServiceMenuObject.isBackSceneHelp = true;
                LoadTargetControl.LoadTarget("unity:TermsOfService", false, true);
            }
            else if (url.StartsWith("unity:serial_intro"))
            {
                LoadTargetControl.LoadTarget("unity:Migration", false, true);
            }
			// 領土戦 マップへ
            else if (url.StartsWith("unity:DominateHexMap"))
            {
                LoadTargetControl.LoadTarget("unity:DominateHexMap", false, true);
            }
        };

        // The view is shown before host restriction and reload; the visibility field is not
        // updated here.
        this.webView.SetVisibility(true);

        // Only the configured game host and one fixed legal host are passed as allowed host names.
        var allow_domains = new string[] { new Uri(WebViewController.Host).Host, "legal.publisher.example" };

        if (this.OnCompletedInitializingWebView != null)
        {
            this.OnCompletedInitializingWebView();
        }
        try
        {
            // Failures are logged as warnings so that Start still reaches the reload.
            this.webView.SetRestrictedHostNames(allow_domains);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }

        // Reloads only after all callbacks are attached, so the first page's events are handled.
        this.webView.Reload();
        yield return null;
    }

    protected virtual void OnDestroy()
	{
		// Dismisses the loading dialog in case a page was still loading when the object was
		// destroyed.
		if (dialog != null)
		{
			dialog.Dismiss();
		}

        CloseKeyboard();

        if(bundle != null)
        {
            // Unload(true) also destroys any assets already loaded from the bundle.
            bundle.Unload(true);
        }
    }

	protected virtual void Update()
    {
	}

	/// <summary>
	/// 端末移行ポップアップを閉じる
	/// </summary>
	private void CloseWebViewPopup()
	{
		// 端末移行は通常とは別レイヤで表示されるため閉じる
		GameObject popupObj = GameObject.Find("WebViewPopupPrefab(Clone)");
		// Found by its instantiated prefab name. Clearing IsPopUp makes later page starts apply
		// the full-screen menu handling again.
		if (popupObj)
		{
			WebViewPopup webViewPopup = popupObj.GetComponent<WebViewPopup>();
			webViewPopup.OnPressedCloseButton();
			WebViewController.IsPopUp = false;
		}
	}

    private void SetProvisionalDataFromMargin(int leftMargin, int topMargin, int rightMargin, int bottomMargin)
    {
        // Stored as four ints in the order left, top, right, bottom.
        IList<int> list = new int[] { leftMargin, topMargin, rightMargin, bottomMargin };
        ProvisionalData.Instance.SetData("webviewmargin", list);
    }

    private void GetProvisionalDataFromMargin()
    {
        // Each entry is parsed through ToString, so other numeric forms also work. A missing list
        // or one with fewer than four entries leaves the fields unchanged.
        IList list = ProvisionalData.Instance.GetData( "webviewmargin", false ) as IList;
        if( list != null && list.Count >= 4 )
        {
            this.webViewLeftMargin = int.Parse( list[ 0 ].ToString() );
            this.webViewTopMargin = int.Parse( list[ 1 ].ToString() );
            this.webViewRightMargin = int.Parse( list[ 2 ].ToString() );
            this.webViewBottomMargin = int.Parse( list[ 3 ].ToString() );
        }
    }

    /// <summary>
    /// WebViewのマージン値をセットする
    /// </summary>
    public void SetMarginValue(int leftMargin, int topMargin, int rightMargin, int bottomMargin)
    {
        // Only updates the fields. SetMargin must be called to apply them, and it may overwrite
        // them with the stored values afterwards.
        this.webViewLeftMargin = leftMargin;
        this.webViewTopMargin = topMargin;
        this.webViewRightMargin = rightMargin;
        this.webViewBottomMargin = bottomMargin;
    }

    /// <summary>
    /// WebViewのマージンをセットする
    /// </summary>
    public void SetMargin()
    {
        // Looks the view up by the name given in Start. When it is not found, nothing is applied,
        // but the restore below still runs.
        GameObject webViewObj = GameObject.Find("WebViewObject");
        if (webViewObj != null)
        {
            WebViewObject webViewObject = webViewObj.GetComponent<WebViewObject>();
            Vector2 screenSize = NGUITools.screenSize;
            float screenWidthRatio = screenSize.x / 640f;
            float screenHeightRatio = screenSize.y / 1136f;
            // Example on a 1536x2048 screen: the width ratio is 2.4, the height ratio 2048/1136 ≈
            // 1.803, and the design width is 1536·1136/2048 = 852.
            float widescreenWidth = screenSize.x / screenHeightRatio;

            int leftMargin = 0;
            if (this.webViewLeftMargin != 0)
            {
                // With a left margin of 30 on that screen: (30 − 15 + (852 − 640)/2)·2.4 = 121·2.4
                // = 290.4, which becomes 290.
                leftMargin = (int)((this.webViewLeftMargin - 15 + (widescreenWidth - 640f) / 2f) * screenWidthRatio);
            }
            int rightMargin = 0;
            if (this.webViewRightMargin != 0)
            {
                rightMargin = (int)((this.webViewRightMargin - 15 + (widescreenWidth - 640f) / 2f) * screenWidthRatio);
            }
            int topMargin = (int)(this.webViewTopMargin * screenHeightRatio);
            // The top margin of 63 gives 113 and the bottom margin of 105 gives 189 on that
            // screen, because vertical margins scale only by the height ratio.
            int bottomMargin = (int)(this.webViewBottomMargin * screenHeightRatio);

            webViewObject.SetMargins(leftMargin, topMargin, rightMargin, bottomMargin);
        }

        // 端末移行のポップアップが表示されている場合
        GameObject popupObj = GameObject.Find("WebViewPopupPrefab(Clone)");
        // Without a migration popup, the fields return to the stored defaults, so temporary
        // margins last for one apply. While the popup is shown, the fields keep their current
        // values.
        if (!popupObj)
        {
            // 元のmarginに戻す
            this.GetProvisionalDataFromMargin();
        }
    }
    
    /// <summary>
    /// WebViewのサイズをフルサイズにする。
    /// filmi用
    /// </summary>
    public void SetWebviewSizeToFullSize() {
		GameObject webViewObj = GameObject.Find("WebViewObject");
		if (webViewObj != null)
        {
			WebViewObject webViewObject = webViewObj.GetComponent<WebViewObject>();
            // Sets zero margins on the view directly and leaves the fields alone, so a later
            // SetMargin returns to the stored layout.
            webViewObject.SetMargins(0,0,0,0);
        }
    }

	/// <summary>
	/// ログイン状態を確認するメソッド（ダイアログを表示＆制御を行う）
	/// </summary>
	protected void StartLoginProcess(bool relogin)
	{
        this.CloseKeyboard();
        // The dialog is dismissed by the page callbacks once a load finishes or fails.
        this.dialog.Show();

        if (relogin)
        {
            // A relogin goes straight into the login chain even when a URL is pending.
            this.StartCoroutine(this.LoginProcess());
        }
        else if (WebViewController.LoadingURL != null)
        {
			Debug.Log (WebViewController.LoadingURL);
			
			// 読み込みURLがnullでない場合はそのURLを読み込む
			string sid = null;
			
			// The session id comes from the "SESS:login" cookie for the pending URL and stays null
			// when that cookie is absent.
			CookieCollection cookies = ServerRequest.GetCookies (WebViewController.LoadingURL);
			if (cookies!= null && cookies ["SESS:login"] != null)
			{
				sid = cookies["SESS:login"].ToString();
			}
			// httpをfalseにで置換し　的にあわせたものに変更
			string host_url = GameConfig.ServerDomain.Replace("http://", string.Empty)
				.Replace("https://", string.Empty).TrimEnd(new char[] { '/' });

			// BASIC 認証
			this.webView.SetHttpAuthUsernamePassword( host_url, "pass?", "YOUR_USERNAME", "YOUR_PASSWORD" );
			this.webView.LoadURL(WebViewController.LoadingURL, sid);
        }
        else
        {
			Debug.Log ("login process");
            // Started by name, so it can also be stopped by name. Otherwise it matches the relogin
            // path.
            this.StartCoroutine("LoginProcess");
        }
	}

	/// <summary>
	/// ログイン処理を行います
	/// </summary>
	private IEnumerator LoginProcess()
	{
		// The chain runs Login, then SendDeviceInfo, then LoadURL in the final completion handler.
		Task task = null;
		task = new Task<bool>(Login).OnComplete((d) =>
		{
			// ログインが失敗の場合は、処理を終了
			bool result = d.Result;
			if (!result)
			{
				this.StopCoroutine(task);

				loginCount++;
				// With a limit of 10, the first ten consecutive failures each retry. The eleventh
				// shows the dialog, whose submit clears the count and starts again.
				if (loginCount <= MaxLoginCount)
				{
					// ログインに失敗したのでリトライ
					StartLoginProcess(true);
				}
				else
				{
					var alertDialog = AlertDialog.GetAlertDialog(plist["title"], plist[ "connection_failed" ], plist[ "close" ]);
                    alertDialog.onSubmit += () => {
						Debug.Log("relogin");
                        loginCount = 0;
						StartLoginProcess(true);
                    };
		          	alertDialog.Show();
				}
			}
        }).ContinueWith(this.SendDeviceInfo).OnComplete((t) =>
		{
			this.LoadURL();
        });
		
		return task;
	}

    IEnumerator LoadSe()
    {
        Debug.Log("LoadSe");

        // Decrypts the "se" resource and loads it as an asset bundle. OnDestroy unloads the stored
        // bundle.
        TextAsset asset = Resources.Load("se") as TextAsset;
        byte[] decrypted = this.Decrypt("YOUR_SE_BUNDLE_KEY", null, asset.bytes);
        AssetBundleCreateRequest request = AssetBundle.LoadFromMemoryAsync(decrypted);
        while(!request.isDone)
        {
            yield return request;
        }

        this.bundle = request.assetBundle;
    }

	/// <summary>
	/// iOS用アカウント削除処理
	/// </summary>
	private void ResetIOSAccount()
	{
		//  画面切り替え
		GameObject rootObj = GameObject.Find("WebView");
		// Expects a "WebView" root object with a "LoginObject" child and passes the reset on to
		// its MainLoginScript.
		GameObject webCanvas = rootObj.transform.FindChild("LoginObject").gameObject;
		if (webCanvas)
		{
			webCanvas.GetComponent<MainLoginScript>().ResetAccount();
		}
	}

    /// <summary>
    /// 復号化
    /// </summary>
    private byte[] Decrypt(string key, string iv, byte[] target)
    {
        // Uses Rijndael with a 256-bit block, CBC mode and zero padding. Decryption does not strip
        // the trailing zero bytes, so the output can end in padding.
        RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.Padding = PaddingMode.Zeros;
        rijndael.Mode = CipherMode.CBC;
        rijndael.KeySize = 256;
        // ブロックサイズ（暗号方式）
        rijndael.BlockSize = 256;

        // The key is the UTF-8 bytes of the string, which must come to 32 bytes for a 256-bit key.
        byte[] keyBytes = Encoding.UTF8.GetBytes(key);
        ICryptoTransform decryptor = rijndael.CreateDecryptor(keyBytes, null);

        byte[] value;
        using (MemoryStream msTarget = new MemoryStream(target))
        using (MemoryStream ms = new MemoryStream())
        using (CryptoStream cs = new CryptoStream(msTarget, decryptor, CryptoStreamMode.Read))
        {
            byte[] bytes = new byte[1024];
            // Reads in 1024-byte chunks until Read returns 0, collecting everything in ms.
            int size = cs.Read(bytes, 0, bytes.Length);
            while (size > 0)
            {
                ms.Write(bytes, 0, size);
                size = cs.Read(bytes, 0, bytes.Length);
            }
            cs.Flush();
            value = ms.ToArray();
        }

        return value;
    }
	
    /// <summary>
    /// RSAC暗号化
    /// </summary>
    protected byte[] Encrypt(string text, string key)
    {
        RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
        byte[] textBytes = Encoding.UTF8.GetBytes(text);

        // The key is an RSA key in XML form. With false, PKCS#1 v1.5 padding is used, so a
        // 2048-bit key accepts at most 256 − 11 = 245 bytes of text.
        rsa.FromXmlString(key);
        return rsa.Encrypt(textBytes, false);
    }
	
    /// <summary>
    /// SHA256でハッシュ化
    /// </summary>
    protected string Hash(string text)
    {
        byte[] textBytes = Encoding.UTF8.GetBytes(text);
        SHA256Managed sha256Managed = new SHA256Managed();
        byte[] hashBytes = sha256Managed.ComputeHash(textBytes);

        StringBuilder builder = new StringBuilder();
        foreach (var b in hashBytes)
        {
            // Two lowercase hex digits per byte, so the 32-byte SHA-256 digest becomes a
            // 64-character string.
            builder.AppendFormat("{0:x2}", b);
        }
        return builder.ToString();
    }
    
    /// <summary>
    /// HMACSHA256でハッシュ化
    /// </summary>
    protected string HMac(string key, string text)
    {
        byte[] keyBytes = Encoding.UTF8.GetBytes(key);
        byte[] textBytes = Encoding.UTF8.GetBytes(text);
        // The key and the text are both UTF-8 encoded; the output is the same 64-character
        // lowercase hex form as Hash.
        HMACSHA256 hmacsha256 = new HMACSHA256(keyBytes);
        byte[] hashBytes = hmacsha256.ComputeHash(textBytes);

        StringBuilder builder = new StringBuilder();
        foreach (var b in hashBytes)
        {
            builder.AppendFormat("{0:x2}", b);
        }
        return builder.ToString();
    }

	/// <summary>
	/// Web BGM再生処理
	/// </summary>
    private void PlayBGM(string url)
    {
        string file_name = url.Substring("unity:bgm://play/".Length);
        file_name = file_name.Substring(0, file_name.IndexOf("/"));

        SoundManager.Instance.LoadAndPlayBGM(file_name, AudioClipLoader.Instance);
    }

	/// <summary>
	/// BGMストップ処理
	/// </summary>
	private void StopBGM()
    {
        SoundManager.Instance.FadeOutBGM(1f);
    }

	/// <summary>
	/// SE再生処理
	/// </summary>
	private void PlaySE(string url)
    {
        string file_name = url.Substring("unity:se://".Length);
        file_name = file_name.Substring(0, file_name.IndexOf("/"));

        SoundManager.Instance.LoadAndPlayUISE(file_name, AudioClipLoader.Instance);
    }

	/// <summary>
	/// SEストップ処理
	/// </summary>
	private void StopSE()
    {
        // Stops only sounds of the UISE type, leaving BGM playing.
        SoundManager.Instance.StopFromSoundType(SoundType.UISE);
    }
}
