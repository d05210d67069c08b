/**
 * @file    ServerRequestPool.cs
 * @biref   大量の HTTP 通信を直列に繋げる処理
*/

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenvaTo.ServerRequest
{
	/*
	 * 通信をキューイングさせるクラス
	 * 通信終了後
	 * ・成功時はステータスを変更して、Update を戻す
	 * ・失敗時はステータスを変更して、Update を戻す
	 * となる
	 */
	public class ServerRequestPool : BaseBehaviour
	{
		/// キューの状態リスト
		public enum QueueingState {
			Prepare = 0,	///	キューを用意するステータス
			WaitForCache,	///	キャッシュ待ちのステータス
			Begin,			///	開始
			Fail,			///	失敗
			Complete,		///	成功
		}

		/// State が変わった時に発生するイベント
		public delegate void StateChangeEventHandler(ServerRequestPool pool);
		
		/// <summary>
		/// Requests waiting to be sent, in the order they were added.
		/// </summary>
		private Queue<IServerRequest> m_requestList = new Queue<IServerRequest>();
		
		/// <summary>
		/// The request now in flight; null between requests. The pool sends only one at a time.
		/// </summary>
		private IServerRequest m_currentRequest;
		private int m_countRequest;
		private int m_countSuccess;
		private int m_countFail;
		private int m_countSkip;
		
		/// <summary>
		/// Serialized, so the current state shows in the Inspector.
		/// </summary>
		[SerializeField] private QueueingState m_state;
		private event StateChangeEventHandler m_beginEvent;
		private event StateChangeEventHandler m_completeEvent;
		private event StateChangeEventHandler m_failEvent;

		/// LateUpdate を使っているので、シーン遷移がありそうなところではインスタンスを作らない
		public void LateUpdate ()
		{
			if (queueingState == QueueingState.Begin) {
				// 積んであるリクエストを送信
				if (m_requestList.Count > 0 && m_currentRequest == null) {
					// StartCoroutine runs SendServerRequest up to its first yield, so
					// m_currentRequest is set before the next frame's check.
					StartCoroutine (SendServerRequest (m_requestList.Dequeue ()));
				}
				// リクエストがなくなったら終了
				else if (m_requestList.Count == 0 && m_currentRequest == null) {
					// Skipped requests do not cause Fail. A request that ends in any status other
					// than Success, Skip or Fail is not counted anywhere.
					if (failCount > 0) {
						queueingState = QueueingState.Fail;
					}
					else {
						queueingState = QueueingState.Complete;
					}
				}
			}
		}
		
		public void OnDestroy ()
		{
			StopAllCoroutines ();
		}

		/// リクエストをキューに積んだ数
		public int requestCount {
			get {
				return m_countRequest;
			}
		}
		
		/// リストに残っているリクエスト数
		public int restRequestCount {
			get {
				// Includes the request in flight, so one queued plus one running gives 2.
				return m_currentRequest != null ? m_requestList.Count + 1 : m_requestList.Count;
			}
		}

		/// リクエストに成功した数
		public int successCount {
			get {
				return m_countSuccess;
			}
		}
		
		/// リクエストに失敗した数
		public int failCount {
			get {
				return m_countFail;
			}
		}

		/// リクエスト処理を Skip した数
		public int skipCount {
			get {
				return m_countSkip;
			}
		}

		/// 送信中のリクエストの送受信具合
		public float currentProgress {
			get {
				return m_currentRequest != null ? m_currentRequest.progress : 0.0f;
			}
		}

		/// キューイングされた全てのリクエストの送受信具合
		public float totalProgress {
			// Successes and skips count in full, plus a fraction for the request in flight. For 4
			// requests with 1 success, 1 skip and current progress 0.5: 0.25*2 + 0.5/4 = 0.625.
			// Failures add nothing, so the total stays below 1 if any request fails.
			get {
				if (requestCount > 0)
				{
					return (1.0f / (float)(requestCount) * (successCount + skipCount) 
					 + currentProgress / (float)(requestCount));
				}
				return 0.0f;
			}
		}

		/// キューの状態
		public QueueingState queueingState {
			get {
				return m_state;
			}
			// Setting a state fires its matching event every time, even if the state was already
			// set. Prepare and WaitForCache fire none.
			protected set {

				m_state = value;

				if (m_state == QueueingState.Begin && m_beginEvent != null) {
					m_beginEvent (this);
					return;
				}
				if (m_state == QueueingState.Complete && m_completeEvent != null) {
					m_completeEvent (this);
					return;
				}
				if (m_state == QueueingState.Fail && m_failEvent != null) {
					m_failEvent (this);
					return;
				}
			}
		}

		/// キューイングを開始する
		public void BeginQueing()
		{
			// Nothing is sent until this is called; requests added earlier only wait in the queue.
			queueingState = QueueingState.Begin;
		}

		/// キューイングを失敗状態にする
		protected void FailQueing()
		{
			queueingState = QueueingState.Fail;
		}

		/// 処理は完了しているか
		public bool isComplete {
			get {
				return queueingState == QueueingState.Complete;
			}
		}

		/// 開始されると呼ばれるイベント
		public event StateChangeEventHandler QueueingBeginEvent {
			add {
				m_beginEvent += value;
			}
			
			remove {
				m_beginEvent -= value;
			}
		}

		/// 失敗すると呼ばれるイベント
		public event StateChangeEventHandler QueueingFailEvent {
			add {
				m_failEvent += value;
			}
			
			remove {
				m_failEvent -= value;
			}
		}
		
		/// 完了すると呼ばれるイベント
		public event StateChangeEventHandler QueueingCompleteEvent {
			add {
				m_completeEvent += value;
			}
			
			remove {
				m_completeEvent -= value;
			}
		}
		
		/// リクエストを追加する
		public void AddRequest (IServerRequest request)
		{
			// After Complete, adding a request returns the pool to Prepare, so BeginQueing is
			// needed again. Counters keep growing across batches; in Begin, LateUpdate picks the
			// new request up.
			if (queueingState == QueueingState.Complete) {
				queueingState = QueueingState.Prepare;
			}
			m_countRequest++;
			m_requestList.Enqueue (request);
		}

		/// リクエストをまとめて追加する
		public void AddRequest (IEnumerable<IServerRequest> e)
		{
			foreach (IServerRequest request in e) {
				AddRequest (request);
			}
		}

		/// リクエストを消去する
		public void ClearRequest ()
		{
			// Resets the counters and queue but not the request in flight. That request's result
			// is still counted once it ends.
			lock (m_requestList) {
				queueingState = QueueingState.Prepare;
				m_countRequest = 0;
				m_countSuccess = 0;
				m_countFail = 0;
				m_countSkip = 0;
				m_requestList.Clear ();
			}
		}

		/// リクエストを送信する
		protected IEnumerator SendServerRequest (IServerRequest request)
		{
			// Set before yielding, so LateUpdate does not start a second request.
			m_currentRequest = request;
			
			yield return StartCoroutine (m_currentRequest.Request ());
			
			if (m_currentRequest.requestStatus == RequestStatus.Success) {
				m_countSuccess++;
			} else if (m_currentRequest.requestStatus == RequestStatus.Skip) {
				m_countSkip++;
			} else if (m_currentRequest.requestStatus == RequestStatus.Fail) {
				m_countFail++;
			}
			
			m_currentRequest = null;
			
			// Waits one more frame before the coroutine ends.
			yield return null;
		}
	}
}
