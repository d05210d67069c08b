// Stands in for NGUI: the part of the content that passes its presses and drags on to its scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	UIScrollView mScroll;

	UIScrollView target
	{
		get {
			if (mScroll == null) mScroll = NGUITools.FindInParents<UIScrollView> (gameObject);
			return mScroll;
		}
	}

	void OnPress (bool pressed)
	{
		if (enabled && target != null) target.Press (pressed);
	}

	void OnDrag (Vector2 delta)
	{
		if (enabled && target != null) target.Drag (delta);
	}
}
