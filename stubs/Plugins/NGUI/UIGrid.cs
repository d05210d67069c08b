// Stands in for NGUI: the grid; Reposition places its children in cells, row by row, in order.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
		Custom,
	}

	public Sorting sorting = Sorting.None;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>Cells in a row before the next row starts; 0 for one row.</summary>
	public int maxPerLine = 0;

	/// <summary>Which point of the cells' block sits at the grid's origin.</summary>
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;

	/// <summary>Set to place the children again at the next frame.</summary>
	public bool repositionNow = false;

	protected virtual void Start ()
	{
		Reposition ();
	}

	void Update ()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition ();
	}

	/// <summary>The children in the order of the grid's sorting.</summary>
	public BetterList<Transform> GetChildList ()
	{
		var children = new List<Transform> ();
		foreach (Transform t in transform) children.Add (t);
		if (sorting == Sorting.Alphabetic) children.Sort ((a, b) => string.CompareOrdinal (a.name, b.name));
		else if (sorting == Sorting.Horizontal) children.Sort ((a, b) => a.localPosition.x.CompareTo (b.localPosition.x));
		else if (sorting == Sorting.Vertical) children.Sort ((a, b) => b.localPosition.y.CompareTo (a.localPosition.y));
		var list = new BetterList<Transform> ();
		foreach (Transform t in children) list.Add (t);
		return list;
	}

	public Transform GetChild (int index)
	{
		BetterList<Transform> list = GetChildList ();
		return index >= 0 && index < list.size ? list.buffer [index] : null;
	}

	public int GetIndex (Transform trans)
	{
		BetterList<Transform> list = GetChildList ();
		for (int i = 0; i < list.size; i++) if (list.buffer [i] == trans) return i;
		return -1;
	}

	/// <summary>Puts the object under the grid and places the children again.</summary>
	public void AddChild (Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		Reposition ();
	}

	/// <summary>Places the children cell by cell, left to right and then down, with the block placed by the pivot.</summary>
	public void Reposition ()
	{
		BetterList<Transform> list = GetChildList ();
		if (list.size == 0) return;
		int cols = maxPerLine > 0 ? Mathf.Min (maxPerLine, list.size) : list.size;
		int rows = (list.size + cols - 1) / cols;
		Vector2 po = UIWidget.PivotOffset (pivot);
		float fx = Mathf.Lerp (0f, (cols - 1) * cellWidth, po.x);
		float fy = Mathf.Lerp (-(rows - 1) * cellHeight, 0f, po.y);
		for (int i = 0; i < list.size; i++) {
			Transform t = list.buffer [i];
			Vector3 pos = t.localPosition;
			pos.x = cellWidth * (i % cols) - fx;
			pos.y = -cellHeight * (i / cols) - fy;
			t.localPosition = pos;
		}
	}
}
