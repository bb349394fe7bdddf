/*
 * Moves in straight lines toward a target tile and raises onTargetReached once per target. Targets
 * are random path tiles that are not blocked by a building, can reach the goal, and lie at least 5
 * steps from it. Awake picks the first such tile, falling back to the nearest tile. SetTarget
 * resets the arrival flag so the event can fire again.
 */
using System.Collections.Generic;
using UnityEngine;

using MapTile = Map.Tile;

public class SpiderPathfinder : Pathfinder {
	private IMapInfo map;
	private bool is_at_target;
	[SerializeField]
	private bool is_pivot;

	public event System.Action onTargetReached;

	public override void Refresh() {
		FindTile(transform.position);
	}

	public override void Move(float distance) {
		// Picks a random target when there is none.
		if(current_target == null) {
			SetTarget(FindTarget());
		}

		distance_to_target = Vector2.Distance(current_target_position, transform.position);

		if(distance_to_target <= distance) {
			transform.position = current_target_position;
			if(is_pivot)
				pivot.up = Vector2.up;
			// Only the first arrival at a target raises onTargetReached; SetTarget clears the
			// flag.
			if(!is_at_target) {
				is_at_target = true;
				onTargetReached?.Invoke();
			}
		} else  {
			transform.position += (current_target_position - transform.position).normalized * distance;
			if(is_pivot)
				pivot.up = current_target_position - transform.position;
		}
	}

	public void FindRandomPathTarget() {
		// With no tile to go to, the current target is kept.
		MapTile target = FindTarget();
		if(target != null) SetTarget(target);
	}

	public void SetTarget(Vector2 position) {
		FindTile(position);
		is_at_target = false;
	}

	public void SetTarget(Map.Tile tile) {
		current_target = tile;
		is_at_target = false;
	}

	public override Vector2 PredictPosition(float distance) {
		if(distance > distance_to_target) {
			return current_target_position;
		} else {
			// Interpolates along the segment: a distance of 1 out of 4 remaining returns the point
			// 25% of the way to the target.
			return Vector2.Lerp(transform.position, current_target_position, distance / distance_to_target);
		}
	}

	private MapTile FindTarget() {
		IReadOnlyList<MapTile> tiles = map.GetTilesOfType(Map.Tile.Type.Path);
		// Starts at a random index and wraps with modulo, so each tile is checked once in a random
		// rotation.
		int start_index = Random.Range(0, tiles.Count);
		for(int i = 0; i < tiles.Count; ++i) {
			MapTile tile = tiles[((i + start_index) % tiles.Count)];
			if(tile.is_building_blocking_path) continue;

			int distance = map.GetDistance(tile);
			// int.MaxValue marks an unreachable tile; tiles under 5 steps from the goal are
			// skipped as well.
			if(distance < 5 || distance == int.MaxValue) continue;

			return tile;
		}

		return null;
	}

	private void Awake() {
		map = Singleton<FightManager>.instance.map;
		current_target = map.GetClosestTile(transform.position);
		// When no path tile qualifies, the nearest tile found above becomes the target.
		SetTarget(FindTarget() ?? current_target);
	}

	private void FindTile(Vector2 position) {
		current_target = map.GetTile(position);
	}
}
