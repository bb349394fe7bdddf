/*
 * Lowers an enemy's armor by an amount tied to the source unit's strength and the stack count.
 * Apply captures the source unit, sizes the modifier and applies it, and Remove takes the same
 * modifier off.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Enemy/ScalingReduceArmor")]
public class ScalingReduceArmorEnemyBuffEffect : EnemyBuffEffect
{
    [SerializeField] private float ratio;

    public override Instance GetInstance()
    {
        return new ScalingReduceArmorEnemyBuffInstance(this);
    }

    public class ScalingReduceArmorEnemyBuffInstance : Instance<ScalingReduceArmorEnemyBuffEffect>
    {
        private Modifier armor_modifier;

        /// <summary>
        /// Stored because RecalculateStacks receives only the buff info but needs the unit's
        /// strength.
        /// </summary>
        Unit source;

        public ScalingReduceArmorEnemyBuffInstance(ScalingReduceArmorEnemyBuffEffect effect) : base(effect)
        {
            // Starts at zero and is only filled in by RecalculateStacks.
            armor_modifier = new Modifier(0, 0);
        }

        public override void Apply(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            this.source = source.unit;
            // This has to run after the source unit is stored, since the computation reads its
            // strength.
            RecalculateStacks(info);
            enemy.armor.ApplyModifier(armor_modifier);
        }

        public override void Remove(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            enemy.armor.RemoveModifier(armor_modifier);
        }

        public override void RecalculateStacks(IEnemyBuffInfo info)
        {
            // Armor change = minus strength × ratio × stacks, e.g. 10 strength, ratio 0.5, 3 stacks: -15.
            armor_modifier.Set(-source.strength * template.ratio * info.stack_count, 0);
        }
    }
}
