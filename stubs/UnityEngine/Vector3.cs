// Part of the Unity engine stand-in: 3D vectors, with real arithmetic.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector3
	{
		/// <summary>
		/// Private here, while Unity exposes Vector3.kEpsilon as a public constant with this value.
		/// </summary>
		const float kEpsilon = 0.00001f;

		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3 (float x, float y) : this (x, y, 0f) { }

		/// <summary>
		/// Internal in this stub; Unity's Vector3 indexer is public.
		/// </summary>
		internal float this [int index]
		{
			get {
				switch (index) {
				case 0: return x;
				case 1: return y;
				case 2: return z;
				default: throw new IndexOutOfRangeException ("Invalid Vector3 index!");
				}
			}
			set {
				switch (index) {
				case 0: x = value; break;
				case 1: y = value; break;
				case 2: z = value; break;
				default: throw new IndexOutOfRangeException ("Invalid Vector3 index!");
				}
			}
		}

		public static Vector3 zero { get { return new Vector3 (0f, 0f, 0f); } }

		public static Vector3 one { get { return new Vector3 (1f, 1f, 1f); } }

		public static Vector3 up { get { return new Vector3 (0f, 1f, 0f); } }

		public static Vector3 down { get { return new Vector3 (0f, -1f, 0f); } }

		public static Vector3 right { get { return new Vector3 (1f, 0f, 0f); } }

		public static Vector3 forward { get { return new Vector3 (0f, 0f, 1f); } }

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public Vector3 normalized { get { return Normalize (this); } }

		static Vector3 Normalize (Vector3 value)
		{
			float m = value.magnitude;
			return m > kEpsilon ? value / m : zero;
		}

		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		/// <summary>
		/// Internal here, as are Scale, Min and Max below; in Unity all four are public static
		/// methods.
		/// </summary>
		internal static Vector3 Cross (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		internal static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }

		public void Scale (Vector3 scale)
		{
			x *= scale.x;
			y *= scale.y;
			z *= scale.z;
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return LerpUnclamped (a, b, Mathf.Clamp01 (t)); }

		static Vector3 LerpUnclamped (Vector3 a, Vector3 b, float t)
		{
			return new Vector3 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		// Turns the direction and interpolates the length, as a spherical interpolation does.
		public static Vector3 Slerp (Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01 (t);
			float ma = a.magnitude, mb = b.magnitude;
			if (ma < kEpsilon || mb < kEpsilon) return LerpUnclamped (a, b, t);
			Vector3 na = a / ma, nb = b / mb;
			float dot = Mathf.Clamp (Dot (na, nb), -1f, 1f);
			float omega = (float)Math.Acos (dot);
			Vector3 dir;
			if (omega < kEpsilon) {
				dir = LerpUnclamped (na, nb, t).normalized;
			} else if (Math.PI - omega < 1e-4) {
				Vector3 axis = Cross (na, Math.Abs (na.x) < 0.9f ? right : up).normalized;
				dir = Quaternion.AngleAxis (180f * t, axis) * na;
			} else {
				float s = (float)Math.Sin (omega);
				dir = na * ((float)Math.Sin ((1f - t) * omega) / s) + nb * ((float)Math.Sin (t * omega) / s);
			}
			return dir * (ma + (mb - ma) * t);
		}

		internal static Vector3 Min (Vector3 a, Vector3 b) { return new Vector3 (Math.Min (a.x, b.x), Math.Min (a.y, b.y), Math.Min (a.z, b.z)); }

		internal static Vector3 Max (Vector3 a, Vector3 b) { return new Vector3 (Math.Max (a.x, b.x), Math.Max (a.y, b.y), Math.Max (a.z, b.z)); }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }

		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }

		public static Vector3 operator * (float d, Vector3 a) { return new Vector3 (a.x * d, a.y * d, a.z * d); }

		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }

		// As in the engine, vectors closer than a small epsilon count as equal.
		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < kEpsilon * kEpsilon; }

		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }

		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }

		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0f); }

		public override bool Equals (object other) { return other is Vector3 v && x.Equals (v.x) && y.Equals (v.y) && z.Equals (v.z); }

		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2) ^ (z.GetHashCode () >> 2); }

		public override string ToString ()
		{
			return "(" + x.ToString ("F1", CultureInfo.InvariantCulture) + ", " + y.ToString ("F1", CultureInfo.InvariantCulture) + ", " + z.ToString ("F1", CultureInfo.InvariantCulture) + ")";
		}
	}
}
