/*
 * Shows an IMGUI box with frame rate and managed heap figures beside a 100 by 100 texture that
 * plots both as a scrolling history. Update averages the frame rate over 0.3 second intervals and,
 * at the end of each, refreshes the Log struct and redraws the texture; OnGUI shows the last
 * interval's values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace Evmelio.Common.Util
{
    public class StatsViewer : MonoBehaviour
    {
        private float accum = 0; // FPS accumulated over the interval
        private float frames = 0; // Frames drawn over the interval
        private float timeleft; // Left time for current interval
        private float updateInterval = 0.3f;
        private int width = 100;

        public Vector2 position;
        Log log;

        Color[] blank;
        List<Color> colors;
        public Texture2D texture;

        public static StatsViewer Create(bool dontDestroy = true)
        {
            GameObject go = new GameObject("StatsViewer");
            if (dontDestroy)
            {
                DontDestroyOnLoad(go);
            }
            return go.AddComponent<StatsViewer>();
        }

        public static void Destroy()
        {
            GameObject go = GameObject.Find("StatsViewer");
            if (go != null)
            {
                Destroy(go);
            }
        }


        void Awake()
        {
            log = new Log();
        }


        void Start()
        {
            timeleft = updateInterval;
            texture = new Texture2D(width, width);
            colors = new List<Color>();
            // The pixel list is width rows of width opaque black pixels, 10000 entries for a width
            // of 100, matching the texture size.
            blank = new Color[width];
            for (int j = 0; j < width; j++)
            {
                blank[j] = new Color(0, 0, 0, 1);
            }
            for (int i = 0; i < width; i++)
            {
                colors.AddRange(blank);
            }
        }

        void OnGUI()
        {


            string msg = "Fps:<color=#ff00ff>" + log.fps.ToString("f2") + "</color>\n" +
                         "Memory--\n alloc:<color=#ffff00>" + (log.totalMem / 1000000f).ToString("f2") +
                         "</color>mb\n peak:" + (log.peakAlloc / 1000000f).ToString("f2") + "mb";


            GUI.Box(new Rect(position.x, position.y, 208, 104), string.Empty);
            GUI.Label(new Rect(position.x + 8, position.y + 5, 500, 200), msg);
            GUI.DrawTexture(new Rect(position.x + 95, position.y + 2, 100, 100), texture);
        }

        void Update()
        {
            // Interval ended - update GUI text and start new interval
            timeleft -= Time.deltaTime;
            if (Time.deltaTime > 0)
            {
                // Summing timeScale divided by deltaTime and dividing by the frame count gives the
                // mean rate: 18 frames of 1/60 second at timeScale 1 sum to 1080, and 1080 / 18 =
                // 60.
                accum += Time.timeScale / Time.deltaTime;
                ++frames;
            }
            if (timeleft <= 0.0)
            {
                //add memory colors
                log.UpdateMemory();

                log.fps = accum / frames;
                timeleft = updateInterval;
                accum = 0.0f;
                frames = 0;

                // Add max width entries of blanks at the beginning
                colors.RemoveRange(9999 - width, width);
                colors.InsertRange(0, blank);

                // Frame rate and megabytes are used as indexes into the first row, so 60 fps
                // colours column 60 magenta and 45 MB colours column 45 yellow.
                colors[(int)log.fps] = new Color(1, 0, 1, 1);
                colors[(int)(log.totalMem / 1000000f)] = new Color(1, 1, 0, 1);

                texture.SetPixels(colors.ToArray());
                texture.Apply();
            }
        }
    }

    public struct Log
    {
        public float fps;
        public int totalMem;
        public int peakAlloc;

        public Log(float fps = 0, int totalMem = 0)
        {
            this.fps = fps;
            this.totalMem = totalMem;
            this.peakAlloc = totalMem;
        }

        public void UpdateMemory()
        {
            totalMem = (int)GC.GetTotalMemory(false);
            peakAlloc = totalMem > peakAlloc ? totalMem : peakAlloc;
        }
    }
}
