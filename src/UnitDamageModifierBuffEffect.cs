/*
 * Buff effect that adds the template's damage modifier effect to the unit's damage_modifier while
 * applied and takes it out again on removal.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/DamageModifier")]
public class UnitDamageModifierBuffEffect : UnitBuffEffect
{
    [SerializeField]
    private DamageModEffect modifier;

    public override Instance GetInstance()
    {
        return new DamageModifierBuffInstance(this);
    }

    public class DamageModifierBuffInstance : Instance<UnitDamageModifierBuffEffect>
    {
        public DamageModifierBuffInstance(UnitDamageModifierBuffEffect effect) : base(effect)
        {

        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            // The template's own object is added, not a copy, so Remove finds the same reference.
            affected.damage_modifier.AddEffect(template.modifier);
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.damage_modifier.RemoveEffect(template.modifier);
        }
    }
}
