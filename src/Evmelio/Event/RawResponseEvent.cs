/*
 * A generic UnityEvent subclass; each listener receives one argument of type T.
 */
using LitJson;
using UnityEngine.Events;

namespace Evmelio.Event
{
	public class RawResponseEvent<T> : UnityEvent<T> {}
}
