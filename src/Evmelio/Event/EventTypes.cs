/*
 * Enums for event container drops, the stages a force's sprite passes through, and touch gestures
 * on a unit icon.
 */
namespace Evmelio.Event
{
    public enum ContainerDropType
    {
        /// <summary>
        /// Values are 100 and 200, so default(ContainerDropType), which is 0, matches neither
        /// member.
        /// </summary>
        SILVER = 100,
        GOLD = 200,
    }

    public enum SpriteForceState
    {
        LAUNCHED = 0,
        MOVED = 1,
        ATTACKED = 2,
        DESTROYED = 3,
        DAMAGED = 4,
        DEAD = 5,
        RETREATED = 6,
        COUNT = 8,
    }

    public enum UnitIconViewClickEventState
    {
        LongPress = 0,
        Press = 1,
        Release = 2,
        Select = 3,
        Deselect = 4,
        Tap = 5,
        DoubleTap = 6,
        DragOver = 7,
        DragOut = 8,
        DragStart = 9,
        Drop = 10,
    }
}
