/*
 * Read-only results of one stage: kills, damage, lives lost, currency, the active units, and the
 * boss flag and name.
 */
using System.Collections.Generic;

public interface IStageStat
{
    int enemies_slain { get; }
    float damage_dealt { get; }
    int lives_lost { get; }
    int gold_earned { get; }
    int silver_earned { get; }
    int gold_spent { get; }
    IReadOnlyList<IUnitStat> active_unit_list { get; }
    bool is_boss { get; }
    string boss_name { get; }
}
