/*
 * Adds cooldown reduction to a unit, the configured amount per stack. A new modifier is made on
 * each Apply, and RecalculateStacks rescales that same object, so it relies on Apply having
 * created it first.
 */
using UnityEngine;

[CreateAssetMenu(menuName = folder + "GainCooldown")]
public class GainExtraAbilityChargeEffect : UnitBuffEffect
{
    [SerializeField]
    float cdr;
    public override Instance GetInstance()
    {
        return new GainExtraAbilityChargeInstance(this);
    }

    public class GainExtraAbilityChargeInstance : Instance<GainExtraAbilityChargeEffect>
    {
        Modifier modifier;
        public GainExtraAbilityChargeInstance(GainExtraAbilityChargeEffect effect) : base(effect)
        {
        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            modifier = new Modifier(template.cdr, 0);
            affected.cooldown_reduction.ApplyModifier(modifier);
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.cooldown_reduction.RemoveModifier(modifier);
        }

        public override void RecalculateStacks(IUnitBuffInfo info)
        {
            // For example, cdr 0.1 with 3 stacks sets the modifier to (0.3, 0).
            modifier.Set(template.cdr * info.stack_count, 0);
        }
    }
}
