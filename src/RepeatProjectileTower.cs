/*
 * Fires a projectile that, after each hit, relaunches from the struck enemy back at that enemy,
 * with damage reduced by damage_falloff for each repeat. The crit roll from the first shot carries
 * through every repeat, and each repeat's Damage is noted on the enemy's tracker before launch.
 */
using UnityEngine;

public class RepeatProjectileTower : ProjectileTower
{
    [SerializeField] private int max_repeititions;
    [SerializeField, Range(0, 1)] private float damage_falloff;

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
            // The first hit passes count 0, so the first repeat is fired at full strength.
            projectile.Launch(current_target, e => DamageEnemy(damage, e, 0, damage.is_crit), offset);
        }
    }

    private void DamageEnemy(Damage damage, Enemy enemy, int count, bool is_crit)
    {
        DamageEnemy(damage, enemy);
        if (!enemy.is_active) return;
        // A repeat that the falloff leaves with no damage is not fired.
        if (damage_falloff * count >= 1f) return;
        // A limit of zero or less means repeats continue for as long as the enemy stays active and
        // the falloff leaves them damage.
        if (max_repeititions > 0)
        {
            if (count > this.max_repeititions)
                return;
        }
        // With damage_falloff 0.25 the repeats deal 100%, 75%, 50% and 25% of strength, and at
        // count 4 the product reaches 1 and no more repeats fire. Separately, with
        // max_repeititions 2, repeats at counts 0, 1 and 2 fire and count 3 stops.
        Repeat(enemy, count, is_crit);
    }

    private void Repeat(Enemy enemy, int count, bool is_crit)
    {
        Projectile projectile = Instantiate(this.projectile);
        projectile.transform.position = enemy.transform.position;
        Damage damage = new Damage(
            source: this,
            target: enemy,
            base_damage: strength * (1f - damage_falloff * count),
            damage_type: Damage.Type.Normal,
            is_crit: is_crit
        );
        enemy.incoming_damage_tracker.NoteIncomingDamage(damage);
        projectile.SetUnit(unit);
        projectile.Launch(enemy, e => DamageEnemy(damage, e, count + 1, is_crit), Random.Range(0f, 360f));
    }
}
