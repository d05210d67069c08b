/*
 * Routes scheme strings to a destination. A scheme is a string such as "unity:HomeScene" or
 * "webview:/news/". LoadTarget picks the branch from the scheme's prefix. Web view and native
 * scene schemes go to the LaunchScene coroutine, which loads a level asynchronously. Light,
 * overlay, one-time and external schemes open a view in place. The static transitioning flag is
 * shared by both methods. Native schemes are also pushed onto BackButtonController's history
 * unless the caller opts out.
 */
using System;
using System.Collections;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Controller.Common;

/// <summary>
/// Class to control loading and redirect scheme and scenes
/// </summary>
public class LoadTargetControl : SingletonMonoBehaviour<LoadTargetControl> {
	/// <summary>
	/// WebView Scheme prefix.
	/// </summary>
	public const string SCHEME_WEB_VIEW        = "webview:";
	public const string SCHEME_EX_WEB_VIEW     = "exwebview:";
	public const string SCHEME_LIGHT_WEB_VIEW  = "lightwebview:";
	public const string SCHEME_OVERLAY_WEB_VIEW = "overlaywebview:";
	public const string SCHEME_ONCE_WEB_VIEW   = "oncewebview:";
	public const string SCHEME_NATIVE_SCENE    = "unity:";
    /// <summary>
    /// The current transitioning state.
    /// </summary>
    static volatile bool transitioning = false;
    
    /// <summary>
    /// Incremented after each web view load, so loading the same page twice gives different URLs.
    /// </summary>
    private static int webviewRequestCount = 0;
    
    /// <summary>
    /// Holds the text after the first colon of the scene name most recently passed to LaunchScene,
    /// or null when there is none. It keeps that value until the next LaunchScene.
    /// </summary>
    private static string _Args;
    public static string GetArguments() {
        return _Args;
    }

	/// <summary>
	/// Check if present is native.
	/// </summary>
	public static bool IsPresentNative() {
		bool isNative = false;

		// With no cached user response this returns false. Otherwise it is true only if some menu
		// link equals "unity:present" exactly.
		var user = ApiManager.GetResponse<Evmelio.Api.User.Index>();
		if (user != null) {
			var menus = user.menu;

			foreach ( var menu in menus ) {
				var link = menu.link;

				if (link == SCHEME_NATIVE_SCENE + "present") {
					isNative = true;
				}
			}
		}

		return isNative;
	}

    /// <summary>
    /// Check if news is native.
    /// </summary>
    public static bool IsNewsNative() {
        bool isNative = false;

        var user = ApiManager.GetResponse<Evmelio.Api.User.Index>();
        if (user != null) {
            var menus = user.menu;

            foreach ( var menu in menus ) {
                var link = menu.link;

                if (link == SCHEME_NATIVE_SCENE + "News") {
                    isNative = true;
                }
            }
        }

        return isNative;
    }

