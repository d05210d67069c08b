// Stands in for NGUI: the content of a scroll view whose children wrap round, so a few of them stand for an endless list.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	/// <summary>The distance between two children along the scroll view's direction.</summary>
	public int itemSize = 100;

	UIScrollView mScroll;

	UIScrollView scroll
	{
		get {
			if (mScroll == null) mScroll = NGUITools.FindInParents<UIScrollView> (gameObject);
			return mScroll;
		}
	}

	bool horizontal { get { return scroll == null || scroll.movement == UIScrollView.Movement.Horizontal; } }

	void Start ()
	{
		SortBasedOnScrollMovement ();
		WrapContent ();
	}

	/// <summary>Orders the children by where they are along the scroll direction and lines them up itemSize apart.</summary>
	public void SortBasedOnScrollMovement ()
	{
		var children = new List<Transform> ();
		foreach (Transform t in transform) children.Add (t);
		if (horizontal) children.Sort ((a, b) => a.localPosition.x.CompareTo (b.localPosition.x));
		else children.Sort ((a, b) => b.localPosition.y.CompareTo (a.localPosition.y));
		for (int i = 0; i < children.Count; i++) {
			Transform t = children [i];
			t.localPosition = horizontal ? new Vector3 (i * itemSize, 0f, 0f) : new Vector3 (0f, -i * itemSize, 0f);
		}
	}

	/// <summary>Moves each child that has gone more than half the row's length from the view's middle to the other end.</summary>
	public void WrapContent ()
	{
		if (scroll == null) return;
		int count = transform.childCount;
		if (count == 0) return;
		float extents = itemSize * count * 0.5f;
		Vector4 clip = scroll.panel.localRect;
		Vector3 middle = transform.InverseTransformPoint (scroll.transform.TransformPoint (new Vector3 ((clip.x + clip.z) * 0.5f, (clip.y + clip.w) * 0.5f, 0f)));
		foreach (Transform t in transform) {
			Vector3 pos = t.localPosition;
			float distance = horizontal ? pos.x - middle.x : pos.y - middle.y;
			if (distance < -extents) distance = extents * 2f;
			else if (distance > extents) distance = -extents * 2f;
			else continue;
			if (horizontal) pos.x += distance;
			else pos.y += distance;
			t.localPosition = pos;
		}
	}
}
