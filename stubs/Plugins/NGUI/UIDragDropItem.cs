// Stands in for NGUI: the item that can be dragged (or a copy of it) and dropped into a container.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction
	{
		None,
		Horizontal,
		Vertical,
		PressAndHold,
	}

	/// <summary>The condition for a drag to start.</summary>
	public Restriction restriction = Restriction.None;

	/// <summary>Whether a copy is dragged and the item stays where it is.</summary>
	public bool cloneOnDrag = false;

	[HideInInspector] public float pressAndHoldDelay = 1f;

	protected Transform mTrans;
	protected Transform mParent;
	protected Collider mCollider;
	protected UIButton mButton;
	protected UIRoot mRoot;
	protected UIGrid mGrid;
	protected UITable mTable;
	protected UIDragScrollView mDragScrollView;
	protected float mPressTime = 0f;

	/// <summary>The touch that drags the item; int.MinValue while none does.</summary>
	protected int mTouchID = int.MinValue;

	protected virtual void Start ()
	{
		mTrans = transform;
		mCollider = GetComponent<Collider> ();
		mButton = GetComponent<UIButton> ();
		mDragScrollView = GetComponent<UIDragScrollView> ();
	}

	void OnPress (bool isPressed)
	{
		if (isPressed) mPressTime = RealTime.time;
	}

	/// <summary>Starts the drag when the restriction allows it: of the item, or of a copy when cloneOnDrag is set.</summary>
	protected virtual void OnDragStart ()
	{
		if (!enabled || mTouchID != int.MinValue) return;
		if (restriction != Restriction.None) {
			Vector2 delta = UICamera.currentTouch != null ? UICamera.currentTouch.totalDelta : Vector2.zero;
			if (restriction == Restriction.Horizontal && Mathf.Abs (delta.x) < Mathf.Abs (delta.y)) return;
			if (restriction == Restriction.Vertical && Mathf.Abs (delta.x) > Mathf.Abs (delta.y)) return;
			if (restriction == Restriction.PressAndHold && mPressTime + pressAndHoldDelay > RealTime.time) return;
		}
		if (cloneOnDrag) {
			GameObject clone = NGUITools.AddChild (transform.parent.gameObject, gameObject);
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;
			clone.transform.localScale = transform.localScale;
			if (UICamera.currentTouch != null) UICamera.currentTouch.dragged = clone;
			UIDragDropItem item = clone.GetComponent<UIDragDropItem> ();
			item.cloneOnDrag = false;
			item.Start ();
			item.OnDragDropStart ();
		} else {
			OnDragDropStart ();
		}
	}

	void OnDrag (Vector2 delta)
	{
		if (!enabled || mTouchID != UICamera.currentTouchID) return;
		OnDragDropMove ((Vector3)delta * (mRoot != null ? mRoot.pixelSizeAdjustment : 1f));
	}

	void OnDragEnd ()
	{
		if (!enabled || mTouchID != UICamera.currentTouchID) return;
		OnDragDropRelease (UICamera.hoveredObject);
	}

	/// <summary>Takes the item out of its grid or table, under the drag root, with its input off while it moves.</summary>
	protected virtual void OnDragDropStart ()
	{
		if (mDragScrollView != null) mDragScrollView.enabled = false;
		if (mButton != null) mButton.isEnabled = false;
		else if (mCollider != null) mCollider.enabled = false;
		mTouchID = UICamera.currentTouchID;
		mParent = mTrans.parent;
		mRoot = NGUITools.FindInParents<UIRoot> (mParent);
		mGrid = NGUITools.FindInParents<UIGrid> (mParent);
		mTable = NGUITools.FindInParents<UITable> (mParent);
		if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;
		Vector3 pos = mTrans.localPosition;
		pos.z = 0f;
		mTrans.localPosition = pos;
		NGUITools.MarkParentAsChanged (gameObject);
		if (mTable != null) mTable.repositionNow = true;
		if (mGrid != null) mGrid.repositionNow = true;
	}

	protected virtual void OnDragDropMove (Vector3 delta)
	{
		mTrans.localPosition += delta;
	}

	/// <summary>Drops the item into the container under the touch, or puts it back where it came from.</summary>
	protected virtual void OnDragDropRelease (GameObject surface)
	{
		mTouchID = int.MinValue;
		if (mButton != null) mButton.isEnabled = true;
		else if (mCollider != null) mCollider.enabled = true;
		UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer> (surface) : null;
		if (container != null) {
			mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
			Vector3 pos = mTrans.localPosition;
			pos.z = 0f;
			mTrans.localPosition = pos;
		} else {
			mTrans.parent = mParent;
		}
		mParent = mTrans.parent;
		mGrid = NGUITools.FindInParents<UIGrid> (mParent);
		mTable = NGUITools.FindInParents<UITable> (mParent);
		if (mDragScrollView != null) mDragScrollView.enabled = true;
		NGUITools.MarkParentAsChanged (gameObject);
		if (mTable != null) mTable.repositionNow = true;
		if (mGrid != null) mGrid.repositionNow = true;
	}
}
