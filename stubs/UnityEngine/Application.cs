// Part of the Unity engine stand-in: the running application.
namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback (string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static bool isPlaying { get { return true; } }

		internal static void Report (string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke (condition, stackTrace, type);
		}
	}
}
