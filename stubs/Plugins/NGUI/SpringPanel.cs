// Stands in for NGUI: the spring that moves a scroll view's content to a target position, frame by frame.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished ();

	/// <summary>The local position the content moves to.</summary>
	public Vector3 target = Vector3.zero;
	float strength = 10f;
	public OnFinished onFinished;

	void Update ()
	{
		UIPanel panel = GetComponent<UIPanel> ();
		UIScrollView sv = GetComponent<UIScrollView> ();
		Vector3 before = transform.localPosition;
		Vector3 after = NGUIMath.SpringLerp (before, target, strength, RealTime.deltaTime);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		Vector3 offset = after - before;
		transform.localPosition = after;
		if (panel != null) panel.clipOffset = panel.clipOffset - new Vector2 (offset.x, offset.y);
		if (sv != null) sv.UpdateScrollbars ();
		if (done) {
			enabled = false;
			if (onFinished != null) onFinished ();
		}
	}

	/// <summary>Starts the spring on the object (added if missing) towards the local position.</summary>
	public static SpringPanel Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = NGUITools.AddMissingComponent<SpringPanel> (go);
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
