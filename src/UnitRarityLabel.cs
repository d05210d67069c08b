using UnityEngine;

/// <summary>
/// The label of a unit's rarity in the dock info panel.
/// </summary>
public class UnitRarityLabel : MonoBehaviour
{
}
