/*
 * Deals damage over time scaled by the source's strength, split into ticks and multiplied by the
 * stack count. Apply runs only on an active enemy, where it fixes the per-tick damage from the
 * current strength and starts a tick coroutine on the enemy. Remove stops the coroutine. The first
 * tick is dealt immediately, and the stack count is read again on every tick.
 */
using System.Collections;
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Enemy/ScalingDOT")]
public class ScalingDOTEnemyBuffEffect : EnemyBuffEffect
{
    [SerializeField] private float strength_scale_factor;
    [SerializeField] private int ticks_per_second;

    public override Instance GetInstance()
    {
        return new ScalingDOTInstance(this);
    }

    public class ScalingDOTInstance : Instance<ScalingDOTEnemyBuffEffect>
    {
        private Coroutine damage_routine;
        private float tick_length;
        private float damage_per_tick;

        public ScalingDOTInstance(ScalingDOTEnemyBuffEffect effect) : base(effect)
        {
            tick_length = 1f / effect.ticks_per_second;
        }

        public override void Apply(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            // On an inactive enemy no coroutine starts, and Remove later finds damage_routine
            // null.
            if (!enemy.is_active) return;

            // For example, strength 50, factor 0.4 and 4 ticks per second give 5 damage per stack
            // every 0.25 seconds. The value is fixed at this point, so later strength changes are
            // not picked up.
            this.damage_per_tick = source.strength * template.strength_scale_factor / template.ticks_per_second;
            this.damage_routine = enemy.StartCoroutine(DotTimer(source, enemy, info));
        }

        public override void Remove(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            if (damage_routine != null)
            {
                enemy.StopCoroutine(damage_routine);
            }

            damage_routine = null;
        }

        private IEnumerator DotTimer(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            while (true)
            {
                // Reading stack_count here means new stacks raise the damage from the next tick
                // on.
                Damage damage = new Damage(source, enemy, damage_per_tick * info.stack_count, Damage.Type.DOT, false);
                damage.DealDamage();
                yield return new WaitForSeconds(tick_length);
            }
        }
    }
}
