/*
 * Stores the source, amount, type and crit flag of a hit, so that GetDamage can build a separate
 * Damage for each enemy, each with its own calculation and events.
 */
using UnityEngine;

public class DamageTemplate
{
    public IDamageSource source;
    public float amount;
    public Damage.Type damage_type;
    public bool is_crit;

    public DamageTemplate(IDamageSource source, float base_damage, Damage.Type damage_type, bool is_crit = false)
    {
        this.source = source;
        this.amount = base_damage;
        this.damage_type = damage_type;
        this.is_crit = is_crit;
    }

    public Damage GetDamage(Enemy enemy)
    {
        return new Damage(source, enemy, amount, damage_type, is_crit);
    }
}
