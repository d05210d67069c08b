// Stands in for NGUI: the progress bar; it keeps its value from 0 to 1 and runs onChange when the value changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate> ();

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set {
			float v = Mathf.Clamp01 (value);
			if (mValue == v) return;
			mValue = v;
			EventDelegate.Execute (onChange);
		}
	}

	/// <summary>The alpha of the bar's widgets (its own and its children's).</summary>
	public float alpha
	{
		get {
			UIWidget w = GetComponentInChildren<UIWidget> ();
			return w != null ? w.alpha : 1f;
		}
		set {
			foreach (UIWidget w in GetComponentsInChildren<UIWidget> ()) w.alpha = value;
		}
	}

	/// <summary>Shows the value on the bar now; nothing is drawn, so there is nothing to show.</summary>
	public void ForceUpdate ()
	{
	}
}
