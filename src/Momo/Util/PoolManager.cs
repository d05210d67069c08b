/*
 * Keeps reusable instances for each component type, keyed by the hash code of the type, in two
 * maps: _pool holds idle instances parented under _poolT, and _activeDic holds spawned ones.
 * InitPool must run for a type before any spawn, because it creates the active list and stamps
 * each instance's originalId, which Despawn uses to find the lists again. Spawn and CoSpawn move
 * the first idle instance to the active list and reparent it; Despawn moves it back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Momo.Common;

namespace Momo.Util
{
	public class PoolManager : SingletonMonobehaviourWithPrefab<PoolManager>
	{
		[SerializeField] protected Transform _poolT;

		[SerializeField] protected Dictionary<int, List<UnityEngine.Object>> _pool;

		[SerializeField] protected Dictionary<int, List<UnityEngine.Object>> _activeDic;

		public static IEnumerator SpawnAsync<T>( int key, Transform parent ) where T : BaseMonobehaviour
		{
			return Instance.CoSpawn<T>( key, parent );
		}

		protected override void Awake()
		{
			base.Awake();

			_pool = new Dictionary<int, List<UnityEngine.Object>>();
			_activeDic = new Dictionary<int, List<UnityEngine.Object>>();
		}

		void OnEnable()
		{
		}

		void OnDisable()
		{
		}

		/// <summary>
		/// Reading an unknown key adds an empty idle list for it but no active list.
		/// </summary>
		public List<UnityEngine.Object> this[ int index ]
		{
			get
			{
				if( !_pool.ContainsKey( index ) )
				{
					_pool.Add( index, new List<UnityEngine.Object>() );
				}

				return _pool[ index ];
			}
		}

		public int InitPool<T>( UnityEngine.Object o, int size = 0 ) where T : BaseMonobehaviour
		{
			Type type = o.GetType();
			string nameBase = type.Name + "_";

			int id = type.GetHashCode();
			int count = 0;
			T t = null;

			List<UnityEngine.Object> list;

			if( _pool.ContainsKey( id ) )
			{
				list = _pool[ id ];
				// Idle and active instances both count toward size, so with one idle, one active
				// and a size of 3, the loop below creates only the instance named TypeName_2.
				count = list.Count + _activeDic[ id ].Count;

				if( count >= size )
				{
					return id;
				}
			}
			else
			{
				list = new List<UnityEngine.Object>( size );
			}

			for( int i = count; i < size; i++ )
			{
				t = ( UnityEngine.Object.Instantiate( o ) ) as T;
				t.gameObject.name = nameBase + i;
				t.originalId = id;
				t.trans.SetParent( _poolT );
				list.Add( t );
			}
			_pool[ id ] = list;
			if( !_activeDic.ContainsKey( id ) )
			{
				_activeDic.Add( id, new List<UnityEngine.Object>() );
			}

			return id;
		}

		public T Spawn<T>( int key, Transform parent ) where T : BaseMonobehaviour
		{
			if( !_pool.ContainsKey( key ) )
			{
				return null as T;
			}

			List<UnityEngine.Object> objList = _pool[ key ];
			if( objList.Count == 0 )
			{
				return null as T;
			}

			T obj = objList[ 0 ] as T;
			obj.transform.SetParent( parent );

			objList.RemoveAt( 0 );
			_activeDic[ key ].Add( obj );

			return obj;
		}

		public IEnumerator<T> CoSpawn<T>( int key, Transform parent, System.Action<T> callback = null ) where T : BaseMonobehaviour
		{
			T obj = null;

			// A missing key is only logged; the dictionary lookup that follows then throws
			// KeyNotFoundException.
			if( !_pool.ContainsKey( key ) )
			{
				Debug.LogError( string.Format( "key {0} does not exists.", key ) );
			}

			List<UnityEngine.Object> objList = _pool[ key ];
			if( objList.Count == 0 )
			{
				yield return null as T;
				yield break;
			}

			obj = objList[ 0 ] as T;
			obj.transform.SetParent( parent );

			objList.RemoveAt( 0 );
			_activeDic[ key ].Add( obj );

			// The spawned instance reaches the caller only through the callback, because every
			// value this iterator yields is null.
			if( callback != null )
			{
				callback( obj );
			}

			yield return null as T;
		}

		public void Despawn( BaseMonobehaviour o )
		{
			int id = o.originalId;
			o.transform.SetParent( _poolT );
			_pool[ id ].Add( o );
			_activeDic[ id ].Remove( o );
		}
	}
}
