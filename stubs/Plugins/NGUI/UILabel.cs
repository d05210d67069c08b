// Stands in for NGUI: the text widget; it keeps its text and, when set to resize, takes the size of the text.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	[SerializeField] int mSpacingX = 0;
	[SerializeField] int mSpacingY = 0;

	public string text
	{
		get { return mText; }
		set {
			mText = value ?? "";
			Resize ();
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set {
			mFontSize = value;
			Resize ();
		}
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set {
			mOverflow = value;
			Resize ();
		}
	}

	public NGUIText.Alignment alignment
	{
		get { return mAlignment; }
		set { mAlignment = value; }
	}

	public int spacingX
	{
		get { return mSpacingX; }
		set {
			mSpacingX = value;
			Resize ();
		}
	}

	public int spacingY
	{
		get { return mSpacingY; }
		set {
			mSpacingY = value;
			Resize ();
		}
	}

	/// <summary>Gives the label the printed size of its text.</summary>
	public override void MakePixelPerfect ()
	{
		Vector2 size = NGUIText.CalculatePrintedSize (mText, mFontSize, mSpacingX, mSpacingY);
		mWidth = Mathf.Max (2, Mathf.CeilToInt (size.x));
		mHeight = Mathf.Max (2, Mathf.CeilToInt (size.y));
		base.MakePixelPerfect ();
	}

	// A label that resizes freely takes the width and height of its text; one that resizes its height keeps its width.
	void Resize ()
	{
		if (mOverflow == Overflow.ResizeFreely) {
			Vector2 size = NGUIText.CalculatePrintedSize (mText, mFontSize, mSpacingX, mSpacingY);
			mWidth = Mathf.Max (2, Mathf.CeilToInt (size.x));
			mHeight = Mathf.Max (2, Mathf.CeilToInt (size.y));
		} else if (mOverflow == Overflow.ResizeHeight) {
			Vector2 size = NGUIText.CalculatePrintedSize (NGUIText.WrapText (mText, mFontSize, mSpacingX, mWidth), mFontSize, mSpacingX, mSpacingY);
			mHeight = Mathf.Max (2, Mathf.CeilToInt (size.y));
		}
	}
}
