// Stands in for NGUI: the tween of an object's local rotation, by Euler angles.
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate (float factor, bool isFinished)
	{
		value = Quaternion.Euler (from * (1f - factor) + to * factor);
	}

	public static TweenRotation Begin (GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation> (go, duration);
		comp.from = comp.value.eulerAngles;
		comp.to = rot.eulerAngles;
		if (duration <= 0f) {
			comp.OnUpdate (1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
