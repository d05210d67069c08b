/*
 * Start bonus kinds, numbered from 1, so 0 names none of them.
 */
namespace Evmelio.Tutorial.StartBonus
{
    public enum STARTBONUS_TYPES
    {
        MS = 1,
        PILOT = 2,
        MISSION = 3,
        LEVELUP = 4,
        DOCK = 5,
        LOGIN = 6,
    }
}
