// Stands in for NGUI: the tween of a widget's colour.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		if (mWidget == null) mWidget = GetComponent<UIWidget> ();
		if (mWidget != null) mWidget.color = Color.Lerp (from, to, factor);
	}
}
