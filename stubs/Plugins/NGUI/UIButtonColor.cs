// Stands in for NGUI: the colours that a button's widget takes when it is normal, pressed or disabled.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	/// <summary>The object whose widget takes the colours: the button's own object when not set.</summary>
	public GameObject tweenTarget;
	public Color pressed = new Color (183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	protected Color mDefaultColor;
	protected UIWidget mWidget;
	protected bool mInitDone;

	/// <summary>The widget's colour in the normal state (read from the widget the first time).</summary>
	public Color defaultColor
	{
		get {
			if (!mInitDone) OnInit ();
			return mDefaultColor;
		}
		set {
			if (!mInitDone) OnInit ();
			mDefaultColor = value;
		}
	}

	protected virtual void OnInit ()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget> ();
		mDefaultColor = mWidget != null ? mWidget.color : Color.white;
	}

	protected virtual void Awake ()
	{
		if (!mInitDone) OnInit ();
	}

	// Gives the widget the colour of the state.
	protected void ShowColor (Color c)
	{
		if (!mInitDone) OnInit ();
		if (mWidget == null) mWidget = tweenTarget.GetComponent<UIWidget> ();
		if (mWidget != null) mWidget.color = c;
	}
}
