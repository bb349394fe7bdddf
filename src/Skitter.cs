/*
 * Gives an enemy a jittery side-to-side motion. A coroutine picks a random target offset in -1..1
 * every jitter_length ± jitter_variance seconds. Update moves the current offset toward that
 * target at a fixed rate and tilts the enemy during the move, but only while the enemy is active
 * and not stunned.
 */
using UnityEngine;
using System.Collections;

public class Skitter : MonoBehaviour {
	[SerializeField] Enemy enemy;
	[SerializeField] float max_horizontal_skew;
	[SerializeField] float max_angle_skew;
	[SerializeField] float skew_acceleration;
	[SerializeField] [Range(0.25f, 4)]float jitter_length;
	[SerializeField] [Range(0.125f, 2)]float jitter_variance;

	float target_skew;
	float start_skew;
	float current_skew;
	float skew_distance;

	private void Awake() {
		StartCoroutine(Accelerator());
	}

	private void Update() {
		if (enemy.is_active && !enemy.is_stunned) {
			if (!Mathf.Approximately(target_skew, current_skew)) {
				float direction = target_skew - current_skew;
				float accel = skew_acceleration * Time.deltaTime;
				
				// Snaps to the target when the gap is smaller than one frame's step, so the offset
				// never overshoots.
				if (Mathf.Abs(direction) < accel) {
					current_skew = target_skew;
				}
				else {
					current_skew += Mathf.Sign(direction) * accel;
				}
			}

			transform.localPosition = new Vector3(current_skew * max_horizontal_skew, 0, 0);

			// Maps the remaining share of the move to the range -1..1. Example: going from 0 to
			// 0.8, at 0.4 this gives (0.5 - 0.5) × 2 = 0, so the tilt is full. At both ends the
			// absolute value is 1, so the tilt is zero. The lean is against the direction of
			// travel.
			float angle_percent = ((target_skew - current_skew) / skew_distance);
			angle_percent -= 0.5f;
			angle_percent *= 2;

			transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp((max_angle_skew * -Mathf.Sign(skew_distance)), 0, Mathf.Abs(angle_percent)));
		}
	}

	private IEnumerator Accelerator() {
		// The loop stops the first time the enemy reads as inactive, and Awake is the only place
		// that starts it.
		while (enemy.is_active) {
			start_skew = current_skew;
			target_skew = Random.Range(-1.0f, 1.0f);
			skew_distance = target_skew - start_skew;
			yield return new WaitForSeconds(jitter_length + Random.Range(-jitter_variance, jitter_variance));
		}
	}
}
