/*
 * Sends the tower's range to two inspector events on every change: the raw range, and a uniform
 * scale of twice the range, so a range of 3 gives (6, 6, 6).
 */
using UnityEngine;

public class RangeUpdaterEvent : MonoBehaviour {
	[SerializeField] Tower tower;
	[SerializeField] FloatChangeEvent onRangeUpdate;
	[SerializeField] Vector3ChangeEvent onRangeUpdateV3;

	private void Start() {
		tower.range.on_changed += UpdateRange;
		UpdateRange(tower.range);
	}

    private void OnDestroy() {
        tower.range.on_changed -= UpdateRange;
    }

    private void UpdateRange(Stat stat) {
		float scale = (float)stat * 2;
		onRangeUpdate?.Invoke((float)stat);
		onRangeUpdateV3?.Invoke(new Vector3(scale, scale, scale));
	}
}
