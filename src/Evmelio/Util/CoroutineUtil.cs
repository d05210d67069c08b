/*
 * Static helpers that start and stop coroutines on the shared CoroutineUtil singleton, so code
 * without its own MonoBehaviour can run them; both Stop overloads ignore a null routine.
 */
using UnityEngine;
using System.Collections;
using Evmelio.Common;

namespace Evmelio.Util
{
    public class CoroutineUtil : SingletonMonoBehaviour<CoroutineUtil>
    {
        public static Coroutine Start(IEnumerator routine)
        {
            return Instance.StartCoroutine(routine);
        }

        public static void Stop(IEnumerator routine)
        {
            if (routine != null)
                Instance.StopCoroutine(routine);
        }

        public static void Stop(Coroutine routine)
        {
            if (routine != null)
                Instance.StopCoroutine(routine);
        }

        /// <summary>
        /// Ends every routine still running on this host.
        /// </summary>
        void OnDestroy()
        {
            StopAllCoroutines();
        }
    }

}
