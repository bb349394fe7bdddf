/*
 * Read-only summary of a whole run: totals for kills, damage and currency, the final team and
 * per-stage records.
 */
using System.Collections.Generic;

using UnityEngine;

public interface IGameHistory
{
    int stages_attempted { get; }
    IReadOnlyList<UnitStat> final_team { get; }
    int enemies_slain { get; }
    float damage_dealt { get; }
    int gold_earned { get; }
    int silver_earned { get; }
    int gold_spent { get; }
    IReadOnlyList<IStageStat> stages { get; }
}
