// Stands in for NGUI: the base of sprite and texture widgets, with their fill settings.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
		Advanced,
	}

	public enum FillDirection
	{
		Horizontal,
		Vertical,
		Radial90,
		Radial180,
		Radial360,
	}

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
	[SerializeField] protected float mFillAmount = 1f;

	public Type type
	{
		get { return mType; }
		set { mType = value; }
	}

	public FillDirection fillDirection
	{
		get { return mFillDirection; }
		set { mFillDirection = value; }
	}

	/// <summary>How much of a filled sprite shows, from 0 to 1.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01 (value); }
	}
}
