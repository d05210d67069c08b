/*
 * Keeps a static registry of ObjectMS objects keyed by "p" plus a position number, split across
 * two dictionaries that lookups search in turn. Awake creates both dictionaries and OnDestroy
 * clears and nulls them, so every static method here needs a live instance and fails once it is
 * destroyed. New objects enter MS_List only when ObjectMS invokes the callback passed to
 * initObject, not when AddObject returns. The other helpers read the registry, toggle model
 * visibility for every registered object, or move an object from one position key to another.
 */
using UnityEngine;
using System.Collections.Generic;  // List<T>
using System;

using Evmelio.Common;
using Evmelio.ApiData;


public class ObjectMS_Manager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and reset to null in OnDestroy.
	/// </summary>
	public static ObjectMS_Manager instance = null;

	public static Dictionary<string, ObjectMS> 		MS_List;			// 初期から配置されているキャラを管理
	public static Dictionary<string, ObjectMS> 		MS_ListOfMovedTop;	// 前に飛び出して来たキャラを管理

	public string obj;

	public GameObject _playerModelObject;
	public GameObject _enemyModelObject;

	Action init_CallBack;

	void Awake()
	{
		instance = this;
		MS_List = new Dictionary<string, ObjectMS>();
		MS_ListOfMovedTop = new Dictionary<string, ObjectMS>();
	}

	void OnDestroy()
	{
		MS_List.Clear();
		MS_List = null;
		MS_ListOfMovedTop.Clear();
		MS_ListOfMovedTop = null;
		instance = null;
	}


	// キャラのオブジェクトキーをチェック
	public static bool IsObjectKey(int key)
	{
		// Key format shared by every lookup: position 3 becomes "p3".
		string position = "p" + key;	// 位置をセット
		return MS_List.ContainsKey(position);
	}

	// キャラをセット
	public static void AddObject(string param, Action callback)
	{
		ObjectMS modelMS = new ObjectMS(callback);
		modelMS.initObject(param, callback, Addobject_Callback);
	}
	static void Addobject_Callback(ObjectMS modelMS)
	{
		// Dictionary.Add throws ArgumentException if an object is already registered under this
		// position.
		MS_List.Add(modelMS.position, modelMS);
	}
	
	// キャラオブジェクトとidを削除
	public static bool RemoveObject(int key)
	{
		string position = "p" + key;	// 位置をセット
		return MS_List.Remove(position);
	}

	// キャラオブジェクトを取得
	public static ObjectMS GetId_forObject(int id)
	{
		// MS_List is checked first, so it wins when both dictionaries hold the key; null means
		// neither does.
		if(MS_List.ContainsKey("p" + id))
		{
			return MS_List["p" + id];
		}
		else if(MS_ListOfMovedTop.ContainsKey("p" + id))
		{
			return MS_ListOfMovedTop["p" + id];
		}
		else
		{
			return null;
		}
	}

	public static List<ObjectMS> GetId_forObjects(int[] ids)
	{
		// The result has one entry per input id in input order, with null wherever no object was
		// found.
		List<ObjectMS> objectArr = new List<ObjectMS>(ids.Length);
		foreach (int id in ids) 
		{
			objectArr.Add(GetId_forObject(id));
		}
		return objectArr;
	}
	
	public static List<ObjectMS> GetId_forObjects(List<int> ids)
	{
		List<ObjectMS> objectArr = new List<ObjectMS>(ids.Count);
		foreach (int id in ids) 
		{
			objectArr.Add(GetId_forObject(id));
		}
		return objectArr;
	}

	/// <summary>
	/// int用(param_0)からModelObjectを取得する
	/// </summary>
	public static List<ObjectMS> GetId_param0ForObjects(List<int> ids)
	{
		List<ObjectMS> objectArr = new List<ObjectMS>(ids.Count);
		List<ObjectMS> list = GetObjectList();
		
		// Nested scan over ids × registered objects: an id matching two objects adds both, and an
		// unmatched id adds nothing, so the result length can differ from ids.Count.
		foreach (int id in ids) 
		{
			foreach (ObjectMS ms in list)
			{
				if(id == ms.param_0)
				{
					objectArr.Add(ms);
				}
			}
		}
		return objectArr;
	}
	
	/// <summary>
	/// 管理辞書のハンドルを返す
	/// </summary>
	public static Dictionary<string, ObjectMS> GetObjectDictionary()
	{
		// Returns the live dictionary, so changes made by the caller alter the registry itself.
		return MS_List;
	}

	/// <summary>
	/// 管理リストのリストを返す
	/// </summary>
	public static List<ObjectMS> GetObjectList()
	{
		// Copies the values into a new list, so callers may add or remove registry entries while
		// iterating it.
		List<ObjectMS> list = new List<ObjectMS>();
		
		foreach(KeyValuePair<string, ObjectMS> pair in MS_List)
		{
			list.Add(pair.Value);
		}
		
		return list;
	}

	/// <summary>
	/// すべてのキャラモデルを表示にする
	/// </summary>
	public static void AllModelEnable()
	{
		foreach(ObjectMS modelMS in GetObjectList())
		{
			modelMS.ModelEnable();
		}	
	}	
	
	/// <summary>
	/// すべてのキャラモデルを非表示にする
	/// </summary>	
	public static void AllModelDisable()
	{
		List<ObjectMS> list = GetObjectList();
		
		foreach(ObjectMS modelMS in list)
		{
			modelMS.ModelDisable();
		}
	}

	/// <summary>
	/// キャラの場所を別の場所へ移動
	/// </summary>		
	public static void SwitchPosition (int nowPosition, int nextPosition)
	{
		// もし移動先にキャラが存在している場合は消す
		if(IsObjectKey(nextPosition))
		{
			// Any object already at the target is dropped from the registry only; its ObjectMS is
			// not otherwise touched.
			RemoveObject(nextPosition);
		}
		
		// 移動先の更新
		ObjectMS msObject = GetId_forObject(nowPosition);
		msObject.ChangePosition(nextPosition);		
		MS_List.Add(msObject.position, msObject);
		
		// 移動前の更新
		RemoveObject(nowPosition);
	}
}
