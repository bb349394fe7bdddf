/*
 * A tower that picks targets, exposing its unit, color, transform and a settable targeting
 * priority.
 */
using UnityEngine;

public interface ITargetTower
{
    Color color { get; }

    Transform transform { get; }

    Unit unit { get; }

    TargetCollector.Priority targeting_priority { get; }

    void SetTargetingPriority(TargetCollector.Priority priority);
}
