/*
 * Applies a unit buff to up to count randomly chosen towers' units, with the caster as the source.
 * When include_self is off, the caster's tower is dropped from the shuffled list as it is met, so
 * a replacement takes its slot.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/BuffRandomUnit")]
public class BuffRandomUnit : AbilityEffect
{
    [SerializeField] private UnitBuffController unit_buff;
    [SerializeField] private int count;
    [SerializeField] private bool include_self;

    public override void DoEffect(AbilityInstance info)
    {
        List<Tower> towers = new List<Tower>(Singleton<FightManager>.instance.towers);
        Utilities.Shuffle(towers);

        // The bound is recomputed after each removal: with 5 towers, count 3 and the caster at
        // index 1, the buffs go to the towers first at indexes 0, 2 and 3.
        for (int i = 0; i < Math.Min(towers.Count, count); i++)
        {
            if (!include_self && towers[i].unit == info.unit)
            {
                towers.RemoveAt(i);
                i--;
                continue;
            }
            unit_buff.Apply(towers[i].unit, info.unit);
        }
    }
}
