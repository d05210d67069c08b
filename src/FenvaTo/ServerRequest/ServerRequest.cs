/**
 * @file    ServerRequest.cs
 * @brief   Web 通信の Singleton クラス
*/

using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using UnityEngine;

namespace FenvaTo.ServerRequest
{
	/*
	 *	リクエスト処理クラス
     *  リクエストクラスのインスタンスを生成し、値を受け取るだけのシングルトンクラス
	 */
	public sealed class ServerRequest
	{
		/// <summary>
		/// Created on first use with no locking, so all callers are expected to run on one thread,
		/// such as Unity's main thread.
		/// </summary>
		private static ServerRequest instance = null;
		/// <summary>
		/// One cookie jar for the whole process: the request classes read it when building requests
		/// and fill it from Set-Cookie headers.
		/// </summary>
		private CookieContainer cookies = new CookieContainer();

		private ServerRequest()
		{
		}

		public static ServerRequest GetInstance()
		{
			if( instance == null )
			{
				instance = new ServerRequest();
			}
			return instance;
		}

		/// <summary>
		/// new Uri throws on a malformed URL. The container returns only the cookies whose domain
		/// and path match it.
		/// </summary>
		public static string GetCookieHeader(string uri)
		{
			return GetInstance().cookies.GetCookieHeader(new Uri(uri));
		}

		public static CookieCollection GetCookies(string uri)
		{
			return GetInstance().cookies.GetCookies(new Uri(uri));
		}

		public static void SetCookie(Cookie cookie)
		{
			Debug.Log("Set Cookie [" + cookie.Name + "]");
			// A cookie with no domain is stored against GameConfig.ServerDomain; otherwise the
			// container cannot place it.
			if (string.IsNullOrEmpty(cookie.Domain))
			{
				GetInstance().cookies.Add(new Uri(GameConfig.ServerDomain), cookie);
			}
			else
			{
				GetInstance().cookies.Add(cookie);
			}
		}

		// 警告：以下関数は PHPSESSID を初期化するため、オンライン状態でコールしたら再接続不可

		public static void ClearCookie()
		{
			// Replaces the whole container, so every stored cookie, including the session one, is
			// gone at once.
			GetInstance().cookies = new CookieContainer();
		}

		public static void SetCookie(string cookieString)
		{
			// IIS 下にある web.config に設定を加えることでも回避可能

			int i = 0;

			// Parses a Set-Cookie value split on ';'. A name=value segment starts a cookie, and
			// the inner loop reads the following segments as its attributes.
			string[] cookiesString = cookieString.Split(';');
			while (i < cookiesString.Length)
			{
				Match mc = Regex.Match(cookiesString[i++].Trim(), @"^(?<name>[-_.!~*'()a-zA-Z0-9/?:@&+$,%#]+)=(?<value>.+)$");
				if (!mc.Success) {
					continue;
				}
				Cookie c = new Cookie(mc.Groups["name"].Value, mc.Groups["value"].Value);

				// Attribute reading stops at the first segment without '=' other than "secure".
				// The outer loop then sees that segment, fails to match it and skips it. For
				// example, "sid=x; path=/; HttpOnly" gives cookie sid with Path "/".
				for (; i < cookiesString.Length; i++)
				{
					if (cookiesString[i].Trim().ToLower().Equals("secure"))
					{
						c.Secure = true;
						continue;
					}
					Match element = Regex.Match(cookiesString[i].Trim(), @"^(?<name>.+)=(?<value>.+)$");
					if (!element.Success) {
						break;
					}
					string name  = element.Groups["name"].Value.ToLower();
					string value = element.Groups["value"].Value;

					// Only expires, domain and path are applied. Any other name=value segment met
					// here is ignored.
					if (name.Equals("expires"))
					{
						// DateTime.Parse throws FormatException on a date it cannot read.
						c.Expires = DateTime.Parse(value);
					}
					else if (name.Equals("domain"))
					{
						c.Domain = value;
					}
					else if (name.Equals("path"))
					{
						c.Path = value;
					}
				}

				SetCookie(c);
			}
		}

		/// <summary>
		/// Always builds an AndroidRequest whatever the platform, with JSON parsing on.
		/// </summary>
		public static BaseServerRequest Create(string url, ResponseType typeRes, int numMaxRetry = 0, float secTimeout = 30.0f)
		{
			return new AndroidRequest(url, typeRes, numMaxRetry, secTimeout, true);
		}

		// JSON 受信に対応した通信処理
		// url				: 通信先の URL
		// typeRes			: 受信するファイルのタイプ（テキスト、画像など）
        // numMaxRetry	    : R
		// secTimeout		: T
		public static ServerRequestJson NewJsonRequest(string url, ResponseType typeRes = ResponseType.Text, int numMaxRetry = 0, float secTimeout = 30.0f, bool parseJson = true)
		{
			// Always builds an AndroidRequestJson; typeRes defaults to text.
			return new AndroidRequestJson(url, typeRes, numMaxRetry, secTimeout, parseJson);
		}
        
        public static System.Collections.IEnumerator LoadItemTexture(int itemID, System.Action<Texture2D> onLoaded)
        {
            // The ID is zero-padded to four digits: 7 gives "0007.png", and 12345 stays
            // "12345.png".
            var fileName = string.Format("{0:0000}.png", itemID);
            // IMG_VER is joined straight onto "card/", so any separator it needs must be part of
            // its value.
            var filePath = "/img_gundam/" + GameConfig.IMG_VER + "card/item/" + fileName;

            BaseServerRequest req = Create(GameConfig.ServerDomain + filePath, ResponseType.Texture, 0, 30.0f);
            // onLoaded is called only when the response is a Texture2D. A failure produces no
            // callback at all.
            req.SuccessRequestEvent += (IServerRequest request, object response) =>
            {
                var textrue = response as Texture2D;
                if (textrue != null)
                {
                    onLoaded(textrue);
                }
            };

            req.FailRequestEvent += (IServerRequest request, string reason) =>
            {
            };

            yield return req.Request();
        }
	}
}
