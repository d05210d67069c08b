// The start: plays the host's part. It creates the boot object as Unity's first scene would,
// runs frames until the program waits on nothing, and prints the scenes that were asked for.
using System;
using UnityEngine;

static class Program
{
	static int Main ()
	{
		new GameObject ("Bootstrap").AddComponent<Evmelio.Util.Bootstrap> ();
		int frames = Host.RunUntilIdle (100000);
		Console.WriteLine ("Frames run: " + frames);
		foreach (string scene in Host.ScenesRequested) Console.WriteLine ("Scene asked for: " + scene);
		return Host.ScenesRequested.Count > 0 ? 0 : 1;
	}
}
