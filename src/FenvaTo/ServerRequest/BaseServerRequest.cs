/*
 * Runs an HTTP request on Unity's WWW as a coroutine, with resends, a stall timeout and an event
 * hook for each stage. Request calls OnBeforeRequest once and then loops. On each pass,
 * CreateRequest builds a WWW and OnSendRequest counts the try. Progress is then polled every frame
 * until the WWW is done or has stalled for longer than m_secTimeout. Finally, OnReadResponse
 * routes the reply to OnRequestSucceeded or OnRequestFailed. The m_status field carries each
 * step's result and decides whether the loop sends again, waits or stops. OnAfterRequested closes
 * every run, and subclasses override CreateRequest and OnReadResponse to change what is sent and
 * how replies are read.
 */
#pragma warning disable 612, 618
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Evmelio.Util;
using UnityEngine;


namespace FenvaTo.ServerRequest
{
    /// <summary>
    /// サーバーリクエストの基底クラス
    /// </summary>
    public class BaseServerRequest : IServerRequest
    {
        /// <summary>
        /// Holds the WWW for the current try. Request assigns it for each send, and Dispose
        /// releases it and sets it to null, which ends the polling loop in Request.
        /// </summary>
        protected WWW                           www;
        protected string                        m_url;
        protected ResponseType                  m_responseType;

        protected RequestStatus                 m_status;


        /// <summary>
        /// Counts seconds of Time.time without any progress change, not the total length of a try.
        /// Because Time.time is scaled, a timeScale of 0 stops this clock.
        /// </summary>
        protected float                         m_secTimeout            = 10f;
        /// <summary>
        /// Sets the number of sends rather than the number of resends. The last-try check is
        /// m_numMaxRetry &lt;= m_numTryCount after the count is raised. With 0 or 1, there is one
        /// send. With 3, a timing-out request is sent three times. A negative value never marks a
        /// last try, so timeouts and skips resend without end.
        /// </summary>
        protected int                           m_numMaxRetry;
        protected int                           m_numTryCount;

        protected float                         m_progress;

        /// <summary>
        /// Holds the codes registered through SuppressError. The list starts with 101.
        /// </summary>
        protected int[]                         _ignoreErrorCodes       = new int[]{ 101 };
        protected bool                          _suppressError          = false;
        protected bool                          _parseJson              = true;

        /// <summary>
        /// This flag is static, so it is shared by every instance. Only the first OnBeforeRequest
        /// of any request starts CheckInt.
        /// </summary>
        public static bool                      IntChecked              = false;

        public const string KEY_UNITY_VERSION    = "unity_version";

        public BaseServerRequest () {
          url               = string.Empty;
          responseType      = ResponseType.Text;
        }

        public BaseServerRequest (string url, ResponseType typeRes, int numMaxRetry = 0, float secTimeout = 10f, bool parseJson = true) {
          this.url          = url;
          responseType      = typeRes;
          m_numMaxRetry     = numMaxRetry;
          m_secTimeout      = secTimeout;
          _parseJson        = parseJson;
        }


        #region EventHandler


        public delegate void RequestEventHandler (IServerRequest request);
        public delegate void SuccessEventHandler (IServerRequest request, object response);
        public delegate void FailEventHandler (IServerRequest request, string reason);

        /// <summary>
        /// These protected events back the public events below, which only forward add and remove
        /// to them. The On* methods invoke them, so subclasses can raise them too.
        /// </summary>
        protected virtual event SuccessEventHandler m_eventSuccess;
        protected virtual event FailEventHandler   m_eventFail;
        protected virtual event RequestEventHandler m_eventBefore;
        protected virtual event RequestEventHandler m_eventSend;
        protected virtual event RequestEventHandler m_eventTimeout;
        protected virtual event RequestEventHandler m_eventAfter;

        public event RequestEventHandler            BeforeRequestEvent {
          add { m_eventBefore += value; }
          remove { m_eventBefore -= value; }
        }


        public event RequestEventHandler            SendRequestEvent {
          add { m_eventSend += value; }
          remove { m_eventSend -= value; }
        }


        public event RequestEventHandler            TimeoutEvent {
          add { m_eventTimeout += value; }
          remove { m_eventTimeout -= value; }
        }


        public event FailEventHandler               FailRequestEvent {
          add { m_eventFail += value; }
          remove { m_eventFail -= value; }
        }


        public virtual event SuccessEventHandler    SuccessRequestEvent {
          add { m_eventSuccess += value; }
          remove { m_eventSuccess -= value; }
        }


        public event RequestEventHandler            AfterRequestedEvent {
          add { m_eventAfter += value; }
          remove { m_eventAfter -= value; }
        }

        #endregion


        #region Property


        public ResponseType                         responseType {
          get {
            return m_responseType;
          }


          protected set {
            m_responseType = value;
          }
        }


        public RequestStatus                        requestStatus {
          get {
            return m_status;
          }


          protected set {
            m_status = value;
          }
        }


