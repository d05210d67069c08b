// Part of the Unity engine stand-in: immediate-mode GUI calls draw nothing; a button or grid entry reports the press that the host gives by its label.
namespace UnityEngine
{
	public static class GUI
	{
		static GUISkin skinValue;

		public static Color color { get; set; } = Color.white;

		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static GUISkin skin
		{
			get { return skinValue ?? (skinValue = new GUISkin ()); }
			set { skinValue = value; }
		}

		/// <summary>
		/// Host.Pressed clears the press when it matches, so if two controls share a label in one
		/// OnGUI, only the first one called returns true.
		/// </summary>
		public static bool Button (Rect position, string text) { return Host.Pressed (text); }

		public static void Label (Rect position, string text) { }

		public static void Box (Rect position, string text) { }

		public static void DrawTexture (Rect position, Texture image) { }
	}

	public static class GUILayout
	{
		public static void BeginArea (Rect screenRect) { }

		public static void EndArea () { }

		public static void BeginHorizontal (params GUILayoutOption[] options) { }

		public static void EndHorizontal () { }

		public static void BeginVertical (params GUILayoutOption[] options) { }

		public static void EndVertical () { }

		public static Vector2 BeginScrollView (Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }

		public static Vector2 BeginScrollView (Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { return scrollPosition; }

		public static void EndScrollView () { }

		public static bool Button (string text, params GUILayoutOption[] options) { return Host.Pressed (text); }

		public static void Label (string text, params GUILayoutOption[] options) { }

		public static string TextField (string text, params GUILayoutOption[] options) { return text; }

		public static string TextArea (string text, GUIStyle style, params GUILayoutOption[] options) { return text; }

		public static int SelectionGrid (int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			// xCount and the style are ignored, and when labels repeat, the lowest index takes the
			// press.
			int pressed = System.Array.FindIndex (texts, Host.Pressed);
			return pressed < 0 ? selected : pressed;
		}

		public static int SelectionGrid (int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) { return SelectionGrid (selected, texts, xCount, options); }

		/// <summary>
		/// The width, height and expand flag are ignored, so each option is empty, unlike Unity's
		/// options, which carry their value into the layout.
		/// </summary>
		public static GUILayoutOption Width (float width) { return new GUILayoutOption (); }

		public static GUILayoutOption Height (float height) { return new GUILayoutOption (); }

		public static GUILayoutOption ExpandWidth (bool expand) { return new GUILayoutOption (); }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption () { }
	}

	public class GUISkin : ScriptableObject
	{
		public Font font { get; set; }

		public GUIStyle button { get; set; } = new GUIStyle ("button");

		public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle ("horizontalscrollbar");

		public GUIStyle verticalScrollbar { get; set; } = new GUIStyle ("verticalscrollbar");
	}

	public class GUIStyle
	{
		public GUIStyle (string styleName) { name = styleName; }

		public GUIStyle (GUIStyle other)
		{
			name = other.name;
			fontSize = other.fontSize;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
			stretchWidth = other.stretchWidth;
			stretchHeight = other.stretchHeight;
			alignment = other.alignment;
			richText = other.richText;
		}

		internal string name { get; set; } = "";

		public int fontSize { get; set; }

		public float fixedWidth { get; set; }

		public float fixedHeight { get; set; }

		public bool stretchWidth { get; set; } = true;

		public bool stretchHeight { get; set; }

		public TextAnchor alignment { get; set; }

		public bool richText { get; set; }
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot (Vector2 scale, Vector2 pivotPoint)
		{
			Vector3 pivot = pivotPoint;
			GUI.matrix = Matrix4x4.TRS (pivot, Quaternion.identity, new Vector3 (scale.x, scale.y, 1f)) * Matrix4x4.TRS (-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	public enum TextAnchor
	{
		MiddleLeft = 3,
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; }
	}
}
