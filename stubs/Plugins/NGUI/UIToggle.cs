// Stands in for NGUI: the check box; a click flips its value and a change runs its onChange list.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	/// <summary>The value the toggle takes when it starts.</summary>
	public bool startsActive = false;

	public List<EventDelegate> onChange = new List<EventDelegate> ();

	bool mIsActive = true;
	bool mStarted = false;

	/// <summary>Whether it is checked; before the toggle starts, setting it sets the value it starts with.</summary>
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set {
			if (!mStarted) startsActive = value;
			else Set (value);
		}
	}

	void Start ()
	{
		mIsActive = !startsActive;
		mStarted = true;
		Set (startsActive);
	}

	void OnClick ()
	{
		if (enabled) value = !value;
	}

	void Set (bool state)
	{
		if (mIsActive == state) return;
		mIsActive = state;
		EventDelegate.Execute (onChange);
	}
}
