// Stands in for NGUI: the scroll view helper that brings the child nearest the middle (or a chosen one) to the middle.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback (GameObject centeredObject);

	const float springStrength = 8f;

	public SpringPanel.OnFinished onFinished;
	public OnCenterCallback onCenter;

	GameObject mCenteredObject;

	/// <summary>The child last brought to the middle.</summary>
	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable ()
	{
		Recenter ();
	}

	/// <summary>Brings the active child nearest the middle of the clip region to the middle.</summary>
	public void Recenter ()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView> (gameObject);
		if (sv == null) return;
		Vector3 middle = Middle (sv);
		Transform closest = null;
		float best = float.MaxValue;
		foreach (Transform child in transform) {
			if (!child.gameObject.activeInHierarchy) continue;
			float d = (child.position - middle).sqrMagnitude;
			if (d < best) {
				best = d;
				closest = child;
			}
		}
		if (closest != null) CenterOn (closest, sv, middle);
	}

	/// <summary>Brings the child to the middle of the clip region by a spring on the scroll view.</summary>
	public void CenterOn (Transform target)
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView> (gameObject);
		if (sv == null || target == null) return;
		CenterOn (target, sv, Middle (sv));
	}

	// The middle of the clip region, in world space.
	static Vector3 Middle (UIScrollView sv)
	{
		Vector4 clip = sv.panel.localRect;
		return sv.transform.TransformPoint (new Vector3 ((clip.x + clip.z) * 0.5f, (clip.y + clip.w) * 0.5f, 0f));
	}

	void CenterOn (Transform target, UIScrollView sv, Vector3 middle)
	{
		Transform panelTrans = sv.transform;
		Vector3 offset = panelTrans.InverseTransformPoint (target.position) - panelTrans.InverseTransformPoint (middle);
		if (sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		if (sv.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		offset.z = 0f;
		mCenteredObject = target.gameObject;
		SpringPanel.Begin (sv.gameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
		if (onCenter != null) onCenter (mCenteredObject);
	}
}
