/*
 * Subclasses GAWManager with no added members, inheriting all of its behavior.
 */
using FenvaTo;
using UnityEngine;

public class DockManager : GAWManager
{
    #region MONO
    #endregion MONO
}
