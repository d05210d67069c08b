/*
 * Pools Transforms per int key in static dictionaries: TransformCache holds free instances and
 * ActiveDic holds those handed out. InitPool turns one template GameObject into num instances by
 * cloning it num-1 times, and files the template itself as already active. Spawn moves the first
 * free instance to the active list, and Despawn moves it back and reparents it under the pool
 * root. Awake creates that root as an inactive "_Pool" child, so anything parented under it is
 * hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using Evmelio.Common;


public class ObjectPoolManager : SingletonMonoBehaviour<ObjectPoolManager> 
{
	public static Dictionary<int, List<Transform>> TransformCache = new Dictionary<int, List<Transform>>();
	public static Dictionary<int, List<Transform>> ActiveDic = new Dictionary<int, List<Transform>>();
	
	private Transform poolT;
	public static Transform PoolT
	{
		get{return Instance.poolT;}
	}
	
	/// <summary>
	/// Clears bookkeeping only; the pooled GameObjects are not destroyed.
	/// </summary>
	public static void UnInit()
	{
		TransformCache.Clear();
		ActiveDic.Clear();
	}
	
	public static void InitPool(int key, GameObject go, int num)
	{
		if (TransformCache.ContainsKey(key))
		{
			Debug.LogError("pool already inited.");
		}
		
		Debug.Log("InitPool: " + key);
		
		// Why? because first one is not clone
		--num;
		
		List<Transform> _ModelCache = new List<Transform>();
		
		for (int idx = 0; idx < num; ++idx)
		{
			GameObject clone = (GameObject)GameObject.Instantiate(go);
			
			Transform cloneT = clone.transform;
			clone.name = go.name + "_" + (idx+1);
			cloneT.parent = PoolT;
			
			_ModelCache.Add(cloneT);
		}
		
		go.name = go.name + "_0";
		go.transform.parent = PoolT;
		
		// Add throws on a repeated key, so a second InitPool for the same key stops here after the
		// error log.
		TransformCache.Add(key, _ModelCache);
		
		ActiveDic.Add(key, new List<Transform>());
		ActiveDic[key].Add(go.transform);
	}
	
	public static Transform Spawn(int key)
	{
		// After this log, indexing [0] on an empty list throws; an unknown key throws
		// KeyNotFoundException.
		if (TransformCache[key].Count == 0)
		{
			Debug.LogError("Spawn: _ModelCache count is 0: " + key);
		}
		
		// The spawned transform stays parented under the inactive pool root until the caller moves
		// it.
		Transform result = TransformCache[key][0];
		TransformCache[key].RemoveAt(0);
		
		ActiveDic[key].Add(result);
		return result;
	}
	
	public static void Despawn(int key, Transform trans)
	{
		// The transform is removed from ActiveDic here. AllModelDisable also clears each active
		// list itself after returning its transforms.
		trans.parent = PoolT;
		ActiveDic[key].Remove(trans);
		TransformCache[key].Add(trans);
	}
	
	public static void AllModelDisable()
	{
		foreach(KeyValuePair<int, List<Transform>> pair in ActiveDic)
		{
			int key = pair.Key;
			List<Transform> val = pair.Value;
			
			// Iterates a snapshot because Despawn removes from val, and changing a List during
			// foreach throws InvalidOperationException.
			foreach(Transform t in val.ToArray())
			{
				Despawn(key, t);
			}
			
			val.Clear();
		}
	}
	
	protected virtual void Awake()
	{
		if (poolT == null)
		{
			GameObject go = new GameObject("_Pool");
			poolT = go.transform;
			poolT.parent = transform;
			// Inactive root makes every pooled child inactive in the hierarchy.
			go.SetActive(false);
		}
	}
}
