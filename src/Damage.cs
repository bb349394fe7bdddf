/*
 * One hit on an enemy from a source, which works out its own final amount. Base damage passes
 * through the source's damage modifier, then the target's, then armor unless the type is True. The
 * amount is recomputed on every read until the hit is dealt and stays fixed after that. DealDamage
 * applies the hit once, and a shield can absorb Normal damage instead.
 */
using System;

public class Damage
{
    /// <summary>
    /// Type of damage source
    /// </summary>
    public enum SourceType
    {
        /// <summary>
        /// Blocker unit
        /// </summary>
        Tower,
        /// <summary>
        /// Spell card
        /// </summary>
        Spell,
        /// <summary>
        /// Player unit
        /// </summary>
        Player,
    }

    /// <summary>
    /// Types of damage
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// Normal damage. Reduced by armor, consumed by shields
        /// </summary>
        Normal,
        /// <summary>
        /// DOT damage.  Reduced by armor, not consumed by shields
        /// </summary>
        DOT,
        /// <summary>
        /// True damage, Not reduced by armor, not consumed by shields
        /// </summary>
        True
    }

    public Type damage_type;
    /// <summary>
    /// Fires only when damage reaches the target; on_damage_finished also fires when a shield
    /// absorbs the hit.
    /// </summary>
    public event Action<Damage> on_damage_dealt;
    public event Action<Damage> on_damage_finished;
    public IDamageSource source { get; private set; }
    public Enemy target { get; private set; }
    public float base_damage { get; private set; }
    public bool was_damage_dealt { get; private set; }
    public bool is_crit { get; private set; }
    public Modifier source_modifier { get; private set; }
    public Modifier target_modifier { get; private set; }

    public float pre_mitigated_damage { get; private set; }
    public float post_mitigated_damage { get; private set; }

    public float damage
    {
        get
        {
            CalculateDamage();
            return post_mitigated_damage;
        }
    }

    public Damage(IDamageSource source, Enemy target, float base_damage, Type damage_type, bool is_crit = false)
    {
        this.source = source;
        this.base_damage = base_damage;
        this.target = target;
        this.damage_type = damage_type;
        this.is_crit = is_crit;
    }

    public void CalculateDamage()
    {
        // Once the hit is dealt, the stored results keep the values they had at that moment.
        if (was_damage_dealt) return;
        if (target.shields > 0 && damage_type == Type.Normal)
        {
            post_mitigated_damage = 0;
        }
        

        source_modifier = source.damage_modifier.GetTotalModifier(this, true);
        pre_mitigated_damage = source_modifier.Apply(base_damage);

        target_modifier = target.damage_modifier.GetTotalModifier(this, false);
        pre_mitigated_damage = target_modifier.Apply(pre_mitigated_damage);

        post_mitigated_damage = damage_type == Type.True ? pre_mitigated_damage : ArmorReduced(pre_mitigated_damage);
    }

    public void DealDamage()
    {
        // An inactive target gets nothing: no flag is set and no events fire.
        if(!target.is_active)
        {
            return;
        }
        if (was_damage_dealt) return;
        // A used shield takes the whole Normal hit: TakeDamage is not called and on_damage_dealt
        // does not fire.
        if (damage_type == Type.Normal && target.TryUseShield())
        {
            was_damage_dealt = true;
            on_damage_finished?.Invoke(this);
            return;
        }
        CalculateDamage();
        // The hit is marked dealt before TakeDamage, so every read of damage from here on returns
        // the value just calculated.
        was_damage_dealt = true;
        target.TakeDamage(this);
        source.NoteDamageDealt(this);
        on_damage_dealt?.Invoke(this);
        on_damage_finished?.Invoke(this);
    }

    private float ArmorReduced(float damage)
    {
        // Example: armor 50, 20% percent pen and 10 flat pen give 50*0.8-10 = 30, so 100 damage
        // becomes 100*100/130 ≈ 76.9. If effective armor falls below zero, the full damage passes
        // through.
        float armor = target.armor * (1 - source.unit.percent_armor_pen) - source.unit.armor_pen;
        if (armor < 0) return damage;
        return damage * (100 / (100 + armor));
    }
}
