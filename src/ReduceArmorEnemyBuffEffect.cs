/*
 * Changes an enemy's armor by a configured modifier multiplied by the stack count while the buff
 * is active. Each instance owns its own Modifier, which RecalculateStacks rescales and Remove
 * takes off.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Enemy/ReduceArmor")]
public class ReduceArmorEnemyBuffEffect : EnemyBuffEffect
{
    [SerializeField] private Modifier modifier;

    public override Instance GetInstance()
    {
        return new ReduceArmorEnemyBuffInstance(this);
    }

    public class ReduceArmorEnemyBuffInstance : Instance<ReduceArmorEnemyBuffEffect>
    {
        private Modifier armor_modifier;

        public ReduceArmorEnemyBuffInstance(ReduceArmorEnemyBuffEffect effect) : base(effect)
        {
            // Starts at zero and is only filled in by RecalculateStacks.
            armor_modifier = new Modifier(0, 0);
        }

        public override void Apply(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            // Sizes the modifier for the current stacks before it is applied; one stack gives the
            // base modifier.
            RecalculateStacks(info);
            enemy.armor.ApplyModifier(armor_modifier);
        }

        public override void Remove(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            enemy.armor.RemoveModifier(armor_modifier);
        }

        public override void RecalculateStacks(IEnemyBuffInfo info)
        {
            // Rescales to the base modifier times the stack count, so 3 stacks triple it.
            armor_modifier.Set(template.modifier * info.stack_count);
        }
    }
}