    /// <summary>
    /// Loads the target scheme.
    //
    // Example Schemes : 
    // Load Web View schme 'webview:HarokenTouching/'
    // Load native scene scheme 'unity:HomeScene'
    // 
    /// </summary>
    /// <param name="targetScheme">Target scheme.</param>
    /// <param name="resetLoading">If set to <c>true</c> reset loading.</param>
    /// <param name="pushToBackStack">If set to <c>true</c> push to back stack.</param>
    public static void LoadTarget(string targetScheme,bool resetLoading = false, bool pushToBackStack = true, bool showIndicator_ = true) {
        // Calls made during a scene load are dropped; light, overlay, external and one-time popups
        // clear the flag at once, scene loads clear it in LaunchScene.
        if (!transitioning) {
            // The flag is set before branching, so every branch that does not end in LaunchScene
            // must clear it itself.
            transitioning = true;

            if (string.IsNullOrEmpty (targetScheme)) {	
                Debug.LogError("LoadTargetControl: targetScheme is null or empty!");
                transitioning = false;
			} 
			//Webスキームの場合
			else if (targetScheme.StartsWith (SCHEME_WEB_VIEW)) {
				// ネイティブ版の場合はネイティブのプレゼントを開く
				if (targetScheme == "webview:/message/present/" && IsPresentNative ()) {
					// The flag is cleared before recursing, otherwise the nested LoadTarget would
					// see transitioning and drop the redirect.
					transitioning = false;
					LoadTarget (SCHEME_NATIVE_SCENE + "present", resetLoading, pushToBackStack, showIndicator_);
					return;
				}
				if (targetScheme == "webview:/news/index" || targetScheme == "webview:/news/") {
					// ネイティブ版の場合はネイティブのニュースを開く
					if (IsNewsNative()) {
						transitioning = false;
						LoadTarget(SCHEME_NATIVE_SCENE + "News", resetLoading, pushToBackStack, showIndicator_);
						return;
					}
				}

	            // Replace strips every occurrence of the prefix. For example,
	            // "webview:HarokenTouching/" becomes "HarokenTouching/" and is then joined to
	            // WebViewController.Host.
	            string url = targetScheme.Replace (SCHEME_WEB_VIEW, string.Empty);

	            // The "http" test also matches "https", so absolute URLs are left unchanged.
	            if (!url.StartsWith ("http")) {
		            url = WebViewController.Host + url;
	            }

	            WebViewController.LoadingURL = url;

				// The first web view load ends in "?dummy=0", the next in "?dummy=1", and so on.
				// This branch never pushes to the back stack, whatever pushToBackStack says.
				WebViewController.LoadingURL = WebViewController.LoadingURL + "?dummy=" + webviewRequestCount;
				webviewRequestCount++;

				Instance.StartCoroutine (Instance.LaunchScene ("WebView", false, true));

			} else if (targetScheme.StartsWith (SCHEME_LIGHT_WEB_VIEW)) {
				// For example, "lightwebview:help/faq" loads Host + "help/faq.html".
				string url = WebViewController.Host + targetScheme.Replace (SCHEME_LIGHT_WEB_VIEW, string.Empty) + ".html";
				LightWebView.LoadURL (url);

				transitioning = false;
				
			} else if (targetScheme.StartsWith (SCHEME_OVERLAY_WEB_VIEW)) {
				targetScheme = targetScheme.Replace (SCHEME_OVERLAY_WEB_VIEW, string.Empty);

				string[] arguments = targetScheme.Split (new [] { ':' }, 2);
				string schemeType = arguments [0];
				string schemeValue = arguments [1];

				if (!schemeValue.StartsWith ("http")) {
					schemeValue = WebViewController.Host + schemeValue;
				}
				WebViewController.LoadingURL = schemeValue;

				GameObject webViewPopup = Instantiate(Resources.Load("Prefabs/MyPage/WebViewPopupPrefab")) as GameObject;
				WebViewPopup webViewPopupScript = webViewPopup.GetComponent<WebViewPopup>();

				webViewPopup.transform.Find ("Body/Container/PopupTitle").GetComponent<UILabel> ().text = schemeType;

				webViewPopupScript.ShowPopup (schemeValue);

				transitioning = false;
				
			} else if (targetScheme.StartsWith (SCHEME_EX_WEB_VIEW)) {
				// 外部サイトを開く
				Application.OpenURL(targetScheme.Replace (SCHEME_EX_WEB_VIEW, string.Empty));

				transitioning = false;

			} else if (targetScheme.StartsWith (SCHEME_ONCE_WEB_VIEW)) {
				// 1回表示のポップアップを表示
				var arguments = targetScheme.Split (new char[]{':'});
				// The scheme is split at every colon, so "oncewebview:Title:/path" gives the title
				// arguments[1] and the path arguments[2]. The path is always prefixed with Host.
				string url = WebViewController.Host + arguments [2];

				WebViewController.LoadingURL = url;

				GameObject webViewPopup = (GameObject)GameObject.Instantiate (Resources.Load ("Prefabs/MyPage/WebViewPopupPrefab"));
				WebViewPopup webViewPopupScript = webViewPopup.GetComponent<WebViewPopup> ();

				webViewPopup.transform.Find ("Body/Container/PopupTitle").GetComponent<UILabel> ().text = arguments [1];

				webViewPopupScript.ShowPopup (url);
				webViewPopupScript.ShowCamera ();

				transitioning = false;

			//ネイティブスキームの場合
			} else if (targetScheme.StartsWith (SCHEME_NATIVE_SCENE)) {
		        // The string is pushed with any ":args" suffix included. BackButtonController
		        // ignores a push that repeats its current top entry.
		        if (pushToBackStack && targetScheme != "unity:LoginBonusSpecial") {
			        BackButtonController.Instance.Push(targetScheme);
		        }

	            string sceneName = targetScheme.Replace (SCHEME_NATIVE_SCENE, string.Empty);

                Instance.StartCoroutine(Instance.LaunchScene (sceneName, resetLoading, showIndicator_));
			} else {
	            // An unrecognised prefix is treated as a bare scene name and is not pushed to the
	            // back stack.
	            Instance.StartCoroutine(Instance.LaunchScene (targetScheme, resetLoading, showIndicator_));
			}
        }
    }

    /// <summary>
    /// The loading indicator is shown before the scene load and dismissed only after it.
    /// transitioning is cleared only once the asynchronous load has finished.
    /// </summary>
    private IEnumerator LaunchScene(string sceneName, bool resetLoading = false, bool showIndicator_ = true) {
        if (resetLoading) {
            LoadingManager.Instance.ResetCount();
        }

        if (showIndicator_) {
            SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
        }

        string[] args = sceneName.Split(new [] { ':' });

        // For example, "HomeScene:MenuManager" sets _Args to "MenuManager" and loads "HomeScene".
        // With "a:b:c" only "b" is kept.
        _Args = args.Length > 1 ? args[1] : null;

        sceneName = args[0];
        
        // clears in memory assets (Sprite, etc) in the AssetManager.
        AssetManager.ClearCache();

		var load = Application.LoadLevelAsync(sceneName);
		yield return load;

		transitioning = false;

        if (showIndicator_) {
            SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
        }
    }
}
