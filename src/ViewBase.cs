using UnityEngine;

/// <summary>
/// Base for the views of a scene: gives them the scene's controller.
/// </summary>
public abstract class ViewBase<TController> : MonoBehaviour where TController : MonoBehaviour
{
	private TController _controller;

	protected TController Controller
	{
		get
		{
			if (_controller == null)
			{
				_controller = FindObjectOfType<TController> ();
			}
			return _controller;
		}
	}
}
