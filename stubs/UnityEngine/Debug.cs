// Part of the Unity engine stand-in: log lines go to standard output and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4,
	}

	public static class Debug
	{
		static void Write (LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString ();
			Console.Out.WriteLine (type == LogType.Log ? text : "[" + type + "] " + text);
			Application.Report (text, stackTrace, type);
		}

		// A release player, unless the host chose a development build.
		public static bool isDebugBuild { get { return Host.DevelopmentBuild; } }

		public static void Log (object message) { Write (LogType.Log, message, ""); }

		public static void Log (object message, Object context) { Write (LogType.Log, message, ""); }

		public static void LogFormat (string format, params object[] args) { Write (LogType.Log, string.Format (format, args), ""); }

		public static void LogWarning (object message) { Write (LogType.Warning, message, ""); }

		public static void LogError (object message) { Write (LogType.Error, message, ""); }

		public static void LogException (Exception exception) { Write (LogType.Exception, exception.GetType ().Name + ": " + exception.Message, exception.StackTrace ?? ""); }
	}
}
