/*
 * Builds the scrollable list of officer items. SetData and SetDataByModel apply the same rules to
 * dictionary or model input: an entry marked in use is left out and its index returned, entries
 * with zero count are skipped, and every other entry gets a new OfficerItem child under the grid.
 * Afterward the empty-state object is toggled, the grid is laid out again and the scroll view is
 * reset. Show and Close toggle the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Api.Common;
using UnityEngine;
using Evmelio.Manager;
using Evmelio.View;
using Evmelio.Util;

public class OfficerItemView : MonoBehaviour
{
    [SerializeField]
    private OfficerItem ItemPrefab;

    [SerializeField]
    private UIGrid Grid;

    [SerializeField]
    private UIScrollView CellScrollView;

    [SerializeField]
    private GameObject ZeroInfo;

    public List<OfficerItem> ItemList = new List<OfficerItem>();

    /// <summary>
    /// Returns the index of the last in-use entry, or -1. For example, [in use, count 0, count 3]
    /// returns 0 and adds one row whose Index is 2.
    /// </summary>
    public int SetData(IList officers)
    {
        int index = -1;
        
        ItemList.Clear();
        var bNoInfo = true;
        for (var i = 0; i < officers.Count; i++)
        {
            var informations = officers[i] as IDictionary;

            // An entry counts as in use only when it has an end date and a nonzero item_is_used;
            // without an end date it is treated as stock.
            if (informations.Contains("item_end_date") &&
                informations.GetInt("item_is_used") != 0)
            {
                index = i;
                continue;
            }
            else
            { 
                int item_count = informations.GetInt("item_count");
                // Items with nothing left are not listed.
                if(item_count == 0)
                {
                    continue; 
                }

                bNoInfo = false;
                var newItemObj = NGUITools.AddChild(Grid.gameObject, ItemPrefab.gameObject);
                var officerItem = newItemObj.GetComponent<OfficerItem>();                
                officerItem.Index = i;
                officerItem.gameObject.SetActive(true);
                officerItem.SetData(informations);
                ItemList.Add(officerItem);
            }
            
        }

        // ZeroInfo shows only when no row was added, even if an item is in use.
        ZeroInfo.gameObject.SetActive(bNoInfo);
        // Laying out the grid first, then resetting and updating the scroll view, keeps the scroll
        // view aligned with the new rows.
        Grid.Reposition();
        CellScrollView.ResetPosition();
        CellScrollView.UpdatePosition();
        return index;
    }

    public int SetDataByModel(Officer[] officers_)
    {
        int index = -1;

        ItemList.Clear();
        var bNoInfo = true;

        for (var i = 0; i < officers_.Length; i++)
        {
            var officerItem = officers_[i];
                         
            // A null or empty end date means not in use, matching the Contains check in SetData.
            if (!String.IsNullOrEmpty(officerItem.item_end_date) && officerItem.item_is_used != 0)
            {
                index = i;
                continue;
            }
            else
            {
                if (officerItem.item_count == 0)
                {
                    continue;
                }

                bNoInfo = false;
                var newItemObj = NGUITools.AddChild(Grid.gameObject, ItemPrefab.gameObject);
                var officerItemBar = newItemObj.GetComponent<OfficerItem>();
                officerItemBar.Index = i;
                officerItemBar.gameObject.SetActive(true);
                officerItemBar.SetDataByModel(officerItem);
                ItemList.Add(officerItemBar);
            }

        }

        ZeroInfo.gameObject.SetActive(bNoInfo);
        Grid.Reposition();
        CellScrollView.ResetPosition();
        CellScrollView.UpdatePosition();
        return index;
    }
    
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        // Closing plays the menu sound; Show plays none.
        SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(),
            AudioClipLoader.Instance);
        gameObject.SetActive(false);
    }
}
