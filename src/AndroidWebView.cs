/*
 * Runs the Android side of the web view page. Start sets the register, login and notification
 * paths, waits for the base Start, then starts the login process. Login registers the device to
 * get a nonce, signs it, and reports whether the server accepted the login. LoadURL falls back to
 * the server top page and starts the login process again. CheckKeyboardInput and CloseKeyboard
 * share _keyboard: the first opens it and polls it each frame, and the second clears it.
 */
using System;
using System.Collections;
using UnityEngine;
using FenvaTo;
using FenvaTo.ServerRequest;

/// <summary>
/// Android用のWeb
/// WebViewシーンに置かれ、ログインのセッションでページを表示する
/// </summary>
public class AndroidWebView : AbstractWebView
{
	protected override IEnumerator Start()
	{
		// The three paths are set first, so they are in place before the base Start and the login
		// process run.
		this.registerPath = "/platform/android/register";
		this.loginPath = "/api/login/android";
		this.notificationEndPoint = "/platform/android/gcm/post";

		yield return this.StartCoroutine(base.Start());

		// WebViewObjectができてからページを読み込む
		this.StartLoginProcess(false);
	}

	/// <summary>
	/// 端末を登録し、返ってきたnonceでログインする（MainLoginScriptと同じ手順）
	/// </summary>
	protected override IEnumerator Login(Action<bool> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField("imsi", AndroidSystem.GetImsi());
		form.AddField("iccid", AndroidSystem.GetIccid());
		form.AddField("AP_VER", BundleVersion.GetAppVersionName());

		string nonce = string.Empty;
		var register = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + this.registerPath, ResponseType.Text, 0, 30f);
		// If the register reply has no login_nonce, or never succeeds, nonce stays empty and the
		// login below is still sent with it.
		register.SuccessRequestEvent += (r, d) =>
		{
			if (d != null && d.Contains("login_nonce"))
			{
				nonce = d["login_nonce"].ToString();
			}
		};
		yield return this.StartCoroutine(register.Request(form));

		WWWForm loginForm = new WWWForm();
		loginForm.AddField("login_nonce", nonce);
		loginForm.AddField("version", BundleVersion.GetAppVersionName());
		loginForm.AddField("os_version", AndroidSystem.GetOSVersion());
		loginForm.AddField("imsi", AndroidSystem.GetImsi());
		loginForm.AddField("iccid", AndroidSystem.GetIccid());
		// The signature is the HMac, keyed by this.password, of IMSI, ICCID and nonce joined in
		// that order.
		loginForm.AddField("signature", this.HMac(this.password, AndroidSystem.GetImsi() + AndroidSystem.GetIccid() + nonce));
		loginForm.AddField("android_id", AndroidSystem.GetAndroidID());

		// エラーコード0の応答だけが成功
		bool result = false;
		var login = ServerRequest.NewJsonRequest(GameConfig.ServerDomain + this.loginPath, ResponseType.Text, 0, 30f);
		// result becomes true only when the success event fires and error_code reads "0"; a failed
		// request leaves it false.
		login.SuccessRequestEvent += (r, d) => result = r.Error["error_code"].ToString() == "0";
		yield return this.StartCoroutine(login.Request(loginForm));

		callback(result);
	}

	/// <summary>
	/// 読み込むURLがなければサーバーのトップページを、ログインのセッションで読み込む
	/// </summary>
	protected override void LoadURL()
	{
		if (WebViewController.LoadingURL == null)
		{
			WebViewController.LoadingURL = WebViewController.Host + "/";
		}
		// Each load starts the login process again, so every page opens in a logged-in session.
		this.StartLoginProcess(false);
	}

	protected override IEnumerator SendNotificationToken(string token)
	{
		WWWForm form = new WWWForm();
		form.AddField("imsi", AndroidSystem.GetImsi());
		form.AddField("iccid", AndroidSystem.GetIccid());
		form.AddField("token", token);
		// This is GameConfig.UserUnityVersion followed by the stored unity_version, which is empty
		// when that preference was never set.
		form.AddField("unity_version", GameConfig.UserUnityVersion + PlayerPrefs.GetString("unity_version", string.Empty));

		// The reply is never read; the using block disposes the WWW once the post finishes.
		using (var www = new WWW(WebViewController.Host + this.notificationEndPoint, form))
		{
			yield return www;
		}
	}

	protected override IEnumerator SendDeviceInfo()
	{
		WWWForm deviceInfo = new WWWForm();
		deviceInfo.AddField("imsi", AndroidSystem.GetImsi());
		deviceInfo.AddField("iccid", AndroidSystem.GetIccid());
		deviceInfo.AddField("json", DeviceInfo.GetDeviceInfo());

		// This posts the raw form bytes to the server domain, not to WebViewController.Host as the
		// notification does, and it ignores the reply.
		using (WWW www = new WWW(GameConfig.ServerDomain + "/server/api/device_information/device/", deviceInfo.data))
		{
			yield return www;
		}
	}

	/// <summary>
	/// 広告計測のSDKは組み込んでいないため、コンバージョンスキームはない
	/// </summary>
	protected override bool IsConversionScheme(string url)
	{
		return false;
	}

	protected override void SendConversion(string url)
	{
	}

	/// <summary>
	/// AndroidにはiOSのアカウントがないため、何もしない
	/// </summary>
	protected override void ResetAccount()
	{
	}

	protected override void CloseKeyboard()
	{
		// With no keyboard open, a second call does nothing.
		if (this._keyboard != null)
		{
			this._keyboard.active = false;
			this._keyboard = null;
		}
	}

	/// <summary>
	/// 端末のキーボードを開き、入力が終わるまで待って閉じる
	/// </summary>
	protected override IEnumerator CheckKeyboardInput(string defaultText = "", TouchScreenKeyboardType type = TouchScreenKeyboardType.ASCIICapable)
	{
		this._keyboard = TouchScreenKeyboard.Open(defaultText, type);
		// The loop also ends when CloseKeyboard nulls _keyboard from elsewhere, so the wait cannot
		// hang on a closed keyboard.
		while (this._keyboard != null && !this._keyboard.done)
		{
			yield return null;
		}
		this.CloseKeyboard();
	}
}