        public string                               url {
          get {
            return m_url;
          }


          set {
            m_url = value;
          }
        }


        public float                                progress {
          get {
            return m_progress;
          }


          protected set {
            m_progress = value;
          }
        }

        #endregion


        /// <summary>
        /// 모든 오류처리 무시
        /// </summary>
        public void SuppressAllError () {
          _suppressError = true;
        }


        /// <summary>
        /// suppressError_ 오류판정 무시
        /// </summary>
        /// <param name="suppressError_"></param>
        public void SuppressError (int suppressError_) {
          // Appends a code only if it is not already present. For example, from {101}, calling
          // with 404 gives {101, 404}, and calling with 404 again changes nothing.
          if (Array.IndexOf(_ignoreErrorCodes, suppressError_) != -1) { return; }
          Array.Resize(ref _ignoreErrorCodes, _ignoreErrorCodes.Length + 1);
          _ignoreErrorCodes[_ignoreErrorCodes.Length - 1] = suppressError_;
        }


        /// <summary>
        /// 무시할 오류코드 설정
        /// </summary>
        /// <param name="suppressErrors_"></param>
        public void SuppressError (int[] suppressErrors_) {
          // Replaces the whole list, so the default 101 is dropped unless the new array holds it.
          // The array reference is stored as given, so later changes the caller makes to it show
          // here.
          _ignoreErrorCodes = suppressErrors_;
        }


        public void Dispose () {
          if (www != null) {
            www.Dispose();
            www = null;
          }
        }


        /// <summary>
        /// Hands this request to the first ServerRequestPool found in the scene. If there is none,
        /// it only logs an error and the request is not queued.
        /// </summary>
        public void PoolRequest () {
          ServerRequestPool component =
            (ServerRequestPool)UnityEngine.Object.FindObjectOfType(typeof (ServerRequestPool));
          if (component != null) {
            component.AddRequest(this);
          } else {
            Debug.LogError(
              "There is no Exists ServerRequestPool Component. "
            );
          }
        }


        public virtual IEnumerator Request (WWWForm post = null) {
          if (OnBeforeRequest()) {
            while (true) {
              // The same form is passed on every try, so each resend carries the same body and
              // headers.
              using (www = CreateRequest(post)) {

                bool tmpIsTimeout = false;

                OnSendRequest(www);

                float         timeLoadStop = Time.time;
                while (www != null && !www.isDone) {
                  // A progress value that differs from the last reading counts as movement and
                  // resets the clock.
                  if (m_progress != www.progress) {
                    timeLoadStop = Time.time;
                  }

                  m_progress = www.progress;

                  // For example, with m_secTimeout at 10, a try whose progress stays the same for
                  // 10 seconds times out, even if data arrived earlier.
                  if ((Time.time - timeLoadStop) < m_secTimeout) {
                    yield return null;
                  } else {
                    tmpIsTimeout = true;
                    break;
                  }
                }

                // A Dispose call during the polling sets www to null. That ends the whole loop
                // with no response read and no timeout handling.
                if (www == null) 
                    break;

                // A timeout or a skipped failure sends again until the tries reach the max; then a
                // timeout runs the timeout path and a skipped failure ends as Skip.
                bool tmpIsLastTry = (m_numMaxRetry >= 0) && (m_numMaxRetry <= m_numTryCount);
                if (tmpIsTimeout) {
                    if (tmpIsLastTry) {
                        m_status = RequestStatus.Timeout;
                        OnRequestTimeout();
                    }
                    // A timeout that is not the last try leaves the status at Wait, as set by
                    // OnSendRequest. Neither check below then stops the loop, so a new WWW is
                    // built.
                    www.Dispose();
                } else {
                    // The handlers set the status to Success, Fail or Skip.
                    OnReadResponse(www);
                    www.Dispose();
                    if (tmpIsLastTry) { break; }
                }  

                // Holds the coroutine while the status stays Timeout. The base OnRequestTimeout
                // sets Fail before it returns, so this passes at once unless an override leaves
                // Timeout in place.
                while (m_status == RequestStatus.Timeout) {
                  yield return null;
                }

                  // Success or Fail ends the loop even when tries remain. Skip, and Wait after a
                  // timeout, fall through to another send.
                  if ((m_status == RequestStatus.Success) || (m_status == RequestStatus.Fail)) { break; }
              }
            }
          }

        // Runs on every path, including when an override of OnBeforeRequest returns false and
        // nothing is sent.
        OnAfterRequested();

        yield return null;
      }


      /// <summary>
      /// A null error counts as success whatever the status code is.
      /// </summary>
      protected virtual void OnReadResponse (WWW www) {
        if (www.error == null) {
          OnRequestSucceeded(www);
        } else {
          OnRequestFailed(www);
        }
      }


