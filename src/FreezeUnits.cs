/*
 * Stuns and silences one placed unit each time the watched enemy's health falls below the next of
 * several evenly spaced thresholds, one per breakpoint. All of them are lifted when this component
 * is disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class FreezeUnits : MonoBehaviour
{
    [SerializeField] private Enemy enemy;
    [SerializeField] private int breakpoints;
    [SerializeField] private TowerEvent onFreeze;
    private int remaining_breakpoints;
    private List<Unit> units_stunned;

    private void Start()
    {
        remaining_breakpoints = breakpoints;
        enemy.onTakeDamage += CheckBreakpoints;
        units_stunned = new List<Unit>();
    }

    private void CheckBreakpoints(Enemy e, Damage d)
    {
        if (remaining_breakpoints <= 0) return;
        // With 3 breakpoints the thresholds are 0.75, then 0.5, then 0.25. One damage event lowers
        // remaining_breakpoints by at most one.
        if (e.health.percent < remaining_breakpoints / (breakpoints + 1f))
        {
            remaining_breakpoints--;
            FreezeUnit();
        }
    }

    private void FreezeUnit()
    {
        var unit_towers = Singleton<FightManager>.instance.towers.ToList();
        if (unit_towers.Count == 0) return;
        // Drops towers whose unit is already frozen, so each unit is picked at most once.
        for (int i = unit_towers.Count - 1; i >= 0; i--)
        {
            if (units_stunned.Contains(unit_towers[i].unit))
            {
                unit_towers.RemoveAt(i);
            }
        }
        if (unit_towers.Count == 0) return;
        var tower = unit_towers.GetRandom();
        units_stunned.Add(tower.unit);
        tower.unit.AddStun(1);
        tower.unit.AddSilence(1);

        onFreeze?.Invoke(tower);
    }

    private void OnDisable()
    {
        foreach (var unit in units_stunned)
        {
            unit.RemoveSilence(1);
            unit.RemoveStun(1);
        }
    }
}
