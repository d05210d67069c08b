// Stands in for NGUI: the texture widget; it keeps its texture, material and UV rectangle.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Rect mRect = new Rect (0f, 0f, 1f, 1f);

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	public Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}

	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; }
	}

	/// <summary>Takes the size of the texture's part shown by the UV rectangle.</summary>
	public override void MakePixelPerfect ()
	{
		base.MakePixelPerfect ();
		if (mTexture == null) return;
		mWidth = Mathf.Max (2, Mathf.RoundToInt (mTexture.width * mRect.width));
		mHeight = Mathf.Max (2, Mathf.RoundToInt (mTexture.height * mRect.height));
	}
}
