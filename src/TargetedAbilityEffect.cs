/*
 * Shared base for effects cast at a chosen position, holding the menu path prefix for them.
 */
using UnityEngine;

public abstract class TargetedAbilityEffect : AbilityEffect
{
    protected const string folder = "Ability/Effect/Targeted/";
}
