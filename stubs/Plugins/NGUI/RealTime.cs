// Stands in for NGUI: the time that does not follow the time scale.
using UnityEngine;

public static class RealTime
{
	public static float time { get { return Time.unscaledTime; } }

	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
