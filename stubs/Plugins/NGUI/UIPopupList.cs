// Stands in for NGUI: the pop-up list; choosing an item sets its value and runs its onChange list.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	/// <summary>The list whose onChange list is running.</summary>
	public static UIPopupList current;

	public List<string> items = new List<string> ();

	/// <summary>Whether the items are keys of the localisation table.</summary>
	public bool isLocalized = false;

	public List<EventDelegate> onChange = new List<EventDelegate> ();

	[SerializeField] string mSelectedItem;

	/// <summary>The chosen item; a new one runs onChange.</summary>
	public string value
	{
		get { return mSelectedItem; }
		set {
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			UIPopupList outer = current;
			current = this;
			try {
				EventDelegate.Execute (onChange);
			} finally {
				current = outer;
			}
		}
	}
}
