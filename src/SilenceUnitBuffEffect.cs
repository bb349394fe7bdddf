/*
 * Buff effect that silences the affected unit while the buff is applied. Apply calls AddSilence
 * and Remove calls RemoveSilence, so every apply needs a matching remove.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/Silence")]
public class SilenceUnitBuffEffect : UnitBuffEffect
{
    public override Instance GetInstance()
    {
        return new SilenceUnitBuffInstance(this);
    }

    public class SilenceUnitBuffInstance : Instance<SilenceUnitBuffEffect>
    {
        public SilenceUnitBuffInstance(SilenceUnitBuffEffect effect) : base(effect)
        {

        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.AddSilence();
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.RemoveSilence();
        }
    }
}
