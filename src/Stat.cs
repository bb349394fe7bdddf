using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A base number with modifiers on top. Every flat is added first, then every multi is applied,
/// so multis compound: base 10 with (5, 0.2) and (0, 0.5) gives (10 + 5) * 1.2 * 1.5 = 27.
/// </summary>
[Serializable]
public class Stat
{
    [SerializeField] float _base_value;
    public float base_value { get => _base_value; private set => _base_value = value; }

    List<IStatModifier> modifiers = new List<IStatModifier>();

    /// <summary>
    /// Raised whenever value may have changed: a new base, a modifier applied or removed, or a
    /// change inside an applied modifier.
    /// </summary>
    public event Action<Stat> on_changed;
    public event Action<Stat> on_base_changed;

    public float value
    {
        get
        {
            float number = base_value;
            foreach (IStatModifier modifier in modifiers)
            {
                number = modifier.ApplyFlat(number);
            }
            foreach (IStatModifier modifier in modifiers)
            {
                number = modifier.ApplyMulti(number);
            }
            return number;
        }
    }

    public Stat(float base_value)
    {
        this.base_value = base_value;
    }

    /// <summary>
    /// For the serializer, which makes its copies with this constructor when there is one. The
    /// modifier list is not serialized and would otherwise be null.
    /// </summary>
    protected Stat() { }

    public void ChangeBase(float base_value)
    {
        this.base_value = base_value;
        on_base_changed?.Invoke(this);
        on_changed?.Invoke(this);
    }

    /// <summary>
    /// The stat keeps the modifier itself, so later Set calls on it change the value straight
    /// away. The same modifier applied twice counts twice.
    /// </summary>
    public void ApplyModifier(IStatModifier modifier)
    {
        modifiers.Add(modifier);
        modifier.on_changed += ModifierChanged;
        on_changed?.Invoke(this);
    }

    /// <summary>
    /// Removal goes by reference and takes off one copy.
    /// </summary>
    public void RemoveModifier(IStatModifier modifier)
    {
        modifiers.Remove(modifier);
        modifier.on_changed -= ModifierChanged;
        on_changed?.Invoke(this);
    }

    private void ModifierChanged()
    {
        on_changed?.Invoke(this);
    }

    public static implicit operator float(Stat stat) { return stat.value; }

    public override string ToString()
    {
        return value.ToString();
    }
}
