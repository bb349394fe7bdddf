/*
 * Turns a pivot toward the current target and damages every enemy whose collider overlaps the
 * hitbox at that moment, each with its own crit roll.
 */
using System.Collections.Generic;
using UnityEngine;

public class RotatingHitboxTower : EnemyTargetTower
{
    [SerializeField] private Transform pivot_transform;
    [SerializeField] private Collider2D hitbox;
    [SerializeField] private ContactFilter2D filter;

    private List<Collider2D> hit_colliders;
    
    public override Type type => Tower.Type.RotatingHitbox;

    protected sealed override void Attack()
    {
        pivot_transform.transform.up = current_target.transform.position - pivot_transform.transform.position;
        // The pivot was just rotated, so colliders are synced before the overlap query; otherwise
        // the query would test the hitbox's previous pose.
        Physics2D.SyncTransforms();
        int count = hitbox.OverlapCollider(filter, hit_colliders);
        // OverlapCollider returns how many results it wrote, so only that prefix of the reused
        // list is read.
        List<Enemy> enemies = hit_colliders.GetRange(0, count).ConvertAll(a => FightManager.GetEnemy(a.gameObject));
        Attack(enemies);
    }

    protected virtual void Attack(List<Enemy> enemies)
    {
        foreach (Enemy enemy in enemies)
        {
            Hit(enemy);
        }
    }

    private void Awake()
    {
        hit_colliders = new List<Collider2D>();
    }

    private void Hit(Enemy enemy)
    {
        if (!enemy.is_active) return;
        Damage damage = new Damage(
            source: this,
            target: enemy,
            base_damage: strength,
            damage_type: Damage.Type.Normal,
            is_crit: RollCrit()
        );
        damage.DealDamage();
        TriggerOnHit(enemy, this, damage);
    }
}
