// Stands in for NGUI: the table; Reposition places its active children side by side, each as wide and tall as its widgets.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	/// <summary>Children in a row before the next row starts; 0 for one row.</summary>
	[SerializeField] int columns = 0;
	[SerializeField] Vector2 padding = Vector2.zero;

	/// <summary>Set to place the children again at the next frame.</summary>
	public bool repositionNow = false;

	void Start ()
	{
		Reposition ();
	}

	void Update ()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition ();
	}

	/// <summary>Places the active children in order, left to right and then down; each column is as wide as its widest child.</summary>
	public void Reposition ()
	{
		var children = new List<Transform> ();
		foreach (Transform t in transform) if (t.gameObject.activeSelf) children.Add (t);
		if (children.Count == 0) return;
		int cols = columns > 0 ? Mathf.Min (columns, children.Count) : children.Count;
		var bounds = new Bounds [children.Count];
		var colWidth = new float [cols];
		var rowHeight = new float [(children.Count + cols - 1) / cols];
		for (int i = 0; i < children.Count; i++) {
			bounds [i] = NGUIMath.CalculateRelativeWidgetBounds (children [i]);
			colWidth [i % cols] = Mathf.Max (colWidth [i % cols], bounds [i].size.x);
			rowHeight [i / cols] = Mathf.Max (rowHeight [i / cols], bounds [i].size.y);
		}
		float y = 0f;
		for (int row = 0; row < rowHeight.Length; row++) {
			float x = 0f;
			for (int col = 0; col < cols; col++) {
				int i = row * cols + col;
				if (i >= children.Count) break;
				Vector3 pos = children [i].localPosition;
				pos.x = x + padding.x - bounds [i].min.x;
				pos.y = y - padding.y - bounds [i].max.y;
				children [i].localPosition = pos;
				x += colWidth [col] + padding.x * 2f;
			}
			y -= rowHeight [row] + padding.y * 2f;
		}
	}
}
