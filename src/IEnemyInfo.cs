/*
 * Read-only tier, info, health, armor, speed and text description of an enemy.
 */
using UnityEngine;

public interface IEnemyInfo
{
    Enemy.Tier tier { get; }
    Enemy.Info info { get; }
    ResourceStat health { get; }
    Stat armor { get; }
    Stat speed { get; }

    string GetDescription();
}
