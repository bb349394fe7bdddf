/*
 * Base for every ability effect, which receives one AbilityInstance per cast.
 */
using UnityEngine;


public abstract class AbilityEffect : ScriptableObject
{
    protected const string folder = "Ability/Effect/Untargeted/";
    public abstract void DoEffect(AbilityInstance info);

    protected virtual void OnEnable()
    {
    }
}
