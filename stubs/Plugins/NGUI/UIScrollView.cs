// Stands in for NGUI: the scroll view; it moves its content against its panel's clip region and keeps it within bounds.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public delegate void OnDragNotification ();

	public Movement movement = Movement.Horizontal;

	/// <summary>How far the content keeps going after a drag.</summary>
	public float momentumAmount = 35f;

	public UIProgressBar verticalScrollBar;

	public OnDragNotification onDragFinished;

	UIPanel mPanel;
	bool mPressed;
	bool mDragging;

	/// <summary>The scroll view's panel (one is added if the object has none, as NGUI requires one).</summary>
	public UIPanel panel
	{
		get {
			if (mPanel == null) mPanel = NGUITools.AddMissingComponent<UIPanel> (gameObject);
			return mPanel;
		}
	}

	public bool isDragging { get { return mPressed && mDragging; } }

	bool canMoveHorizontally { get { return movement != Movement.Vertical; } }

	bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	// The content's bounds in the scroll view's own space.
	Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds (transform, transform); } }

	/// <summary>Moves the content by the offset; the clip region stays where it is on the screen.</summary>
	public void MoveRelative (Vector3 relative)
	{
		transform.localPosition += relative;
		panel.clipOffset = panel.clipOffset - new Vector2 (relative.x, relative.y);
		UpdateScrollbars ();
	}

	/// <summary>
	/// Shows the part of the content at (x, y): (0, 0) puts its top left corner at the clip region's, (1, 1) its
	/// bottom right corner at the region's.
	/// </summary>
	public void SetDragAmount (float x, float y, bool updateScrollbars)
	{
		Bounds b = bounds;
		if (b.size.x == 0f && b.size.y == 0f) return;
		Vector4 clip = panel.localRect;
		float cw = clip.z - clip.x, ch = clip.w - clip.y;
		Vector3 rel = Vector3.zero;
		if (canMoveHorizontally) rel.x = clip.x - Mathf.Lerp (b.min.x, b.max.x - cw, x);
		if (canMoveVertically) rel.y = clip.w - Mathf.Lerp (b.max.y, b.min.y + ch, y);
		transform.localPosition += rel;
		panel.clipOffset = panel.clipOffset - new Vector2 (rel.x, rel.y);
		if (updateScrollbars) UpdateScrollbars ();
	}

	/// <summary>Goes back to the top left of the content.</summary>
	public void ResetPosition ()
	{
		SetDragAmount (0f, 0f, true);
	}

	/// <summary>Moves the content to where the scroll bar says.</summary>
	public void UpdatePosition ()
	{
		if (verticalScrollBar != null) SetDragAmount (0f, verticalScrollBar.value, false);
	}

	/// <summary>
	/// Brings content that has left the clip region back to its edges (content smaller than the region goes to its
	/// top left), at once or by a spring; gives whether it had to move.
	/// </summary>
	public bool RestrictWithinBounds (bool instant)
	{
		Bounds b = bounds;
		if (b.size.x == 0f && b.size.y == 0f) return false;
		Vector4 clip = panel.localRect;
		Vector3 rel = Vector3.zero;
		if (canMoveHorizontally) {
			if (b.size.x <= clip.z - clip.x || b.min.x > clip.x) rel.x = clip.x - b.min.x;
			else if (b.max.x < clip.z) rel.x = clip.z - b.max.x;
		}
		if (canMoveVertically) {
			if (b.size.y <= clip.w - clip.y || b.max.y < clip.w) rel.y = clip.w - b.max.y;
			else if (b.min.y > clip.y) rel.y = clip.y - b.min.y;
		}
		if (rel.sqrMagnitude < 0.01f) return false;
		if (instant) MoveRelative (rel);
		else SpringPanel.Begin (gameObject, transform.localPosition + rel, 13f);
		return true;
	}

	// Puts the scroll bar at the part of the content that shows; a scroll bar's bar takes the shown share.
	internal void UpdateScrollbars ()
	{
		if (verticalScrollBar == null) return;
		Bounds b = bounds;
		Vector4 clip = panel.localRect;
		float ch = clip.w - clip.y;
		float hidden = b.size.y - ch;
		UIScrollBar sb = verticalScrollBar as UIScrollBar;
		if (sb != null) sb.barSize = b.size.y > 0f ? Mathf.Clamp01 (ch / b.size.y) : 1f;
		verticalScrollBar.value = hidden > 0f ? Mathf.Clamp01 ((b.max.y - clip.w) / hidden) : 0f;
	}

	// A press on the content starts a drag; letting go ends it, brings the content back within bounds and tells onDragFinished.
	internal void Press (bool pressed)
	{
		if (pressed) {
			mPressed = true;
			mDragging = false;
			SpringPanel sp = GetComponent<SpringPanel> ();
			if (sp != null) sp.enabled = false;
			return;
		}
		bool dragged = mPressed && mDragging;
		mPressed = false;
		mDragging = false;
		if (!dragged) return;
		RestrictWithinBounds (false);
		if (onDragFinished != null) onDragFinished ();
	}

	// Moves the content with the touch, along the axes the scroll view allows.
	internal void Drag (Vector2 delta)
	{
		if (!mPressed) return;
		mDragging = true;
		Vector3 rel = Vector3.zero;
		if (canMoveHorizontally) rel.x = delta.x;
		if (canMoveVertically) rel.y = delta.y;
		MoveRelative (rel);
	}
}
