using System.Collections;
using Momo.Common;
using UnityEngine;

namespace Momo.Util
{
	public class CoroutineUtil : SingletonMonobehaviour<CoroutineUtil>
	{
		/// <summary>
		/// Routines run on the shared singleton and stop if that instance is destroyed or disabled.
		/// </summary>
		public static void Start (IEnumerator routine)
		{
			Instance.StartCoroutine (routine);
		}
	}
}
