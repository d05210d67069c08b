/**
 * @file    EditorRequest.cs
 * @brief   Editor 用の WWW リクエスト処理
*/

using System.Collections.Generic;
using UnityEngine;

namespace FenvaTo.ServerRequest
{
	/**
	 * Editor 用の WWW リクエストクラス
	 * WWW に投げる Cookie に、送られてきた Cookie を使うための処理
	 */
	public class EditorRequest : BaseServerRequest
	{
		public EditorRequest(string url, ResponseType typeRes, int numMaxRetry = 0, float secTimeout = 10.0f, bool parseJson = true) 
		: base(url, typeRes, numMaxRetry, secTimeout, parseJson)
		{
		}

		/// <summary>
		/// With no stored cookie for this URL, the form body is sent if it has one, and a bodyless
		/// request is sent otherwise. The AP_VER header is added only when a cookie is sent.
		/// </summary>
		protected override WWW CreateRequest(WWWForm post)
		{
			string cookie = ServerRequest.GetCookieHeader(url);
			if (post == null) {
				post = new WWWForm();
			}
			Dictionary<string, string> h = post.headers;
			if (cookie.Length == 0) {
				if (post.data.Length > 0) {
					return new WWW(url, post.data, h);
				}
				return new WWW(url, null, h);
			}
			if (post.data.Length == 0) {
				// A dummy field makes sure the request carries a body, so the Cookie header goes
				// out with a POST.
				post.AddField("dummy", 0);
			}
			if (h.ContainsKey("Cookie")) {
				// The stored cookie string is appended straight onto any existing Cookie header,
				// with no separator between them.
				h["Cookie"] = h["Cookie"] + cookie;
			} else {
				h.Add("Cookie", cookie);
			}
			Debug.Log("Request [" + url + "]Set Cookie");

			h.Add("AP_VER", BundleVersion.GetAppVersionName());

			return new WWW(url, post.data, h);
		}

		/// <summary>
		/// Cookies from the response go into the shared container before the base class handles the
		/// response, so the next request sees them.
		/// </summary>
		protected override void OnReadResponse(WWW www)
		{
			Dictionary<string, string> h = www.responseHeaders;
			if (h.ContainsKey("SET-COOKIE")) {
				ServerRequest.SetCookie(h["SET-COOKIE"]);
			}

			base.OnReadResponse(www);
		}
	}
}
