/*
 * Gives each tower within the casting unit's range of the cast position one bonus attack.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/NearbyUnitsAttack")]
public class NearbyUnitsBonusAttackAbilityEffect : AbilityEffect
{
    public override void DoEffect(AbilityInstance info)
    {
        foreach (Tower target in Utilities.GetTowersWithinRange(info.position, info.unit.range))
        {
            target.TriggerBonusAttack(1);
        }
    }
}
