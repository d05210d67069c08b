/**
 * @file    EditorRequestJson.cs
 * @brief   Android 用リクエスト処理（Cookieの取り扱いは Editor と同じ）
*/

using System.Collections.Generic;
using UnityEngine;

namespace FenvaTo.ServerRequest
{
	/**
	 * Android 用 JSON リクエストクラス
	 * WWW に投げる Cookie に、送られてきた Cookie を使うための処理を行う
	 */
	public class EditorRequestJson : ServerRequestJson
	{
		public EditorRequestJson(string url, ResponseType typeRes, int numMaxRetry = 0, float secTimeout = 10.0f, bool parseJson = true) 
		: base(url, typeRes, numMaxRetry, secTimeout, parseJson)
		{
			Debug.Log ("Create Editor Request for JSON");
		}

		/// <summary>
		/// Same cookie handling as EditorRequest.CreateRequest, for JSON requests. The form may
		/// already hold the version field added by ServerRequestJson.Request.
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
				post.AddField("dummy", 0);
			}
			if (h.ContainsKey("Cookie")) {
				h["Cookie"] = h["Cookie"] + cookie;
			} else {
				h.Add("Cookie", cookie);
			}
			Debug.Log("Request [" + url + "]Set Cookie");
			// Dictionary.Add throws if the form headers already contain AP_VER.
			h.Add("AP_VER", BundleVersion.GetAppVersionName());

			return new WWW(url, post.data, h);
		}

	}
}
