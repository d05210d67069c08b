// Stands in for NGUI: the maths helpers for widget bounds, screen-to-interface positions and springs.
using System;
using UnityEngine;

public static class NGUIMath
{
	/// <summary>The bounds of the widgets under the transform, in its own local space.</summary>
	public static Bounds CalculateRelativeWidgetBounds (Transform trans)
	{
		return CalculateRelativeWidgetBounds (trans, trans);
	}

	/// <summary>The bounds of the active widgets under 'content', in the local space of 'relativeTo'.</summary>
	public static Bounds CalculateRelativeWidgetBounds (Transform relativeTo, Transform content)
	{
		bool any = false;
		var b = new Bounds (Vector3.zero, Vector3.zero);
		if (content == null || relativeTo == null) return b;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget> ()) {
			if (!w.enabled) continue;
			Vector4 r = w.localRect;
			Transform t = w.transform;
			foreach (Vector3 corner in new [] { new Vector3 (r.x, r.y, 0f), new Vector3 (r.x, r.w, 0f), new Vector3 (r.z, r.y, 0f), new Vector3 (r.z, r.w, 0f) }) {
				Vector3 p = relativeTo.InverseTransformPoint (t.TransformPoint (corner));
				if (!any) {
					b = new Bounds (p, Vector3.zero);
					any = true;
				} else {
					b.Encapsulate (p);
				}
			}
		}
		return b;
	}

	/// <summary>
	/// Turns a screen position into the local space of the transform's parent. The interface root sits at the
	/// screen's centre and one screen pixel is the root's pixel size.
	/// </summary>
	public static Vector3 ScreenToParentPixels (Vector2 pos, Transform relativeTo)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot> (relativeTo);
		Vector2 half = NGUITools.screenSize * 0.5f;
		Vector3 p = new Vector3 (pos.x - half.x, pos.y - half.y, 0f);
		if (root == null) return p;
		p *= root.pixelSizeAdjustment;
		Transform parent = relativeTo.parent;
		return parent != null ? parent.InverseTransformPoint (root.transform.TransformPoint (p)) : root.transform.TransformPoint (p);
	}

	/// <summary>
	/// Slows a velocity (in units per 1/60 second) that decays at the given rate per second, and gives back
	/// how far it carries over deltaTime.
	/// </summary>
	public static Vector3 SpringDampen (ref Vector3 velocity, float strength, float deltaTime)
	{
		float decay = (float)Math.Exp (-strength * deltaTime);
		Vector3 moved = velocity * ((1f - decay) / strength * 60f);
		velocity *= decay;
		return moved;
	}

	public static Vector2 SpringDampen (ref Vector2 velocity, float strength, float deltaTime)
	{
		Vector3 v = velocity;
		Vector3 moved = SpringDampen (ref v, strength, deltaTime);
		velocity = v;
		return moved;
	}

	/// <summary>Moves a part of the way from one point to another, more of it the stronger the spring.</summary>
	internal static Vector3 SpringLerp (Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return Vector3.Lerp (from, to, 1f - (float)Math.Exp (-strength * deltaTime));
	}
}
