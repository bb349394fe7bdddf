/*
 * Deals a fixed damage per second to an enemy, split into evenly spaced ticks and multiplied by
 * the buff's stack count. The constructor derives the tick length and per-tick damage from the
 * asset. Apply starts the tick coroutine on the enemy, and Remove stops it. The first tick is
 * dealt as soon as Apply runs.
 */
using UnityEngine;
using System.Collections;

[CreateAssetMenu(menuName = "Buffs/Effects/Enemy/DOT")]
public class DOTEnemyBuffEffect : EnemyBuffEffect
{
    [SerializeField] private float damage_per_second;
    [SerializeField] private int ticks_per_second;

    public override Instance GetInstance()
    {
        return new DOTInstance(this);
    }

    public class DOTInstance : Instance<DOTEnemyBuffEffect>
    {
        private Coroutine damage_routine;
        private float tick_length;
        private float damage_per_tick;

        public DOTInstance(DOTEnemyBuffEffect effect) : base(effect)
        {
            // For example, 40 damage per second at 4 ticks per second gives a tick every 0.25
            // seconds for 10 damage each.
            tick_length = 1f / effect.ticks_per_second;
            damage_per_tick = effect.damage_per_second / effect.ticks_per_second;
        }

        public override void Apply(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            damage_routine = enemy.StartCoroutine(DotTimer(source, enemy, info));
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
                // Stack count is read on each tick, so an added or removed stack changes the next
                // tick's damage.
                Damage damage = new Damage(source, enemy, damage_per_tick * info.stack_count, Damage.Type.DOT, false);
                damage.DealDamage();

                yield return new WaitForSeconds(tick_length);
            }
        }
    }
}
