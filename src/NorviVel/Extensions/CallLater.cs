/*
 * Delays an action by a count of frames or by seconds. Each call starts a coroutine on one shared
 * runner, made on first use and kept across scene loads, that waits and then runs the action.
 */
using System;
using System.Collections;
using UnityEngine;

namespace NorviVel.Extensions
{
    /// <summary>
    /// Runs an action a number of frames or seconds from now, on a runner object that outlives
    /// scene loads.
    /// </summary>
    public static class CallLater
    {
        private static CallLaterRunner _runner;

        private static CallLaterRunner Runner
        {
            get
            {
                // Unity's == null is true once the runner object is destroyed, so a new one is
                // made in its place.
                if (_runner == null)
                {
                    var runnerObject = new GameObject("CallLater");
                    UnityEngine.Object.DontDestroyOnLoad(runnerObject);
                    _runner = runnerObject.AddComponent<CallLaterRunner>();
                }
                return _runner;
            }
        }

        public static void WaitFrame(Action action, int frame)
        {
            Runner.StartCoroutine(WaitFrameCore(action, frame));
        }

        public static void WaitForSeconds(float seconds, Action action)
        {
            Runner.StartCoroutine(WaitForSecondsCore(seconds, action));
        }

        private static IEnumerator WaitFrameCore(Action action, int frame)
        {
            // A frame count of 0 or less runs the action at once, inside StartCoroutine; 2 waits
            // two frames.
            for (var i = 0; i < frame; i++)
            {
                yield return null;
            }
            action();
        }

        private static IEnumerator WaitForSecondsCore(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        private class CallLaterRunner : MonoBehaviour
        {
        }
    }
}
