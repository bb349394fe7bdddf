/*
 * Changes an enemy's speed by a configured modifier, scaled by the stack count, for as long as the
 * buff lasts.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Enemy/Speed")]
public class SpeedEnemyBuffEffect : EnemyBuffEffect
{
    [SerializeField] private Modifier modifier;

    public override Instance GetInstance()
    {
        return new SpeedInstance(this);
    }

    public class SpeedInstance : Instance<SpeedEnemyBuffEffect>
    {
        private Modifier modifier;

        public SpeedInstance(SpeedEnemyBuffEffect effect) : base(effect)
        {
            // Each instance gets its own Modifier built from the asset's modifier, which
            // RecalculateStacks rescales and Remove takes off.
            this.modifier = new Modifier(template.modifier);
        }

        public override void Apply(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            enemy.speed.ApplyModifier(modifier);
        }

        public override void Remove(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            enemy.speed.RemoveModifier(modifier);
        }

        public override void RecalculateStacks(IEnemyBuffInfo info)
        {
            // Rescales to the base modifier times the stack count, so 2 stacks double it. Apply
            // does not call this, so the first application uses the value built in the
            // constructor.
            this.modifier.Set(template.modifier * info.stack_count);
        }
    }
}
