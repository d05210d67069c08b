// Stands in for NGUI: the tween of a widget's width.
using UnityEngine;

public class TweenWidth : UITweener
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
		get { return widget.width; }
		set { widget.width = value; }
	}

	protected override void OnUpdate (float factor, bool isFinished)
	{
		value = Mathf.RoundToInt (from * (1f - factor) + to * factor);
	}
}
