/*
 * Buff effect that changes the unit's trap rearm chance by a modifier that scales with the buff's
 * stack count.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/TrapRearm")]
public class TrapRearmBuffEffect : UnitBuffEffect
{
    [SerializeField]
    private Modifier modifier;

    public override Instance GetInstance()
    {
        return new ModifierInstance(this);
    }

    public class ModifierInstance : Instance<TrapRearmBuffEffect>
    {
        private Modifier modifier;

        public ModifierInstance(TrapRearmBuffEffect effect) : base(effect)
        {
            // Each instance has its own copy, so stack scaling leaves the template's value
            // untouched.
            modifier = new Modifier(template.modifier);
        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.trap_rearm_chance.ApplyModifier(modifier);
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.trap_rearm_chance.RemoveModifier(modifier);
        }

        public override void RecalculateStacks(IUnitBuffInfo info)
        {
            // Example: 3 stacks set the modifier to three times the template modifier.
            modifier.Set(template.modifier * info.stack_count);
        }
    }
}
