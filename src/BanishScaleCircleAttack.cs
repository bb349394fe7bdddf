/*
 * A circle attack whose damage formula takes FightManager's banish count instead of the caster's
 * strength.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Ability/Effect/Targeted/BanishScaleCircleAttack")]
public class BanishScaleCircleAttack : CircleAttackAbilityEffect
{
    protected override DamageTemplate GetDamageTemplate(AbilityInstance info)
    {
        return new DamageTemplate(info, formula.Get(Singleton<FightManager>.instance.banish_count), Damage.Type.Normal, info.unit.RollCrit());
    }
}
