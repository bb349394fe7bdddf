/*
 * Makes the towers of the caster's bonded units attack enemies near the cast point. In
 * single-attack mode each of those towers fires once at a randomly chosen enemy in range;
 * otherwise every such tower attacks every enemy in range.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(menuName = "Ability/Effect/Targeted/BondedAttack")]
public class BondedUnitsAttackEffect : TargetedAbilityEffect
{
    [SerializeField] private bool is_single_attack;

    public override void DoEffect(AbilityInstance info)
    {
        List<Tower> towers = new List<Tower>();
        foreach (Unit unit in info.unit.bonds)
        {
            // A bonded unit with no tower on the board makes no attack.
            Tower tower = Singleton<FightManager>.instance.GetTowerIfSpawned(unit);
            if (tower) towers.Add(tower);
        }

        if (is_single_attack)
        {
            // Nothing fires when no enemy is in range.
            List<Enemy> enemies = new List<Enemy>(Utilities.GetEnemiesWithinRange(info.position, info.unit_modified_effect_range));
            if (enemies.Count == 0) return;
            foreach (Tower tower in towers)
            {
                // Each tower picks independently, so several towers may hit the same enemy.
                tower.TriggerBonusAttack(Utilities.GetRandom(enemies));
            }
        }
        else
        {
            // The attack count is enemies times towers: 3 enemies and 2 towers give 6 bonus
            // attacks.
            foreach (Enemy enemy in Utilities.GetEnemiesWithinRange(info.position, info.unit_modified_effect_range))
            {
                foreach (Tower tower in towers)
                {
                    tower.TriggerBonusAttack(enemy);
                }
            }
        }
    }
}
