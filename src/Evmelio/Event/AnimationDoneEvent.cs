/*
 * A typed UnityEvent whose listeners receive a GameObject when it is invoked.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Evmelio.Event
{
	public class AnimationDoneEvent : UnityEvent<GameObject> {}
}
