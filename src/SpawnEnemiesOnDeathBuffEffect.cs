/*
 * Spawns a configured list of enemies when a buffed enemy dies. They come either through
 * FightManager's SpawnEnemy overload without a position or at the dead enemy's position. The
 * instance subscribes its handler to the enemy's death event on Apply and unsubscribes it on
 * Remove.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Buffs/Effects/Enemy/SpawnEnemiesOnDeath")]
public class SpawnEnemiesOnDeathBuffEffect : EnemyBuffEffect
{
    [SerializeField] private List<Enemy> enemies;
    [SerializeField] private bool is_at_entrance;

    public override Instance GetInstance()
    {
        return new SpawnEnemiesOnDeathInstance(this);
    }

    public class SpawnEnemiesOnDeathInstance : Instance<SpawnEnemiesOnDeathBuffEffect>
    {
        public SpawnEnemiesOnDeathInstance(SpawnEnemiesOnDeathBuffEffect effect) : base(effect)
        {
        }

        public override void Apply(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            enemy.onDie += OnDie;
        }

        public override void Remove(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            enemy.onDie -= OnDie;
        }

        public void OnDie(Enemy enemy, Damage damage)
        {
            // The flag picks one SpawnEnemy overload for the whole list. Each entry spawns once,
            // so an enemy listed twice spawns twice.
            if (template.is_at_entrance)
            {
                foreach(Enemy e in template.enemies)
                {
                    FightManager.instance.SpawnEnemy(e);
                }
            } else
            {
                foreach(Enemy e in template.enemies)
                {
                    // The position is read when the enemy dies, so the spawns appear where it
                    // fell.
                    FightManager.instance.SpawnEnemy(e, enemy.transform.position);
                }
            }
        }
    }
}
