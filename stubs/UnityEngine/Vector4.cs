// Part of the Unity engine stand-in: 4D vectors.
using System.Globalization;

namespace UnityEngine
{
	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4 (float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Vector4 zero { get { return new Vector4 (0f, 0f, 0f, 0f); } }

		public override string ToString ()
		{
			return "(" + x.ToString ("F1", CultureInfo.InvariantCulture) + ", " + y.ToString ("F1", CultureInfo.InvariantCulture) + ", " + z.ToString ("F1", CultureInfo.InvariantCulture) + ", " + w.ToString ("F1", CultureInfo.InvariantCulture) + ")";
		}
	}
}
