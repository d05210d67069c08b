/*
 * Declares a component class that adds no fields or methods to its base.
 */
using UnityEngine;
using Gamelogic;

public class BattleManager : GLMonoBehaviour
{
}
