// Stands in for NGUI: the text input; it keeps its value, shows it on its label and runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>The input whose onChange list is running.</summary>
	public static UIInput current;

	public UILabel label;

	/// <summary>The most characters the value holds; 0 for no limit.</summary>
	public int characterLimit = 0;

	public List<EventDelegate> onChange = new List<EventDelegate> ();

	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set {
			if (value == null) value = "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring (0, characterLimit);
			if (label != null) label.text = value;
			if (mValue == value) return;
			mValue = value;
			Run (onChange);
		}
	}

	void Run (List<EventDelegate> list)
	{
		UIInput outer = current;
		current = this;
		try {
			EventDelegate.Execute (list);
		} finally {
			current = outer;
		}
	}
}
