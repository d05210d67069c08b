/*
 * Keeps item limit-break state in one shared object, next to a small item-use record. The instance
 * property creates the object on first read and holds it in a static field, so values written on
 * one screen stay readable on another until the instance is replaced.
 */
using UnityEngine;
using FenvaTo;

public class DockItemLimitBreakSaveValue
{
    private static DockItemLimitBreakSaveValue _instance;
    public bool isMS = true;
    public int OriginalMaxLevel;
    public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, int>> item_list = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, int>>();
    public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, int>> item_list_now = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, int>>();
    public long memory_user_unit_id = 0;
    public int memory_break_point = 0;

    public static DockItemLimitBreakSaveValue instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new DockItemLimitBreakSaveValue();
            }
            return _instance;
        }
        // Any assignment replaces the instance; an object built here when none exists is
        // overwritten at once by value. Assigning null makes the next read create a fresh object
        // with default values.
        set
        {
            if(_instance == null)
            {
                _instance = new DockItemLimitBreakSaveValue();
            }
            _instance = value;
        }
    }
}

public class UseItem
{
	public int item_id;	//アイテムのID
	public int item_num;	//アイテムの使用数
}
