/*
 * Base asset for an elite enemy upgrade: an icon and an Apply step.
 */
using UnityEngine;

public abstract class EliteBonus : ScriptableObject
{
    public abstract Sprite icon { get; }
    public abstract void Apply(Enemy enemy);
}
