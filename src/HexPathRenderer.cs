using UnityEngine;

/// <summary>
/// Prefab component for the line that marks a unit's path over the hex map.
/// </summary>
public class HexPathRenderer : MonoBehaviour
{
}
