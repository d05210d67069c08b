/*
 * UIDragDropContainer subclass with no members of its own.
 */
using UnityEngine;

public class UnitGridMatrix : UIDragDropContainer
{
    #region MONO

    #endregion MONO
}
