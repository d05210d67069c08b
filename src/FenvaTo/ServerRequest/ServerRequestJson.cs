/**
 * @file    ServerRequestJson.cs
 * @brief   JSON 通信を受け持つ Request クラス
*/

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

using Evmelio.Common;

namespace FenvaTo.ServerRequest
{
	/*
	 * JSON 通信対応のリクエスト
	 */
	public class ServerRequestJson : BaseServerRequest
	{
		/// SuccessRequestEvent 用ハンドラ
		public delegate void SuccessEventHandler(ServerRequestJson request, System.Collections.IDictionary response);

		/// <summary>
		/// Form field or response key holding the name of bundles to update.
		/// </summary>
		public const string KEY_BUNDLE_UPDATE = "update_bundles";

		protected string _rawResponse;
		protected System.Collections.IDictionary _error;

		/// <summary>
		/// These backing events are raised only by this class. Handlers added through the public
		/// SuccessRequestEvent and TimeoutEvent below land here.
		/// </summary>
		protected event ServerRequestJson.SuccessEventHandler m_eventSuccess;
		protected event RequestEventHandler m_eventTimeout;

		public ServerRequestJson(string url, ResponseType typeRes, int numMaxRetry = 0, float secTimeout = 10.0f, bool parseJson = true)
		: base(url, typeRes, numMaxRetry, secTimeout, parseJson)
		{
		}

		/// 受信成功通達時に呼ばれるイベント
		public event ServerRequestJson.SuccessEventHandler SuccessRequestEvent {
			add {
				m_eventSuccess += value;
			}
			remove {
				m_eventSuccess -= value;
			}
		}

        /// タイムアウト通達時に呼ばれるイベント
		public event RequestEventHandler TimeoutEvent {
			add {
				m_eventTimeout += value;
			}
			remove {
				m_eventTimeout -= value;
			}
		}

		/// SuccessRequestEvent があるかどうか
		protected bool HasSuccessRequestEvent
		{
			get {
				return (m_eventSuccess == null) ? false : true;
			}
		}

        /// サーバから送られた生の応答データ
		public string RawResponse
		{
			get
			{
				return _rawResponse;
			}
		}

        /// サーバから送られたエラー応答ディクショナリ
		public System.Collections.IDictionary Error
		{
			get
			{
				return _error;
			}
		}

		/// SuccessRequestEvent を発生させる
		/// @param scr 送られた JSON 文字を解析したディレクトリ
		protected void CallSuccessRequestEvent(ServerRequestJson scr, IDictionary dict)
		{
			if (m_eventSuccess != null)
			{
				m_eventSuccess(scr, dict);
			}
		}

		/// <summary>
		/// Not an iterator: the version field is added to the form at once, joining
		/// GameConfig.UserUnityVersion with the value saved in PlayerPrefs under the same key.
		/// </summary>
		public override System.Collections.IEnumerator Request(WWWForm post = null)
		{
            if (post == null)
            {
                post = new WWWForm();
            }
            
            post.AddField(KEY_UNITY_VERSION, GameConfig.UserUnityVersion + PlayerPrefs.GetString(KEY_UNITY_VERSION, string.Empty));
			return base.Request(post);
		}

