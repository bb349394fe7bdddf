/*
 * From each wall position, fires one projectile at a random enemy in the unit's range that is
 * active and not already expected to die. Damage is noted on the target's incoming-damage tracker
 * at launch and dealt on hit, so later target filtering can account for pending damage.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/WallAttack")]
public class WallAttack : AbilityEffect
{
    // Prefab
    [SerializeField]
    private Projectile projectile;

    public override void DoEffect(AbilityInstance info)
    {
        foreach (Vector2 wall_pos in Singleton<FightManager>.instance.wall_positions)
        {
            List<Enemy> enemies = Utilities.GetEnemiesWithinRange(wall_pos, info.unit.range);

            // Iterates backwards so RemoveAt does not shift unvisited entries.
            for (int i = enemies.Count - 1; i >= 0; i--)
            {
                if (!enemies[i].is_active || enemies[i].incoming_damage_tracker.is_going_to_die)
                {
                    enemies.RemoveAt(i);
                }
            }

            // Walls with no valid target fire nothing.
            if (enemies.Count == 0) continue;

            Projectile projectile = Instantiate(this.projectile, wall_pos, Quaternion.identity);
            Damage dmg = new Damage(info, enemies.GetRandom(), info.unit.strength, Damage.Type.Normal, info.unit.RollCrit());
            dmg.target.incoming_damage_tracker.NoteIncomingDamage(dmg);
            projectile.SetUnit(info.unit);
            projectile.Launch(dmg.target, e => OnHit(e, dmg), 0);
        }
    }

    private void OnHit(Enemy enemy, Damage damage)
    {
        damage.DealDamage();
    }
}
