// Stands in for NGUI: the sprite atlas; one atlas may hand over to a replacement.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] UIAtlas mReplacement;

	public UIAtlas replacement
	{
		get { return mReplacement; }
		set { mReplacement = value != this ? value : null; }
	}
}
