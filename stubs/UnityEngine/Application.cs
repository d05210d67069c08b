// Part of the Unity engine stand-in: the running application (an Android player, not the editor).
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback (string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static bool isPlaying { get { return true; } }

		public static bool isEditor { get { return false; } }

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static string unityVersion { get { return "5.6.7f1"; } }

		public static string identifier { get { return "com.Company.ProductName"; } }

		public static int targetFrameRate { get; set; } = -1;

		public static string dataPath { get { return Path.Combine (AppContext.BaseDirectory, "Data"); } }

		/// <summary>
		/// This is the system's temporary folder, not a cache folder owned by the application as in
		/// Unity.
		/// </summary>
		public static string temporaryCachePath { get { return Path.GetTempPath ().TrimEnd ('/', '\\'); } }

		public static bool isLoadingLevel { get { return SceneManager.Loading (true); } }

		public static string loadedLevelName { get { return SceneManager.GetActiveScene ().name; } }

		public static int loadedLevel { get { return SceneManager.GetActiveScene ().buildIndex; } }

		public static void LoadLevel (string name) { SceneManager.LoadScene (name); }

		public static void LoadLevel (int index) { SceneManager.LoadScene (index); }

		public static AsyncOperation LoadLevelAsync (string levelName) { return SceneManager.LoadSceneAsync (levelName); }

		public static AsyncOperation LoadLevelAdditiveAsync (string levelName) { return SceneManager.LoadSceneAsync (levelName, LoadSceneMode.Additive); }

		/// <summary>
		/// Unity opens the URL in the device's browser or in a matching app. This stub only logs
		/// it.
		/// </summary>
		public static void OpenURL (string url) { Debug.Log ("Open URL: " + url); }

		// Nothing is drawn, so there is no screen to capture.
		public static void CaptureScreenshot (string filename, int superSize) { }

		internal static void Report (string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke (condition, stackTrace, type);
		}
	}
}
