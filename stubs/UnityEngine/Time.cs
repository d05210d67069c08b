// Part of the Unity engine stand-in: frame time, advanced by the host's fixed step.
namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;

		public static float time { get { return Host.time; } }

		public static float deltaTime { get { return Host.FrameStep * timeScale; } }

		public static float unscaledTime { get { return Host.unscaledTime; } }

		public static float unscaledDeltaTime { get { return Host.FrameStep; } }

		public static float realtimeSinceStartup { get { return Host.unscaledTime; } }

		internal static float levelLoadTime;

		public static float timeSinceLevelLoad { get { return Host.time - levelLoadTime; } }
	}
}
