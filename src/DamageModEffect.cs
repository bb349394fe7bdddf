/*
 * Base for damage modifier assets. Subclasses supply a modifier, the default description prints
 * it, and IsApplicable accepts any damage unless a subclass overrides it.
 */
using UnityEngine;

public abstract class DamageModEffect : ScriptableObject
{
    public abstract Modifier modifier { get; }
    public virtual string description
    {
        get { return "Deals an additional " + modifier.ToString() + " damage."; }
    }

    public virtual bool IsApplicable(Damage damage)
    {
        return true;
    }
}
