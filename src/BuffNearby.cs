/*
 * Applies a unit buff to the unit of every tower within the caster's attack range of the cast
 * point. The caster's own tower is skipped unless is_self is set.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/BuffNearby")]
public class BuffNearby : AbilityEffect
{
    [SerializeField] private UnitBuffController buff;
    [SerializeField] private bool is_self;

    public override void DoEffect(AbilityInstance info)
    {
        List<Tower> towers = Utilities.GetTowersWithinRange(info.position, info.unit.range);
        foreach (Tower tower in towers)
        {
            if (tower.unit == info.unit && !is_self)
            {
                continue;
            }
            buff.Apply(tower.unit, info.unit);
        }
    }
}
