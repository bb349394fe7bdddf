/*
 * Makes the caster's tower fire one bonus attack at every enemy within the unit's attack range of
 * the cast point.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/AttackAll")]
public class AttackAllInRange : AbilityEffect
{
    public override void DoEffect(AbilityInstance info)
    {
        Tower tower = Singleton<FightManager>.instance.GetTowerIfSpawned(info.unit);
        // The search uses the unit's own range, not the ability's effect range or area of effect.
        foreach (Enemy enemy in Utilities.GetEnemiesWithinRange(info.position, info.unit.range))
        {
            tower.TriggerBonusAttack(enemy);
        }

    }
}
