/*
 * Exposes a pathfinder's current target, the distance to it, position prediction and a refresh
 * call.
 */
using UnityEngine;

public interface IPathfinderInfo
{
    Map.Tile current_target { get; }
    Vector3 current_target_position { get; }
    float distance_to_target { get; }

    Vector2 PredictPosition(float distance);

    void Refresh();
}
