/*
 * Gives the affected unit a share of the source unit's crit chance and crit damage, set by ratio.
 * Two modifiers are built from the source's current values, scaled by ratio and attached to the
 * affected unit's stats. Handlers on the source's stats rewrite them whenever those stats change,
 * so the share follows the source. is_subscribed keeps the handlers from being hooked twice.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/CritShare")]
public class ShareCritBuffEffect : UnitBuffEffect {
    /// <summary>
    /// Fraction of the source's crit stats passed on. Example: 0.5 with a source crit chance of 20%
    /// gives the affected unit 10%.
    /// </summary>
    [SerializeField] private float ratio = 1;

    public override Instance GetInstance() {
        return new ShareCritBuffInstance(this);
    }
    public class ShareCritBuffInstance : Instance<ShareCritBuffEffect> {
        private Modifier chance_base_modifier;
        private Modifier damage_base_modifier;

        private bool is_subscribed;
        public ShareCritBuffInstance(ShareCritBuffEffect effect) : base(effect) {
            is_subscribed = false;
        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info) {
            // Both modifiers are rebuilt on every Apply from the source's current values.
            chance_base_modifier = new Modifier(source.unit.crit_chance, 0);
            damage_base_modifier = new Modifier(source.unit.crit_damage, 0);
            if (!is_subscribed) {
                source.unit.crit_chance.on_changed += UpdateChance;
                source.unit.crit_damage.on_changed += UpdateDamage;
                is_subscribed = true;
            }

            // Ratio is applied here after construction and inside Set in the update handlers, so
            // both paths hold ratio times the source stat.
            chance_base_modifier *= template.ratio;
            damage_base_modifier *= template.ratio;
            affected.crit_chance.ApplyModifier(chance_base_modifier);
            affected.crit_damage.ApplyModifier(damage_base_modifier);
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info) {
            affected.crit_chance.RemoveModifier(chance_base_modifier);
            affected.crit_damage.RemoveModifier(damage_base_modifier);
            if (is_subscribed) {
                source.unit.crit_chance.on_changed -= UpdateChance;
                source.unit.crit_damage.on_changed -= UpdateDamage;
                is_subscribed = false;
            }
        }

        private void UpdateChance(Stat s) {
            // Recomputes from the changed stat passed in.
            chance_base_modifier.Set(s * template.ratio, 0);
        }
        private void UpdateDamage(Stat s) {
            damage_base_modifier.Set(s * template.ratio, 0);
        }
    }
}
