/*
 * Read-only data for one attack in a battle sequence: attacker id, target ids, status and effect
 * names, and applied values looked up by index or by unit object.
 */
namespace Evmelio.Interface.Battle
{
    internal interface ISequenceAttack
    {
        int unitId { get; }
        int[] targetUnitIds { get; }
        string statusName { get; }
        string skillEffectName { get; }
        bool GetApplyValueExist(int index);
        long GetApplyValue(int index);
        long GetApplyValue(Evmelio.Controller.Battle.MSObject msObject);
    }
}
