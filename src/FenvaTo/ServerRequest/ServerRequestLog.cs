/**
 * @file    ServerRequestLog.cs
 * @brief   リクエスト処理のログ
*/

using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenvaTo.ServerRequest
{
	/*
	 * 通信ログクラス
	 */
	public sealed class ServerRequestLog
	{
		IServerRequest m_request;
		DateTime m_loggedTime;
		Dictionary<string, string> m_responseHeader = new Dictionary<string, string> ();
		string m_response = "";

		public ServerRequestLog (IServerRequest request, WWW www)
		{
			m_request = request;
			m_loggedTime = System.DateTime.Now;
			// The headers are copied, so later changes to the WWW's dictionary do not alter this
			// entry.
			m_responseHeader = new Dictionary<string, string> (www.responseHeaders);
			// A summary is kept only for a success with no WWW error. Text is stored in full,
			// bytes as a count (1024 gives "1024Bytes Data"), and bundles and textures as their
			// URL. Other cases keep "".
			if (requestStatus == RequestStatus.Success && www != null && www.error == null) {
				switch (request.responseType) {
				case ResponseType.AssetBundle:
					m_response = "AssetBundle [" + www.url + "]";
					break;
				case ResponseType.Text:
					m_response = www.text;
					break;
				case ResponseType.Bytes:
					m_response = www.bytes.Length.ToString() + "Bytes Data";
					break;
                case ResponseType.Texture:
                    m_response = "Texture [" + www.url + "]";
                    break;
				}
			}
		}

		public string url
		{
			get{
				return m_request.url;
			}
		}

		/// <summary>
		/// Read live from the request, so it can differ from the status at logging time.
		/// </summary>
		public RequestStatus requestStatus
		{
			get{
				return m_request.requestStatus;
			}
		}

		public Dictionary<string,string> responseHeader
		{
			get{
				return m_responseHeader;
			}
		}

		public string response
		{
			get{
				return m_response;
			}
		}

		public System.DateTime loggedTime
		{
			get{
				return m_loggedTime;
			}
		}
	}
}
