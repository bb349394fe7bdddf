/*
 * Damage modifier with a fixed modifier set in the inspector. It uses the base IsApplicable, which
 * accepts any damage.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "DamageModifiers/Basic")]
public class BasicDamageModEffect : DamageModEffect
{
    [SerializeField]
    private Modifier _modifier;
    public override Modifier modifier 
    { 
        get { return _modifier; } 
    }
}
