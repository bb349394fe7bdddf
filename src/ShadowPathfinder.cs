/*
 * Steers in a straight line toward a point set by SetTarget, ignoring map tiles, and turns the
 * pivot to face that point; Refresh does nothing.
 */
using UnityEngine;

public class ShadowPathfinder : Pathfinder {
	private Vector2 pos;
	public override Vector3 current_target_position => pos;

	public override void Move(float distance) {
		distance_to_target = Vector2.Distance(current_target_position, transform.position);
		pivot.up = current_target_position - transform.position;

		// Snaps onto the target when this step would overshoot it.
		if(distance_to_target <= distance) {
			transform.position = current_target_position;
		} else  {
			transform.position += (current_target_position - transform.position).normalized * distance;
		}
	}

	public void SetTarget(Vector2 position) {
		pos = position;
	}

	public override void Refresh() {

	}
}
