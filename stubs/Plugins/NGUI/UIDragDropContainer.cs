// Stands in for NGUI: the place where dragged items can be dropped.
using UnityEngine;

public class UIDragDropContainer : MonoBehaviour
{
	/// <summary>The object that dropped items go under: the container itself when not set.</summary>
	public Transform reparentTarget;
}
