/*
 * A UnityEvent whose listeners receive a Vector3, a ContainerDropType and an int.
 */
using UnityEngine;
using UnityEngine.Events;
using Evmelio.Mission;

namespace Evmelio.Event
{
	public class ContainerDropEvent : UnityEvent<Vector3, ContainerDropType, int> {}
}
