using UnityEngine;

namespace Evmelio.Util
{
	/// <summary>
	/// Stands in the scene for a view prefab: the prefab is made under the placeholder the first
	/// time a part of it is asked for, and every later call reads that same copy.
	/// </summary>
	public class UIPlaceHolder : MonoBehaviour
	{
		/// <summary>
		/// Inspector上でセット。
		/// </summary>
		[SerializeField]
		GameObject _prefab;

		GameObject _instance;

		GameObject Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = Instantiate(_prefab, transform, false);
				}
				return _instance;
			}
		}

		/// <summary>
		/// The view component on the prefab's root.
		/// </summary>
		public T GetView<T>() where T : Component
		{
			return Instance.GetComponent<T>();
		}

		/// <summary>
		/// The widget on the prefab's root.
		/// </summary>
		public T GetWidget<T>() where T : UIWidget
		{
			return Instance.GetComponent<T>();
		}

		/// <summary>
		/// The component holding the prefab's widgets, such as a button.
		/// </summary>
		public T GetWidgetContainer<T>() where T : MonoBehaviour
		{
			return Instance.GetComponent<T>();
		}
	}
}
