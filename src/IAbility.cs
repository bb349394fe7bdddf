/*
 * Describes an ability with cooldown events and state, range values, an unlock rank, and an Auto
 * or Manual cast mode that can be toggled, plus trigger and use calls made with or without a
 * target position.
 */
using UnityEngine;

public enum CastMode
{
    Auto, Manual
}

public interface IAbility
{
    event System.Action onAbilityUsed;
    event System.Action onCooldownStart;
    event System.Action onCooldownFinish;
    event System.Action<Unit> onUnitAbilityUsed;

    string description { get; }
    bool is_targeted { get; }
    float effect_range { get; }
    float cast_range { get; }
    float cooldown { get; }
    float cooldown_percent { get; }

    bool is_on_cooldown { get; }

    bool is_global { get; }
    int unlock_rank { get; }
    Color color { get; }
    CastMode mode { get; }

    void ToggleCastMode();

    bool IsUnlocked(Unit unit);
    bool IsAvailable();
    void SetOnCooldown();
    void RefundFlatCooldown(float refund);

    // For abilities independent of towers
    void TriggerAbility();

    /// <summary>
    /// Overloads that take a Vector2 receive a map position to aim at.
    /// </summary>
    void TriggerAbility(Vector2 position);

    // Should not run if cooldown not finished
    void UseAbility();

    void UseAbility(Vector2 position);
}
