using UnityEngine;
using Evmelio.Common;
using System;
using System.Collections.Generic;
using System.Runtime;


// 20150128 作成
/// <summary>
/// シーンに配置してほしいオブジェクト間でデータをやりとりするための、通過地点のようなもの。
/// NGUI のように Sprite など、何らかのオブジェクトに限定された、ゲーム共通の変数を伝達するためにある。
/// </summary>
public class ProvisionalData : SingletonMonoBehaviour<ProvisionalData>
{
    public int count_contain;

	private Dictionary<string, object> provisionalData;
	
	void Awake() 
    {
		provisionalData = new Dictionary<string, object>();
	}

    /// <summary>
    /// The object destroys itself on any frame where it holds no entries, so data must be set in
    /// the same frame as creation.
    /// </summary>
    void Update()
    {
        count_contain = provisionalData.Count;
        if (count_contain == 0)
        {
            Debug.Log("[ProvisionalData] Destroyed this Object because empty.");
            Destroy(this.gameObject);
        }
    }

	/// <summary>
    /// データをセットします。
	/// </summary>
	/// <param name="key">キー名</param>
	/// <param name="value">値</param>
	public void SetData(string key, object value)
	{
		if(provisionalData.ContainsKey(key))
		{
			// すでにキーが存在していれば上書き。
			Debug.Log("[ProvisionalData] Overwrite : " + key);
			// Removed and then added again so that Add never throws on a duplicate key.
			RemoveData(key);
		}

		provisionalData.Add(key, value);
	}
	
	/// <summary>
    /// データを取り出します。
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="removeAfterGet">If set to <c>true</c> remove after get.</param>
	public object GetData(string key, bool removeAfterGet = false)
	{
		if(provisionalData.ContainsKey(key))
		{
            // キーが見つかれば、データを返して、指定があればデータを削除。
            var ret = provisionalData[key];
			// With removeAfterGet, emptying the store leads to destruction on the next Update.
			if(removeAfterGet){ RemoveData(key); }
			return ret;
		}

        // A missing key and a stored null value both return null.
        Debug.Log("[ProvisionalData] Value is Empty : " + key);
        return null;
	}
	
	/// <summary>
	/// データを削除します。
	/// </summary>
	/// <param name="key">Key.</param>
	public void RemoveData(string key)
	{
		if(!provisionalData.Remove(key))
		{
			Debug.Log("[ProvisionalData] Value is Empty : " + key);
		}
		else
		{
			Debug.Log("[ProvisionalData] Remove : " + key);
		}
	}
}
