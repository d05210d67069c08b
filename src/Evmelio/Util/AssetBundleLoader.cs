/*
 * Downloads asset bundles through Unity's cache, with at most five jobs running at once and the
 * rest queued. Load places a request in a free JobRequest slot or in QueueList. RunJobs moves
 * queued requests into free slots, one per frame. FixedUpdate steps one slot's coroutine per call,
 * in round-robin order. LoadingKeyMap ties each key to its request from slot entry until Abort,
 * UnloadBundle or AbortAll removes it, so a second request for the same key waits in LoadWait.
 * Load errors surface as ApiException, which FixedUpdate turns into a callback followed by Abort.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using MiniJSON;

using Evmelio.Http;
using Evmelio.Common;

namespace Evmelio.Util
{
	
	public class AssetBundleLoader : SingletonMonoBehaviour<AssetBundleLoader>
	{
		/// <summary>
		/// Seconds of real time that LoadWait lets a duplicate-key request wait before it gives up.
		/// </summary>
		private float _syncWait = 20f;
		
		public static string CodeVersion {
			get
			{
				return FenvaTo.GameConfig.UNITY_SHORT_VERSION + "_1";
			}
		}
		
		#region 非同期ジョブ実行
		private const int JOB_SIZE = 5;
		/// <summary>
		/// Holds a key from the moment its request takes a slot. Finishing the load does not remove
		/// it, so the loaded bundle stays reachable for UnloadBundle.
		/// </summary>
		private static Dictionary<string, BundleLoaderRequest> LoadingKeyMap = new Dictionary<string, BundleLoaderRequest>();

		private static bool IsJobCheckEnabled = true;
		
		static int ActiveJobCount;
		static BundleLoaderRequest CurrentJob;
		static int ActiveJobIndex;
		
		static BundleLoaderRequest[] JobRequest = new BundleLoaderRequest[JOB_SIZE];
		
		static List<BundleLoaderRequest> QueueList = new List<BundleLoaderRequest>();
		/// <summary>
		/// Must change together with every QueueList Add and RemoveAt, because RunJobs and Abort
		/// read this count instead of QueueList.Count.
		/// </summary>
		static int  QueueListCount; // count cache

		
		
		
		/// <summary>
		/// Returns the first null slot, or -1 when all five are taken.
		/// </summary>
		private static int GetEmptyJobIndex()
		{
			for (int i = 0; i < JOB_SIZE; i++) {
				if (JobRequest[i] == null) return i;
			}
			return -1;
		}
		
		public static int Load(string key, Action<BundleLoaderRequest> callback)
		{
			BundleLoaderRequest req = new BundleLoaderRequest(key, callback);
			int idx = GetEmptyJobIndex();
			// A key already in LoadingKeyMap goes to the queue even when a slot is free, so
			// RunJobs later routes it to LoadWait instead of starting a second download.
			if (idx != -1 && !LoadingKeyMap.ContainsKey(key))
			{
				// 空いているjobバッファに格納
				Instance.AddToJobBuffer(idx, req);
			}
			else
			{
				// 溢れた場合はキューに格納
				QueueList.Add(req);
				++QueueListCount;
			}
			// The id is the handle that Abort and UnloadBundle accept.
			return (req.id);
		}
		
		static IEnumerator LoadWait(BundleLoaderRequest req)
		{
			float beginTime = Time.realtimeSinceStartup;
			while (true)
			{
				// Requeues once the key leaves LoadingKeyMap, so the request competes for a slot
				// again through RunJobs.
				if (!LoadingKeyMap.ContainsKey(req.key))
				{
					QueueList.Add(req);
					++QueueListCount;
					break;
				}
				
				// Gives up after _syncWait seconds: a wait started at 10.0 s calls Abort once
				// realtimeSinceStartup passes 30.0.
				if (Time.realtimeSinceStartup > Instance._syncWait + beginTime)
				{
					Abort(req.id);
					break;
				}
				yield return null;
			}
		}
		
		/// <summary>
		/// Searches LoadingKeyMap by request id. The removal comes after the loop because a
		/// Dictionary cannot be changed while it is being enumerated.
		/// </summary>
		public static void UnloadBundle(int requestId)
		{
			string loadedKey = string.Empty;
			foreach (KeyValuePair<string, BundleLoaderRequest> kv in LoadingKeyMap)
			{
				// unload bundle
				if (kv.Value.id == requestId)
				{
					if (kv.Value.bundle != null)
					{
						kv.Value.bundle.Unload(false);
					}
					loadedKey = kv.Value.key;
					break;
				}
			}	
			if (!string.IsNullOrEmpty(loadedKey))
				LoadingKeyMap.Remove(loadedKey);
		}
		
		/// <summary>
		/// リクエストを中断
		/// （バッファに入ってれば? その場で停止して）要素を開放
		/// ・ロードが終わっていなければ、Bundleをアンロード
		/// ・対象リクエストがどこかのバッチに存在する場合はコルーチンを終了
		/// ・対象リクエストがキューに多数する場合は、リストから削除
		/// </summary>
		/// <param name="requestId">Request identifier.</param>
		public static void Abort(int requestId)
		{
			for (int i = 0; i < JobRequest.Length; i++)
			{
				BundleLoaderRequest req = JobRequest[i];
				if (req != null)
				{
					if (req.id == requestId)
					{
						// runnig job
						JobRequest[i].Abort();
						JobRequest[i] = null;
						// Returns early, so a running request is not also searched for in the map
						// and the queue.
						--ActiveJobCount;
						LoadingKeyMap.Remove(req.key);
                        return;
                    }
				}
			}

            // The request is not running, so it may be a finished load that still holds a bundle,
            // or a queued request.
            UnloadBundle(requestId);

            for (int i = 0; i < QueueListCount; i++)
			{
				if (QueueList[i].id == requestId)
				{
					// nowait job
					QueueList.RemoveAt(i);
					--QueueListCount;
					break;
				}
            }
        }
		
		/// <summary>
		/// Stops every slot, unloads every tracked bundle and empties the queue. JobRequest slots
		/// are cleared, so GetEmptyJobIndex finds every slot free afterwards.
		/// </summary>
		public static void AbortAll() 
		{
			foreach (BundleLoaderRequest req in JobRequest)
			{
				if (req != null)
				{
					req.Abort();
				}
			}
			Array.Clear(JobRequest, 0, JobRequest.Length);
			
			// unload bundle
			foreach (KeyValuePair<string, BundleLoaderRequest> kv in LoadingKeyMap)
			{
				if (kv.Value.bundle != null)
				{
					kv.Value.bundle.Unload(false);
				}
			}

			// Every bundle tracked in the map has been unloaded by this point, so clearing the map
			// drops no bundle without Unload(false).
			LoadingKeyMap.Clear();
			
			CurrentJob = null;
			ActiveJobCount = 0;

			QueueList.Clear();
			QueueListCount = 0;
		}
		
		/// <summary>
		/// For example, key "ui" yields AssetHome followed by "/ui.unity3d".
		/// </summary>
		private static string CreateUrl(string key)
		{
			return string.Format("{0}/{1}.unity3d", FenvaTo.GameConfig.AssetHome, key);
		}
		
		#endregion
		
		/// <summary>
		/// Starts the queue-draining loop, which runs while IsJobCheckEnabled stays true.
		/// </summary>
		void Start()
		{
			StartCoroutine(RunJobs());
		}
		
		void OnDestroy()
		{
			// The static state outlives this instance, so every job and queued request is cleared
			// here.
			AbortAll();
		}
		
		void FixedUpdate()
		{
			// Each call advances only the slot at ActiveJobIndex. With five slots a job steps
			// every fifth FixedUpdate, which is every 0.1 s at a 0.02 s fixed step.
			CurrentJob = JobRequest[ActiveJobIndex];
			if (CurrentJob != null)
			{
				try
				{
					// A false MoveNext means LoadWithCache has ended and its callback has run. The
					// slot is freed, but the key stays in LoadingKeyMap.
					if (CurrentJob.MoveNext() == false)
					{
						RemoveFromJobBuffer(ActiveJobIndex);
					}
				}
				catch (ApiException e)
				{
					Debug.LogError(e);
					// The callback receives the request with err set by MoveNext, before Abort
					// clears the slot and the key.
					if (  JobRequest[ActiveJobIndex] != null ) {
						// Invoke to the Process which caused the error
						BundleLoaderRequest req = JobRequest[ActiveJobIndex];
						if (req.callback != null)
						{
							req.callback(req);
						}
						
						Abort(req.id );
					}
				}
				
				CurrentJob = null;
			}

			++ActiveJobIndex;
			
			if (ActiveJobIndex == JOB_SIZE)
			{
				ActiveJobIndex = 0;
			}
		}
		
		void AddToJobBuffer(int index, BundleLoaderRequest req)
		{
			LoadingKeyMap.Add(req.key, req);
			++ActiveJobCount;
			JobRequest[index] = req;
		}
		
		void RemoveFromJobBuffer(int index)
		{
			// job end
			--ActiveJobCount;
			JobRequest[index].Dispose();
			JobRequest[index] = null;
		}
		
		IEnumerator RunJobs()
		{
			int i = 0;
			
			while (IsJobCheckEnabled)
			{
				// At most one queued request starts per frame, taken from the head, so requests
				// start in arrival order.
				if (ActiveJobCount < JOB_SIZE && QueueListCount > 0)
				{
					// キューにあるロードを開始
					BundleLoaderRequest req = QueueList[0];
					QueueList.RemoveAt(0);
					--QueueListCount;
					// job bufferにスロットを埋める
					i = 0;
					while (i < JOB_SIZE)
					{
						if (JobRequest[i] == null)
						{
							// jobバッファが空いてる場合
							if (LoadingKeyMap.ContainsKey(req.key))
							{
								// 重複していたら先のロードの終了を待つ
								StartCoroutine(LoadWait(req));
							}
							else
							{
								// 空いているjobバッファに格納
								AddToJobBuffer(i, req);
							}
							break;
						}
						++i;
					}
				}
				
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// One load: its id, the URL key, the callback, the resulting bundle, and the LoadWithCache
	/// enumerator that FixedUpdate steps through MoveNext.
	/// </summary>
	public class BundleLoaderRequest // Request
	{
		public int id;
		public string key;
		public Action<BundleLoaderRequest> callback;
		public AssetBundle bundle;
		public IEnumerator ie;
		public Exception err;
		/// <summary>
		/// Milliseconds, compared with Stopwatch.ElapsedMilliseconds, so 30000 is 30 seconds.
		/// </summary>
		public float timeout = 30000f;
		
		static int RequestCount = 0;
		
		public BundleLoaderRequest(string url, Action<BundleLoaderRequest> newCallback)
		{
			// Ids come from a static counter shared by all requests, starting at 0.
			this.id = RequestCount++;
			key = url;
			callback = newCallback;
			// Creating the enumerator runs none of its body; the download begins at the first
			// MoveNext.
			ie = LoadWithCache(this, timeout); // WWW を cache 付きで実行、ダウンロードの完了を待つ
		}
		
		static IEnumerator LoadWithCache(BundleLoaderRequest req, float timeout)
		{
			string url = req.key;
			Action<BundleLoaderRequest> callback = req.callback;
			int fileVersion = AssetManager.AssetBundleNameToVersion(url);
			
			while (!Caching.ready)
			{
				yield return null;
			}
			Debug.Log("requst: " + url + " version: " + fileVersion);
			using (WWW www = WWW.LoadFromCacheOrDownload(url, fileVersion))
			{
				System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
				stopWatch.Start();
				while (www != null && !www.isDone)
				{	
					// On timeout the loop exits with isDone still false, which the next check
					// turns into an ApiException with code -2.
					if (stopWatch.ElapsedMilliseconds > timeout)
					{
						break;
					}
					yield return null;
				}
				
				if (!www.isDone)
				{
					throw new ApiException(0, -2, "AssetBundle load timeout.");
				}
				
				// An access failure becomes code -1. Like the other codes here, it carries request
				// id 0 until MoveNext rewraps it with the real id.
				if (www.error != null)
				{
					int code = -1;
					Exception err = new Exception("fail to access " + www.url + ":" + www.error);
					
					ApiException e = new ApiException(0, code, err.Message);
					if (code == 503)
					{
						// Load with cache だと 503 発生の可能性有
						throw new SilentException(e.Message, e);
					}
					else
					{
						throw e;
					}
				}
				
				req.bundle = (AssetBundle)www.assetBundle;
				if (req.bundle.mainAsset == null)
				{
					Debug.LogError("mainAsset is null : " + url);
				}
				else
				{
					Debug.Log("AssetBundle loaded : " + req.id + " url: " + url);
				}
				
				try
				{
					if (callback != null)
					{
						// A callback exception is rethrown as ApiException code -3. FixedUpdate
						// then calls the callback again with the request and aborts it.
						callback(req);
					}
				}
				catch (Exception ex)
				{
					throw new ApiException(0, -3, ex.Message);
				}
			}
		}
		
		public bool MoveNext() {
			bool ret = false;
			try {
				// When the enumerator finishes, Dispose releases it and drops the callback. An
				// ApiException is rewrapped with this request's id, stored in err and rethrown.
				ret = ie.MoveNext();
				if (!ret) {
					Dispose();
				}
			}
			catch (ApiException e)
			{
				err = new ApiException(this.id, e.Code, e.Message);
				throw err;
			}
			
			return (ret);
		}
		
		/// <summary>
		/// Unlike Dispose, this also unloads the bundle with Unload(false), which frees the bundle
		/// data but keeps already loaded assets in memory.
		/// </summary>
		public void Abort()
		{
			callback = null;
			if (bundle != null)
			{
				bundle.Unload(false);
			}
			
			if (ie is IDisposable)
			{
				((IDisposable)ie).Dispose();
				ie = null;
			}
			ie = null;
		}
		
		public void Dispose()
		{
			callback = null;

			if (ie is IDisposable)
			{
				((IDisposable)ie).Dispose();
				ie = null;
			}
			ie = null;
		}
	}
}
