/*
 * DockSlot subclass with no members of its own, behaving exactly like DockSlot.
 */
using FenvaTo;
using UnityEngine;

public class SquadronSlot : DockSlot
{
}
