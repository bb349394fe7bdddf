/*
 * Applies one modifier, scaled by the source unit's strength and the buff's stack count, to the
 * affected unit's stats chosen by the flags. The instance builds its own modifier and attaches
 * that one object to every chosen stat, so a later Set changes all of them at once. The value is
 * rewritten when stacks are recalculated and whenever the source's strength changes.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/ScalingStatModifier")]
public class ScalingStatBuffEffect : UnitBuffEffect {
    [SerializeField] private bool is_range_buff;
    [SerializeField] private bool is_attack_speed_buff;
    [SerializeField] private bool is_strength;
    [SerializeField] private bool is_crit_chance;
    [SerializeField] private bool is_crit_damage;
    [SerializeField] private bool is_duration;
    [SerializeField] private bool is_aoe;
    [SerializeField] private Modifier modifier;

    public override Instance GetInstance() {
        return new ScalingStatBuffInstance(this);
    }

    public class ScalingStatBuffInstance : Instance<ScalingStatBuffEffect> {
        private Modifier modifier;
        /// <summary>
        /// The info passed to Apply, reused when a strength change triggers a recalculation.
        /// </summary>
        private IUnitBuffInfo info;
        private Unit source;

        public ScalingStatBuffInstance(ScalingStatBuffEffect effect) : base(effect) {
            // Built from the template modifier, whose value is the base for each recalculation.
            modifier = new Modifier(template.modifier);
        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info) {
            this.info = info;
            this.source = source.unit;
            // Scaled before it is attached to any stat.
            RecalculateStacks(info);
            // Subscribed on the source's strength, so Remove must be given the same source unit to
            // unsubscribe.
            source.unit.strength.on_changed += UpdateModifier;
          
            // The flags are independent, so several can be set, and each chosen stat receives the
            // same modifier object.
            if (template.is_range_buff) {
                affected.range.ApplyModifier(modifier);
            }
            if (template.is_attack_speed_buff) {
                affected.attack_speed.ApplyModifier(modifier);
            }
            if (template.is_strength) {
                affected.strength.ApplyModifier(modifier);
            }
            if (template.is_crit_chance) {
                affected.crit_chance.ApplyModifier(modifier);
            }
            if (template.is_crit_damage) {
                affected.crit_damage.ApplyModifier(modifier);
            }
            if (template.is_duration) {
                affected.buff_duration.ApplyModifier(modifier);
            }
            if (template.is_aoe) {
                affected.area_of_effect.ApplyModifier(modifier);
            }
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info) {
            source.unit.strength.on_changed -= UpdateModifier;
            
            // Mirrors the flags in Apply, reading them again from the template.
            if (template.is_range_buff) {
                affected.range.RemoveModifier(modifier);
            }
            if (template.is_attack_speed_buff) {
                affected.attack_speed.RemoveModifier(modifier);
            }
            if (template.is_strength) {
                affected.strength.RemoveModifier(modifier);
            }
            if (template.is_crit_chance) {
                affected.crit_chance.RemoveModifier(modifier);
            }
            if (template.is_crit_damage) {
                affected.crit_damage.RemoveModifier(modifier);
            }
            if (template.is_duration) {
                affected.buff_duration.RemoveModifier(modifier);
            }
            if (template.is_aoe) {
                affected.area_of_effect.RemoveModifier(modifier);
            }
        }

        /// <summary>
        /// Ignores which stat changed and rescales from the stored info.
        /// </summary>
        private void UpdateModifier(Stat stat) {
            RecalculateStacks(info);
        }
        public override void RecalculateStacks(IUnitBuffInfo info) {
            // Example: a base of 0.1, a strength value of 5 and 2 stacks give 0.1 × 5 × 2 = 1.
            modifier.Set(template.modifier * source.strength * info.stack_count);
        }
    }
}
