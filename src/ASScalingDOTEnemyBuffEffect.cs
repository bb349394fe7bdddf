/*
 * Deals damage over time to an enemy once per attack interval of the source unit, scaled by the
 * source's strength. Apply fixes the per-tick amount and starts a tick coroutine on the enemy, and
 * Remove stops it. The first tick lands as soon as Apply runs, and stack count and attack speed
 * are read again on every tick.
 */
using System.Collections;
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Enemy/ASScalingDOT")]
public class ASScalingDOTEnemyBuffEffect : EnemyBuffEffect
{
    [SerializeField] private float strength_scale_factor;

    public override Instance GetInstance()
    {
        return new ASScalingDOTInstance(this);
    }

    public class ASScalingDOTInstance : Instance<ASScalingDOTEnemyBuffEffect>
    {
        private Coroutine damage_routine;
        private float damage_per_tick;

        public ASScalingDOTInstance(ASScalingDOTEnemyBuffEffect effect) : base(effect)
        {
        }

        public override void Apply(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            // Fixed once per Apply, so later strength changes are not picked up. For example,
            // strength 20 and factor 0.5 give 10 damage per stack per tick.
            this.damage_per_tick = source.strength * template.strength_scale_factor;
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
                Damage damage = new Damage(source, enemy, this.damage_per_tick * info.stack_count, Damage.Type.DOT, false);
                damage.DealDamage();
                // Waits one attack interval. For example, attack speed 2 gives 0.5 seconds between
                // ticks.
                yield return new WaitForSeconds(1f / source.unit.attack_speed);
            }
        }
    }
}
