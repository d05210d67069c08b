/*
 * Scroll events take values 0 to 3, and the same eleven touch gestures as
 * UnitIconViewClickEventState follow in the same order, shifted up by four, so converting between
 * the two needs that offset.
 */
namespace Evmelio.Event.UnitScrollView
{
    public enum UnitScrollViewEventState
    {
        ScrollReachedTop = 0,
        ScrollReachedBottom = 1,
        OnScrollLeastItemCulled = 2,
        OnScrollMostItemCulled = 3,
        LongPress = 4,
        Press = 5,
        Release = 6,
        Select = 7,
        Deselect = 8,
        Tap = 9,
        DoubleTap = 10,
        DragOver = 11,
        DragOut = 12,
        DragStart = 13,
        Drop = 14,
    }
}
