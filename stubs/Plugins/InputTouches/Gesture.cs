// Stands in for the InputTouches gesture plug-in: there is no touch screen here, so no gesture is ever reported.
using System;
using UnityEngine;

public static class Gesture
{
	public static event Action<Tap> onMultiTapE;
	public static event Action<ChargedInfo> onChargeStartE;
	public static event Action<ChargedInfo> onChargeEndE;
	public static event Action<DragInfo> onDraggingStartE;
	public static event Action<DragInfo> onDraggingE;
	public static event Action<DragInfo> onDraggingEndE;
	public static event Action<DragInfo> onMFDraggingE;
	public static event Action<PinchInfo> onPinchE;
	public static event Action<RotateInfo> onRotateE;
}

public class Tap
{
	public Vector2 pos;
}

public class ChargedInfo
{
	public Vector2 pos;
	/// <summary>How far the press has charged, 1 when full.</summary>
	public float percent;
}

public class DragInfo
{
	public Vector2 pos;
	public Vector2 delta;
	public int index;
	public bool isMouse;
}

public class PinchInfo
{
	public float magnitude;
}

public class RotateInfo
{
	public float magnitude;

	/// <summary>pos1 and pos2 are where the two fingers are; nothing here reads them.</summary>
	public RotateInfo (float magnitude, Vector2 pos1, Vector2 pos2)
	{
		this.magnitude = magnitude;
	}
}
