// Stands in for NGUI: the panel that groups widgets; it keeps its alpha, depth and clip region (nothing is drawn).
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	/// <summary>The enabled panels, lowest depth first.</summary>
	public static List<UIPanel> list = new List<UIPanel> ();

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] int mSortingOrder = 0;
	[SerializeField] Vector4 mClipRange = new Vector4 (0f, 0f, 0f, 0f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01 (value); }
	}

	public int depth
	{
		get { return mDepth; }
		set {
			mDepth = value;
			list.Sort ((a, b) => a.mDepth.CompareTo (b.mDepth));
		}
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	/// <summary>The clip region: centre (x, y) and size (z, w).</summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	bool clipped { get { return mClipRange.z > 0f && mClipRange.w > 0f; } }

	/// <summary>The clip region's width, or the screen's width in the interface's units where the panel does not clip.</summary>
	public float width { get { return clipped ? mClipRange.z : ViewSize ().x; } }

	public float height { get { return clipped ? mClipRange.w : ViewSize ().y; } }

	Vector2 ViewSize ()
	{
		UIRoot root = NGUITools.FindInParents<UIRoot> (gameObject);
		return NGUITools.screenSize * (root != null ? root.pixelSizeAdjustment : 1f);
	}

	// The region's edges (left, bottom, right, top) in the panel's local space.
	internal Vector4 localRect
	{
		get {
			float w = width, h = height;
			float cx = clipped ? mClipRange.x + mClipOffset.x : 0f;
			float cy = clipped ? mClipRange.y + mClipOffset.y : 0f;
			return new Vector4 (cx - w * 0.5f, cy - h * 0.5f, cx + w * 0.5f, cy + h * 0.5f);
		}
	}

	/// <summary>Makes the clip region the rectangle with its bottom left corner at (x, y) and that size.</summary>
	public void SetRect (float x, float y, float width, float height)
	{
		mClipRange = new Vector4 (x + width * 0.5f, y + height * 0.5f, width, height);
	}

	/// <summary>Asks for the draw calls to be built again; nothing is drawn, so there is nothing to rebuild.</summary>
	public void SetDirty ()
	{
	}

	void OnEnable ()
	{
		list.Add (this);
		list.Sort ((a, b) => a.mDepth.CompareTo (b.mDepth));
	}

	void OnDisable ()
	{
		list.Remove (this);
	}
}
