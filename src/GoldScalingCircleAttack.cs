/*
 * A circle attack whose damage comes from the formula applied to the player's wealth counted as
 * gold * 10 + silver; for example, 3 gold and 4 silver give 34.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Targeted/GoldScaleCircleAttack")]
public class GoldScalingCircleAttack : CircleAttackAbilityEffect
{
    protected override DamageTemplate GetDamageTemplate(AbilityInstance info)
    {
        return new DamageTemplate(info, formula.Get(GameManager.player.gold * 10 + GameManager.player.silver), Damage.Type.Normal, info.unit.RollCrit());
    }
}
