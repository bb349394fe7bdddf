/*
 * Abstract base for movers that walk the map's route. Subclasses move the body and set
 * current_target and distance_to_target. The base class predicts future positions from these two
 * values and raises onGoalReached when ReachGoal is called.
 */
using UnityEngine;

public abstract class Pathfinder : MonoBehaviour, IPathfinderInfo {
    [SerializeField] protected Rigidbody2D body;
    [SerializeField] protected Transform pivot;

    public event System.Action onGoalReached;
    public Map.Tile current_target { get; protected set; }
    public virtual Vector3 current_target_position { 
        // Tile positions are lower-left corners, so half a unit is added to aim at the tile's
        // centre.
        get { return current_target.position + Vector2.one/2; }
    }
    public virtual int distance_to_goal { get { return int.MaxValue; } }
    public float distance_to_target { get; protected set; }

    public abstract void Refresh();
    public abstract void Move(float distance);

    public virtual Vector2 PredictPosition(float distance) {
        // Inside the current step, it interpolates straight toward the target. Otherwise, the map
        // walks the rest. For example, with 0.4 left to the target, a distance of 1.9 asks
        // AdvancePosition for 1.5 from the target tile.
        if (distance < distance_to_target) {
            return Vector2.Lerp(transform.position, current_target_position, distance / distance_to_target);
        } else {
            return Singleton<FightManager>.instance.map.AdvancePosition(current_target, distance-distance_to_target) + Vector2.one/2;
        }
    }

    protected void ReachGoal() {
        onGoalReached?.Invoke();
    }
}
