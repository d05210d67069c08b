// Part of the Unity engine stand-in: rect transforms keep their layout values (anchors, pivot, size) and compute their rect.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		Vector2 anchorMinValue = new Vector2 (0.5f, 0.5f);
		Vector2 anchorMaxValue = new Vector2 (0.5f, 0.5f);
		Vector2 pivotValue = new Vector2 (0.5f, 0.5f);
		Vector2 anchoredPositionValue;
		Vector2 sizeDeltaValue = new Vector2 (100f, 100f);

		public Vector2 sizeDelta { get { return sizeDeltaValue; } set { sizeDeltaValue = value; } }

		// The lower left corner relative to the lower left anchor.
		public Vector2 offsetMin
		{
			get { return anchoredPositionValue - Vector2.Scale (sizeDeltaValue, pivotValue); }
			set {
				Vector2 d = value - offsetMin;
				sizeDeltaValue -= d;
				anchoredPositionValue += Vector2.Scale (d, Vector2.one - pivotValue);
			}
		}

		// The upper right corner relative to the upper right anchor.
		public Vector2 offsetMax
		{
			get { return anchoredPositionValue + Vector2.Scale (sizeDeltaValue, Vector2.one - pivotValue); }
			set {
				Vector2 d = value - offsetMax;
				sizeDeltaValue += d;
				anchoredPositionValue += Vector2.Scale (d, pivotValue);
			}
		}

		// The rectangle in local space: the size delta plus the anchors' span of the parent's rect.
		internal Rect rect
		{
			get {
				Vector2 parentSize = parent is RectTransform p ? p.rect.size : Vector2.zero;
				Vector2 size = sizeDeltaValue + Vector2.Scale (parentSize, anchorMaxValue - anchorMinValue);
				return new Rect (-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);
			}
		}
	}
}
