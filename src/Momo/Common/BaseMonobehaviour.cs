/*
 * Base class for the project's behaviours: Awake caches the GameObject and Transform so that go
 * and trans return them afterwards, and any subclass that overrides Awake must call base.Awake.
 */
using UnityEngine;

namespace Momo.Common
{
	/// <summary>
	/// Monobehaviourの基底クラス
	/// </summary>
	public abstract class BaseMonobehaviour : MonoBehaviour
	{
		[HideInInspector]
		public int originalId = 0;

		private GameObject _gameObject;

		public GameObject go {
			get {
				return _gameObject;
			}
		}

		private Transform _transform;

		public Transform trans {
			get {
				return _transform;
			}
		}

		protected virtual void Awake ()
		{
			_gameObject = gameObject;
			_transform = transform;
		}
	}
}
