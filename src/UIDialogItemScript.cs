using UnityEngine;
using DG.Tweening;

/// <summary>
/// アイテムのスクリプト
/// </summary>
public class UIDialogItemScript : MonoBehaviour
{
    /// <summary>
    /// Index of this entry within the item list that built it; the picker reads it back from the
    /// centered entry to know which item is selected.
    /// </summary>
    private int m_uniqueID;

    public int UniqueID
    {
        set { m_uniqueID = value; }
        get { return m_uniqueID; }
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
