/*
 * Chains a follow-up onto an enumerator-based routine: the first routine's steps are yielded
 * through unchanged, and then either a second routine runs or an action is invoked.
 */
using System;
using System.Collections;

namespace Evmelio.Extensions
{
	public static class IEnumeratorExtensions
	{
		public static IEnumerator ContinueWith(this IEnumerator first, IEnumerator routine)
		{
			// Because these are iterators, the null check throws on the first MoveNext, not when
			// ContinueWith is called.
			if (first == null)
				throw new ArgumentNullException("first");

			while(first.MoveNext())
				yield return first.Current;

			if (routine == null)
				yield break;

			while (routine.MoveNext())
				yield return routine.Current;
		}

		public static IEnumerator ContinueWith(this IEnumerator first, Action action)
		{
			if (first == null)
				throw new ArgumentNullException("first");

			while(first.MoveNext())
				yield return first.Current;

			if (action != null)
				action();
		}
	}
}
