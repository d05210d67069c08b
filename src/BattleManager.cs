using UnityEngine;
using MonoFlow;

/// <summary>
/// Has no members of its own. All behaviour comes from GLMonoBehaviour.
/// </summary>
public class BattleManager : GLMonoBehaviour
{
}
