/*
 * Keeps one instance per dialog type, keyed by the type's class name. Open reuses the cached
 * dialog, or instantiates the prefab of the same name under Prefabs/Common/Dialogs, parents it to
 * the manager singleton and caches it. Close destroys the dialog and drops it from the cache.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evmelio.Dialog
{
	public class DialogManager : Common.SingletonMonoBehaviour<DialogManager>
	{
		static Dictionary<string, DialogBase> _dialogDic;
		
		static DialogManager()
		{
			Debug.Log("Initialize DialogManager");
			_dialogDic = new Dictionary<string, DialogBase>();
		}
		
		public static T Open<T>() where T : DialogBase
		{
			var className = typeof(T).Name;
			
			DialogBase dialog = null;
			// A cached entry whose object was destroyed compares equal to null under Unity's
			// overloaded ==, so it is removed and a new instance is made.
			if (_dialogDic.ContainsKey(className) && _dialogDic[className] != null)
			{
				dialog = _dialogDic[className];
			}
			else if (_dialogDic.ContainsKey(className) && _dialogDic[className] == null)
			{
				_dialogDic.Remove(className);
			}
			
			if (dialog == null)
			{
				var prefab = Resources.Load<GameObject>("Prefabs/Common/Dialogs/"+className);			
				var gameObject = GameObject.Instantiate(prefab) as GameObject;
				var dialogComponent = gameObject.GetComponent<T>();
				dialog = dialogComponent as DialogBase;
				gameObject.name = className;
				gameObject.transform.SetParent(DialogManager.Instance.transform, true);
				// SetParent keeps the world transform, so the local scale is reset to one
				// afterwards.
				gameObject.transform.localScale = Vector3.one;
				
				_dialogDic.Add(className, dialog);
			}
			
			dialog.Open();
			
			return dialog as T;
		}

		public static void Close<T>()
		{
			var className = typeof(T).Name;
			
			if (_dialogDic.ContainsKey(className))
			{
				var dialog = _dialogDic[className];
				_dialogDic.Remove(className);
				GameObject.Destroy(dialog.gameObject);
			}
		}
    }
}
