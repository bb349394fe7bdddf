/*
 * Grants gold and silver for each enemy inside the effect radius, without affecting the enemies.
 * For example, 3 enemies with 1 gold and 5 silver per target give 3 gold and 15 silver.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Targeted/StealGold")]
public class StealGoldAbilityEffect : TargetedAbilityEffect
{
    [SerializeField]
    private int gold_per_target;
    [SerializeField]
    private int silver_per_target;

    public override void DoEffect(AbilityInstance info)
    {
        List<Enemy> enemies = Utilities.GetEnemiesWithinRange(info.position, info.unit_modified_effect_range);
        GameManager.player.AddGold(enemies.Count * gold_per_target, enemies.Count * silver_per_target);
    }
}
