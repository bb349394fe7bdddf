/*
 * Makes the caster's tower fire attacks bonus attacks, doing nothing when the unit has no tower.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/BonusAttack")]
public class BonusAttackAbilityEffect : AbilityEffect
{
    [SerializeField] private int attacks = 1;

    public override void DoEffect(AbilityInstance info)
    {
        Tower tower = Singleton<FightManager>.instance.GetTowerIfSpawned(info.unit);
        tower?.TriggerBonusAttack(attacks);
    }
}
