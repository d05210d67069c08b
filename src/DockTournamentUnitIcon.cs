/*
 * Adds no members of its own, so it behaves exactly like DockUnitIcon.
 */
using Evmelio.Api.Events;
using Evmelio.Api.Events.Chronicle;
using Evmelio.Manager;
using UnityEngine;

public class DockTournamentUnitIcon : DockUnitIcon
{
}
