/*
 * Gives each component type T one globally reachable instance that survives scene loads. Instance
 * creates it on demand on a new GameObject, InitWithPrefab instead clones a prefab from Resources
 * named after the type, and Awake adopts a component already in the scene if none is registered.
 */
using UnityEngine;

namespace Evmelio.Common
{
	public class SingletonMonoBehaviour<T> : BaseMonoBehaviour where T : BaseMonoBehaviour
	{
		#region Properties

		protected static T instance = default(T);

		public static T Instance
		{
			get
			{
				InitInstance();
				return instance;
			}
		}

		#endregion

		#region Static Methods

		public static void InitInstance()
		{
			if(instance == null)
			{
				Spawn();
			}
		}

		public static T InitWithPrefab()
		{
			if(instance == null)
			{
				string goName = typeof(T).Name;
				// The prefab must sit at Prefabs/Common/ plus the type name and carry a T
				// component.
				GameObject prefab = Resources.Load<GameObject>("Prefabs/Common/" + goName);
				GameObject go = GameObject.Instantiate(prefab) as GameObject;
			    GameObject.DontDestroyOnLoad(go);
				go.name = "_" + goName;
				instance = go.GetComponent<T>();
			}

			return instance;
		}

		private static void Spawn()
		{
			GameObject go =  new GameObject("_" + typeof(T).Name);
			DontDestroyOnLoad(go as UnityEngine.Object); 
			instance = go.AddComponent<T>();
		}

		public static void DestroyInstance()
		{
			if(instance != null)
			{
				instance.StopAllCoroutines();
				UnityEngine.Object.Destroy(instance.gameObject);
				instance = default(T);
			}
		}

		#endregion

		#region Methods

		protected virtual void Awake()
		{
			if(instance == null)
			{
				instance = this as T;
			}
		}

		/// <summary>
		/// Destroying the component clears the shared reference, so the next Instance access spawns
		/// a fresh one.
		/// </summary>
		protected virtual void OnDestroy()
		{
			DestroyInstance ();
		}

		#endregion
	}
}
