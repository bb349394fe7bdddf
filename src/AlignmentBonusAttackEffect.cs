/*
 * Makes every tower whose unit has the given alignment fire bonus attacks at random enemies within
 * the cast's area. The enemy list is fetched once, and each matching tower takes up to max_targets
 * distinct enemies from it.
 */
using UnityEngine;
using System.Collections.Generic;


[CreateAssetMenu(menuName = "Ability/Effect/Targeted/AlignmentAttack")]
public class AlignmentBonusAttackEffect : TargetedAbilityEffect
{
    [SerializeField] private Alignment.Type type;
    [SerializeField] private int max_targets = 1;

    public override void DoEffect(AbilityInstance info)
    {
        List<Enemy> enemies = Utilities.GetEnemiesWithinRange(info.position, info.unit_modified_effect_range);
        foreach (Tower tower in Singleton<FightManager>.instance.towers)
        {
            if (tower.unit.alignments.IsAlignment(type))
            {
                // Reshuffling for each tower gives each one its own random pick; with 2 enemies
                // and max_targets 3, each tower attacks both.
                Utilities.Shuffle(enemies);
                for (int i = 0; i < max_targets && i < enemies.Count; i++)
                {
                    tower.TriggerBonusAttack(enemies[i]);
                }
            }
        }
    }
}
