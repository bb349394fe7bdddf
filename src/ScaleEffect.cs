/*
 * Scales a transform relative to the local scale captured in Awake, so Scale(1) restores it and
 * Scale(2) doubles it.
 */
using UnityEngine;

public class ScaleEffect : MonoBehaviour {
	[SerializeField] Transform scale_transform;
	Vector3 base_scale;

	public void Scale(float scale) {
		scale_transform.localScale = base_scale * scale;
	}

	private void Awake() {
		base_scale = scale_transform.localScale;
	}
}
