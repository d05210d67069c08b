/*
 * A generic UnityEvent subclass whose listeners receive one argument of type T.
 */
using UnityEngine.Events;

namespace Evmelio.Event
{
	public class OnClickEvent<T> : UnityEvent<T> {}
}
