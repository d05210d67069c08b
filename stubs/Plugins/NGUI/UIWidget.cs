// Stands in for NGUI: the widget that keeps its colour, alpha, depth, size and pivot (nothing is drawn).
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public AnchorPoint leftAnchor = new AnchorPoint ();
	public AnchorPoint rightAnchor = new AnchorPoint ();
	public AnchorPoint bottomAnchor = new AnchorPoint ();
	public AnchorPoint topAnchor = new AnchorPoint ();

	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public Vector2 localSize { get { return new Vector2 (mWidth, mHeight); } }

	/// <summary>Where the pivot sits inside the rectangle: (0, 0) bottom left to (1, 1) top right.</summary>
	internal Vector2 pivotOffset { get { return PivotOffset (mPivot); } }

	/// <summary>The rectangle's edges (left, bottom, right, top) about the pivot, in local space.</summary>
	internal Vector4 localRect
	{
		get {
			Vector2 po = pivotOffset;
			float left = -po.x * mWidth, bottom = -po.y * mHeight;
			return new Vector4 (left, bottom, left + mWidth, bottom + mHeight);
		}
	}

	/// <summary>Nothing is drawn, so no widget ever has a draw call.</summary>
	public UIDrawCall drawCall { get { return null; } }

	internal static Vector2 PivotOffset (Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == Pivot.Top || pv == Pivot.Center || pv == Pivot.Bottom) v.x = 0.5f;
		else if (pv == Pivot.TopRight || pv == Pivot.Right || pv == Pivot.BottomRight) v.x = 1f;
		if (pv == Pivot.Left || pv == Pivot.Center || pv == Pivot.Right) v.y = 0.5f;
		else if (pv == Pivot.TopLeft || pv == Pivot.Top || pv == Pivot.TopRight) v.y = 1f;
		return v;
	}

	public void SetDimensions (int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>Gives the rectangle its bottom left corner at (x, y) in the parent's space and that size.</summary>
	public void SetRect (float x, float y, float width, float height)
	{
		Vector2 po = pivotOffset;
		this.width = Mathf.RoundToInt (width);
		this.height = Mathf.RoundToInt (height);
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Lerp (x, x + width, po.x);
		pos.y = Mathf.Lerp (y, y + height, po.y);
		transform.localPosition = pos;
	}

	/// <summary>Rounds the position to whole pixels; sprites and textures also take their source's size.</summary>
	public virtual void MakePixelPerfect ()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round (pos.x);
		pos.y = Mathf.Round (pos.y);
		pos.z = Mathf.Round (pos.z);
		transform.localPosition = pos;
	}

	/// <summary>Asks for the geometry to be built again; nothing is drawn, so there is nothing to rebuild.</summary>
	public virtual void MarkAsChanged ()
	{
	}

	/// <summary>Forgets the anchors' targets until they are set again.</summary>
	public void ResetAnchors ()
	{
		leftAnchor.target = null;
		rightAnchor.target = null;
		bottomAnchor.target = null;
		topAnchor.target = null;
	}

	/// <summary>Anchors all four edges to the target with no offset.</summary>
	public void SetAnchor (Transform t)
	{
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
		leftAnchor.Set (0f, 0f);
		rightAnchor.Set (1f, 0f);
		bottomAnchor.Set (0f, 0f);
		topAnchor.Set (1f, 0f);
		UpdateAnchors ();
	}

	/// <summary>Moves the anchored edges to their targets now.</summary>
	public void UpdateAnchors ()
	{
		OnAnchor ();
	}

	// The target's edges (left, bottom, right, top) in the local space of this rect's parent.
	Vector4 TargetEdges (Transform target)
	{
		UIWidget w = target.GetComponent<UIWidget> ();
		Vector4 r = w != null ? w.localRect : new Vector4 (0f, 0f, 0f, 0f);
		UIPanel p = w == null ? target.GetComponent<UIPanel> () : null;
		if (p != null) r = p.localRect;
		Vector3 min = target.TransformPoint (new Vector3 (r.x, r.y, 0f));
		Vector3 max = target.TransformPoint (new Vector3 (r.z, r.w, 0f));
		Transform parent = transform.parent;
		if (parent != null) {
			min = parent.InverseTransformPoint (min);
			max = parent.InverseTransformPoint (max);
		}
		return new Vector4 (min.x, min.y, max.x, max.y);
	}

	void OnAnchor ()
	{
		if (leftAnchor.target == null && rightAnchor.target == null && bottomAnchor.target == null && topAnchor.target == null) return;
		Vector3 pos = transform.localPosition;
		Vector4 r = localRect;
		float left = pos.x + r.x, bottom = pos.y + r.y, right = pos.x + r.z, top = pos.y + r.w;
		if (leftAnchor.target != null) {
			Vector4 t = TargetEdges (leftAnchor.target);
			left = Mathf.Lerp (t.x, t.z, leftAnchor.relative) + leftAnchor.absolute;
		}
		if (rightAnchor.target != null) {
			Vector4 t = TargetEdges (rightAnchor.target);
			right = Mathf.Lerp (t.x, t.z, rightAnchor.relative) + rightAnchor.absolute;
		}
		if (bottomAnchor.target != null) {
			Vector4 t = TargetEdges (bottomAnchor.target);
			bottom = Mathf.Lerp (t.y, t.w, bottomAnchor.relative) + bottomAnchor.absolute;
		}
		if (topAnchor.target != null) {
			Vector4 t = TargetEdges (topAnchor.target);
			top = Mathf.Lerp (t.y, t.w, topAnchor.relative) + topAnchor.absolute;
		}
		Vector2 po = pivotOffset;
		mWidth = Mathf.RoundToInt (right - left);
		mHeight = Mathf.RoundToInt (top - bottom);
		pos.x = Mathf.Lerp (left, right, po.x);
		pos.y = Mathf.Lerp (bottom, top, po.y);
		transform.localPosition = pos;
	}

	void Update ()
	{
		if (updateAnchors == AnchorUpdate.OnUpdate) OnAnchor ();
	}

	protected virtual void OnEnable ()
	{
		if (updateAnchors == AnchorUpdate.OnEnable) OnAnchor ();
	}

	protected virtual void Start ()
	{
		OnAnchor ();
	}
}
