/*
 * Applies a unit buff to the casting unit, with itself as the source.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/BuffUnit")]
public class BuffUnitAbilityEffect : AbilityEffect
{
    [SerializeField] private UnitBuffController buff;

    public override void DoEffect(AbilityInstance info)
    {
        buff.Apply(info.unit, info.unit);
    }
}