      /// <summary>
      /// Finds the first header whose name is status in any letter case and parses its three-digit
      /// code. For example, "HTTP/1.1 404 Not Found" gives 404. It returns 0 when there is no such
      /// header or the value does not match the pattern, such as a reason phrase with a hyphen.
      /// </summary>
      protected int SearchResponseCode (WWW www) {
        int tmpCode = 0;

        Dictionary<string, string> tmpHeaders = www.responseHeaders;
        foreach (string tmpHeaderKey in tmpHeaders.Keys) {
          string headerKeyLower = tmpHeaderKey.ToLower();

          if (headerKeyLower.Equals("status")) {
            Match match = Regex.Match(
              tmpHeaders[tmpHeaderKey],
              "^[a-zA-Z]+/[0-9.]+ (?<status>[0-9]{3}) [a-zA-Z0-9 ]*$"
            );

            if (match.Success) {
              tmpCode = Int32.Parse(match.Groups["status"].Value);
            }

            // Stops at the first status header even when its value does not parse, so a later one
            // is never tried.
            break;
          }
        }

        return tmpCode;
      }


      /// <summary>
      /// Sends a body only when the form holds data. A null or empty form gives a WWW with no post
      /// data, which Unity sends as a GET.
      /// </summary>
      protected virtual WWW CreateRequest (WWWForm post = null) {
        Dictionary<string, string> headers      = null;

        if (post != null) {
           headers = post.headers;
        }

        if (post != null && post.data.Length > 0) {
            return new WWW(url, post.data, headers);
        } else {
            return new WWW(url, null, headers);
        }
      }


      /// <summary>
      /// Resets the status, progress and try count, so the same object can run Request again.
      /// Returning true lets the send loop start.
      /// </summary>
      protected virtual bool OnBeforeRequest () {
        m_status        = RequestStatus.Stay;
        m_progress      = 0f;
        m_numTryCount   = 0;

        if (m_eventBefore != null) {
          m_eventBefore.Invoke(this);
        }

        if (!BaseServerRequest.IntChecked) {
          BaseServerRequest.IntChecked = true;
          CoroutineUtil.Start(CheckInt());
        }

        return true;
      }


      /// <summary>
      /// Runs once per try, so m_numTryCount is 1 after the first send. The Wait status marks a try
      /// in flight for the checks in Request.
      /// </summary>
      protected virtual void OnSendRequest (WWW www) {
        m_numTryCount++;
        m_status = RequestStatus.Wait;
        if (m_eventSend != null) {
          m_eventSend.Invoke(this);
        }
      }


      /// <summary>
      /// Sets the status and progress before checking for handlers, so they hold even with no
      /// success handler. For AssetBundle, the bundle is unloaded with false after the handlers
      /// return. Assets they loaded are kept, but the bundle cannot be used afterwards. A
      /// responseType outside the four cases invokes no handler.
      /// </summary>
      protected virtual void OnRequestSucceeded (WWW www) {
        m_status            = RequestStatus.Success;
        m_progress          = 1f;

        if (m_eventSuccess != null) {
          switch (responseType) {
            case ResponseType.Text: {
              m_eventSuccess.Invoke(this, www.text); break;
            }
            case ResponseType.Bytes: {
              m_eventSuccess.Invoke(this, www.bytes); break;
            }
            case ResponseType.Texture: {
              m_eventSuccess.Invoke(this, www.texture); break;
            }
            case ResponseType.AssetBundle: {
              m_eventSuccess.Invoke(this, www.assetBundle);
              if (www.assetBundle) {
                www.assetBundle.Unload(false);
              }
              break;
            }
          }
        }
      }


      /// <summary>
      /// Skip is set only when a fail handler is registered. With no handler, the status stays Fail
      /// and Request stops resending.
      /// </summary>
      protected virtual void OnRequestFailed (WWW www) {
        m_status = RequestStatus.Fail;

        if (m_eventFail != null) {
          int errCode = SearchResponseCode(www);
          // These codes, including 0 when no status line was found, turn the status to Skip.
          // Request then sends again while tries remain.
          if (errCode == 302 ||
              errCode == 403 ||
              errCode == 404 ||
              errCode == 0) {
            requestStatus = RequestStatus.Skip;
          }

          m_eventFail.Invoke(this, www.error);
        }
      }


      /// <summary>
      /// A timeout handler, if one is registered, replaces the default error dialog, whose callback
      /// loads HomeScene. Either way the status ends as Fail, which ends the Request loop.
      /// </summary>
      protected virtual void OnRequestTimeout () {
        string errMsg = "タイムアウトしました。";
        errMsg += "\n\nホームへ戻ります。";

        Debug.LogWarning(errMsg);

        if (m_eventTimeout != null) {
          m_eventTimeout.Invoke(this);
        } else {
          ErrorManager.Instance.ShowError(9999, "通信エラー", errMsg, 
            () => {
            Application.LoadLevel("HomeScene");
        }
          );
        }
        m_status = RequestStatus.Fail;
      }


      protected virtual void OnAfterRequested () {
        if (m_eventAfter != null) {
          m_eventAfter.Invoke(this);
        }
      }


      private static IEnumerator CheckInt () {
        yield break;
      }

    }
}
