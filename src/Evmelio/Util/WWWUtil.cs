/*
 * Coroutine that yields each frame until the request is done or timeout seconds pass, then one
 * more frame.
 */
using UnityEngine;
using System.Collections;

namespace Evmelio.Util {
	public class WWWUtil {
		public static IEnumerator AccessUntilTimeout(WWW www, float timeout) {
			float until = Time.time + timeout;
			while (www != null && !www.isDone) {
				if (Time.time > until) {
					break;
				}
				yield return null;
			}
			yield return null;
		}
	}
}
