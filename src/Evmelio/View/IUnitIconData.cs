/*
 * Integer values a unit icon reads: unit, pilot, type, rarity group, aura and awakening.
 */
namespace Evmelio.View
{
    public interface IUnitIconData
    {
        int UnitID { get; }
        int PilotID { get; }
        int MSTypeID { get; }
        int RarityGroupID { get; }
        int Aura { get; }
        int Awaked { get; }
    }
}
