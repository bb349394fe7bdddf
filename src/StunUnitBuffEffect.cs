/*
 * Buff effect that stuns the affected unit while the buff is applied. Apply calls AddStun and
 * Remove calls RemoveStun, so every apply needs a matching remove.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/Stun")]
public class StunUnitBuffEffect : UnitBuffEffect
{
    public override Instance GetInstance()
    {
        return new StunUnitBuffInstance(this);
    }

    public class StunUnitBuffInstance : Instance<StunUnitBuffEffect>
    {
        public StunUnitBuffInstance(StunUnitBuffEffect effect) : base(effect)
        {

        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.AddStun();
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.RemoveStun();
        }
    }
}
