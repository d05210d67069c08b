// Stands in for NGUI: the tween of a sprite's fill amount.
using UnityEngine;

public class TweenSpriteFill : UITweener
{
	[Range (0f, 1f)] public float from = 1f;
	[Range (0f, 1f)] public float to = 1f;

	UIBasicSprite mSprite;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		if (mSprite == null) mSprite = GetComponent<UIBasicSprite> ();
		if (mSprite != null) mSprite.fillAmount = Mathf.Lerp (from, to, factor);
	}
}
