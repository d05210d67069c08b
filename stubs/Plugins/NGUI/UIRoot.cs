// Stands in for NGUI: the root of the interface; it works out the height that the interface is laid out for.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		PixelPerfect,
		FixedSize,
		FixedSizeOnMobiles,
	}

	public Scaling scalingStyle = Scaling.PixelPerfect;

	/// <summary>The height laid out for with a fixed size.</summary>
	public int manualHeight = 720;

	/// <summary>The bounds of the screen height taken as it is (pixel perfect).</summary>
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	/// <summary>The height the interface is laid out for: the fixed height, or the screen's within the bounds.</summary>
	public int activeHeight
	{
		get {
			if (scalingStyle == Scaling.PixelPerfect) return Mathf.Clamp (Screen.height, minimumHeight, maximumHeight);
			return Mathf.Max (2, manualHeight);
		}
	}

	/// <summary>How many interface units one screen pixel is.</summary>
	public float pixelSizeAdjustment
	{
		get {
			int h = Screen.height;
			return h > 0 ? (float)activeHeight / h : 1f;
		}
	}
}
