/*
 * Enums for a tile map mode: battle kind, difficulty, reward display, and each tile's type, the
 * event it holds, and its reachability from the current point.
 */
namespace Evmelio.Dominate
{
    public enum BattleMode
    {
        Normal = 0,
        BossOnly = 1,
        Simple = 2,
    }

    public enum Difficulty
    {
        Easy = 0,
        Normal = 1,
        Hard = 2,
        VeryHard = 3,
    }

    public enum RewardViewMode
    {
        Normal = 0,
        RewardView = 1,
    }

    public enum TileEventType
    {
        None = 0,
        Unknown = 1,
        Compensation = 2,
        Enemy = 3,
        BossEnemy = 4,
    }

    public enum TileState
    {
        /// <summary>
        /// CurrentPoint is 0, so default(TileState) is the current point rather than a movable or
        /// blocked tile.
        /// </summary>
        CurrentPoint = 0,
        CanMoved = 1,
        CanNotMoved = 2,
    }

    public enum TileType
    {
        Empty = 0,
        Normal = 1,
    }
}
