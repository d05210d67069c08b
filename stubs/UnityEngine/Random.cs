// Part of the Unity engine stand-in: random numbers.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random ();

		// A float in [min, max] (both ends included, as in the engine).
		public static float Range (float min, float max) { return min + (float)generator.NextDouble () * (max - min); }

		// An int in [min, max): the upper end is excluded.
		public static int Range (int min, int max) { return max <= min ? min : generator.Next (min, max); }

		public static float value { get { return (float)generator.NextDouble (); } }
	}
}
