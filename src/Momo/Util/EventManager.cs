/*
 * Declares a prefab-backed singleton component that adds no members of its own.
 */
using UnityEngine;
using Momo.Common;

namespace Momo.Util
{
	public class EventManager : SingletonMonobehaviourWithPrefab<EventManager>
	{
	}
}
