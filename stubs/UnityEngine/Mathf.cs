// Part of the Unity engine stand-in: float maths.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }

		public static int Clamp (int value, int min, int max) { return value < min ? min : value > max ? max : value; }
	}
}
