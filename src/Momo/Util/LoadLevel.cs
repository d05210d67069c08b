/*
 * Makes a click on the required Button ask this namespace's SceneManager singleton, not Unity's,
 * to switch to the serialized scene.
 */
using UnityEngine;
using Momo.Common;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Momo.Util
{
	[ExecuteInEditMode]
	[RequireComponent( typeof( Button ) )]
	public class LoadLevel : MonoBehaviour
	{
		[SerializeField] protected string _sceneName;

		void Awake()
		{
			GetComponent<Button>().onClick.AddListener( OnClick );
		}

		void OnClick()
		{
			SceneManager.Instance.LoadLevel( _sceneName );
		}
	}
}
