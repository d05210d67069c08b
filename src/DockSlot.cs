/*
 * Empty MonoBehaviour component that DockSubSlot and SquadronSlot derive from.
 */
using UnityEngine;
public class DockSlot : MonoBehaviour
{
    #region MONO
    #endregion MONO
}
