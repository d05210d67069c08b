// Part of the Unity engine stand-in: the device: the mouse and touches that the host gives, no keys or keyboard; a fixed screen.
using System;

namespace UnityEngine
{
	public static class Input
	{
		public static Vector3 mousePosition { get { return Host.MousePosition; } }

		public static int touchCount { get { return Host.Touches.Count; } }

		public static Gyroscope gyro { get; } = new Gyroscope ();

		public static Touch GetTouch (int index)
		{
			if (index < 0 || index >= Host.Touches.Count) throw new ArgumentException ("Index out of bounds.");
			return Host.Touches [index];
		}

		// A button is held in the frame it goes down, as in Unity.
		public static bool GetMouseButton (int button) { return Host.MouseHeld.Contains (button) || Host.MouseDown.Contains (button); }

		public static bool GetMouseButtonDown (int button) { return Host.MouseDown.Contains (button); }

		public static bool GetMouseButtonUp (int button) { return Host.MouseUp.Contains (button); }

		public static bool GetKey (KeyCode key) { return false; }

		public static bool GetKeyDown (KeyCode key) { return false; }

		public static float GetAxis (string axisName) { return 0f; }
	}

	// There is no gyroscope: the attitude stays the identity.
	public class Gyroscope
	{
		internal Gyroscope () { }

		public Quaternion attitude { get { return Quaternion.identity; } }
	}

	public struct Touch
	{
		public Vector2 position { get; set; }

		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		A = 97,
		Menu = 319,
	}

	public static class Screen
	{
		public static int width { get { return 1136; } }

		public static int height { get { return 640; } }

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	// There is no keyboard: Open gives one that is not shown, so it is done at once and nothing is typed.
	public sealed class TouchScreenKeyboard
	{
		public static TouchScreenKeyboard Open (string text, TouchScreenKeyboardType keyboardType) { return new TouchScreenKeyboard (); }

		public bool active { get; set; }

		public bool done { get { return !active; } }
	}

	public enum TouchScreenKeyboardType
	{
		ASCIICapable = 1,
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;

		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return Environment.MachineName; } }

		public static int processorCount { get { return Environment.ProcessorCount; } }

		// In megabytes.
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo ().TotalAvailableMemoryBytes / (1024 * 1024)); } }

		// There is no graphics device.
		public static int graphicsMemorySize { get { return 0; } }
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
	}

	public class UnityException : Exception
	{
		public UnityException (string message) : base (message) { }
	}
}
