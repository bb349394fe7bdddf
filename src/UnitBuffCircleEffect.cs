/*
 * Applies a unit buff, credited to the casting unit, to the unit of each tower within the effect
 * radius of the cast position. The caster's own unit is skipped unless is_self is set.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Targeted/UnitBuffCircle")]
public class UnitBuffCircleEffect : TargetedAbilityEffect
{
    [SerializeField]
    private UnitBuffController buff;
    [SerializeField]
    private bool is_self;

    public override void DoEffect(AbilityInstance info)
    {
        foreach (Tower tower in Utilities.GetTowersWithinRange(info.position, info.unit_modified_effect_range))
        {
            if (!is_self && tower.unit == info.unit) continue;
            buff.Apply(tower.unit, info.unit);
        }
    }
}
