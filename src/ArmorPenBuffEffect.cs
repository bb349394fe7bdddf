/*
 * Raises a unit's flat and percent armor penetration by two modifiers that scale with the buff's
 * stack count. Each instance builds its own modifiers from the asset's ones and applies those.
 * RecalculateStacks resets them to the asset values times the stack count.
 */
using UnityEngine;

[CreateAssetMenu(menuName = folder + "ArmorPEn")]
public class ArmorPenBuffEffect : UnitBuffEffect
{
    [SerializeField]
    Modifier flat_modifier;
    [SerializeField]
    Modifier percent_modifier;
    public override Instance GetInstance()
    {
        return new ArmorPenInstance(this);
    }

    public class ArmorPenInstance : Instance<ArmorPenBuffEffect>
    {
        /// <summary>
        /// These are instance-owned modifiers. Apply and Remove must hand each stat these same
        /// objects so that removal finds what was added.
        /// </summary>
        Modifier flat_modifier;
        Modifier percent_modifier;
        public ArmorPenInstance(ArmorPenBuffEffect effect) : base(effect)
        {
            flat_modifier = new Modifier(template.flat_modifier);
            percent_modifier = new Modifier(template.percent_modifier);
        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.armor_pen.ApplyModifier(flat_modifier);
            affected.percent_armor_pen.ApplyModifier(percent_modifier);
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.armor_pen.RemoveModifier(flat_modifier);
            affected.percent_armor_pen.RemoveModifier(percent_modifier);
        }

        public override void RecalculateStacks(IUnitBuffInfo info)
        {
            // Set changes the already-applied objects rather than reapplying them. For example, a
            // flat value of 5 with 3 stacks becomes 5 * 3.
            flat_modifier.Set(template.flat_modifier * info.stack_count);
            percent_modifier.Set(template.percent_modifier * info.stack_count);
        }
    }


}
