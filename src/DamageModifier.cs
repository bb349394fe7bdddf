/*
 * Holds a list of damage modifier effects and combines the applicable ones into a single modifier
 * for a given damage. A modifier can follow parents. AddParent copies a parent's effects and
 * subscribes to its add and remove events, so later changes to the parent reach this modifier.
 * Changes here in turn reach this modifier's own followers. RemoveParent takes the copied effects
 * back out and unsubscribes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DamageModifier
{
    public DamageModifier()
    {
        damage_modifiers = new List<DamageModEffect>();
        parents = new List<DamageModifier>();
    }

    [SerializeField]
    private List<DamageModEffect> damage_modifiers;
    public IReadOnlyList<DamageModEffect> damage_mods
    {
        get { return damage_modifiers; }
    }
    /// <summary>
    /// This field is not serialized, so after deserialization it can be null. AddParent and
    /// RemoveParent recreate it when needed.
    /// </summary>
    [NonSerialized]
    private List<DamageModifier> parents;

    private event Action<DamageModEffect> onAdd;
    private event Action<DamageModEffect> onRemove;
    /// <summary>
    /// Adding the same parent a second time is ignored, so its effects are not copied twice.
    /// </summary>
    public void AddParent(DamageModifier parent)
    {
        if (parents == null) parents = new List<DamageModifier>();

        if (parents.Contains(parent)) return;
        parents.Add(parent);

        foreach (var d in parent.damage_modifiers)
        {
            AddEffect(d);
        }

        parent.onAdd += AddEffect;
        parent.onRemove += RemoveEffect;
    }

    /// <summary>
    /// List.Remove takes out only one copy of each parent effect. If the same effect was also added
    /// directly or through another parent, its other copies remain.
    /// </summary>
    public void RemoveParent(DamageModifier parent)
    {
        if (parents == null) parents = new List<DamageModifier>();

        if (!parents.Contains(parent)) return;
        parents.Remove(parent);

        foreach (var d in parent.damage_modifiers)
        {
            RemoveEffect(d);
        }

        parent.onAdd -= AddEffect;
        parent.onRemove -= RemoveEffect;
    }

    public void AddEffect(DamageModEffect effect)
    {
        damage_modifiers.Add(effect);
        onAdd?.Invoke(effect);
    }

    public void RemoveEffect(DamageModEffect effect)
    {
        // The remove event fires only when an entry was actually removed, so followers never lose
        // copies they never received.
        if (damage_modifiers.Remove(effect)) onRemove?.Invoke(effect);
    }

    public void AddAllEffects(DamageModifier other)
    {
        foreach (var d in other.damage_modifiers)
        {
            AddEffect(d);
        }
    }

    /// <summary>
    /// Starts from Modifier(0f, 0f) and folds in each applicable effect with CombineMultiplicitive.
    /// On the attacking side, a crit also folds in a modifier built from the source's crit_damage.
    /// </summary>
    public Modifier GetTotalModifier(Damage damage, bool is_attacker)
    {
        var total_mod = new Modifier(0f, 0f);
        foreach (var d in damage_modifiers)
        {
            if (d.IsApplicable(damage))
            {
                total_mod.CombineMultiplicitive(d.modifier);
            }
        }

        if (is_attacker)
        {
            if (damage.is_crit)
            {
                total_mod.CombineMultiplicitive(new Modifier(0f, damage.source.crit_damage));
            }
        }

        return total_mod;
    }
}
