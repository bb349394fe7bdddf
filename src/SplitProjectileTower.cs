/*
 * Fires one projectile at the current target. When it reaches its target it splits into several
 * projectiles aimed at nearby enemies, and each of those splits again, up to max_split
 * generations. Every split projectile keeps the first crit roll, and its damage falls by
 * damage_falloff for each generation.
 */
using System.Collections.Generic;
using UnityEngine;

public class SplitProjectileTower : ProjectileTower
{
    [SerializeField] private float split_retarget_range;
    [SerializeField] private int max_split;
    [SerializeField] private int projectiles_per_split;
    [SerializeField] private bool can_retarget_same;
    [SerializeField] private float damage_falloff;

    protected override void Attack()
    {
        if (current_target)
        {
            Projectile projectile = Instantiate(this.projectile, transform.position, Quaternion.FromToRotation(Vector3.up, current_target.transform.position - transform.position));
            float offset = Random.Range(-30f, 30f);
            projectile.transform.rotation *= Quaternion.Euler(0f, 0f, offset);
            Damage damage = new Damage(
                source: this,
                target: current_target,
                base_damage: strength,
                damage_type: Damage.Type.Normal,
                is_crit: RollCrit()
            );
            current_target.incoming_damage_tracker.NoteIncomingDamage(damage);
            projectile.SetUnit(unit);
            projectile.Launch(current_target, e => DamageEnemy(damage, e), offset);
            // The first split is generation 1, so its projectiles already carry the falloff once.
            projectile.onTargetReached += (e, p) => Split(e, p, 1, damage.is_crit);
        }
    }

    private void Split(Enemy enemy, Vector2 position, int count, bool is_crit)
    {
        // With max_split 2 and projectiles_per_split 3, the first shot spawns 3 projectiles and
        // each of those spawns 3 more, 12 in all after the first, as long as enemies remain in
        // range.
        if (count > max_split) return;

        List<Enemy> enemies = Utilities.GetEnemiesWithinRange(position, this.split_retarget_range * area_of_effect);
        if (enemy == null)
        {
            enemies.Remove(enemy);
        }
        else if (!this.can_retarget_same)
        {
            enemies.Remove(enemy);
        }
        // Enemies that are inactive or already expected to die from incoming damage are skipped,
        // so splits are not spent on them.
        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            if (!enemies[i].is_active || enemies[i].incoming_damage_tracker.is_going_to_die)
            {
                enemies.RemoveAt(i);
            }
        }
        if (enemies.Count == 0) return;

        for (int i = 0; i < projectiles_per_split; i++)
        {
            Projectile projectile = Instantiate(this.projectile);
            projectile.transform.position = position;
            // Projectiles are fanned out evenly, for example with 4 per split they leave at 90,
            // 180, 270 and 360 degrees.
            projectile.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 90f + 360f * i / this.projectiles_per_split));
            
            // The list is not shrunk as targets are picked, so several projectiles from one split
            // can chase the same enemy.
            Enemy target = enemies.GetRandom();
            Damage damage = new Damage(
                source: this,
                target: target,
                base_damage: strength * (1f - damage_falloff * count),
                damage_type: Damage.Type.Normal,
                is_crit: is_crit
            );
            
            projectile.SetUnit(unit);
            projectile.Launch(target, e => DamageEnemy(damage, e), 90f + 360f * i / this.projectiles_per_split);

            projectile.onTargetReached += (e, p) => Split(e, p, count + 1, damage.is_crit);
        }
    }
}
