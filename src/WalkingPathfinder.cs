using UnityEngine;

/// <summary>
/// Moves a unit tile by tile across the map toward the goal. current_target holds the next tile to
/// reach. Move advances by a distance and re-resolves the target when the current one cannot be
/// pathed or is no longer next after the current tile. If the step would overshoot, it snaps onto
/// the tile, picks the following one and spends the remaining distance recursively.
/// </summary>
public class WalkingPathfinder : Pathfinder
{
    IMapInfo map;
    Map.Tile current_tile;
    public override int distance_to_goal => map.GetDistance(current_target);

    public override void Refresh()
    {
        FindTile(transform.position);
    }

    public override void Move(float distance)
    {

        if (!current_target.can_path || (current_tile != null && !map.IsNextTile(current_tile, current_target)))
        {
            FindTile(transform.position);
        }
        distance_to_target = Vector2.Distance(current_target_position, transform.position);


        // Example: with a target 0.4 away and a step of 1, the else branch snaps onto the tile and
        // recurses with 0.6.
        if (distance_to_target >= distance)
        {
            transform.position += (current_target_position - transform.position).normalized * distance;
   
          // When the unit is almost on the target, the direction is nearly zero, so the pivot is
          // not rotated.
          if (Vector3.Distance(current_target_position, transform.position) > 0.05f)
            {
                pivot.up = current_target_position - transform.position;
               
            }
            
        }
        else
        {
            transform.position = current_target_position;
            FindTile(current_target_position);

            // On reaching the goal, any leftover distance is discarded.
            if(current_target.type != Map.Tile.Type.Goal)
            {
                // If we need to move again
                Move(distance - distance_to_target);
                return;
            }
        }

        distance_to_target -= distance;
    }


    void Awake()
    {
        map = Singleton<FightManager>.instance.map;
        // The first target is the tile closest to the spawn position.
        current_target = map.GetClosestTile(transform.position);
    }

    void SetTarget(Map.Tile tile)
    {
        current_target = tile;
    }

    void FindTile(Vector2 position)
    {
        current_tile = map.GetTile(position);
        // ReachGoal is called on the goal tile, and a next target is still looked up afterward.
        if (current_tile.type == Map.Tile.Type.Goal)
            ReachGoal();

        current_target = map.GetNextTile(current_tile);
        // When the tile has no next tile, this falls back to the closest path tile.
        if (current_target == null)
        {
            current_target = map.GetClosestPath(transform.position);
        }
    }
}
