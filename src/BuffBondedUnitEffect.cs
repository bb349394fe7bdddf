/*
 * Applies a unit buff to each of the caster's bonded units, and to the caster itself when
 * include_self is set, with the caster always as the source.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/BuffBonded")]
public class BuffBondedUnitEffect : AbilityEffect
{
    [SerializeField] private bool include_self;
    [SerializeField] private UnitBuffController buff;

    public override void DoEffect(AbilityInstance info)
    {
        foreach (Unit unit in info.unit.bonds)
        {
            buff.Apply(unit, info.unit);
        }

        if (include_self)
        {
            buff.Apply(info.unit, info.unit);
        }
    }
}
