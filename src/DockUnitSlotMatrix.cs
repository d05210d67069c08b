using UnityEngine;

/// <summary>
/// Declares no members of its own.
/// </summary>
public class DockUnitSlotMatrix : MonoBehaviour
{
    #region MONO

    #endregion MONO
}
