/*
 * Keeps per-key pools of pre-instantiated objects parented under a hidden, inactive _Pool
 * transform, so instances can be handed out and returned without new instantiation. Spawn moves a
 * Transform from the idle list in TransformCache to the active list in ActiveDic, and Despawn
 * moves it back; InitPool must have created the key first. Each key carries a timestamp from
 * InitPool or its latest Despawn. The eviction methods compare that timestamp against unscaled
 * time to destroy pools that sat unused for MAX_LIFE_SPAN seconds, or the oldest one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Common;
using Evmelio.Util;

namespace Evmelio.Manager.Battle
{
	public class ObjectPoolManager : SingletonMonoBehaviour<ObjectPoolManager>
	{
		/// <summary>
		/// Seconds of unscaled time a key may go without InitPool or Despawn before
		/// ClearObjectsByLifeSpan may remove it.
		/// </summary>
		public static readonly int MAX_LIFE_SPAN = 120;
		// limitter
		public static Dictionary<int, List<Transform>> TransformCache = new Dictionary<int, List< Transform> >();
		private static Dictionary<int, List<Transform>> ActiveDic = new Dictionary<int, List<Transform>>();
		/// <summary>
		/// Per key, the unscaled time of InitPool or of the last Despawn; Spawn does not update it.
		/// </summary>
		private static Dictionary<int, float> LifeSpanTransformDic = new Dictionary<int, float>();

		private static int _MAX_POOL_SIZE = 50;
		public static int MAX_POOL_SIZE
		{
			get { return _MAX_POOL_SIZE;}
			set { _MAX_POOL_SIZE = value;}
		}


		private Transform poolT;
		/// <summary>
		/// Created in Awake of the singleton instance, so reading it before Awake has run yields
		/// null.
		/// </summary>
		public static Transform PoolT
		{
			get { return Instance.poolT;}
		}


		/// <summary>
		/// Destroys the idle and spawned objects of every key, clears all tables and tears down the
		/// singleton; OnDestroy also calls this.
		/// </summary>
		public static void UnInit() 
		{
			foreach(var kv in TransformCache) 
			{
				foreach(var t in kv.Value) 
				{
					if(t != null) 
					{
						Destroy(t.gameObject);
					}
				}
			}

			foreach(var kv in ActiveDic) 
			{
				foreach(var t in kv.Value) 
				{
					if(t != null) 
					{
						Destroy(t.gameObject);
					}
				}
			}

			TransformCache.Clear();
			ActiveDic.Clear();
			LifeSpanTransformDic.Clear();

			DestroyInstance ();
		}

		/// <summary>
		/// Inits the pool.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="go">warning: you have to call DontDestroy.</param>
		public static void InitPool(int key, GameObject go, int num, bool isClone = true) 
		{
			// A repeated key only logs here; the TransformCache.Add below then throws.
			if(TransformCache.ContainsKey(key)) 
			{
				Debug.LogError("pool already inited.");
			}

			// With isClone, go itself counts as one of num and is kept across scene loads: num 2
			// makes one clone with the suffix _1 while go is renamed with _0, and go is parented
			// under the pool but not added to the idle list.
			if(isClone) 
			{
				num -= 1;
				DontDestroyOnLoad(go);
			}
			
			List<Transform> list_ = new List<Transform>();

			for(int i = 0; i < num; i++) 
			{
				GameObject go_ = Instantiate(go);
				Transform trans_ = go_.transform;
				go_.name = go.name + "_" + (i + 1);
				DontDestroyOnLoad(go_);

				// Under the inactive pool object the clone stays hidden until a caller reparents
				// it.
				trans_.parent = PoolT;

				list_.Add(trans_);
			}

			if(isClone) 
			{
				go.name = go.name + "_0";
				go.transform.parent = PoolT;
			}

			TransformCache.Add(key, list_);
			ActiveDic.Add(key, new List<Transform>());

			//for check ttl.
			LifeSpanTransformDic.Add(key, Time.unscaledTime);
		}

		public static bool ContainsKey(int key) 
		{
			return TransformCache.ContainsKey(key);
		}

		public static int Count(int key)
		{
			if(TransformCache.ContainsKey (key))
			{
				return TransformCache [key].Count;
			}
			return 0;
		}

		/// <summary>
		/// Grows the idle list to count by cloning its first entry, naming new clones after that
		/// entry with the underscore and the digits of the current size removed: size 1 with 'ms_1'
		/// and count 3 adds 'ms_2' and 'ms_3'. It never shrinks, needs a non-empty list and always
		/// returns 0.
		/// </summary>
		public static int Resize(int key, int count) 
		{
			if(TransformCache.ContainsKey(key)) {
				List< Transform > list_ = TransformCache[key];
				int size = list_.Count;
				int newSize = count - size;
				Transform cloneOriginal_ = list_[0];
				string order_ = cloneOriginal_.name.Substring(0,cloneOriginal_.name.Length-(size.ToString().Length+1));
				for(int i = 0; i < newSize; i++) {
					GameObject go_ = Instantiate(cloneOriginal_.gameObject);
					Transform trans_ = go_.transform;
					go_.name = order_ + "_" + (size + i + 1);
					DontDestroyOnLoad(go_);
					
					trans_.parent = PoolT;
					
					list_.Add(trans_);
				}
			}
			return 0;
		}

		/// <summary>
		/// Spawn the specified key.
		/// </summary>
		/// <param name="key">Key.</param>
		/// 1. Model ID
		/// 2. Effect ID
		public static Transform Spawn(int key) 
		{
			// Returns null with an error for an unknown key or an empty idle list; the pool does
			// not grow on demand.
			if(!TransformCache.ContainsKey(key)) {
				Debug.LogError("ObjectPoolManager Spawn key not found: " + key);
				return null;
			}

			if(TransformCache[key].Count == 0) {
				Debug.LogError("Spawn failed: _ModelCache count is 0: " + key);
				return null;
			}
			
			// Takes the first idle entry; the Transform stays under the inactive pool object, so
			// the caller must reparent it for it to show.
			Transform t = TransformCache[key][0];
			TransformCache[key].RemoveAt(0);
			
			ActiveDic[key].Add(t);

			return t;
		}

		/// <summary>
		/// Despawn the specified key and trans.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="trans">Trans.</param>
		public static void Despawn(int key, Transform trans) 
		{
			// Unknown keys are ignored, and the Transform is left where it is.
			if(!TransformCache.ContainsKey(key)) {
				return;
			}

			trans.parent = PoolT;
			TransformCache[key].Add(trans);
			ActiveDic[key].Remove(trans);

			//All pooled objects Time to Live = MAX_LIFE_SPAN
			LifeSpanTransformDic[key] = Time.unscaledTime;
		}

		public static void ClearObjectsByLifeSpan() 
		{
			//リストから、寿命が下回っているものを削除する
			int dicCount = LifeSpanTransformDic.Count;
			// Keys and times are copied into arrays first, so entries can be removed from the
			// dictionaries inside the loop.
			float unscaledTime = Time.unscaledTime;
			int[] ids = new int[dicCount];
			float[] times = new float[dicCount];
	
			LifeSpanTransformDic.Keys.CopyTo (ids, 0);
			LifeSpanTransformDic.Values.CopyTo (times, 0);

			for(int i = 0; i < dicCount; i++) 
			{
				//寿命、経過を計測
				if(unscaledTime - times[i] > MAX_LIFE_SPAN) 
				{
					int id = ids[i];
					// An expired key is removed only when none of its objects are spawned, and
					// only its idle objects are destroyed.
					if(TransformCache.ContainsKey(id) && ActiveDic[id].Count == 0) 
					{
						List< Transform > removeList_ = TransformCache[id];
						TransformCache.Remove(id);
						ActiveDic.Remove(id);
						
						foreach(var trans_ in removeList_) 
						{
							UnityEngine.Object.Destroy(trans_.gameObject);
						}
						LifeSpanTransformDic.Remove(id);
						
						// Stepping back makes the loop recheck the same snapshot entry, which now
						// fails ContainsKey, so it simply moves on.
						i--;
					}
				}
			}
		}

		/// <summary>
		/// 削除対象のIDを削除する
		/// memory解放のことは考えないこと
		/// </summary>
		public static void ClearObjectsByIds(List<int> list_) 
		{
			// Objects that are spawned at the time are dropped from tracking without being
			// destroyed; unknown ids are skipped.
			for(int i = 0; i < list_.Count; i++) 
			{
				int id = list_[i];
				if(TransformCache.ContainsKey(id)) 
				{
					List< Transform > removeList_ = TransformCache[id];
					TransformCache.Remove(id);
					ActiveDic.Remove(id);
					
					foreach(var trans_ in removeList_) 
					{
						UnityEngine.Object.Destroy(trans_.gameObject);
					}
					LifeSpanTransformDic.Remove(id);
				}
			}
		}

		/// <summary>
		/// Destroys only idle objects; TransformCache is cleared after the loop because removing
		/// from it while enumerating would throw.
		/// </summary>
		public static void ClearAllObjects() 
		{
			foreach(var kv in TransformCache) 
			{
				int removeId =kv.Key;
				List< Transform > removeList_ = kv.Value;

				ActiveDic.Remove(removeId);
				
				foreach(var trans_ in removeList_) 
				{
					UnityEngine.Object.Destroy(trans_.gameObject);
				}
				LifeSpanTransformDic.Remove(removeId);
			}

			TransformCache.Clear();
		}

		public static void RemoveOneByLifeSpan() 
		{
			// Evicts the key with the oldest timestamp: keys stamped at 10 and 50 with the time at
			// 100 give ages 90 and 50, so the first is removed. Spawned objects of that key are
			// not destroyed, and an empty table does nothing.
			int dicCount = LifeSpanTransformDic.Count;
			float unscaledTime = Time.unscaledTime;
			int[] ids = new int[dicCount];
			float[] times = new float[dicCount];
			LifeSpanTransformDic.Keys.CopyTo (ids, 0);
			LifeSpanTransformDic.Values.CopyTo (times, 0);

			float timeMax = 0;
			// -1 means no key has an age above zero, so nothing is removed.
			int removeTargetId = -1;

			for(int i = 0; i < dicCount; i++) 
			{
				if(unscaledTime - times[i] > timeMax) 
				{
					//SpawnしたものかつTTLが一番大きい（プールした時間が直近の世代)
					timeMax = unscaledTime - times[i];
					removeTargetId = ids[i];
				}
			}

			if(removeTargetId != -1) 
			{
				List< Transform > removeList_ = TransformCache[removeTargetId];
				foreach(var trans_ in removeList_) 
				{
					UnityEngine.Object.Destroy(trans_.gameObject);
				}
				
				TransformCache.Remove(removeTargetId);
				ActiveDic.Remove(removeTargetId);
				LifeSpanTransformDic.Remove(removeTargetId);
			}
		}

		protected virtual void Awake()
		{
			// The holder is a deactivated child of the manager, which keeps every pooled object
			// inactive in the hierarchy.
			if( poolT == null )
			{
				GameObject o_ = new GameObject("_Pool");
				poolT = o_.transform;
				poolT.parent = base.transform;
				o_.SetActive(false);
			}
		}

		protected override void OnDestroy ()
		{
			UnInit ();
		}
	}
}
