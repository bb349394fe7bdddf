/*
 * When a conduit bond is made, gives the bonded unit a share of the buffed unit's base strength,
 * range and attack speed as modifiers. Each instance keeps three modifiers, refills them whenever
 * any of those base values changes, and adds or removes them on the other unit as bonds are made
 * or broken.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Unit/OnConduitBond/ShareStats")]
public class ShareStatsOnBondEffect : OnConduitBondCreatedBuffEffect
{
    /// <summary>
    /// The fraction of each base stat that is shared, from 0 to 1.
    /// </summary>
    [SerializeField, Range(0, 1)]
    private float percent;

    public override Instance GetInstance()
    {
        return new ShareStatsOnBondInstance(this);
    }

    public class ShareStatsOnBondInstance : OnConduitBondCreatedInstance<ShareStatsOnBondEffect>
    {
        private Modifier str_mod;
        private Modifier range_mod;
        private Modifier attack_speed_mod;

        public ShareStatsOnBondInstance(ShareStatsOnBondEffect effect) : base(effect)
        {
            str_mod = new Modifier(0, 0);
            range_mod = new Modifier(0, 0);
            attack_speed_mod = new Modifier(0, 0);
        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            // Must run first, because the subscriptions below use the inherited unit.
            base.Apply(affected, source, info);
            unit.strength.on_base_changed += LoadMods;
            unit.range.on_base_changed += LoadMods;
            unit.attack_speed.on_base_changed += LoadMods;
            // Fills the modifiers once now, since no base value has changed yet.
            LoadMods(null);
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            base.Remove(affected, source, info);
            unit.strength.on_base_changed -= LoadMods;
            unit.range.on_base_changed -= LoadMods;
            unit.attack_speed.on_base_changed -= LoadMods;
        }

        /// <summary>
        /// The same three modifier objects are used for every partner unit.
        /// </summary>
        protected override void Apply(Unit from, Unit to)
        {
            to.strength.ApplyModifier(str_mod);
            to.range.ApplyModifier(range_mod);
            to.attack_speed.ApplyModifier(attack_speed_mod);
        }

        protected override void Remove(Unit from, Unit to)
        {
            to.strength.RemoveModifier(str_mod);
            to.range.RemoveModifier(range_mod);
            to.attack_speed.RemoveModifier(attack_speed_mod);
        }

        private void LoadMods(Stat stat)
        {
            // Example: base strength 40 with percent 0.25 sets the first value of str_mod to 10.
            str_mod.Set(unit.strength.base_value * template.percent, 0);
            range_mod.Set(unit.range.base_value * template.percent, 0);
            attack_speed_mod.Set(unit.attack_speed.base_value * template.percent, 0);
        }
    }
}
