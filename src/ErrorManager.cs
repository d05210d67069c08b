using System;
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Common;

/// <summary>
/// This class is in charge of handle error.
/// How to use
/// ErrorManager.Instance.ShowError(error code, error title(optional), error message)
/// or ErrorManager.Instance.ShowError(error code, error title(optional), error message,callback)
/// Add new error code to Dictionary Error with the message.
/// </summary>

public class ErrorManager : SingletonMonoBehaviour<ErrorManager> {
	#region Constants
	// default style for information error code
	const string PATH_PREFAB = "Prefabs/Common/ErrorPopupPrefab";

	/// <summary>
	/// error code range from 1XX to 2XX are imformation 
	/// </summary>
	public const int ERROR_CODE_SUCCESS = 0;
	public const int ERROR_CODE_LOGIN_BONUS = 101;

	const int ERROR_RANGE_INFOMATION_FROM = 100;
	const int ERROR_RANGE_INFOMATION_TO = 199;

	/// <summary>
	/// error code range from 3XX  are warning 
	/// </summary>
	public const int ERROR_CODE_WARNING = 301;
	public const int ERROR_CODE_SEE_OTHER = 303;
	public const int ERROR_CODE_APP_REVIEW = 310;
	public const int ERROR_CODE_APP_REDIRECT_HTTPS = 320;

	const int ERROR_RANGE_WARNING_FROM = 300;
	const int ERROR_RANGE_WARNING_TO = 399;

	/// <summary>
	/// error code range from 4XX are client errors 
	/// </summary>
	public const int ERROR_CODE_NONCE = 401;
	public const int ERROR_CODE_TIMEOUT = 408;
	public const int ERROR_CODE_APP_VERSION = 410;
	public const int ERROR_CODE_UNITY_VERSION = 411;
	public const int ERROR_CODE_OLD_ASSET_BUNDLE = 412;
	const int ERROR_RANGE_CLIENT_ERR_FROM = 400;
	const int ERROR_RANGE_CLIENT_ERR_TO = 499;

	/// <summary>
	/// error code range from 5XX  are server errors 
	/// </summary>
	public const int ERROR_CODE_MAINTENANCE = 501;
	public const int ERROR_CODE_LOCKED = 502;

	public const int ERROR_CODE_REQUEST_FAILED = -1;
	public const int ERROR_CODE_CONTEXT = 9999;
	public const int ERROR_CODE_NO_AP_VER = 43;
	public const int ERROR_CODE_INVALID_LOGIN_PARAMETER = 41;
	
	const int ERROR_RANGE_SERVER_ERR_FROM = 500;
	const int ERROR_RANGE_SERVER_ERR_TO = 599;
	
	/// <summary>
	/// HasCommonError reports membership of this table, so adding a title here also changes that
	/// answer.
	/// </summary>
	static readonly Dictionary<int, string> ErrorTitle = new Dictionary<int, string>() {
		{ ERROR_CODE_REQUEST_FAILED, "通信エラー" },
		{ ERROR_CODE_WARNING, "警告" },
		{ ERROR_CODE_NONCE, "エラー" },
		{ ERROR_CODE_TIMEOUT, "サーバーエラー" },
		{ ERROR_CODE_APP_VERSION, "アップデートを行ってください" },
		{ ERROR_CODE_MAINTENANCE, "メンテナンス中" },
		{ ERROR_CODE_LOCKED, "エラー" },
		{ 300, "エラー" },
		{ ERROR_CODE_INVALID_LOGIN_PARAMETER, "エラー" }
	};
	/// <summary>
	/// Only the link overload of DoActionAgainstError reads these messages, and only when the
	/// caller passes none.
	/// </summary>
	static readonly Dictionary<int, string> ErrorMessage = new Dictionary<int, string>() {
		{ ERROR_CODE_REQUEST_FAILED, "通信エラーが発生しました。\nタイトル画面に戻ります。\n電波の良い所で再度試して\nください。" },
		{ ERROR_CODE_TIMEOUT, "サーバーからの応答が\nありませんでした。\nタイトル画面に戻ります。" },
		{ ERROR_CODE_MAINTENANCE, "只今サーバメンテナンス中です。" },
		{ ERROR_CODE_INVALID_LOGIN_PARAMETER, "ログインパラメーター不正です。" }
	};
	
