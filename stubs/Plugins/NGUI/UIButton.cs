// Stands in for NGUI: the button; a click runs its onClick list when the button is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate> ();

	[SerializeField] string mNormalSprite;
	UISprite mSprite;
	bool mEnabled = true;

	/// <summary>
	/// Whether the button takes clicks: its collider is on (with no collider, it was not disabled). A disabled one
	/// shows its disabled colour and turns off its collider.
	/// </summary>
	public bool isEnabled
	{
		get {
			Collider col = GetComponent<Collider> ();
			return enabled && (col != null ? col.enabled : mEnabled);
		}
		set {
			if (isEnabled == value) return;
			mEnabled = value;
			Collider col = GetComponent<Collider> ();
			if (col != null) col.enabled = value;
			ShowColor (value ? defaultColor : disabledColor);
		}
	}

	/// <summary>The sprite shown in the normal state; setting it changes the sprite of the button's widget.</summary>
	public string normalSprite
	{
		get {
			if (!mInitDone) OnInit ();
			return mNormalSprite;
		}
		set {
			if (!mInitDone) OnInit ();
			mNormalSprite = value;
			if (mSprite != null) mSprite.spriteName = value;
		}
	}

	protected override void OnInit ()
	{
		base.OnInit ();
		mSprite = mWidget as UISprite;
		if (mSprite != null && mNormalSprite == null) mNormalSprite = mSprite.spriteName;
	}

	protected virtual void OnClick ()
	{
		if (isEnabled) EventDelegate.Execute (onClick);
	}
}
