/*
 * Each time the buffed unit uses its ability, fires up to amount projectiles from the buff
 * source's tower at random enemies in that tower's range. Enemies already marked as going to die
 * are skipped. Each shot's damage is noted as incoming before launch, and a target that this makes
 * lethal is dropped from the pool so later shots go elsewhere. Damage is dealt only when the
 * projectile lands, and not at all if the enemy is no longer active.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = folder + "AbiltyTriggerMagicMissle")]
public class OnAbilityUseFireMagicMissleBuffEffect : UnitBuffEffect
{
    [SerializeField]
    private Projectile projectile;
    [SerializeField]
    private int amount;

    public override Instance GetInstance()
    {
        return new OnAbilityUseFireMagicMissleInstance(this);
    }

    public class OnAbilityUseFireMagicMissleInstance : Instance<OnAbilityUseFireMagicMissleBuffEffect>
    {
        /// <summary>
        /// This is the tower of the buff's source, not of the affected unit. Missiles fly from it
        /// and use its position, range, strength and crit roll.
        /// </summary>
        private Tower source;

        public OnAbilityUseFireMagicMissleInstance(OnAbilityUseFireMagicMissleBuffEffect effect) : base(effect)
        {
        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            this.source = Singleton<FightManager>.instance.GetTowerIfSpawned(source.unit);
            affected.ability.onUnitAbilityUsed += OnAbilityUse;
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            affected.ability.onUnitAbilityUsed -= OnAbilityUse;
        }

        void OnAbilityUse(Unit user)
        {
            List<Enemy> enemies = Utilities.GetEnemiesWithinRange(this.source.position, this.source.range);

            // Walks backwards so that RemoveAt does not skip the next entry.
            for(int i = enemies.Count - 1; i >= 0; i--)
            {
                if (enemies[i].incoming_damage_tracker.is_going_to_die)
                {
                    enemies.RemoveAt(i);
                }
            }


            for(int i = 0; i < template.amount; i++)
            {
                if (enemies.Count == 0)
                    return;

                // Targets may repeat, because an enemy that will survive stays in the pool.
                int index = Random.Range(0, enemies.Count);
                Enemy target = enemies[index];

                //attack
                Damage damage = new Damage(this.source, target, this.source.strength, Damage.Type.Normal, this.source.RollCrit());
                target.incoming_damage_tracker.NoteIncomingDamage(damage);

                Projectile projectile = Object.Instantiate(template.projectile, this.source.transform.position, Quaternion.identity);

                projectile.SetUnit(user);
                // The third argument spreads across the shots from -60 toward 60. With amount 4 it
                // is -60, -30, 0 and 30, and 60 itself is never reached.
                projectile.Launch(target, e => OnHit(e, damage), Mathf.Lerp(-60, 60, i / (float)template.amount));

                if (target.incoming_damage_tracker.is_going_to_die)
                    enemies.RemoveAt(index);
            }
        }

        void OnHit(Enemy enemy, Damage damage)
        {
            if (!enemy.is_active) return;

            damage.DealDamage();
        }
    }

}
