/*
 * Keeps a 2D circle collider's radius equal to the tower's range stat, once at Start and again on
 * every range change until the component is destroyed.
 */
using UnityEngine;

public class RangeUpdater : MonoBehaviour {
	[SerializeField] private CircleCollider2D range_collider;
	[SerializeField] private Tower tower;

	private void Start() {
		UpdateRange(tower.range);
		tower.range.on_changed += UpdateRange;
	}

	private void UpdateRange(Stat range) {
		range_collider.radius = (float)range;
	}

	private void OnDestroy() {
		tower.range.on_changed -= UpdateRange;
	}
}
