using UnityEngine;

/// <summary>
/// The label of a unit's range type in the dock info panel.
/// </summary>
public class UnitRangeLabel : MonoBehaviour
{
}
