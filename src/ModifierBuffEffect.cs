/*
 * Applies one modifier, scaled by stack count, to any chosen set of a unit's stats. Each flag
 * picks one stat, and Apply and Remove check the same flags in the same order. When several flags
 * are set, the one modifier object goes onto each selected stat.
 */
using UnityEngine;

[CreateAssetMenu(menuName = folder + "StatModifier")]
public class ModifierBuffEffect : UnitBuffEffect
{
    /// <summary>
    /// Each flag selects one target stat. Several flags may be true at once, and with none set the
    /// buff has no effect.
    /// </summary>
    [SerializeField]
    bool is_range_buff;
    [SerializeField]
    bool is_attack_speed_buff;
    [SerializeField]
    bool is_strength;
    [SerializeField]
    bool is_crit_chance;
    [SerializeField]
    bool is_crit_damage;
    /// <summary>
    /// This flag targets trap_duration, while is_duration below targets buff_duration.
    /// </summary>
    [SerializeField]
    bool is_trap_duration;
    [SerializeField]
    bool is_duration;
    [SerializeField]
    bool is_aoe;
    /// <summary>
    /// The per-stack value. The instance applies its own modifier built from this value and scaled
    /// to the stack count.
    /// </summary>
    [SerializeField]
    Modifier modifier;

    public override Instance GetInstance()
    {
        return new ModifierInstance(this);
    }

    public class ModifierInstance : Instance<ModifierBuffEffect>
    {
        /// <summary>
        /// One object is shared across every selected stat, so a stack change rescales all of them
        /// together.
        /// </summary>
        Modifier modifier;
        public ModifierInstance(ModifierBuffEffect effect) : base(effect)
        {
            modifier = new Modifier(template.modifier);
        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            if (template.is_range_buff)
            {
                affected.range.ApplyModifier(modifier);
            }
            if (template.is_attack_speed_buff)
            {
                affected.attack_speed.ApplyModifier(modifier);
            }
            if (template.is_strength)
            {
                affected.strength.ApplyModifier(modifier);
            }
            if (template.is_crit_chance)
            {
                affected.crit_chance.ApplyModifier(modifier);
            }
            if (template.is_crit_damage)
            {
                affected.crit_damage.ApplyModifier(modifier);
            }
            if (template.is_duration)
            {
                affected.buff_duration.ApplyModifier(modifier);
            }
            if (template.is_trap_duration)
            {
                affected.trap_duration.ApplyModifier(modifier);
            }
            if (template.is_aoe)
            {
                affected.area_of_effect.ApplyModifier(modifier);
            }
        }

        /// <summary>
        /// Remove must mirror Apply's flags, since it takes this same object off the same stats.
        /// </summary>
        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            if (template.is_range_buff)
            {
                affected.range.RemoveModifier(modifier);
            }
            if (template.is_attack_speed_buff)
            {
                affected.attack_speed.RemoveModifier(modifier);
            }
            if (template.is_strength)
            {
                affected.strength.RemoveModifier(modifier);
            }
            if (template.is_crit_chance)
            {
                affected.crit_chance.RemoveModifier(modifier);
            }
            if (template.is_crit_damage)
            {
                affected.crit_damage.RemoveModifier(modifier);
            }
            if (template.is_duration)
            {
                affected.buff_duration.RemoveModifier(modifier);
            }
            if (template.is_trap_duration)
            {
                affected.trap_duration.RemoveModifier(modifier);
            }
            if (template.is_aoe)
            {
                affected.area_of_effect.RemoveModifier(modifier);
            }
        }

        public override void RecalculateStacks(IUnitBuffInfo info)
        {
            // For example, with 2 stacks each selected stat gets the asset modifier times 2.
            modifier.Set(template.modifier * info.stack_count);
        }
    }
}
