/*
 * Shows a memory report label on screen, refreshed at most once every three seconds from a device
 * plugin and SystemInfo; between refreshes OnGUI draws the cached text.
 */
using UnityEngine;
using System.Diagnostics;
using Evmelio.Common;

namespace Evmelio.Util
{
    /// <summary>
    /// 低メモリハンドラ
    /// </summary>
    public class LowMemoryWatcher : SingletonMonoBehaviour<LowMemoryWatcher>
    {
        const int JOB_SIZE = 5;

        Stopwatch _stopWatch;
        float _usedHeapSize;
        int _systemMemorySize;
        float _freeMemorySize;
        string _memoryMessage;

        /// <summary>
        /// Runs once, the first time the type is used.
        /// </summary>
        static LowMemoryWatcher()
        {
            UnityEngine.Debug.Log("Initialize LowMemoryWatcher");
        }

        /// <summary>
        /// Reaching _Init requires Instance to resolve through the singleton base.
        /// </summary>
        public static void Init()
        {
            Instance._Init();
        }

        void _Init()
        {
        }

        void Start()
        {
            _stopWatch = new Stopwatch();
            _stopWatch.Start();
        }

        void Destroy()
        {
            CancelInvoke();
        }

        void OnGUI()
        {
            // The stopwatch restarts after each refresh; plugin figures are divided by 1024 * 1024
            // to give megabytes, while SystemInfo.systemMemorySize and graphicsMemorySize are
            // already in megabytes.
            if (_stopWatch.ElapsedMilliseconds > 3000)
            {
                _usedHeapSize = ((float)Momo.Util.DeviceInfoPlugin.GetDeviceActiveMemorySize() / (1024 * 1024));
                _systemMemorySize = SystemInfo.systemMemorySize;
                _freeMemorySize = ((float)Momo.Util.DeviceInfoPlugin.GetDeviceFreeMemorySize() / (1024 * 1024));
                _memoryMessage = string.Format("{0:F1} / {1} mb\nvram: {2} mb\nFree Memory Size: {3:F1} mb",
                                    _usedHeapSize, _systemMemorySize,
                                    SystemInfo.graphicsMemorySize, _freeMemorySize);
                _stopWatch.Reset();
                _stopWatch.Start();
            }
            GUILayout.Label(_memoryMessage);
        }
    }
}
