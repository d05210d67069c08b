// Part of the Unity engine stand-in: scene loads are recorded; no scene objects are made.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1,
	}

	public struct Scene
	{
		public string name { get; internal set; }

		public bool IsValid () { return name != null; }
	}

	public static class SceneManager
	{
		static Scene active;

		public static Scene GetActiveScene () { return active; }

		public static void LoadScene (string sceneName) { LoadSceneAsync (sceneName, LoadSceneMode.Single); }

		public static void LoadScene (string sceneName, LoadSceneMode mode) { LoadSceneAsync (sceneName, mode); }

		public static AsyncOperation LoadSceneAsync (string sceneName) { return LoadSceneAsync (sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync (string sceneName, LoadSceneMode mode)
		{
			Host.ScenesRequested.Add (sceneName);
			Debug.Log ("Scene requested: " + sceneName);
			active = new Scene { name = sceneName };
			var operation = new AsyncOperation ();
			operation.Finish ();
			return operation;
		}
	}
}
