/*
 * Keeps one static log text, newest line first, and draws it with IMGUI inside loggerSize along
 * with buttons that show or hide it, load the Login scene or reload the current scene. Log,
 * ClearLog and verboseLevel are static, so every Logger component shows the same text.
 */
using System;
using UnityEngine;

namespace Evmelio.Common.Util
{
    public class Logger : MonoBehaviour
    {
        private static string message = string.Empty;

        private static int numlines = -1;

        public Rect loggerSize = new Rect(0.0f, 0.0f, 300.0f, 600.0f);

        public bool openConsole = false;

        public enum VerboseLevel
        {
            Full = 0,
            OnlyDisplay = 1,
        }

        /// <summary>
        /// Defaults to Full, the enum's zero value, so Log also writes to the Unity console until
        /// this is set to OnlyDisplay.
        /// </summary>
        public static VerboseLevel verboseLevel;

        void Start()
        {
            // Start runs after Create has set the rectangle, so sizes from the Inspector and from
            // Create are both clamped to at least 50 pixels.
            this.loggerSize.width = Mathf.Max(50, this.loggerSize.width);
            this.loggerSize.height = Mathf.Max(50, this.loggerSize.height);
        }


        public static Logger Create(GameObject target, Rect loggerSize)
        {
            Logger logger = target.AddComponent<Logger>();
            logger.loggerSize = loggerSize;
            return logger;
        }

        void OnGUI()
        {
            // Window setting
            GUILayout.BeginArea(this.loggerSize);

            GUILayout.BeginVertical();

            if (this.openConsole)
            {
                // Console
                GUIStyle style = new GUIStyle("textArea");
                style.richText = true;
                style.fixedHeight = loggerSize.height - 100.0f;

                // Splits into at most 100 pieces and drops the last one: with fewer lines that
                // piece is the empty text after the trailing newline, and past 99 lines it holds
                // the unsplit older rest, so only the newest 99 lines are shown.
                string[] lines = message.Split(new char[] { '\n' }, 100);
                GUILayout.TextArea(string.Join("\n", lines, 0, lines.Length - 1), style);
            }

            GUILayout.BeginHorizontal();
            {
                // Button setting
                if (GUILayout.Button("log", GUILayout.Height(40)))
                {
                    this.openConsole = !this.openConsole;
                }

                if (GUILayout.Button("Login", GUILayout.Height(40)))
                {
                    Application.LoadLevel("Login");
                }

                if (GUILayout.Button("Reload", GUILayout.Height(40)))
                {
                    Application.LoadLevel(Application.loadedLevelName);
                }
            }
            GUILayout.EndHorizontal();

            GUILayout.EndVertical();
            GUILayout.EndArea();
        }

        public static void ClearLog()
        {
            message = string.Empty;
            numlines = -1;
        }

        public static void Log(params object[] a)
        {
            ++numlines;

            string str = string.Empty;
            if (a == null)
            {
                Debug.Log("null");
                return;
            }

            foreach (object o in a)
            {
                if (o == null)
                    continue;

                // Null elements are skipped and each value gets a trailing comma, so Log("hp", 3)
                // right after ClearLog prepends "0 : hp,3," plus a newline.
                str += o.ToString() + ",";
            }

            message = numlines + " : " + str + "\n" + message;

            if (verboseLevel == VerboseLevel.Full)
            {
                Debug.Log(str);
            }
        }

        public void LoadLevel(string sceneName)
        {
            Application.LoadLevel(sceneName);
        }

        #region For Button Script
        public void LoadLevel()
        {
            Application.LoadLevel("SelectCar");
        }
        #endregion
    }
}
