using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// UIGrid of GridTab children that shows a window of tabs around the active grid.
/// </summary>
public class GridTabMatrix : UIGrid
{
    #region PROPERTIES/FIELDS
    public GameObject tabPrefab;

    private UnitGridMatrix parentMatrix;

    private int page = 0;
    private int activeGrid = 0;

    public AnimationCurve openAnimation;
    public float tweenDuration = 1f;

    /// <summary>
    /// The current active grid
    /// </summary>
    public int ActiveGrid
    {
        get { return activeGrid; }
        set 
        { 
            // Contract all tabs if we are changing tabs
            if (activeGrid != value)
                ContractAllTabsExcept(FindTab(value));

            activeGrid = value;
        }
    }

    #endregion PROPERTIES/FIELDS

    #region MONO

    protected override void Start()
    {
        if (parentMatrix == null)
            parentMatrix = transform.parent.GetComponentInChildren<UnitGridMatrix>();

        HOTween.Init(false, false, true);
        // With the overwrite manager off, a new size tween does not stop one already running on
        // the same widget.
        HOTween.EnableOverwriteManager(false);

        // Runs after parentMatrix is found, so the base layout starts with it in place.
        base.Start();
    }

    #endregion MONO

    #region EXPOSED FUNCTIONS

    public void Initialize(UnitGridMatrix pMatrix)
    {
        parentMatrix = pMatrix;

        // Initialize the active grid
        if (ActiveGrid < 5)
            transform.GetChild(ActiveGrid).GetComponent<GridTab>().Expand();
    }

    public void ContractAllTabsExcept(GridTab exception)
    {
        GridTab activeTab;
        foreach (Transform child in transform)
        {
            activeTab = child.GetComponent<GridTab>();

            if (activeTab != null)
            {
                // If the tab is open and is not our exception, then close it!
                if (activeTab.IsActive && (exception == null || activeTab.Label != exception.Label))
                {
                    activeTab.Contract();
                }

                // Else if the active tab is our exception and is not opened, then open it.
                else if (exception != null && activeTab.Label == exception.Label && !activeTab.IsActive)
                {
                    activeTab.Expand();
                }
            }

            else
                Debug.LogWarning("Found intruder object amongst the GridTabMatrix children.");
        }
    }

    public GridTab FindTab(int gridIndex)
    {
        int adjustedStart = 0;

        // Ensure our grid tabs are relative to our active the way we want (our actual active grid is right in the middle of the row page)
        if (ActiveGrid > Mathf.CeilToInt(maxPerLine / 2))
        {
            adjustedStart = ActiveGrid - Mathf.CeilToInt(maxPerLine / 2);

            // The index must be within the range of the rows relative to the active tabs
            if (!DirtyWork.IsInIncRange(gridIndex, ActiveGrid - Mathf.CeilToInt(maxPerLine / 2), ActiveGrid + Mathf.CeilToInt(maxPerLine / 2)))
                return null;
        }

        else
        {
            // While the active grid is at or below the half-width, indices map straight to
            // children 0 to maxPerLine - 1.
            if (!DirtyWork.IsInIncRange(gridIndex, 0, maxPerLine - 1))
                return null;
        }

        // Indices outside the window return null before this line is reached.
        return transform.GetChild(gridIndex - adjustedStart).GetComponent<GridTab>();
    }


    #endregion EXPOSED FUNCTIONS
}
