/*
 * Lobs a fixed number of explosives at random points within range, without regard to where enemies
 * are. Each lob gets its own DamageTemplate and crit roll. The template builds a Damage for each
 * enemy the lob hits, so nothing is noted on any tracker beforehand.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomLobTower : Tower
{
    [SerializeField] private Lob lob;
    [SerializeField] private int count;
    [SerializeField] private float radius;
    [SerializeField] private UnitScalingEffect effect;

    public override Type type => Tower.Type.RandomLob;

    public override IReadOnlyList<Enemy> GetEnemiesInRange()
    {
        return Utilities.GetEnemiesWithinRange(transform.position, range);
    }

    protected override void Attack()
    {
        for (int i = 0; i < count; i++)
        {
            Vector2 target = GetRandomPosition();
            Lob lob = Instantiate(this.lob, position, Quaternion.FromToRotation(Vector3.up, target - position));
            DamageTemplate incoming_damage = new DamageTemplate(
                source: this,
                base_damage: strength,
                damage_type: Damage.Type.Normal,
                is_crit: RollCrit()
            );
            float size = radius * area_of_effect;
            lob.SetUnit(unit);
            lob.Launch(
                target: target,
                on_hit: e => DamageEnemy(incoming_damage, e),
                size: size,
                duration: Random.Range(0.35f, 0.45f)
            );
            lob.onExplode += (p) => OnExplode(p, size);
        }
    }

    protected Vector2 GetRandomPosition()
    {
        // insideUnitCircle scaled by range gives a uniformly spread point in a disc of that radius
        // around the tower.
        return Random.insideUnitCircle * range + position;
    }

    protected void DamageEnemy(DamageTemplate template, Enemy enemy)
    {
        if (!enemy.is_active) return;
        Damage damage = template.GetDamage(enemy);
        damage.DealDamage();
        TriggerOnHit(enemy, this, damage);
    }

    protected virtual void OnExplode(Vector2 position, float radius)
    {
        UnitScalingEffect effect = Instantiate(this.effect, position, Quaternion.identity);
        effect.SetUnscaledRadius(unit, radius);
    }
}
