using System;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// Runs frames while a test waits on something that comes in real time: a frame waits at most one
	/// frame step for a request in flight, so a fixed count of frames may end before a slow answer.
	/// </summary>
	static class Frames
	{
		/// <summary>Runs frames until the awaited thing has happened, at most maxFrames (well short of the loading popup's 60 s timeout).</summary>
		public static void Until (Func<bool> happened, int maxFrames = 900)
		{
			for (int n = 0; n < maxFrames && !happened (); n++) Host.RunFrame ();
		}
	}
}
