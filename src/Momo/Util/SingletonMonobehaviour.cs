/*
 * Provides a static instance of T that is created on first use and survives scene loads. Instance
 * adds T to a new GameObject on first use; AddComponent runs Awake at once, and Awake claims the
 * still-empty slot. Awake on any later duplicate returns early without registering it or calling
 * base.Awake.
 */
using UnityEngine;
using Momo.Common;
using UnityEngine.SceneManagement;

namespace Momo.Util
{
	public class SingletonMonobehaviour<T> : BaseMonobehaviour where T : BaseMonobehaviour
	{
		protected static T _Instance;

		public static T Instance
		{
			get
			{
				if( _Instance == null )
				{
					Spawn();
				}

				return _Instance;
			}
		}

		public static T Init()
		{
			return Instance;
		}

		public static void DestroyInstance()
		{
			if( _Instance != null )
			{
				Destroy( _Instance.gameObject );
			}
		}

		protected static void Spawn()
		{
			GameObject go = new GameObject( "_" + typeof(T).Name );
			DontDestroyOnLoad( go );

			_Instance = go.AddComponent<T>();
		}

		protected override void Awake()
		{
			if( _Instance != null )
			{
				return;
			}

			base.Awake();

			_Instance = this as T;
			DontDestroyOnLoad( gameObject );

		}
	}
}
