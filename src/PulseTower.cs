/*
 * Hits every enemy the area targeting hands over, each with its own crit roll, and tints the pulse
 * sprite with the unit's colour whenever a unit is assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class PulseTower : AOETargetTower
{
    [SerializeField] private SpriteRenderer pulse_sprite;
    [SerializeField] private AttackEnemyEvent on_attack_enemy;


    public override Type type => Tower.Type.Pulse;

    public override void SetUnit(Unit unit)
    {
        base.SetUnit(unit);
        pulse_sprite.color = unit.color;
    }

    protected override void Attack(List<Enemy> targets)
    {
        foreach (Enemy enemy in targets)
        {
            Hit(enemy);
        }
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
        // The event is optional, and it fires only for enemies that were active and took damage.
        on_attack_enemy?.Invoke(this, enemy);
    }
}