	#endregion
	#region Type
	#endregion
	#region Data
	/// <summary>
	/// Callback will be use after popup is closed, the next scene will be redirect to Login page or next scene included in server message
	/// </summary>
	private Action callback;

	/// <summary>
	/// locked assign to Login
	/// </summary>
	private string nextScene;

	private string contactTitle;

	#endregion

	/// <summary>
	/// Show error popup at Login scene with error message json include : code message next . This function is required to update to return error after could log
	/// </summary>
	public void ShowError(int errorCode, string errorMessage, string link = null, string errorTitle_="") {
		// -1, 401 and 410 pass no title so the table title is used; 303 skips the popup.
		switch (errorCode)
		{
			case -1:
				DoActionAgainstError(errorCode, errorMessage, link, true);
				break;
			case ERROR_CODE_SEE_OTHER:
				// 303 shows no popup; the action runs at once and loads the stored link.
				DoActionAgainstError(errorCode, null, link, false);
				break;
			case ERROR_CODE_NONCE:
				DoActionAgainstError(errorCode, errorMessage, link, true);
				break;
			case ERROR_CODE_APP_VERSION:
				DoActionAgainstError(errorCode, errorMessage, link, true);
				break;
			default:
				DoActionAgainstError(errorCode, errorMessage, link, true, errorTitle_);
				break;
		}
	}
	/// <summary>
	/// This function requires completing when implementation System screen
	/// </summary>
	public void ShowError(int errorCode, string errorTitle, string errorMessage, Action callback) {
		DoActionAgainstError(errorCode, errorTitle, errorMessage, callback);
	}
	/// <summary>
	/// Checks whether a common error title is registered for the code.
	/// </summary>
	/// <param name="errorCode"></param>
	public static bool HasCommonError(int errorCode) {
		return ErrorTitle.ContainsKey(errorCode);
	}

	/// <summary>
	/// get action against error code
	/// if there is action creat by server we will do the action created by server first
	/// exp: error code -1 server doesn't response to do this -1 is mean to relogin
	/// </summary>
	/// <param name="errorCode">error code</param>
	/// <param name="errorMessage">error message that will display in popup</param>
	/// <param name="linkAddress">the link that will do some action</param>
	/// <param name="isShowPopup">is need to show popup or not</param>
	public void DoActionAgainstError(int errorCode, string errorMessage, string linkAddress, bool isShowPopup, string errorTitle_="") {
		// DO SOME ACTION BASE ON ERROR CODE
		Action actionAgainstError = () => SetCallback(errorCode);

		// linkAddress
		if(!string.IsNullOrEmpty(linkAddress)){
			// An empty link does not reset nextScene, so the last non-empty link stays and is used
			// by later errors too.
			this.nextScene = linkAddress;
		}

		// Code 0 does nothing: no popup and no action.
		if (errorCode != ERROR_CODE_SUCCESS) {
			if(isShowPopup) {

				// A title from the caller wins; the table title is used only when none is passed.
				if (string.IsNullOrEmpty(errorTitle_) && ErrorTitle.ContainsKey(errorCode)) {
					errorTitle_ = ErrorTitle[errorCode];
				}

				if (string.IsNullOrEmpty(errorMessage) && ErrorMessage.ContainsKey(errorCode)) {
					errorMessage = ErrorMessage[errorCode];
				}

				ShowErrorPopup(actionAgainstError, errorCode, errorTitle_, errorMessage);
			} else {
				actionAgainstError();
			}
		}
	}

	/// <summary>
	/// Function used to show error popup by code and with detail error message.
	/// </summary>
	/// <param name="errorCode">Error code.</param>
	/// <param name="errorMessage">Error message.</param>
	public void DoActionAgainstError(int errorCode, string errorTitle, string errorMessage, Action callback) {
		// A null callback gives the popup a null action; SetCallback is not run by this overload,
		// so no redirect happens.
		Action action = null;
		if (callback != null) {
			action = () => callback();
		}

		if (errorCode != ERROR_CODE_SUCCESS) {
			// Unlike the link overload, a registered table title replaces the caller's title.
			if(ErrorTitle.ContainsKey(errorCode)) {
				errorTitle = ErrorTitle[errorCode];
			}
			
			ShowErrorPopup(action, errorCode, errorTitle, errorMessage);
		}
	}

