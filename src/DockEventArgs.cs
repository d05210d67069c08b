/*
 * Event argument types. DockDataArgs carries a DockInfo and has a shared Empty instance, built by
 * the private constructor, whose Info is left unset. SquadronEventArgs carries a unit's data
 * together with its squadron index and slot index.
 */
using System;
using FenvaTo;

public class DockDataArgs : EventArgs
{
    public DockDataArgs(DockInfo info)
    {
        Info = info;
    }

    private DockDataArgs() { }

    public DockInfo Info   { get; set; }

    public static new readonly DockDataArgs Empty = new DockDataArgs();
}

public class SquadronEventArgs : EventArgs
{
    public SquadronEventArgs(GameUnitData data, int squadronIndex, int slotIndex)
    {
        Data    = data;
        SquadronIndex   = squadronIndex;
        SlotIndex = slotIndex;
    }

    public GameUnitData Data   { get; set; }
    public int SquadronIndex { get; set; }
    public int SlotIndex { get; set; }
}
