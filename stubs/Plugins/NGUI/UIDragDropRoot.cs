// Stands in for NGUI: the object that dragged items are put under while they are dragged.
using UnityEngine;

public class UIDragDropRoot : MonoBehaviour
{
	/// <summary>Where dragged items go; the last enabled root, or what the code sets.</summary>
	public static Transform root;

	void OnEnable ()
	{
		root = transform;
	}

	void OnDisable ()
	{
		if (root == transform) root = null;
	}
}
