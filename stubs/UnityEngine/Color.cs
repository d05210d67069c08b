// Part of the Unity engine stand-in: colours, with real arithmetic.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color (float r, float g, float b) : this (r, g, b, 1f) { }

		public static Color black { get { return new Color (0f, 0f, 0f, 1f); } }

		public static Color blue { get { return new Color (0f, 0f, 1f, 1f); } }

		public static Color clear { get { return new Color (0f, 0f, 0f, 0f); } }

		public static Color cyan { get { return new Color (0f, 1f, 1f, 1f); } }

		public static Color gray { get { return new Color (0.5f, 0.5f, 0.5f, 1f); } }

		public static Color grey { get { return new Color (0.5f, 0.5f, 0.5f, 1f); } }

		public static Color green { get { return new Color (0f, 1f, 0f, 1f); } }

		public static Color magenta { get { return new Color (1f, 0f, 1f, 1f); } }

		public static Color red { get { return new Color (1f, 0f, 0f, 1f); } }

		public static Color white { get { return new Color (1f, 1f, 1f, 1f); } }

		public static Color yellow { get { return new Color (1f, 0.92156863f, 0.015686275f, 1f); } }

		public static Color Lerp (Color a, Color b, float t)
		{
			t = Mathf.Clamp01 (t);
			return new Color (a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static Color operator - (Color a, Color b) { return new Color (a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }

		public static Color operator * (Color a, float d) { return new Color (a.r * d, a.g * d, a.b * d, a.a * d); }

		public static Color operator * (float d, Color a) { return new Color (a.r * d, a.g * d, a.b * d, a.a * d); }

		public static Color operator / (Color a, float d) { return new Color (a.r / d, a.g / d, a.b / d, a.a / d); }

		public static bool operator == (Color a, Color b)
		{
			Color d = a - b;
			return d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a < 1e-10f;
		}

		public static bool operator != (Color a, Color b) { return !(a == b); }

		public override bool Equals (object other) { return other is Color c && r.Equals (c.r) && g.Equals (c.g) && b.Equals (c.b) && a.Equals (c.a); }

		public override int GetHashCode () { return r.GetHashCode () ^ (g.GetHashCode () << 2) ^ (b.GetHashCode () >> 2) ^ (a.GetHashCode () >> 1); }

		public override string ToString ()
		{
			return "RGBA(" + r.ToString ("F3", CultureInfo.InvariantCulture) + ", " + g.ToString ("F3", CultureInfo.InvariantCulture) + ", " + b.ToString ("F3", CultureInfo.InvariantCulture) + ", " + a.ToString ("F3", CultureInfo.InvariantCulture) + ")";
		}
	}

	public struct Color32
	{
		/// <summary>
		/// These fields are internal, so code outside this assembly cannot read or set the
		/// channels, unlike Unity, where r, g, b and a are public.
		/// </summary>
		internal byte r;
		internal byte g;
		internal byte b;
		internal byte a;

		public Color32 (byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color32 Lerp (Color32 a, Color32 b, float t)
		{
			t = Mathf.Clamp01 (t);
			return new Color32 ((byte)(a.r + (b.r - a.r) * t), (byte)(a.g + (b.g - a.g) * t), (byte)(a.b + (b.b - a.b) * t), (byte)(a.a + (b.a - a.a) * t));
		}

		public static implicit operator Color (Color32 c) { return new Color (c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }

		public static implicit operator Color32 (Color c)
		{
			return new Color32 ((byte)Math.Round (Mathf.Clamp01 (c.r) * 255f), (byte)Math.Round (Mathf.Clamp01 (c.g) * 255f), (byte)Math.Round (Mathf.Clamp01 (c.b) * 255f), (byte)Math.Round (Mathf.Clamp01 (c.a) * 255f));
		}

		public override string ToString () { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}
}