	/// <summary>
	/// Function used to run the action for the error code without a popup.
	/// </summary>
	/// <param name="errorCode">Error code.</param>
	public void DoActionAgainstError(int errorCode) {
		// Runs the redirect without a popup; code 0 is a no-op.
		Action actionAgainst = () => SetCallback(errorCode);
		if (errorCode != ERROR_CODE_SUCCESS) {
			actionAgainst();
		}
	}
	
	private void ShowErrorPopup(Action callBack, int errorCode, string errorTitle, string popupMessage) {
		GameObject errorPopupNew = Instantiate(Resources.Load(PATH_PREFAB)) as GameObject;
		ErrorPopup errorPop = errorPopupNew.GetComponent<ErrorPopup>();
		NGUIText.Alignment alignment = NGUIText.Alignment.Center;
		if (errorCode == ERROR_CODE_MAINTENANCE) {
			alignment = NGUIText.Alignment.Left;
		}
		errorPop.Show(callBack, errorTitle, popupMessage, alignment);
		if (errorCode == ERROR_CODE_LOCKED) {
			// contactTitle is set only here, so a LOCKED action run without a popup uses whatever
			// an earlier popup left, null at first.
			errorPop.confirmButtonTitle.text = contactTitle = errorPop.contactTitleString;
		}
	}

	private void SetCallback(int errorCode) {

		if (errorCode == ERROR_CODE_LOCKED) {
			// The overlay scheme reads the text before its first colon as the popup title and the
			// rest as the path, e.g. title plus "/contact/".
			LoadTargetControl.LoadTarget(LoadTargetControl.SCHEME_OVERLAY_WEB_VIEW + contactTitle + ":/contact/", false, true, true);

			GameObject loginObj = GameObject.Find("LoginObject");

			// When the login screen is open, its controls are disabled.
			if(loginObj != null) {
				MainLoginScript mainLoginScript = loginObj.GetComponent<MainLoginScript>();
				mainLoginScript.boxcolider.enabled = false;
				mainLoginScript.termButton.isEnabled = false;
				mainLoginScript.accountTransButton.isEnabled = false;
			}

			GameObject.Find("WebViewPopupPrefab(Clone)").layer = LayerMask.NameToLayer("UI");
			GameObject.Find("WebViewPopupPrefab(Clone)/Body").layer = LayerMask.NameToLayer("UI"); // for popup error, too high
		} else if (errorCode == ERROR_CODE_REQUEST_FAILED) {
			// -1 is handled before the range checks, so it never reaches them.
			LoadTargetControl.LoadTarget(LoadTargetControl.SCHEME_NATIVE_SCENE + "Login", false, true, true);
		} else if ((errorCode >= ERROR_RANGE_INFOMATION_FROM) && (errorCode <= ERROR_RANGE_INFOMATION_TO)) {
			// information error code

		} else if ((errorCode >= ERROR_RANGE_WARNING_FROM) && (errorCode <= ERROR_RANGE_WARNING_TO)) {
			// warning error code
			if (errorCode == ERROR_CODE_SEE_OTHER)
				LoadTargetControl.LoadTarget(nextScene, false, true, true);
		} else if (errorCode >= ERROR_RANGE_CLIENT_ERR_FROM && errorCode <= ERROR_RANGE_CLIENT_ERR_TO) {
			if (errorCode == ERROR_CODE_APP_VERSION || errorCode == ERROR_CODE_NONCE) {

				if (!string.IsNullOrEmpty(nextScene)) {
					// LoadTarget ignores calls while a scene load is running, so only the first
					// scene load in this method takes effect; e.g. 410 with a "unity:" link loads
					// that link and the Login call is dropped.
					LoadTargetControl.LoadTarget(nextScene, false, true, true);}
			}
			// login page for server error and client errors

			LoadTargetControl.LoadTarget(LoadTargetControl.SCHEME_NATIVE_SCENE + "Login", false, true, true);
		} else if (errorCode >= ERROR_RANGE_SERVER_ERR_FROM && errorCode <= ERROR_RANGE_SERVER_ERR_TO) {
			// login page for server error and client errors
			LoadTargetControl.LoadTarget(LoadTargetControl.SCHEME_NATIVE_SCENE + "Login", false, true, true);
		}

		// Runs for every code; after a scene load started above it is dropped by the same guard,
		// while codes outside every range, such as 41 or 9999, reach only this step.
		if (!string.IsNullOrEmpty(nextScene))
			LoadTargetControl.LoadTarget(nextScene, false, true, true);
		
	}
}
