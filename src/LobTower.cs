/*
 * Fires a lob at the current target and, on impact, damages the enemies that the lob reports
 * through its hit callback, then spawns an explosion effect scaled to the blast size. Attack
 * builds one Damage aimed at the current target and notes it in that target's incoming damage
 * tracker before launch. The on_hit lambda deals that Damage, or a copy of it for any other enemy
 * the lob hits. A second explode handler takes the entry off the tracker if it was never dealt.
 */
using UnityEngine;

public class LobTower : EnemyTargetTower
{
    [SerializeField] private Lob lob;
    [SerializeField] private float radius;
    [SerializeField] private UnitScalingEffect effect;
    [SerializeField] private bool is_attack_on_hit_only = false;

    public override Type type => Tower.Type.Lob;

    protected override void Attack()
    {
        if (current_target)
        {
            Lob lob = Instantiate(this.lob, position, Quaternion.FromToRotation(Vector3.up, current_target.transform.position - (Vector3)position));
            Damage incoming_damage;
            // With is_attack_on_hit_only the lob carries zero base damage, but it still rolls a
            // crit and still fires on-hit triggers when it lands.
            if (is_attack_on_hit_only)
            {
                incoming_damage = new Damage(
                    source: this,
                    target: current_target,
                    base_damage: 0,
                    damage_type: Damage.Type.Normal,
                    is_crit: RollCrit()
                );
            }
            else
            {
                incoming_damage = new Damage(
                    source: this,
                    target: current_target,
                    base_damage: strength,
                    damage_type: Damage.Type.Normal,
                    is_crit: RollCrit()
                );
            }
            current_target.incoming_damage_tracker.NoteIncomingDamage(incoming_damage);
            // Blast size is the base radius scaled by area_of_effect, for example radius 1.5 with
            // area_of_effect 2 gives 3, and the same value sizes both the lob and the explosion
            // effect.
            float size = radius * area_of_effect;
            lob.SetUnit(unit);
            lob.Launch(
                target: current_target,
                on_hit: e => DamageEnemy(incoming_damage, e),
                size: size
            );
            lob.onExplode += (p) => OnExplode(p, size);
            lob.onExplode += (p) => ClearIncomingDamage(incoming_damage.target, incoming_damage);
        }
    }

    protected void DamageEnemy(Damage damage, Enemy enemy)
    {
        if (!enemy.is_active) return;
        // Enemies other than the aimed target get a fresh Damage with the same base damage and
        // crit, so the entry noted on the aimed target's tracker stays tied to that target.
        if (enemy != damage.target)
        {
            damage = new Damage(
                source: this,
                target: enemy,
                base_damage: damage.base_damage,
                damage_type: damage.damage_type,
                is_crit: damage.is_crit
            );
        }
        damage.DealDamage();
        TriggerOnHit(enemy, this, damage);
    }

    protected virtual void OnExplode(Vector2 position, float radius)
    {
        UnitScalingEffect effect = Instantiate(this.effect, position, Quaternion.identity);
        effect.SetUnscaledRadius(unit, radius);
    }

    protected void ClearIncomingDamage(Enemy enemy, Damage damage)
    {
        if (!enemy.is_active) return;
        if (damage.target != enemy) return; // The damage was reassigned, so it won't be in the tracker
        if (damage.was_damage_dealt) return; // Damage dealt prior to this, so already removed
        enemy.incoming_damage_tracker.RemoveDamage(damage);
    }
}
