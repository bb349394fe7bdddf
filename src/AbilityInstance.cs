/*
 * Carries the context of a single ability cast: caster, centre point, range, whether it was
 * triggered and the combined damage modifier. Effects read stats such as strength and buff
 * duration through it, and it serves as the damage and enemy-buff source, passing kill credit,
 * buffs and damage notes back to the casting unit.
 */
using System.Linq;
using UnityEngine;


public class AbilityInstance : IEnemyBuffSource, IDamageSource
{
    public Unit unit { get; private set; }
    public Vector2 position { get; private set; }
    /// <summary>
    /// These stats are read live from the unit on every access, not captured at cast time.
    /// </summary>
    public Stat strength { get { return unit.strength; } }
    public Stat buff_duration { get { return unit.buff_duration; } }
    public Stat crit_damage { get { return unit.crit_damage; } }
    public float effect_range { get; private set; }
    /// <summary>
    /// For example, an area_of_effect of 1.5 and an effect_range of 2 give a radius of 3.
    /// </summary>
    public float unit_modified_effect_range { get { return unit.area_of_effect * effect_range; } }
    public Color color { get { return unit.color; } }
    public Damage.SourceType damage_source_type { get { return Damage.SourceType.Spell; } }
    public DamageModifier damage_modifier { get; private set; }
    public bool is_triggered { get; private set; }

    public AbilityInstance(DamageModifier damage_modifier, Unit unit, float effect_range, bool is_triggered)
    {
        // A new modifier gathers the ability's effects followed by the unit's, so the cast works
        // from one combined modifier.
        this.damage_modifier = new DamageModifier();
        this.damage_modifier.AddAllEffects(damage_modifier);
        this.damage_modifier.AddAllEffects(unit.damage_modifier);
        this.unit = unit;
        this.effect_range = effect_range;
        // Untargeted casts centre on the caster's tower; LINQ First throws if no tower holds this
        // unit.
        position = Singleton<FightManager>.instance.towers.First((t) => t.unit == unit).transform.position;
        this.is_triggered = is_triggered;
    }

    public AbilityInstance(DamageModifier damage_modifier, Unit unit, float effect_range, Vector2 position, bool is_triggered)
    {
        this.damage_modifier = new DamageModifier();
        this.damage_modifier.AddAllEffects(damage_modifier);
        this.damage_modifier.AddAllEffects(unit.damage_modifier);
        this.unit = unit;
        this.position = position;
        this.effect_range = effect_range;
        this.is_triggered = is_triggered;
    }

    public void GiveKillCredit(Enemy killed)
    {
        unit.GiveAbilityKillCredit(killed);
    }

    public int ApplyBuff(Enemy enemy, EnemyBuffController buff)
    {
        return buff.Apply(enemy, this);
    }

    public void NoteDamageDealt(Damage damage)
    {
        unit.NoteAbilityDamage(damage);
    }
}
