// Stands in for NGUI (its list panel add-on): a scroll view that makes one item from its template per entry of a list.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIDraggablePanel2 : UIScrollView
{
	/// <summary>The object each item is copied from.</summary>
	public GameObject TemplatePrefab;

	readonly List<UIListItem> mItems = new List<UIListItem> ();

	/// <summary>
	/// Makes 'count' items in place of the earlier ones, laid out in cells the size of the template from the clip
	/// region's top left; for each, calls onCreate and then onUpdate with the item and its index, and at the end
	/// onFinished.
	/// </summary>
	public void Init (int count, Action<UIListItem, int> onCreate, Action<UIListItem, int> onUpdate, Action onFinished)
	{
		foreach (UIListItem old in mItems) if (old.Target != null) NGUITools.Destroy (old.Target);
		mItems.Clear ();
		Vector2 cell = new Vector2 (100f, 100f);
		if (TemplatePrefab != null) {
			Bounds tb = NGUIMath.CalculateRelativeWidgetBounds (TemplatePrefab.transform);
			if (tb.size.x > 0f) cell.x = tb.size.x;
			if (tb.size.y > 0f) cell.y = tb.size.y;
		}
		Vector4 clip = panel.localRect;
		bool vertical = movement == Movement.Vertical;
		int perLine = Mathf.Max (1, Mathf.FloorToInt (vertical ? (clip.z - clip.x) / cell.x : (clip.w - clip.y) / cell.y));
		for (int i = 0; i < count; i++) {
			GameObject go = TemplatePrefab != null ? NGUITools.AddChild (gameObject, TemplatePrefab) : NGUITools.AddChild (gameObject);
			go.SetActive (true);
			int along = i / perLine, across = i % perLine;
			int col = vertical ? across : along, row = vertical ? along : across;
			go.transform.localPosition = new Vector3 (clip.x + cell.x * (col + 0.5f), clip.w - cell.y * (row + 0.5f), 0f);
			var item = new UIListItem { Target = go };
			mItems.Add (item);
			if (onCreate != null) onCreate (item, i);
			if (onUpdate != null) onUpdate (item, i);
		}
		if (onFinished != null) onFinished ();
	}
}

/// <summary>One item of a UIDraggablePanel2: the object that shows it.</summary>
public class UIListItem
{
	public GameObject Target;
}
