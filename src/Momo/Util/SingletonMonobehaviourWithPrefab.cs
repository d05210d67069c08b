/*
 * Hides the base Instance so that first access instantiates the prefab under Resources/Prefabs/
 * named after T, falling back to the base's empty GameObject when no prefab loads. Access through
 * the base type still skips the prefab, because static members are hidden, not overridden.
 */
using UnityEngine;

namespace Momo.Util
{
	public class SingletonMonobehaviourWithPrefab<T> : SingletonMonobehaviour<T> where T : Momo.Common.BaseMonobehaviour
	{
		new public static T Instance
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

		new public static T Init()
		{
			if( _Instance == null )
			{
				string pname = typeof(T).Name;

				GameObject asset = Resources.Load<GameObject>( "Prefabs/" + pname );

				if( asset == null )
				{
					return null as T;
				}

				GameObject go = Instantiate<GameObject>( asset );
				go.name = "_" + pname;
				_Instance = go.GetComponent<T>();
			}

			return _Instance;
		}

		protected static new void Spawn()
		{
			if( _Instance == null )
			{
				_Instance = Init();
			}

			if( _Instance == null )
			{
				SingletonMonobehaviour<T>.Spawn();
			}
		}

	}
}
