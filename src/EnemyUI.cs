/*
 * Shows the health bar only while health is below full, and refreshes the slider fill whenever
 * either health change event fires.
 */
using UnityEngine;

public class EnemyUI : MonoBehaviour {
	[SerializeField]
	private Enemy enemy;
	[SerializeField]
	private Slider slider;
	[SerializeField]
	private GameObject health_bar;

	void Awake() {
		// Both the resource event and the stat event route to the same refresh.
		enemy.health.resource_on_changed += (ResourceStat nothing) => UpdateHP();
		enemy.health.on_changed += (Stat nothing) => UpdateHP();	
	}

	private void UpdateHP() {
		health_bar.SetActive(!enemy.health.IsFull());
		slider.SetFill(enemy.health);
	}
}
