// Part of the Unity engine stand-in: scene loads are recorded and complete on the next frame; no scene objects are made.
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
		static readonly List<(AsyncOperation operation, string sceneName, LoadSceneMode mode)> pending = new List<(AsyncOperation, string, LoadSceneMode)> ();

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
			var operation = new AsyncOperation ();
			pending.Add ((operation, sceneName, mode));
			return operation;
		}

		// Run by the host at the start of each frame: the loads asked for complete, in order; one
		// held by allowSceneActivation stops at 0.9 until it is allowed, as in Unity.
		internal static void CompleteLoads ()
		{
			foreach (var load in pending.ToArray ()) {
				var (operation, sceneName, mode) = load;
				operation.progress = 0.9f;
				if (!operation.allowSceneActivation) continue;
				pending.Remove (load);
				if (mode == LoadSceneMode.Single) {
					loaded.Clear ();
					active = new Scene { name = sceneName, buildIndex = known.IndexOf (sceneName) };
					Time.levelLoadTime = Time.time;
				}
				if (!loaded.Contains (sceneName)) loaded.Add (sceneName);
				operation.Finish ();
			}
		}

		// A load is under way (with held: one held by allowSceneActivation counts too).
		internal static bool Loading (bool held) { return pending.Exists (p => held || p.operation.allowSceneActivation); }

		internal static void Reset ()
		{
			active = new Scene { name = "" };
			known.Clear ();
			loaded.Clear ();
			pending.Clear ();
		}

		public static bool UnloadScene (string sceneName) { return loaded.Remove (sceneName); }
	}
}
