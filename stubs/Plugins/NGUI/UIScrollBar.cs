// Stands in for NGUI: the scroll bar; besides its value it keeps the size of its bar, from 0 to 1.
using UnityEngine;

public class UIScrollBar : UISlider
{
	[SerializeField] float mSize = 1f;

	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01 (value); }
	}
}
