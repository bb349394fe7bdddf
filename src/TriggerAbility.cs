/*
 * Makes up to max_count other towers, drawn at random from those in the unit's range or from all
 * towers, fire their own abilities.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/TriggerAbility")]
public class TriggerAbility : AbilityEffect
{
    [SerializeField]
    private int max_count = 1;
    [SerializeField]
    private bool in_range = true;

    public override void DoEffect(AbilityInstance info)
    {
        // Does nothing when this instance was itself triggered, which keeps triggers from
        // chaining.
        if (info.is_triggered) return;
        List<Tower> towers;
        if (in_range)
        {
            towers = new List<Tower>(Utilities.GetTowersWithinRange(info.position, info.unit.range));
        }
        else
        {
            towers = new List<Tower>(Singleton<FightManager>.instance.towers);
        }
        towers.Shuffle();
        for (int i = 0; i < max_count && i < towers.Count; i++)
        {
            // A skipped caster still uses up one slot; for example, with max_count 1 and the
            // caster shuffled first, nothing fires.
            if (towers[i].unit == info.unit) continue;

            IAbility ability = towers[i].unit.ability;
            if (ability.is_targeted)
            {
                List<Enemy> enemies = Singleton<FightManager>.instance.GetEnemies();

                // Targeted abilities aim at a random enemy, or at a random tower when there are no
                // enemies.
                if (enemies.Count > 0) towers[i].unit.ability.TriggerAbility(Utilities.GetRandom(enemies).transform.position);
                else towers[i].unit.ability.TriggerAbility(Utilities.GetRandom(Singleton<FightManager>.instance.towers).transform.position);
            }
            else
            {
                towers[i].unit.ability.TriggerAbility();
            }
        }
    }
}
