// Part of the Unity engine stand-in: scene loads are recorded; no scene objects are made.
using System.Collections.Generic;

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

		// Scenes are numbered in the order they are first loaded (there are no build settings here).
		internal int buildIndex { get; set; }

		public bool isLoaded { get { return name != null && SceneManager.loaded.Contains (name); } }
	}

	public static class SceneManager
	{
		// The first scene, which the host opened before any load (its name is not known here).
		static Scene active = new Scene { name = "" };
		static readonly List<string> known = new List<string> ();
		internal static readonly List<string> loaded = new List<string> ();

		public static Scene GetActiveScene () { return active; }

		public static Scene GetSceneByName (string name)
		{
			return loaded.Contains (name) ? new Scene { name = name, buildIndex = known.IndexOf (name) } : default (Scene);
		}

		public static void LoadScene (string sceneName) { LoadSceneAsync (sceneName, LoadSceneMode.Single); }

		internal static void LoadScene (int sceneBuildIndex) { LoadScene (known [sceneBuildIndex]); }

		public static void LoadScene (string sceneName, LoadSceneMode mode) { LoadSceneAsync (sceneName, mode); }

		public static AsyncOperation LoadSceneAsync (string sceneName) { return LoadSceneAsync (sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync (string sceneName, LoadSceneMode mode)
		{
			Host.ScenesRequested.Add (sceneName);
			Debug.Log ("Scene requested: " + sceneName);
			if (!known.Contains (sceneName)) known.Add (sceneName);
			if (mode == LoadSceneMode.Single) {
				loaded.Clear ();
				active = new Scene { name = sceneName, buildIndex = known.IndexOf (sceneName) };
				Time.levelLoadTime = Time.time;
			}
			if (!loaded.Contains (sceneName)) loaded.Add (sceneName);
			var operation = new AsyncOperation ();
			operation.Finish ();
			return operation;
		}

		internal static void Reset ()
		{
			active = new Scene { name = "" };
			known.Clear ();
			loaded.Clear ();
		}

		public static bool UnloadScene (string sceneName) { return loaded.Remove (sceneName); }
	}
}
