/*
 * Banishes every enemy within the cast's scaled effect range, handing each one to FightManager
 * along with the cast.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Targeted/BanishCircle")]
public class BanishCircle : TargetedAbilityEffect
{
    public override void DoEffect(AbilityInstance info)
    {
        foreach (Enemy enemy in Utilities.GetEnemiesWithinRange(info.position, info.unit_modified_effect_range))
        {
            Singleton<FightManager>.instance.Banish(enemy, info);
        }
    }
}