		/// <summary>
		/// Marks success and stores the text. If handlers exist and parsing is on, the JSON is
		/// parsed and its nonce, timestamp, error and version fields are applied before the
		/// handlers are called.
		/// </summary>
		override protected void OnRequestSucceeded(WWW www)
		{
			m_status = RequestStatus.Success;
			m_progress = 1.0f;
			_rawResponse = www.text;
            
            if (Evmelio.Manager.ApiManager.isUnescape)
            {
                _rawResponse = System.Text.RegularExpressions.Regex.Unescape(_rawResponse);
            }
			
			// ハンドラが追加されていたらパースしてハンドラを呼ぶ
			if (m_eventSuccess != null && _parseJson == true)
			{
				var dict = MiniJSON.Json.Deserialize (_rawResponse) as System.Collections.IDictionary;

				// On a parse failure the player sees an error whose close resets state and loads
				// the Login scene. The success handlers are not called.
				if (dict == null)
				{
					Debug.LogWarning ("url: " + www.url);
					Debug.LogWarning (_rawResponse);

	  				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError (-1, 
	  					"エラー", // title
	  					"JSON のパースに失敗しました。", 
	  					() => {
	  						SingletonMonoBehaviour<BackButtonController>.Instance.Clear ();
	  						SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss ();
	  						AssetManager.UnInit (false);
	  						LoadTargetControl.LoadTarget ("unity:Login", false, true, true);
	  					}
	  					);
					return;
				}

				if (dict.Contains ("nonce")) {
					// レスポンスのnonceをヘッダーに付与。
					Evmelio.Manager.ApiManager.Nonce = dict ["nonce"].ToString();
				}

                // タイムスタンプを更新
				if (dict.Contains ("timestamp"))
				{
					Evmelio.Util.ServerTime.SetServerTimeFromString (dict ["timestamp"].ToString ());
				}

				// エラー判定
				if (dict.Contains("error"))
				{
					_error = dict["error"] as System.Collections.IDictionary;
					
					if (_error.Contains("error_code"))
					{
						int errorCode = 0;	// エラーコード
						string errorTitle = string.Empty;
						string errorMessage = string.Empty;
						string errorLink = string.Empty;

						// The code must be a boxed long, as MiniJSON returns for integers;
						// unboxing it straight to int would throw.
						errorCode = (int)((long)(_error["error_code"]));
						errorMessage = _error["error_message"].ToString();
						if (_error.Contains ("error_title")) {
							errorTitle = _error["error_title"].ToString();
						}

						if (_error.Contains ("link"))
						{
							errorLink = _error["link"].ToString();
						}

						// ロード直後にサーバ発生の一般エラーが比較的起こりやすい
						// 411 = exception
						// 412 = fatalerror
						// 関連までにエラーログ取ってからログイン画面に遷移せる
						if (Application.loadedLevelName != "Login")
						{
							if (errorCode == 411 || errorCode == 412)
							{
								SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(errorCode, "システム", _error["error_message"].ToString(), () =>
								{
										// ロードメニューが上に表示されていると、ロードメニューの Start 関数が呼ばれないので、ロードメニューを Active にしておく
										GameObject loadMenu = GameObject.Find("UpbarRoot(Clone)");
										if (loadMenu != null)
										{
											loadMenu.GetComponent<UpperBarJSON>().ToHome();
										}

										SingletonMonoBehaviour<BackButtonController>.Instance.Clear();
										SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
										AssetManager.UnInit(false);
										// すべての Asset キャッシュをクリア
										Caching.CleanCache();

										LoadTargetControl.LoadTarget("unity:Login", false, true, true);
								});

								SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
								return;
							}
						}

						// エラー判定
						if (errorCode != 0 && Array.IndexOf(_ignoreErrorCodes, errorCode) == -1 && errorLink != string.Empty && !_suppressError)
						{
							SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(
								errorCode, 
								errorMessage,
								errorLink,
								errorTitle
							);
							// ロードメニュー下でエラーが起こる事もあるため、ロードメニューを強制終了させる
							SingletonMonoBehaviour<LoadingManager>.Instance.ForceDismiss();
							return;
						}

						// Other non-zero errors close the loading overlay and then fall through to
						// the handlers, so handlers must check Error themselves.
						if (errorCode != 0 && !_suppressError)
						{
							// もしくはエラーパネルが開いていないときにエラーを起こす場合、ローディングだけを表示したままになるため
							// エラーパネルが自動で開けない場合と閉じれない場合はローディングを閉じるかたちにする
							SingletonMonoBehaviour<LoadingManager>.Instance.ForceDismiss();
						}
					}
				}

				// IMG_VER のキャッシュ
				if (dict.Contains ("IMG_VER"))
				{
					// Each parsed response can update the image and bundle version strings; a
					// non-string value sets them to null.
					GameConfig.IMG_VER = dict["IMG_VER"] as string;
				}

				if (dict.Contains ("UAB_VER"))
				{
					GameConfig.UAB_VER = dict ["UAB_VER"] as string;
				}

				// 受信
				m_eventSuccess(this, dict);
			}
			else if (m_eventSuccess != null)
			{
				// With parsing off, handlers get a null dictionary and must read RawResponse.
				m_eventSuccess(this, null);
			}
		}

		/// <summary>
		/// With a timeout listener, status ends as Fail after notifying it. Without one, the player
		/// sees error 9999, and closing it calls Retry.
		/// </summary>
		override protected void OnRequestTimeout()
		{
			string err;

			err = "通信エラーが発生しました。";
			err += "\n\n通信の良い環境でお試しください。";

			Debug.LogWarning(err);
			m_status = RequestStatus.Timeout;

			if (m_eventTimeout != null)
			{
				m_eventTimeout (this);
				// The listener cannot retry, so the request ends here.
				m_status = RequestStatus.Fail;
			}
			else
			{
				// エラーハンドリング = OnTimeout で行う

				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError (
					9999, "通信エラー",
					err,
					() => {
					Retry ();
				});
			}
		}

		/// <summary>
		/// Only sets the status back to Stay; subclasses may override it.
		/// </summary>
		protected virtual void Retry()
		{
			m_status = RequestStatus.Stay;
		}

		/*
		 * リクエスト完了後、Cookie の保存を行う
		 */
		protected override void OnReadResponse(WWW www)
		{
			// Stores response cookies in the shared container before the base handles the
			// response, as EditorRequest does.
			System.Collections.Generic.Dictionary<string, string> h = www.responseHeaders;
			if (h.ContainsKey("SET-COOKIE")) {
				FenvaTo.ServerRequest.ServerRequest.SetCookie(h["SET-COOKIE"]);
			}

			base.OnReadResponse(www);
		}
	}
}
