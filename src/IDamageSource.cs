using UnityEngine;

/// <summary>
/// Anything that can deal damage and receive credit for hits and kills.
/// </summary>
public interface IDamageSource
{
    Color color { get; }
    Unit unit { get; }
    Vector2 position { get; }
    Damage.SourceType damage_source_type { get; }
    DamageModifier damage_modifier { get; }
    Stat crit_damage { get; }

    /// <summary>
    /// Returns the id of the buff applied.
    /// </summary>
    int ApplyBuff(Enemy enemy, EnemyBuffController buff);
    void NoteDamageDealt(Damage damage);

    void GiveKillCredit(Enemy killed);
}
