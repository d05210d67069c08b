using UnityEngine;
/// <summary>
/// Declares no members of its own.
/// </summary>
public class DockUnitGridMatrix : MonoBehaviour
{
    #region MONO
    #endregion MONO
}
