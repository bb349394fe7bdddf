/*
 * Rotates the object around its z axis at a steady rate that does not depend on frame rate: 0.5
 * rotations per second is 180 degrees per second.
 */
using UnityEngine;

public class Spin : MonoBehaviour {
	[SerializeField]
	private float rotations_per_second;

	private Vector3 rotation;

	private void Awake() {
		rotation = new Vector3(0, 0, rotations_per_second * 360);
	}

	private void Update() {
		transform.rotation *= Quaternion.Euler(rotation * Time.deltaTime);
	}
}
