/*
 * Each method sets one axis of the target's local scale and keeps the other two as they are.
 */
using UnityEngine;

public class SetYScale : MonoBehaviour {
	[SerializeField] private Transform target;

	public void SetY(float value) {
		target.localScale = new Vector3(target.localScale.x, value, target.localScale.z);
	}

	public void SetX(float value) {
		target.localScale = new Vector3(value, target.localScale.y, target.localScale.z);
	}
}
