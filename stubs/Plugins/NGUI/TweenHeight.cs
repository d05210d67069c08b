// Stands in for NGUI: the tween of a widget's height.
using UnityEngine;

public class TweenHeight : UITweener
{
	public int from = 100;
	public int to = 100;

	UIWidget mWidget;

	UIWidget widget
	{
		get {
			if (mWidget == null) mWidget = GetComponent<UIWidget> ();
			return mWidget;
		}
	}

	public int value
	{
		get { return widget.height; }
		set { widget.height = value; }
	}

	protected override void OnUpdate (float factor, bool isFinished)
	{
		value = Mathf.RoundToInt (from * (1f - factor) + to * factor);
	}
}
