/*
 * Opens and closes pooled dialog instances and keeps a static registry of the open ones, keyed by
 * GameObject instance id. OnEnable builds a new registry and asks the pool manager for one
 * instance of each listed prefab. OpenRequest starts a coroutine that spawns the instance for the
 * requested type, fits it to the manager's container, registers it, runs the caller's callback and
 * then opens it. Close and CloseAll return instances to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Momo.Dialog;
using Momo.Common;
using UnityEngine.Events;

namespace Momo.Util
{
	public class DialogManager : SingletonMonobehaviourWithPrefab<DialogManager>
	{
		static int _activeCount = 0;

		[SerializeField] protected Transform _poolT;

		public DialogBase[] _prefabs;
		public DialogNormal pfDialogNormal;
		public DialogConfirm pfDialogConfirm;

		public Camera cam;

		private int _idNormal;
		private int _idConfirm;

		private DialogBase _dialog;
		static Dictionary<int, DialogBase> _dialogDic = null;

		void OnEnable()
		{
			_dialogDic = new Dictionary<int, DialogBase>();

			for( int i = 0, n = _prefabs.Length; i < n; i++ )
			{
				// With a pool size of one, a second request for a type that is already open finds
				// no idle instance, so CoOpen ends without opening anything.
				PoolManager.Instance.InitPool<DialogBase>( _prefabs[ i ], 1 );
			}
		}

		public Coroutine OpenRequest<T>( UnityAction<DialogBase> callbackAfter = null ) where T : DialogBase
		{
			Debug.Log( "DialogManager:OpenRequest" );

			string dialogName = typeof(T).Name;

			return StartCoroutine( CoOpen<T>( dialogName, callbackAfter ) );
		}

		IEnumerator CoOpen<T>( string name, UnityAction<DialogBase> callbackAfter ) where T : DialogBase
		{
			GameObject go = null;
			DialogBase dialog = null;

			// The pool key is the hash of typeof(T), which must match the runtime type hash
			// InitPool used, so T must be the exact class of a listed prefab. The spawn callback
			// stores the spawned dialog in dialog before the next line reads it.
			yield return StartCoroutine( PoolManager.Instance.CoSpawn<DialogBase>( typeof(T).GetHashCode(), trans, d => dialog = d ) );

			if( dialog == null )
			{
				yield break;
			}

			go = dialog.gameObject;

			int instanceId = go.GetInstanceID();

			RectTransform rectT = go.GetComponent<RectTransform>();
			Transform t = dialog.trans;

			t.SetParent( Instance._poolT );
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;

			// Zero offsets stretch the dialog's rect to fill its new parent.
			rectT.offsetMin = Vector2.zero;
			rectT.offsetMax = Vector2.zero;

			_dialogDic.Add( instanceId, dialog );
			_activeCount++;

			// The callback runs before Open, so the caller can fill in the dialog before it is
			// shown.
			if( callbackAfter != null )
			{
				callbackAfter( dialog );
			}

			dialog.Open();

			// null out
			_dialog = null;

			yield return null;
		}

		void CoOpenDone( DialogBase dialog )
		{
			_dialog = dialog;
		}

		public static void Close( DialogBase dialog )
		{
			Debug.Log( "DialogManager:Close: " + dialog.name );
			int id = dialog.gameObject.GetInstanceID();

			// An id that is not in the registry, such as a dialog already closed, is ignored.
			if( _dialogDic.ContainsKey( id ) )
			{
				PoolManager.Instance.Despawn( _dialogDic[ id ] );
				_dialogDic.Remove( id );
				_activeCount--;
			}
			else
			{
				return;
			}
		}

		public static void CloseAll()
		{
			foreach( KeyValuePair<int, DialogBase> i in _dialogDic )
			{
				PoolManager.Instance.Despawn( i.Value );
			}

			_dialogDic.Clear();
			_activeCount = 0;

			Instance.cam.enabled = false;
		}
	}

}
