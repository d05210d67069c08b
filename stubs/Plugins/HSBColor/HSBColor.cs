// Stands in for the HSBColor script: a colour as hue, saturation, brightness and alpha.
using System;
using UnityEngine;

/// <summary>
/// Every part runs from 0 to 1. ToColor wraps the hue and clamps saturation and brightness, so
/// values shifted past the ends still give a colour.
/// </summary>
[Serializable]
public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor (float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public static HSBColor FromColor (Color color)
	{
		float max = Math.Max (color.r, Math.Max (color.g, color.b));
		float min = Math.Min (color.r, Math.Min (color.g, color.b));
		float delta = max - min;
		float hue = 0f;
		if (delta > 0f) {
			if (max == color.r) hue = (color.g - color.b) / delta;
			else if (max == color.g) hue = (color.b - color.r) / delta + 2f;
			else hue = (color.r - color.g) / delta + 4f;
			hue /= 6f;
			if (hue < 0f) hue += 1f;
		}
		return new HSBColor (hue, max > 0f ? delta / max : 0f, max, color.a);
	}

	public static Color ToColor (HSBColor hsb)
	{
		float hue = (hsb.h - (float)Math.Floor (hsb.h)) * 6f;
		float saturation = Math.Max (0f, Math.Min (1f, hsb.s));
		float value = Math.Max (0f, Math.Min (1f, hsb.b));
		int sector = (int)Math.Floor (hue) % 6;
		float f = hue - (float)Math.Floor (hue);
		float p = value * (1f - saturation);
		float q = value * (1f - saturation * f);
		float t = value * (1f - saturation * (1f - f));
		switch (sector) {
		case 0: return new Color (value, t, p, hsb.a);
		case 1: return new Color (q, value, p, hsb.a);
		case 2: return new Color (p, value, t, hsb.a);
		case 3: return new Color (p, q, value, hsb.a);
		case 4: return new Color (t, p, value, hsb.a);
		default: return new Color (value, p, q, hsb.a);
		}
	}
}
