/*
 * Sends a shockwave from the tower toward where the current target is predicted to be when the
 * wave reaches it, damaging up to max_targets enemies along the way. One Damage is noted on the
 * aimed target's tracker, and other enemies the wave hits get a copy of it. When the wave ends, an
 * entry that was never dealt is taken off the tracker.
 */
using UnityEngine;

public class ShockwaveTower : EnemyTargetTower
{
    [SerializeField] private Shockwave shockwave_prefab;
    [SerializeField] private int max_targets;
    [SerializeField] private float range_multiplier = 1f;

    public override Type type => Tower.Type.Shockwave;

    protected override void Attack()
    {
        Shockwave shockwave = Instantiate(shockwave_prefab, transform.position, Quaternion.identity);
        shockwave.SetUnit(unit);

        Damage damage = new Damage(
            source: this,
            target: current_target,
            base_damage: strength,
            damage_type: Damage.Type.Normal,
            is_crit: RollCrit()
        );
        current_target.incoming_damage_tracker.NoteIncomingDamage(damage);

        shockwave.Launch(
            target: (Vector3)current_target.pathfinder_info.PredictPosition(current_target.speed * (Vector2.Distance(current_target.transform.position, this.transform.position) / shockwave.speed)) - transform.position,
            on_hit: e => HitEnemy(damage, e),
            max_targets: max_targets,
            range: range * range_multiplier
        );
        shockwave.onEndLife += (p) => ClearIncomingDamage(damage.target, damage);
    }

    protected void HitEnemy(Damage damage, Enemy enemy)
    {
        if (!enemy.is_active) return;
        // The copy keeps the source, base damage and crit, so the entry noted on the tracker stays
        // bound to the aimed target.
        if (enemy != damage.target)
        {
            damage = new Damage(
                source: damage.source,
                target: enemy,
                base_damage: damage.base_damage,
                damage_type: damage.damage_type,
                is_crit: damage.is_crit
            );
        }
        damage.DealDamage();
        TriggerOnHit(enemy, this, damage);
    }

    protected void ClearIncomingDamage(Enemy enemy, Damage damage)
    {
        if (!enemy.is_active) return;
        if (damage.target != enemy) return; // The damage was reassigned, so it won't be in the tracker
        if (damage.was_damage_dealt) return; // Damage dealt prior to this, so already removed
        enemy.incoming_damage_tracker.RemoveDamage(damage);
    }
}
