/*
 * Counts the units placed in a party's slot children and covers one free slot once the party holds
 * five units. Start collects the children whose names begin with "Slot_", together with their
 * UIGrids. Update recounts every frame through GetPartyCount. Its per-slot GetSlotCount also
 * remembers the last empty slot it saw, and Update uses that slot to swap its Grid for its
 * Impossible child. UpdateView writes the party number label from server data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PartyUnitCounterScript : MonoBehaviour
{
	public int party_unit_count;

	[SerializeField]
	protected UILabel _lbPatyNo;
	
    private GameObject passibleSlot;
    
	private GameObject impassibleSlot;

	private Transform[] _slots;

	private UIGrid[] _grids;

	public Transform GetSlotAt(int index_)
	{
		// Returns null for indices past the array end; entries that Start did not fill are also
		// null.
		return index_ < this._slots.Length ? this._slots [index_] : null;
	}

	public UIGrid GetGridAt(int index_)
	{
		return index_ < this._grids.Length ? this._grids [index_] : null;
	}

	private void Start()
	{
		this._slots = new Transform[6];
		this._grids = new UIGrid[6];
		int num = 0;
		// Child order decides slot order, so the first "Slot_" child in the hierarchy becomes slot
		// 0.
		foreach (Transform transform in base.transform) {
			if (transform.name.StartsWith("Slot_")) {
				this._slots [num] = transform;
				this._grids [num++] = transform.GetComponentInChildren<UIGrid> ();
			}
		}
	}

	private void Update()
	{
        party_unit_count = GetPartyCount();

		// Example: five filled slots leave one empty grid, which was remembered as passibleSlot.
		// That slot gets its Impossible overlay shown and its Grid hidden, and it is kept in
		// impassibleSlot so it can be reopened later.
		if (party_unit_count >= 5) {
			if (this.passibleSlot) {
			    this.passibleSlot.transform.Find("Impossible").gameObject.SetActive(true);
			    this.passibleSlot.transform.Find("Grid").gameObject.SetActive(false);
				this.impassibleSlot = this.passibleSlot;
			}
		} else if (party_unit_count == 0 && this.impassibleSlot) {
		    this.impassibleSlot.transform.Find("Impossible").gameObject.SetActive(false);
		    this.impassibleSlot.transform.Find("Grid").gameObject.SetActive(true);
            this.impassibleSlot = null;
        }
	}

	public void UpdateView(IDictionary IDic_ = null)
	{
		if (IDic_ == null) {
			return;
		}

		this._lbPatyNo.text = IDic_["party_no"].ToString();
	}
	
	public int GetPartyCount()
	{
		int num = 0;
		foreach(Transform slotObject in _slots)
		{
			num += GetSlotCount(slotObject);
		}
		return num;
	}

	public int GetSlotCount(Transform slotObject)
	{
        // Unit icons are children of the slot's Grid, so the child count is the number of units in
        // that slot.
        int num = slotObject.Find("Grid").childCount;
        
        if(0 == num)
        {
            // Side effect read by Update: after a full GetPartyCount pass, this holds the last
            // empty slot in _slots order.
            this.passibleSlot = slotObject.gameObject;
    	}
    
        return num;
    }

	public DockIconUnitData[] GetDockIconUnitDatas()
	{
		List<DockIconUnitData> list = new List<DockIconUnitData> ();
		foreach (Transform transform in this._slots) {
			// Adds whatever GetComponentInChildren returns for each slot, so the array is as long
			// as _slots.
			list.Add (transform.GetComponentInChildren<DockIconUnitData> ());
		}
		return list.ToArray ();
	}
    	
    public DockUnitIcon[] GetIconRawdata()
	{
        List<DockUnitIcon> list = new List<DockUnitIcon> ();
		foreach (Transform transform in this._slots) {
			list.Add (transform.GetComponentInChildren<DockUnitIcon> ());
		}
		return list.ToArray ();        
    }

}
