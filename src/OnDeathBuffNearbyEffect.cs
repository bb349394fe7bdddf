/*
 * When a buffed enemy dies, applies a unit buff to each tower in range and an enemy buff to each
 * enemy in range, with the world as the source of both. Either part is skipped when its buff is
 * not set. For each part that runs, a scaling visual is spawned at the death position, sized by
 * the range, if a visual is configured.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Enemy/OnDeathBuffNearby")]
public class OnDeathBuffNearbyEffect : EnemyBuffEffect
{
    [SerializeField] private UnitBuffController unit_buff;
    [SerializeField] private EnemyBuffController enemy_buff;

    [SerializeField] private UnitScalingEffect visual;
    [SerializeField] private Color color;

    [SerializeField] private float range;

    public override Instance GetInstance()
    {
        return new OnDeathBuffNearbyInstance(this);
    }

    public class OnDeathBuffNearbyInstance : Instance<OnDeathBuffNearbyEffect>
    {
        public OnDeathBuffNearbyInstance(OnDeathBuffNearbyEffect effect) : base(effect)
        {
        }

        public override void Apply(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            enemy.onDie += Trigger;
        }

        public override void Remove(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            enemy.onDie -= Trigger;
        }

        /// <summary>
        /// Runs on each death event. When both buffs are set, two visuals are spawned at the same
        /// spot.
        /// </summary>
        private void Trigger(Enemy enemy, Damage damage)
        {
            if(template.unit_buff != null)
            {
                List<Tower> towers = Utilities.GetTowersWithinRange(enemy.transform.position, template.range);

                foreach(Tower t in towers)
                {
                    // The buff goes to the unit the tower carries.
                    template.unit_buff.Apply(t.unit, GameManager.world);
                }

                // The visual's third argument is the unit buff's duration here, and the fixed 0.1
                // in the enemy-buff branch below.
                if(template.visual != null)
                    GameObject.Instantiate(template.visual, enemy.transform.position, Quaternion.identity).Set(template.color, template.range, template.unit_buff.duration);
            }

            if(template.enemy_buff != null)
            {
                List<Enemy> enemies = Utilities.GetEnemiesWithinRange(enemy.transform.position, template.range);

                foreach (Enemy e in enemies)
                {
                    // Each apply follows the controller's own rules. With a unique controller, an
                    // enemy that already carries the buff gets a stack or a refresh instead of a
                    // second buff.
                    template.enemy_buff.Apply(e, GameManager.world);
                }

                if(template.visual != null)
                    GameObject.Instantiate(template.visual, enemy.transform.position, Quaternion.identity).Set(template.color, template.range, 0.1f);
            }
        }
    }
}
