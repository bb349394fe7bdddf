/*
 * Shoots one projectile at the current target, launched at a random angle off the direct line, and
 * deals damage when it hits. The Damage is built and noted on the target's incoming damage tracker
 * at fire time, so the crit is decided before flight and the hit callback deals that same object.
 */
using UnityEngine;

public class ProjectileTower : EnemyTargetTower
{
    [SerializeField] protected Projectile projectile;
    [SerializeField] private bool is_on_hit_only = false;
    [SerializeField] private float angle = 30f;

    public override Type type => Tower.Type.Projectile;

    protected override void Attack()
    {
        if (current_target)
        {
            Projectile projectile = Instantiate(this.projectile, transform.position, Quaternion.FromToRotation(Vector3.up, current_target.transform.position - transform.position));
            projectile.SetUnit(unit);
            float offset = Random.Range(-angle, angle);
            projectile.transform.rotation *= Quaternion.Euler(0f, 0f, offset);

            Damage incoming_damage = new Damage(
                source: this,
                target: current_target,
                base_damage: (this.is_on_hit_only) ? 0f : strength,
                damage_type: Damage.Type.Normal,
                is_crit: RollCrit()
            );
            current_target.incoming_damage_tracker.NoteIncomingDamage(incoming_damage);

            projectile.Launch(current_target, e => DamageEnemy(incoming_damage, e), offset);
        }
    }

    protected void DamageEnemy(Damage damage, Enemy enemy)
    {
        if (!enemy.is_active) return;
        damage.DealDamage();
        TriggerOnHit(enemy, this, damage);
    }
}
