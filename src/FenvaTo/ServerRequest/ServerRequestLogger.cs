/**
 * @file    ServerrequestLogger.cs
 * @brief   HTTP リクエストログ（現在は画面には出していない BulletinBoard 用ログ）
*/

using System.Collections.Generic;
using UnityEngine;

namespace FenvaTo.ServerRequest
{
	/*
	 * 通信ログシングルトンクラス
	 * デバイスメモリのことを鑑みて、ログ保持数は 200 個
	 * Queue 構造で 200 個を超えると、最古から消していく
	 */
	public sealed class ServerRequestLogger
	{
		/// <summary>
		/// Created on first access with no locking.
		/// </summary>
		public static ServerRequestLogger instance {
			get {
				if (s_instance == null) {
					s_instance = new ServerRequestLogger ();
				}
				return s_instance;
			}
		}

		/// <summary>
		/// At most this many logs are kept.
		/// </summary>
		private int logSize = 200;
		private Queue<ServerRequestLog> logQueue = new Queue<ServerRequestLog> ();
		static ServerRequestLogger s_instance = null;

		private ServerRequestLogger ()
		{
		}

		public static void AddLog (IServerRequest request, WWW www)
		{
			ServerRequestLog log = new ServerRequestLog (request, www);
			instance.logQueue.Enqueue (log);

			// Enqueue first, then drop the oldest, so the 201st add removes the first log and the
			// count stays at 200.
			if (instance.logQueue.Count > instance.logSize) {
				instance.logQueue.Dequeue ();
			}
		}

		public static System.Collections.Generic.IEnumerator<ServerRequestLog> GetEnumerator ()
		{
			// Enumerates the live queue; calling AddLog during enumeration makes the enumerator
			// throw InvalidOperationException.
			return instance.logQueue.GetEnumerator ();
		}

		public static int GetCount ()
		{
			return instance.logQueue.Count;
		}
	}
}
