// Part of the Unity engine stand-in: 2D vectors, with real arithmetic.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		const float kEpsilon = 0.00001f;

		public float x;
		public float y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2 (0f, 0f); } }

		public static Vector2 one { get { return new Vector2 (1f, 1f); } }

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y); } }

		public float sqrMagnitude { get { return x * x + y * y; } }

		public Vector2 normalized
		{
			get {
				float m = magnitude;
				return m > kEpsilon ? this / m : zero;
			}
		}

		public void Normalize () { this = normalized; }

		public static float Distance (Vector2 a, Vector2 b) { return (a - b).magnitude; }

		public static Vector2 Scale (Vector2 a, Vector2 b) { return new Vector2 (a.x * b.x, a.y * b.y); }

		public static Vector2 Lerp (Vector2 a, Vector2 b, float t)
		{
			t = Mathf.Clamp01 (t);
			return new Vector2 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }

		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }

		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }

		public static Vector2 operator * (float d, Vector2 a) { return new Vector2 (a.x * d, a.y * d); }

		public static Vector2 operator / (Vector2 a, float d) { return new Vector2 (a.x / d, a.y / d); }

		public static bool operator == (Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < kEpsilon * kEpsilon; }

		public static bool operator != (Vector2 a, Vector2 b) { return !(a == b); }

		public override bool Equals (object other) { return other is Vector2 v && x.Equals (v.x) && y.Equals (v.y); }

		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2); }

		public override string ToString ()
		{
			return "(" + x.ToString ("F1", CultureInfo.InvariantCulture) + ", " + y.ToString ("F1", CultureInfo.InvariantCulture) + ")";
		}
	}
}
