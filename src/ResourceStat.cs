using System;
using UnityEngine;

/// <summary>
/// A current amount, such as health, held between 0 and the stat's value. Changing the base or the
/// modifiers moves max but leaves the current amount where it is.
/// </summary>
[Serializable]
public class ResourceStat : Stat
{
    [SerializeField] float _value;

    /// <summary>
    /// The current amount. Read through Stat, value is max instead.
    /// </summary>
    public new float value { get => _value; private set => _value = value; }
    public float max => base.value;
    public float percent => value / max;

    public event Action<ResourceStat> resource_on_changed;

    /// <summary>
    /// Starts full.
    /// </summary>
    public ResourceStat(float base_value) : base(base_value)
    {
        value = max;
    }

    /// <summary>
    /// For the serializer, as Stat's; the current amount is copied with the rest.
    /// </summary>
    protected ResourceStat() { }

    /// <summary>
    /// Clamped to 0..max, so SetResource(max) refills and overkill is not kept.
    /// </summary>
    public void SetResource(float amount)
    {
        value = Mathf.Max(0f, Mathf.Min(amount, max));
        resource_on_changed?.Invoke(this);
    }

    public void SubtractResource(float amount)
    {
        SetResource(value - amount);
    }

    public bool IsEmpty()
    {
        return value <= 0f;
    }

    public bool IsFull()
    {
        return value >= max;
    }

    /// <summary>
    /// A ResourceStat reads as its current amount; (float)(Stat)health reads as max.
    /// </summary>
    public static implicit operator float(ResourceStat stat) { return stat.value; }

    public override string ToString()
    {
        return value.ToString();
    }
}
