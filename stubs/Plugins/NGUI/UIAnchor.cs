// Stands in for NGUI: puts its object at a side of a container widget or panel (or of the screen), once each time it is enabled.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	/// <summary>The camera that shows the anchored object (nothing is drawn, so it is only kept).</summary>
	public Camera uiCamera;

	/// <summary>The widget or panel anchored to; the screen when not set.</summary>
	public GameObject container;

	public Side side = Side.Center;

	/// <summary>Pixels added to the side's position.</summary>
	public Vector2 pixelOffset = Vector2.zero;

	void Update ()
	{
		Vector3 min, max;
		ContainerRect (out min, out max);
		float fx = side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft ? 0f : side == Side.TopRight || side == Side.Right || side == Side.BottomRight ? 1f : 0.5f;
		float fy = side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight ? 0f : side == Side.TopLeft || side == Side.Top || side == Side.TopRight ? 1f : 0.5f;
		Vector3 pos = new Vector3 (Mathf.Lerp (min.x, max.x, fx) + pixelOffset.x, Mathf.Lerp (min.y, max.y, fy) + pixelOffset.y, transform.localPosition.z);
		Transform parent = transform.parent;
		Vector3 local = parent != null ? parent.InverseTransformPoint (pos) : pos;
		local.z = transform.localPosition.z;
		transform.localPosition = local;
		enabled = false;
	}

	// The container's corners in world space; the screen's, about the interface root, when there is no container.
	void ContainerRect (out Vector3 min, out Vector3 max)
	{
		Vector4 r;
		Transform t;
		UIWidget w = container != null ? container.GetComponent<UIWidget> () : null;
		UIPanel p = container != null && w == null ? container.GetComponent<UIPanel> () : null;
		if (w != null) {
			r = w.localRect;
			t = w.transform;
		} else if (p != null) {
			r = p.localRect;
			t = p.transform;
		} else {
			UIRoot root = NGUITools.FindInParents<UIRoot> (gameObject);
			t = root != null ? root.transform : null;
			Vector2 half = NGUITools.screenSize * (root != null ? root.pixelSizeAdjustment : 1f) * 0.5f;
			r = new Vector4 (-half.x, -half.y, half.x, half.y);
		}
		min = new Vector3 (r.x, r.y, 0f);
		max = new Vector3 (r.z, r.w, 0f);
		if (t != null) {
			min = t.TransformPoint (min);
			max = t.TransformPoint (max);
		}
	}
}
