using UnityEngine;

/// <summary>
/// Does not actually find a path.  Enemies -have- to broadcast a beacon.
/// </summary>
public class BeaconPathfinder : Pathfinder
{
    public override int distance_to_goal => int.MaxValue;

    public override Vector2 PredictPosition(float distance)
    {
        return transform.position;
    }

    public override void Move(float distance)
    {

    }

    /// <summary>
    /// Snaps to the centre of the tile under the position; off the map it doesn't move.
    /// </summary>
    public void TeleportToPosition(Vector2 position)
    {
        Map.Tile closest = FightManager.instance.map.GetTile(position);
        if (closest != null)
        {
            transform.position = closest.position + (Vector2.one/2);
        }
    }

	public override void Refresh()
	{
	}
}
