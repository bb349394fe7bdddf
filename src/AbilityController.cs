/*
 * Runs an ability: builds one AbilityInstance for the cast, hands it to each configured effect in
 * list order, then raises onUse with the same instance. The two UseAbility overloads differ only
 * in where the cast is centred: the untargeted one leaves the position to AbilityInstance, which
 * looks up the caster's tower, and the targeted one passes the chosen point.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Ability/Controller")]
public class AbilityController : ScriptableObject
{
    [SerializeField] private bool _is_targeted;
    public bool is_targeted { get { return _is_targeted; } }

    [SerializeField] private float _effect_range = 0;
    public float effect_range { get { return _effect_range; } }

    [SerializeField] private List<AbilityEffect> effects;
    [SerializeField] private DamageModifier damage_modifier;

    [SerializeField] private UseAbilityEvent onUse;

    public void UseAbility(Unit unit, bool is_triggered = false)
    {
        AbilityInstance info = new AbilityInstance(damage_modifier, unit, effect_range, is_triggered);
        foreach (AbilityEffect effect in effects)
        {
            // Each effect asset is cloned per use, so any fields an effect writes live on a fresh
            // copy rather than on the shared asset.
            var instance = Instantiate(effect);
            instance.DoEffect(info);
        }
        // Listeners are told only after all effects have started.
        onUse?.Invoke(info);
    }

    public void UseAbility(Unit unit, Vector2 target, bool is_triggered = false)
    {
        AbilityInstance info = new AbilityInstance(damage_modifier, unit, effect_range, target, is_triggered);
        foreach (AbilityEffect effect in effects)
        {
            var instance = Instantiate(effect);
            instance.DoEffect(info);
        }
        onUse?.Invoke(info);
    }
}
