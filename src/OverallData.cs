/*
 * Singleton holding one shared dictionary; SetData either replaces the dictionary or sets a single
 * key, and both the key setter and GetData create an empty dictionary on first use.
 */
using UnityEngine;
using Evmelio.Common;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using MiniJSON;


// 20150128 作成
public class OverallData : SingletonMonoBehaviour<OverallData>
{
	private IDictionary overallData;
	

	public void SetData(IDictionary overallData)
	{
		this.overallData = overallData;
	}
	
	public void SetData(string key, object value)
	{
		if(overallData == null)
		{
			overallData = new Dictionary<string, object>();
		}
		
		overallData[key] = value;
	}
	

	public IDictionary GetData()
	{
		if(overallData == null)
		{
			overallData = new Dictionary<string, object>();
		}
		return overallData;
	}
}
