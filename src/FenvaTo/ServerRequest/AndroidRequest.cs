/*
 * Two request classes with the same bodies add cookie and app-version handling to the send and
 * receive steps: AndroidRequestJson builds on ServerRequestJson, and AndroidRequest builds on
 * BaseServerRequest. On each try, the base Request loop calls CreateRequest and then
 * OnReadResponse. CreateRequest reads the stored cookies through ServerRequest.GetCookieHeader.
 * OnReadResponse saves a SET-COOKIE reply through ServerRequest.SetCookie before the base class
 * routes success or failure. That static cookie store is the state shared by both classes and by
 * successive tries.
 */
using UnityEngine;
using System.Collections.Generic;
using HtmlAgilityPack;

namespace FenvaTo.ServerRequest
{
    //android version
    public class AndroidRequestJson : ServerRequestJson
    {
        public AndroidRequestJson(string url, ResponseType typeRes, int numMaxRetry = 0, float secTimeout = 10, bool parseJson = true)
            :base(url, typeRes, numMaxRetry, secTimeout, parseJson)
        {
        }

        /// <summary>
        /// Builds the WWW for one try. A missing form becomes an empty one, so a body is posted
        /// even with no fields. The stored cookie string is appended to any Cookie header the form
        /// already had, and AP_VER is added to the headers.
        /// </summary>
        protected override WWW CreateRequest(WWWForm post)
        {
            //CookieをセットするためのHeader情報を取ってくる
            string cookieHeader = ServerRequest.GetCookieHeader(url);
            if(post == null)
            {
                post = new WWWForm();
            }

            var headers = post.headers;

            //待受けポートを6から7に変更する
            if(post.data.Length == 0)
            {
                //dataのLengthが0の場合postdataがないことになり待受けポートが6になる為dumyを入れる
                post.AddField("dummy", 0);
            }

            //CookieをセットするためのHeader情報を設定
            if(cookieHeader.Length > 0)
            {
                if(headers.ContainsKey("Cookie"))
                {
                    headers["Cookie"] = headers["Cookie"] + cookieHeader;
                }
                else
                {
                    headers.Add("Cookie", cookieHeader);
                }
            }

            //NativeWebViewと同じくAP_VERを送信する
            headers.Add("AP_VER", BundleVersion.GetAppVersionName());

            //接続
            return new WWW(url, post.data, headers);
        }

        /// <summary>
        /// The cookie is saved before the base method runs, so the success or fail handlers it
        /// calls, and any later try, already see it. A reply with no SET-COOKIE header leaves the
        /// store unchanged.
        /// </summary>
        protected override void OnReadResponse(WWW www)
        {
            if(www.responseHeaders.ContainsKey("SET-COOKIE"))
            {
                //Cookieをセットする
                ServerRequest.SetCookie(www.responseHeaders["SET-COOKIE"]);
            }

            base.OnReadResponse(www);
        }
    }

    public class AndroidRequest : BaseServerRequest
    {
        public AndroidRequest(string url, ResponseType typeRes, int numMaxRetry = 0, float secTimeout = 10, bool parseJson = true)
            :base(url, typeRes, numMaxRetry, secTimeout, parseJson)
        {
        }

        /// <summary>
        /// Uses the same steps as AndroidRequestJson.CreateRequest, so a change to one usually
        /// needs the same change in the other.
        /// </summary>
        protected override WWW CreateRequest(WWWForm post)
        {
            //CookieをセットするためのHeader情報を取ってくる
            string cookieHeader = ServerRequest.GetCookieHeader(url);
            Dictionary<string, string> headers = null;
            if(post == null)
            {
                post = new WWWForm();
            }
            headers = post.headers;

            //待受けポートを6から7に変更する
            if(post.data.Length == 0)
            {
                //dataのLengthが0の場合postdataがないことになり待受けポートが6になる為dumyを入れる
                post.AddField("dummy", 0);
            }

            //CookieをセットするためのHeader情報を設定
            if(cookieHeader.Length > 0)
            {
                if(headers.ContainsKey("Cookie"))
                {
                    headers["Cookie"] = headers["Cookie"] + cookieHeader;
                }
                else
                {
                    headers.Add("Cookie", cookieHeader);
                }
            }

            //NativeWebViewと同じくAP_VERを送信する
            headers.Add("AP_VER", BundleVersion.GetAppVersionName());

            //接続
            return new WWW(url, post.data, headers);
        }

        /// <summary>
        /// Uses the same cookie handling as AndroidRequestJson.OnReadResponse.
        /// </summary>
        protected override void OnReadResponse(WWW www)
        {
            if(www.responseHeaders.ContainsKey("SET-COOKIE"))
            {
                //Cookieをセットする
                ServerRequest.SetCookie(www.responseHeaders["SET-COOKIE"]);
            }

            base.OnReadResponse(www);
        }
    }
}
