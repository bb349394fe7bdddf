/*
 * Makes a buffed enemy's corpse explode, damaging each enemy within an area around it. Apply
 * captures the source unit. The explosion adds a share of the dead enemy's maximum health to a
 * share of that unit's strength, and its radius scales with the unit's area of effect. An enemy
 * that is already inactive when the buff lands explodes at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[CreateAssetMenu(menuName = "Buffs/Effects/Enemy/CorpseExplosion")]
public class OnDeathExplodeBuffEffect : EnemyBuffEffect
{
    [SerializeField] private UnitScalingEffect effect;

    [SerializeField] private float size;
    [SerializeField] private float health_scale_factor;
    [SerializeField] private float strength_scale_factor;

    public override Instance GetInstance()
    {
        return new OnDeathExplodeInstance(this);
    }

    public class OnDeathExplodeInstance : Instance<OnDeathExplodeBuffEffect>
    {
        private Unit unit;

        public OnDeathExplodeInstance(OnDeathExplodeBuffEffect template) : base(template)
        {
        }

        public override void Apply(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            // Kept for the explosion, which may happen long after Apply.
            this.unit = source.unit;
            if (enemy.is_active)
            {
                enemy.onDie += Explode;
            } else
            {
                // Explode does not use its damage argument, so null is passed.
                Explode(enemy, null);
            }
        }

        public override void Remove(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            enemy.onDie -= Explode;
        }

        private void Explode(Enemy e, Damage d)
        {
            // The corpse of an enemy hit by a tower that has since been sold does not explode.
            Tower tower = FightManager.instance.GetTowerIfSpawned(unit);
            if (tower == null) return;

            UnitScalingEffect scaling_effect = GameObject.Instantiate(template.effect);
            scaling_effect.transform.position = e.transform.position;

            scaling_effect.SetRadius(unit, template.size);

            // For example, max health 200 × 0.1 plus strength 30 × 0.5 gives 35 damage. One crit
            // roll is shared by all targets.
            DamageTemplate dmg = new DamageTemplate(tower, e.health.max * template.health_scale_factor + unit.strength * template.strength_scale_factor, Damage.Type.Normal, unit.RollCrit());

            // The search radius is size times the unit's area of effect, for example 2 × 1.5 = 3.
            List<Enemy> enemies = Utilities.GetEnemiesWithinRange(e.transform.position, template.size * unit.area_of_effect);

            foreach(Enemy target in enemies)
            {
                // A separate Damage is built for each target from the shared template.
                dmg.GetDamage(target).DealDamage();
            }
        }
    }
}
