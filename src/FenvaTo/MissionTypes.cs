/*
 * Mission enums for how data is used, which terrain applies, and a unit's action state.
 */
namespace FenvaTo
{
    public enum DATA_USAGE
    {
        NULL = 0,
        SETUP = 1,
        GAME = 2,
    }

    public enum TERRAIN_TYPE
    {
        LAND = 0,
        SPACE = 1,
        ALL = 2,
    }

    /// <summary>
    /// Members are not in numeric order: WAIT is 2 and BACKDOWN 3, UNKNOWN is -1, and no member has
    /// the value 0.
    /// </summary>
    public enum UNIT_STATE
    {
        UNKNOWN = -1,
        ATTACK = 1,
        BACKDOWN = 3,
        WAIT = 2,
        MANUAL = 4,
    }
}
