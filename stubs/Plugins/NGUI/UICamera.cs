// Stands in for NGUI: the camera that turns touches into events; with no screen here, the code or a test fills in the touch and sends the events.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>One touch (or the mouse): where it is, how far it has moved and what it pressed and drags.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject dragged;
		public bool dragStarted;
	}

	/// <summary>The touch whose event is being sent; null between events.</summary>
	public static MouseOrTouch currentTouch;

	/// <summary>Its id: -1 for the left mouse button, 0 and up for fingers.</summary>
	public static int currentTouchID = -1;

	/// <summary>The object that gets the events that hit nothing.</summary>
	public static GameObject fallThrough;

	/// <summary>The object under the touch.</summary>
	public static GameObject hoveredObject;

	/// <summary>What the last ray hit.</summary>
	public static RaycastHit lastHit;
}
