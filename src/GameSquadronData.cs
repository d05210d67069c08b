/*
 * Declares a plain class with no members, not a Unity component.
 */
using UnityEngine;


public class GameSquadronData
{
}
