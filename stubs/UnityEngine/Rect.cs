// Part of the Unity engine stand-in: rectangles and bounding boxes, with real arithmetic.
using System.Globalization;

namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public static Rect MinMaxRect (float xmin, float ymin, float xmax, float ymax) { return new Rect (xmin, ymin, xmax - xmin, ymax - ymin); }

		public Vector2 size
		{
			get { return new Vector2 (width, height); }
			set {
				width = value.x;
				height = value.y;
			}
		}

		// The corner at (x, y), whatever the sign of the size.
		public Vector2 min { get { return new Vector2 (x, y); } }

		public static bool operator == (Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }

		public static bool operator != (Rect a, Rect b) { return !(a == b); }

		public override bool Equals (object other) { return other is Rect r && this == r; }

		public override int GetHashCode () { return x.GetHashCode () ^ (width.GetHashCode () << 2) ^ (y.GetHashCode () >> 2) ^ (height.GetHashCode () >> 1); }

		public override string ToString ()
		{
			return "(x:" + x.ToString ("F2", CultureInfo.InvariantCulture) + ", y:" + y.ToString ("F2", CultureInfo.InvariantCulture) + ", width:" + width.ToString ("F2", CultureInfo.InvariantCulture) + ", height:" + height.ToString ("F2", CultureInfo.InvariantCulture) + ")";
		}
	}

	/// <summary>
	/// In this stub the four sides are fixed when it is built and cannot be read back, and there is
	/// no parameterless constructor; in Unity, left, right, top and bottom are settable properties.
	/// </summary>
	public class RectOffset
	{
		readonly int left;
		readonly int right;
		readonly int top;
		readonly int bottom;

		public RectOffset (int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		public int vertical { get { return top + bottom; } }
	}

	public struct Bounds
	{
		Vector3 centerValue;
		Vector3 extentsValue;

		public Bounds (Vector3 center, Vector3 size)
		{
			centerValue = center;
			extentsValue = size * 0.5f;
		}

		public Vector3 center { get { return centerValue; } set { centerValue = value; } }

		public Vector3 size { get { return extentsValue * 2f; } set { extentsValue = value * 0.5f; } }

		public Vector3 extents { get { return extentsValue; } set { extentsValue = value; } }

		public Vector3 min { get { return centerValue - extentsValue; } set { SetMinMax (value, max); } }

		public Vector3 max { get { return centerValue + extentsValue; } set { SetMinMax (min, value); } }

		void SetMinMax (Vector3 min, Vector3 max)
		{
			extentsValue = (max - min) * 0.5f;
			centerValue = min + extentsValue;
		}

		public void Encapsulate (Vector3 point) { SetMinMax (Vector3.Min (min, point), Vector3.Max (max, point)); }

		public void Encapsulate (Bounds bounds)
		{
			Encapsulate (bounds.min);
			Encapsulate (bounds.max);
		}

		public bool Contains (Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public override string ToString () { return "Center: " + centerValue + ", Extents: " + extentsValue; }
	}
}
