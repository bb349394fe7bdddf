/*
 * At the start of an encounter, buffs one randomly picked player unit that meets the condition,
 * and removes that buff when the fight completes.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "GameBonus/BeginEncounter/BuffRandomUnit")]
public class BuffRandomUnitAtBegin : OnBeginEncounterGameBonus
{
    [SerializeField] private UnitCondition condition;
    [SerializeField] private UnitBuffController buff;

    protected override void OnBeginEncounter()
    {
        List<Unit> units = new List<Unit>(GameManager.player.unit_list);

        // The shuffle works on a copy, so the player's own list keeps its order. The first match
        // in the shuffled order is buffed, and if no unit matches, nothing is buffed.
        Utilities.Shuffle(units);

        for(int i = 0; i < units.Count; ++i)
        {
            if(condition.IsMatch(units[i]))
            {
                BuffUnit(units[i]);

                return;
            }
        }
    }

    private void BuffUnit(Unit unit)
    {
        int id = buff.Apply(unit, unit);
        // Keeps the returned id so that the buff on this unit can be removed later.
        FightManager.instance.onFightCompleted += (a) => buff.Remove(id);
    }
}
