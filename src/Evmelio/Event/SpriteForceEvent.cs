/*
 * A UnityEvent whose listeners receive a SpriteForceState and a SpriteForce.
 */
using UnityEngine.Events;
using Evmelio.Mission;

namespace Evmelio.Event
{
	public class SpriteForceEvent : UnityEvent<SpriteForceState, SpriteForce> {}
}
