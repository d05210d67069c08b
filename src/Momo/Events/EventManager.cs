/*
 * Non-generic UnityEvent subclasses that take an int and a string argument respectively.
 */
using Momo.Common;
using UnityEngine;

namespace Momo.Events{
	public class RowSelectEvent : UnityEngine.Events.UnityEvent<int>{}
	public class WWWEvent : UnityEngine.Events.UnityEvent<string>{}
}
